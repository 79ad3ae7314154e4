// The paint job a player chose for a bike, as saved in the profile.
using System;

namespace Pelnevia.Downhill.Vehicle.Configuration
{
    [Serializable]
    public struct VehicleCustomizationSelection
    {
        public int vehicleID;
        public int customizationID;

        public VehicleCustomizationSelection(int vehicleID, int customizationID)
        {
            this.vehicleID = vehicleID;
            this.customizationID = customizationID;
        }
    }
}
