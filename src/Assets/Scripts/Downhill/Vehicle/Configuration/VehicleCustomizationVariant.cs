// A paint job of a bike; unlocked by a progression entry.
using System;
using System.Collections.Generic;
using Pelnevia.Downhill.Config;
using Pelnevia.Framework.Graphics;

namespace Pelnevia.Downhill.Vehicle.Configuration
{
    [Serializable]
    public class VehicleCustomizationVariant
    {
        public int ID;
        public string nameLocaKey;
        public List<ColorizedMesh> meshes;

        /// <summary>
        /// Starts false and changes only through Unlock, which can also set it back to false.
        /// </summary>
        public bool unlocked { get; private set; }

        public void Unlock(bool unlock)
        {
            unlocked = unlock;
        }

        public static int GetVehicleId(int variantId)
        {
            // The first bike in database order that lists the variant id wins. The id must belong
            // to some bike, because Find gives null otherwise and reading .ID then throws.
            return GameConfig.ActiveConfig.vehicleDB.GetVehicleConfigurations().Find(x => x.GetVariants().Exists(v => v.ID == variantId)).ID;
        }
    }
}
