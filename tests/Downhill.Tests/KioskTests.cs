/*
 * Switches kiosk, demo or cheat flags on the active GameConfig before booting or riding. Engine
 * time is then run to check the idle return to the main menu, the demo's one-minute cap, the
 * cheats overlay and the analytics log. The timed tests bracket each deadline: a screen still up
 * after one span of seconds must be gone after a few more.
 */
using System.Linq;
using Pelnevia.Downhill.Config;
using Pelnevia.Downhill.UI.Screens;
using UnityEngine;
using Xunit;

namespace Downhill.Tests
{
	// The kiosk and demo builds: their settings switched on the loaded build settings, as a build would have them.
	public class KioskTests : EngineTest
	{
		[Fact]
		public void AfterTheIdleTimeWithNoInputARunPausedAndContinuedGoesBackToTheMainMenu()
		{
			GameConfig.ActiveConfig.idleTimeout = true;
			RideFromMenus();
			Hold(RewiredConsts.Action.UI_CANCEL, 1f, 1f);
			Click("Continue");

			// 55 seconds after the Continue click the run is still on, and 10 seconds later it has
			// gone. This puts the idle limit between 55 and 65 seconds.
			Engine.RunSeconds(55f);
			Assert.NotNull(Object.FindObjectOfType<PlayScreen>());
			Engine.RunSeconds(10f);
			Assert.Null(Object.FindObjectOfType<PlayScreen>());
			Assert.NotNull(Object.FindObjectOfType<MainMenuScreen>());
		}

		[Fact]
		public void AVisitorWhoOnlyClicksIsTakenBackToTheMainMenuAfterTheIdleTime()
		{
			GameConfig.ActiveConfig.idleTimeout = true;
			Scenes.Register();
			BootGame();
			Engine.RunSeconds(5f);
			Click("Play");
			Click("Select");

			// The same window as the run test: still on route selection 55 seconds after the
			// Select click, and on the main menu by 65 seconds.
			Engine.RunSeconds(55f);
			Assert.NotNull(Object.FindObjectOfType<RouteSelectionScreen2>());
			Engine.RunSeconds(10f);
			Assert.NotNull(Object.FindObjectOfType<MainMenuScreen>());
		}

		[Fact]
		public void EnteringTheMainMenuIsRecordedForAnalyticsWithItsParametersAndPriority()
		{
			BootGame();
			Engine.RunSeconds(5f);

			// analytics.txt under DataPath holds one event per line. The line must start with the
			// event name, a 0, empty world and mode names and a Priority key, whatever priority
			// value follows.
			string[] events = System.IO.File.ReadAllLines(System.IO.Path.Combine(DataPath, "analytics.txt"));
			Assert.Contains(events, e => e.StartsWith("EnterMainMenu 0 WorldName= CurrentGameModeName= Priority="));
		}

		[Fact]
		public void TheCheatsBuildDrawsTheFrameRateOverlayWhichTheDebugOverlayActionHidesAndShows()
		{
			GameConfig.ActiveConfig.cheatsEnabled = true;
			BootGame();
			Engine.RunSeconds(5f);
			// GUILayout.Drawn holds the strings drawn through GUILayout. The FPS-limit line being
			// present marks the overlay as shown.
			Assert.Contains("Current FPS Limit: -1", GUILayout.Drawn);

			Press(RewiredConsts.Action.DEBUG_OVERLAY_TOGGLE);
			Assert.DoesNotContain("Current FPS Limit: -1", GUILayout.Drawn);
			Press(RewiredConsts.Action.DEBUG_OVERLAY_TOGGLE);
			Assert.Contains("Current FPS Limit: -1", GUILayout.Drawn);
		}

		[Fact]
		public void ADemoRunEndsSixtySecondsAfterItBeganThoughRestarted()
		{
			GameConfig.ActiveConfig.oneMinuteDemo = true;
			RideFromMenus();
			Engine.RunSeconds(20f);
			Click("Restart");

			// 20 seconds before the restart plus 35 after makes 55 since the run began, and it is
			// still playing. By 60 seconds it has ended, so the restart did not reset the minute.
			Engine.RunSeconds(35f);
			Assert.NotNull(Object.FindObjectOfType<PlayScreen>());
			Engine.RunSeconds(5f);
			Assert.Null(Object.FindObjectOfType<PlayScreen>());
			Assert.NotNull(Object.FindObjectOfType<MainMenuScreen>());
			// Two more seconds let any failure from ending the demo reach the log before it is
			// checked for a GameCrashed line.
			Engine.RunSeconds(2f);
			Assert.DoesNotContain(System.IO.File.ReadAllLines(System.IO.Path.Combine(DataPath, "analytics.txt")), e => e.StartsWith("GameCrashed"));
		}
	}
}
