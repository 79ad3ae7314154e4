// The bikes a build offers (GameConfigSettings.vehicleDB); the first one is the default.
using System.Collections.Generic;
using UnityEngine;

namespace Pelnevia.Downhill.Vehicle.Configuration
{
    public class VehicleConfigurationDatabase : ScriptableObject
    {
        [SerializeField]
        private List<VehicleConfiguration> m_configurations;

        public VehicleConfiguration defaultConfiguration
        {
            // Index 0 of the serialized list; an empty database throws here.
            get { return m_configurations[0]; }
        }

        public List<VehicleConfiguration> GetVehicleConfigurations()
        {
            // This is the live serialized list, not a copy.
            return m_configurations;
        }

        public VehicleConfiguration GetVehicleConfiguration(int id)
        {
            // Gives the first entry with that ID, or null when none matches; with duplicate IDs
            // the earlier entry wins.
            return m_configurations.Find(x => x.ID == id);
        }
    }
}
