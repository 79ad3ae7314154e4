/*
 * Crash causes with NoCrash as zero, so an unset CrashReason reads as NoCrash.
 */
namespace Pelnevia.Downhill.Vehicle
{
    public enum CrashReason
    {
        NoCrash = 0,
        LostControl = 1,
        /// <summary>
        /// Values are explicit and sparse, so stored codes stay fixed if members are added.
        /// </summary>
        OutOfBounds = 10,
        ObstacleHit = 11,
        ExternalTrigger = 12,
        Water = 13,
        FallHeight = 20,
        FallTime = 21,
        ExtremSlope = 22,
        BottomOut = 23,
        BackwardMovement = 24,
        FallImpact = 25,
        HardSlide = 26,
        Unknown = 99,
    }
}
