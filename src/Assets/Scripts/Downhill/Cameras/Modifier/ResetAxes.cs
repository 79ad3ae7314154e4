using System;

namespace Pelnevia.Downhill.Cameras.Modifier
{
    /// <summary>
    /// Which camera parameters a reset blends back to their defaults; Volumes also resets the volume blends
    /// </summary>
    [Flags]
    public enum ResetAxes
    {
        None = 0,
        Distance = 1,
        Pitch = 2,
        VerticalShift = 4,
        Volumes = 16,
        All = Distance | Pitch | VerticalShift | Volumes,
    }
}
