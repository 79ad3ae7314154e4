// Handling values of a bike (VehicleConfiguration.locomotionParameter), read by the VehicleController.
using System;
using UnityEngine;

namespace Pelnevia.Downhill.Vehicle
{
    [Serializable]
    public class LocomotionParameter
    {
        public float FrontSuspension;
        public float RearSuspension;
        public float Grip;
        public float ImpactTolerance;
        public float SteerForce;
        public float SteerSpeedFalloff;
        public float PedalForce;
        public float PedalTopSpeed;
        public float BrakeForce;
        public float GripSpeedFalloff;

        // Sideways force per unit of steering; it weakens with speed (m/s).
        public float TurnRate(float speed)
        {
            return SteerForce / (1f + Mathf.Abs(speed) * SteerSpeedFalloff);
        }

        // Pedalling force; none left at the top pedalling speed.
        public float Acceleration(float speed)
        {
            return PedalForce * Mathf.Clamp01(1f - speed / PedalTopSpeed);
        }

        public float Braking(float speed)
        {
            return BrakeForce;
        }

        // How much of the grip holds at a wheel speed (m/s).
        public float GripFactor(float speed)
        {
            return 1f / (1f + Mathf.Abs(speed) * GripSpeedFalloff);
        }
    }
}
