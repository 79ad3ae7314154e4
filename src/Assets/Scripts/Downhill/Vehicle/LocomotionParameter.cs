// Handling values of a bike (VehicleConfiguration.locomotionParameter), read by the VehicleController.
using System;

namespace Pelnevia.Downhill.Vehicle
{
    [Serializable]
    public class LocomotionParameter
    {
        public float FrontSuspension;
        public float RearSuspension;
        public float Grip;
        public float ImpactTolerance;
    }
}
