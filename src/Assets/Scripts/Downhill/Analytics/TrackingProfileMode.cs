/*
 * Serializable tracking modes with explicit values, so stored values stay valid if members are
 * reordered.
 */
using System;

namespace Pelnevia.Downhill.Analytics
{
    [Serializable]
    public enum TrackingProfileMode
    {
        Normal = 0,
        Menu = 1,
        Gameplay = 2,
        PlayerPaths = 3,
        High = 10,
        HighWithPlayerPaths = 11,
    }
}
