/*
 * Builds the plain-text system summary for a feedback report as one "Label: value" line per item:
 * app version, OS, processor count and screen resolution, then, only when full is true, platform,
 * .NET runtime, the stored graphics quality level and the seconds since startup.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

namespace Pelnevia.Framework
{
    // The system and session details attached to a feedback report (full adds the settings in use).
    public static class SystemInfoProvider
    {
        public static string GetSessionInfo(bool full)
        {
            StringBuilder info = new StringBuilder();
            info.Append("Version: ").AppendLine(AppVersion.GetCurrentVersionString());
            info.Append("OS: ").AppendLine(RuntimeInformation.OSDescription);
            info.Append("Processors: ").AppendLine(Environment.ProcessorCount.ToString());
            // Screen.currentResolution is the display's mode, which in windowed mode is the
            // desktop's rather than the game window's size.
            info.Append("Resolution: ").AppendLine(Screen.currentResolution.ToString());
            if (full)
            {
                info.Append("Platform: ").AppendLine(Application.platform.ToString());
                info.Append("Runtime: ").AppendLine(RuntimeInformation.FrameworkDescription);
                info.Append("Quality: ").AppendLine(SettingsManager.UserSettingsStore.Data.Graphics.QualityLevel.ToString());
                // The "0" format rounds to whole seconds, so 83.6 becomes "84 s".
                info.Append("Session time: ").AppendLine(Time.realtimeSinceStartup.ToString("0") + " s");
            }
            return info.ToString();
        }
    }
}
