// One bike: its name, menu ratings, handling and paint jobs; unlocked once all progression entries granting it are unlocked.
using System.Collections.Generic;
using Pelnevia.Downhill.Config;
using Pelnevia.Framework.Graphics;
using UnityEngine;

namespace Pelnevia.Downhill.Vehicle.Configuration
{
    public class VehicleConfiguration : ScriptableObject
    {
        public int ID;
        public string nameLocaKey;
        public VehicleDisplayProperties displayProperties;
        public LocomotionParameter locomotionParameter;

        [SerializeField]
        private List<VehicleCustomizationVariant> m_variants;

        public bool unlocked
        {
            // With both counts still 0 (no UpdateUnlockState or SetUnlockCount yet), 0 >= 0 holds
            // and the bike counts as unlocked.
            get { return partCountCollected >= partCountTotal; }
        }

        public int partCountTotal { get; private set; }

        public int partCountCollected { get; private set; }

        public VehicleCustomizationVariant defaultVariant
        {
            // Index 0 of the serialized list; an empty list throws here.
            get { return m_variants[0]; }
        }

        public List<VehicleCustomizationVariant> GetVariants()
        {
            // Returns the serialized list itself, so a caller that edits it changes this
            // configuration.
            return m_variants;
        }

        // The bike's part meshes in the paint job (variant) given.
        public List<ColorizedMesh> GetRiderMeshList(int variantId)
        {
            // An id no variant has falls back to the default paint job. For example, id 7 on a
            // bike with variants 0 and 1 gives variant 0's meshes.
            return (m_variants.Find(v => v.ID == variantId) ?? defaultVariant).meshes;
        }

        public void SetUnlockCount(int count)
        {
            // Sets only the total; the collected count keeps whatever value it had.
            partCountTotal = count;
        }

        public void ResetUnlock()
        {
            // With the total above zero, zeroing the collected count makes the bike read as locked
            // again.
            partCountCollected = 0;
        }

        public void UpdateUnlockState()
        {
            // Both counts come from the active configuration's progression database by this bike's
            // ID, so they overwrite earlier SetUnlockCount or ResetUnlock values.
            GameConfig.ActiveConfig.progressionDB.GetVehicleUnlockCounts(ID, out int collected, out int total);
            partCountCollected = collected;
            partCountTotal = total;
        }
    }
}
