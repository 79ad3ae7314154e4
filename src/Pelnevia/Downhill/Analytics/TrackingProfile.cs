/*
 * Holds one event priority per analytics stage plus a list of disabled section ids. GetPriority
 * maps a Stage to its field. ApplyMode overwrites all six priority fields with a preset for the
 * mode and leaves DisabledSections alone. Because the class is serializable the fields can also be
 * set directly, but the next ApplyMode call replaces the priorities.
 */
using System;
using System.Collections.Generic;

namespace Pelnevia.Downhill.Analytics 
{
    [Serializable]
    public partial class TrackingProfile
    {
        public EventPriority UIPriority;
        public EventPriority GameplayModePriority;
        public EventPriority CrashPriority;
        public EventPriority ResetPlayerPriority;
        public EventPriority FinishPriority;
        public EventPriority PlayerPathPriority;
        /// <summary>
        /// Section ids matched by exact string comparison; RemoteTrackingProfile fills this from
        /// remote keys that are set to false.
        /// </summary>
        public List<string> DisabledSections = new List<string>();

        public EventPriority GetPriority(Stage stage)
        {
            switch (stage)
            {
                case Stage.UI:
                    return UIPriority;
                case Stage.GameplayMode:
                    return GameplayModePriority;
                case Stage.Crash:
                    return CrashPriority;
                // Player-death events are served by the reset-player field.
                case Stage.PlayerDeath:
                    return ResetPlayerPriority;
                case Stage.Finish:
                    return FinishPriority;
                case Stage.PlayerPath:
                    return PlayerPathPriority;
            }

            // Reached for a Stage value that has no case here; logs an error and returns Off.
            Log.Error(LogLevel.Analytics, "Unknown EventPriorityGroup!");
            return EventPriority.Off;
        }

        public void ApplyMode(TrackingProfileMode trackingProfileMode)
        {
            // Only HighWithPlayerPaths and PlayerPaths turn player paths on; every other branch
            // sets PlayerPathPriority to Off.
            switch (trackingProfileMode)
            {
                case TrackingProfileMode.High:
                    UIPriority = EventPriority.Guaranteed;
                    GameplayModePriority = EventPriority.Guaranteed;
                    CrashPriority = EventPriority.Guaranteed;
                    ResetPlayerPriority = EventPriority.Guaranteed;
                    FinishPriority = EventPriority.Guaranteed;
                    PlayerPathPriority = EventPriority.Off;
                    break;
                // Same as High except that reset-player events drop to Guaranteed75 and player
                // paths are on.
                case TrackingProfileMode.HighWithPlayerPaths:
                    UIPriority = EventPriority.Guaranteed;
                    GameplayModePriority = EventPriority.Guaranteed;
                    CrashPriority = EventPriority.Guaranteed;
                    ResetPlayerPriority = EventPriority.Guaranteed75;
                    FinishPriority = EventPriority.Guaranteed;
                    PlayerPathPriority = EventPriority.Guaranteed;
                    break;
                // Keeps UI, mode and finish events guaranteed while lowering crash and reset
                // events to Guaranteed12.
                case TrackingProfileMode.Menu:
                    UIPriority = EventPriority.Guaranteed;
                    GameplayModePriority = EventPriority.Guaranteed;
                    CrashPriority = EventPriority.Guaranteed12;
                    ResetPlayerPriority = EventPriority.Guaranteed12;
                    FinishPriority = EventPriority.Guaranteed;
                    PlayerPathPriority = EventPriority.Off;
                    break;
                // Turns UI and mode-change events off and keeps crash, reset and finish events.
                case TrackingProfileMode.Gameplay:
                    UIPriority = EventPriority.Off;
                    GameplayModePriority = EventPriority.Off;
                    CrashPriority = EventPriority.Guaranteed75;
                    ResetPlayerPriority = EventPriority.Guaranteed75;
                    FinishPriority = EventPriority.Guaranteed;
                    PlayerPathPriority = EventPriority.Off;
                    break;
                // Records player paths only; every other stage is Off.
                case TrackingProfileMode.PlayerPaths:
                    UIPriority = EventPriority.Off;
                    GameplayModePriority = EventPriority.Off;
                    CrashPriority = EventPriority.Off;
                    ResetPlayerPriority = EventPriority.Off;
                    FinishPriority = EventPriority.Off;
                    PlayerPathPriority = EventPriority.Guaranteed50;
                    break;
                // Modes with no case of their own, such as Normal used by DefaultTrackingProfile,
                // land here.
                default:
                    UIPriority = EventPriority.Guaranteed;
                    GameplayModePriority = EventPriority.Off;
                    CrashPriority = EventPriority.Guaranteed75;
                    ResetPlayerPriority = EventPriority.Guaranteed25;
                    FinishPriority = EventPriority.Guaranteed;
                    PlayerPathPriority = EventPriority.Off;
                    break;
            }
        }
    }
}
