/*
 * Each test starts on a ride set up by the constructor, with crash and finish counters fed from
 * the event bus. It then drives throttle, steering, mouse or pad and checks the HUD, panels,
 * statistics and seat position. xUnit builds a new instance for each test, so the counters start
 * at zero every time.
 */
using System.Linq;
using Pelnevia.Downhill.UI.Screens;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Downhill.Tests
{
	// A run on ALP01_R1 chosen through the menus, as the player rides it.
	public class RunTests : EngineTest
	{
		/// <summary>
		/// The number of PlayerCrashed and RouteFinished events raised during this test.
		/// </summary>
		int m_crashes, m_finishes;

		public RunTests()
		{
			RideFromMenus();
			// The listeners are added after RideFromMenus, so nothing raised while reaching the
			// ride is counted.
			EventBus.AddListener(GameEvent.PlayerCrashed, () => m_crashes++);
			EventBus.AddListener(GameEvent.RouteFinished, () => m_finishes++);
		}

		/// <summary>
		/// Returns the text of the first active TMP text whose parent name, a slash and its own
		/// name equal path, for example Section/Count. First throws if none matches.
		/// </summary>
		static string Hud(string path)
		{
			return Object.FindObjectsOfType<TMPro.TMP_Text>().First(t => t.gameObject.activeInHierarchy && t.transform.parent.name + "/" + t.name == path).text;
		}

		/// <summary>
		/// The seat's z on the first player's bike. Tests compare it to tell whether the bike
		/// moved.
		/// </summary>
		static float Z { get { return PlayerManager.FirstPlayer.Controller.SeatTransform.position.z; } }

		[Fact]
		public void ACrashCountsOnceShowsTheRestartPanelWhoseButtonRespawnsAtTheLastCheckpoint()
		{
			Hold(RewiredConsts.Action.ACCELERATION_AXIS, 1f, 15f);
			// After 15 seconds at full throttle the rider is in section 2 of 3.
			Assert.Equal("2/3", Hud("Section/Count"));
			Hold(RewiredConsts.Action.STEER_ABSOLUTE_HORIZONTAL_AXIS, 1f, 3f);

			// Only one crash is counted, although the steer was held for three seconds.
			Assert.Equal(1, m_crashes);
			Assert.False(RunController.IsRunning);
			Assert.Equal("1", Hud("Crashes/Count"));
			Assert.Equal(1f, Object.FindObjectsOfType<CanvasGroup>().First(g => g.name == "RestartPanel").alpha);
			// The session aggregator holds the crash already. The global total is checked only
			// after the run finishes.
			Assert.Equal(1f, StatsTracker.SessionAggregator.GetValue(StatisticKey.GENERAL_CRASHES));

			Click("Restart");
			// Restart puts the seat at the current section's spawn point, compared to one decimal
			// place.
			Assert.Equal(RunController.CurrentRace.GetCurrentSection().SpawnPoint.position.z, Z, 1);
			Hold(RewiredConsts.Action.ACCELERATION_AXIS, 1f, 30f);
			Assert.Equal(1, m_finishes);
			Assert.Equal(1f, StatsTracker.GlobalAggregator.GetValue(StatisticKey.GENERAL_CRASHES));
		}

		[Fact]
		public void ThePointerRightOfTheBikeOnScreenTurnsItRightWhileTheLeftMouseButtonIsHeld()
		{
			// The settings' default Mouse row (distance-based) steers while a button is held; right is the play camera's right.
			Camera camera = ScreenManager.GamePanel.ActiveCamera;
			Transform seat = PlayerManager.FirstPlayer.Controller.SeatTransform;
			Vector3 onScreen = camera.WorldToViewportPoint(seat.position);
			float heading = Vector3.Dot(seat.forward, camera.transform.right);
			Input.SetMousePosition(new Vector3(onScreen.x * Screen.width + 540f, onScreen.y * Screen.height, 0f));
			Input.SetMouseButton(0, true);
			Engine.RunSeconds(1f);
			Input.SetMouseButton(0, false);

			// After one second with the button held, the facing must have turned more than 0.2
			// further toward the camera's right.
			Assert.True(Vector3.Dot(seat.forward, camera.transform.right) > heading + 0.2f);
		}

		[Fact]
		public void AFinishShowsTheResultsAndCountsACheckpointButNoCrash()
		{
			Hold(RewiredConsts.Action.ACCELERATION_AXIS, 1f, 40f);

			Assert.Equal(1, m_finishes);
			Assert.Equal(0, m_crashes);
			Assert.NotNull(Object.FindObjectsOfType<ResultScreen>().FirstOrDefault(s => s.gameObject.activeInHierarchy));
			Assert.Equal(0f, StatsTracker.GlobalAggregator.GetValue(StatisticKey.GENERAL_CRASHES));
			Assert.Equal(1f, StatsTracker.GlobalAggregator.GetValue(StatisticKey.GENERAL_RUN_SECTIONS_COMPLETED));
		}

		[Fact]
		public void ByPadTheResultsBackToMenuLeadsToTheGameMenusBikePage()
		{
			Hold(RewiredConsts.Action.ACCELERATION_AXIS, 1f, 40f);
			// Two downs from the result screen's initial selection reach the Menu button.
			Press(RewiredConsts.Action.UI_DOWN);
			Press(RewiredConsts.Action.UI_DOWN);
			Assert.Equal("Menu", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);

			Press(RewiredConsts.Action.UI_SUBMIT);
			Engine.RunSeconds(2f);
			Assert.NotNull(Object.FindObjectOfType<BikeSelectionScreen>());
		}

		[Fact]
		public void ByPadThePauseMenusSettingsShowOverTheStillRunAndTheirBackReturnsToThePause()
		{
			Hold(RewiredConsts.Action.ACCELERATION_AXIS, 1f, 3f);
			// Cancel opens the pause menu, and three downs reach its settings entry.
			Press(RewiredConsts.Action.UI_CANCEL);
			for (int down = 0; down < 3; down++)
				Press(RewiredConsts.Action.UI_DOWN);
			// Seat z taken before settings open shows the run stays frozen both while settings
			// show and after Back.
			float z = Z;

			Press(RewiredConsts.Action.UI_SUBMIT);
			Engine.RunSeconds(2f);
			Assert.NotNull(Object.FindObjectOfType<SettingsScreen>());
			Assert.Equal(z, Z);

			Press(RewiredConsts.Action.UI_CANCEL);
			Engine.RunSeconds(1f);
			// Back from settings returns to the pause menu with Continue selected.
			Assert.Equal("Continue", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
			Assert.Equal(z, Z);
		}

		[Fact]
		public void PauseFreezesTheRunContinueResumesItAndRestartRunStartsItOver()
		{
			Hold(RewiredConsts.Action.ACCELERATION_AXIS, 1f, 15f);
			// A 0.05-second cancel hold is enough to pause.
			Hold(RewiredConsts.Action.UI_CANCEL, 1f, 0.05f);
			float paused = Scheduler.GetElapsed(), z = Z;
			Engine.RunSeconds(2f);
			// While paused, the scheduler's elapsed time and the seat z stay put for two seconds.
			Assert.Equal(paused, Scheduler.GetElapsed());
			Assert.Equal(z, Z);

			Click("Continue");
			Assert.True(Scheduler.GetElapsed() > paused);
			Assert.True(Z > z);

			Hold(RewiredConsts.Action.UI_CANCEL, 1f, 0.05f);
			Click("RestartRun");
			// RestartRun resets to section index 0, shown as 1/3, with the seat z below 10, near
			// the start.
			Assert.Equal(0, RunController.CurrentRace.CurrentSection);
			Assert.Equal("1/3", Hud("Section/Count"));
			Assert.True(Z < 10f);
		}
	}
}
