/*
 * Exercises the game end to end through EngineTest. Each test seeds profile or leaderboard files
 * under DataPath, boots the game or starts a ride, and drives it with named button clicks or input
 * actions. Engine.RunSeconds advances time, and the assertions check on-screen texts or manager
 * state. Profile JSON lists unlock entries under prgUnlocks and statistic values under metric
 * numbers.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Downhill.Tests
{
	public class ProgressionTests : EngineTest
	{

		void Save(string file, string text)
		{
			// The directory is created first so nested paths such as the Social leaderboard file
			// can be written.
			Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(DataPath, file)));
			File.WriteAllText(Path.Combine(DataPath, file), text);
		}

		[Fact]
		public void TheProgressionPageShowsTheSavedProfilesUnlocksAchievementsAndStatistics()
		{
			// Entry 6 (a goal on ALP01_R1) reached; 5000 m ridden of Long Haul's 10000.
			Save("usr_playerProfile_lmd_alpha", "{\"unlock\":{\"prgUnlocks\":[1,2,3,4,5,6]},\"sts\":{\"globalAggregator\":{\"m_metricValues\":[{\"metric\":1,\"value\":5000}]}}}");
			BootGame();
			Engine.RunSeconds(5f);
			Click("Play");
			Click("NextMenu");
			// These strings use the "x / y" form that the route selection screen writes for its
			// collectible and goal counts.
			Assert.Contains("1 / 8", Texts());
			Assert.Contains("3 / 4", Texts());

			Click("Achievements");
			// The percentage sits two texts after the "Long Haul" label: 5000 of 10000 gives
			// 50.0%.
			Assert.Equal("50.0%", Texts()[Array.IndexOf(Texts(), "Long Haul") + 2]);

			Click("Statistics");
			// The statistic value is the text directly after its label.
			Assert.Equal("5000", Texts()[Array.IndexOf(Texts(), "Total distance") + 1]);
		}

		[Fact]
		public void AnAchievementReachedInARideCountsAsCompletedOnTheProgressionPage()
		{
			// 9999 m ridden of Long Haul's 10000: the ride reaches it.
			Save("usr_playerProfile_lmd_alpha", "{\"sts\":{\"globalAggregator\":{\"m_metricValues\":[{\"metric\":1,\"value\":9999}]}}}");
			RideFromMenus();
			// Forty seconds at full throttle must cover the last metre, taking the 9999 m past
			// 10000.
			Hold(RewiredConsts.Action.ACCELERATION_AXIS, 1f, 40f);
			foreach (string button in new[] { "Menu", "PreviousMenu", "PreviousMenu", "Achievements" })
				Click(button);

			Assert.Contains("Achievements completed: 1 / 6", Texts());

			// Set back to not complete, it leaves the profile's earned list.
			AchievementManager.Achievements.SetBinaryAchievement(1, false, false);
			// Unsetting the achievement has to remove it from the profile's earned list, not just
			// from the page.
			Assert.False(SettingsManager.ProfileStore.Data.Achievements.HasAchievement(1));
		}

		[Fact]
		public void ARidesTopSpeedAndUnbrakedDistanceLandUnderTheirOwnKeys()
		{
			RideFromMenus();
			Rewired.ReInput.players.GetPlayer(0).SetAxis(RewiredConsts.Action.ACCELERATION_AXIS, 1f);
			Engine.RunSeconds(40f);

			float topSpeed = StatsTracker.GlobalAggregator.GetValue(StatisticKey.MAX_SPEED);
			float unbraked = StatsTracker.GlobalAggregator.GetValue(StatisticKey.LONGEST_DISTANCE_WITHOUT_BRAKING);
			Assert.InRange(topSpeed, 1f, 30f);
			// Never braked: the longest stretch runs through the sections to the finish.
			Assert.Equal(StatsTracker.GlobalAggregator.GetValue(StatisticKey.DISTANCE_WITHOUT_BRAKING), unbraked, 0);
			Assert.True(unbraked > topSpeed);
		}

		[Fact]
		public void ACrashEndsTheCurrentRunsWithoutCrashNotTheMost()
		{
			// One clean run before: current and most runs without crash 1.
			Save("usr_playerProfile_lmd_alpha", "{\"sts\":{\"globalAggregator\":{\"m_metricValues\":[{\"metric\":19,\"value\":1},{\"metric\":20,\"value\":1}]}}}");
			RideFromMenus();
			Rewired.ReInput.players.GetPlayer(0).SetAxis(RewiredConsts.Action.ACCELERATION_AXIS, 1f);
			Engine.RunSeconds(15f);
			// Full steer to one side for 3 s at speed causes the crash, and Restart then begins a
			// new run.
			Hold(RewiredConsts.Action.STEER_ABSOLUTE_HORIZONTAL_AXIS, 1f, 3f);
			Click("Restart");
			Engine.RunSeconds(30f);
			foreach (string button in new[] { "Menu", "PreviousMenu", "PreviousMenu", "Statistics" })
				Click(button);

			// The crash resets the current count from 1 to 0, while the most count keeps its 1.
			Assert.Equal("0", Texts()[Array.IndexOf(Texts(), "Current runs without crash") + 1]);
			Assert.Equal("1", Texts()[Array.IndexOf(Texts(), "Most runs without crash") + 1]);
		}

		[Fact]
		public void ARouteOpenOnlyByDayCannotBeSelectedAtNight()
		{
			// Route 1's goals reached: route 2 open by day (entry 6), route 1 by night (entry 13).
			Save("usr_playerProfile_lmd_alpha", "{\"unlock\":{\"prgUnlocks\":[1,2,3,4,5,6,13]}}");
			BootGame();
			Engine.RunSeconds(5f);
			// At night, route 1 is selected and then route 2 is attempted. Route 2 is open only by
			// day, so the route screen must still be active.
			foreach (string button in new[] { "Play", "TimeOfDay", "Select", "NextRoute", "Select" })
				Click(button);

			Assert.True(UnityEngine.Object.FindObjectOfType<RouteSelectionScreen2>().gameObject.activeInHierarchy);
		}

		[Fact]
		public void TheHighscoreTimeFrameChangesTheRows()
		{
			// One rival rode last year, one today.
			long lastYear = DateTime.UtcNow.AddDays(-400).Ticks, today = DateTime.UtcNow.Ticks;
			// Each line holds a name, a time in milliseconds, a field and UTC ticks, separated by
			// tabs. 60000 shows as 1:00.00 and 70000 as 1:10.00.
			Save("Social/lmd_alpha/ALP01_R1_route_mode01.board", "old\t60000\t1\t" + lastYear + "\nnew\t70000\t1\t" + today + "\n");
			BootGame();
			Engine.RunSeconds(5f);
			Click("Play");
			Click("Select");
			Click("Highscore");
			Assert.Contains("1:00.00", Texts());
			Assert.Contains("1:10.00", Texts());

			// The Daily frame drops the 400-day-old row and keeps today's.
			Click("PreviousTimeFrame");
			Assert.Contains("Daily", Texts());
			Assert.DoesNotContain("1:00.00", Texts());
			Assert.Contains("1:10.00", Texts());
		}

		[Fact]
		public void ByPadCancelUnderTheEnterNamePopupLeavesTheHighscoreScreenAndThePopupUp()
		{
			BootGame();
			Engine.RunSeconds(5f);
			foreach (int action in new[] { RewiredConsts.Action.UI_SUBMIT, RewiredConsts.Action.UI_SUBMIT, RewiredConsts.Action.UI_SECONDARY_ACTION_2,
				RewiredConsts.Action.UI_DOWN, RewiredConsts.Action.UI_DOWN, RewiredConsts.Action.UI_SUBMIT, RewiredConsts.Action.UI_CANCEL })
			{
				Press(action);
				// Each press is followed by a second of simulated time so that menus and popups
				// can settle.
				Engine.RunSeconds(1f);
			}

			Assert.True(UnityEngine.Object.FindObjectOfType<Pelnevia.Downhill.UI.Screens.HighscoreScreen>().gameObject.activeInHierarchy);
			Assert.Contains("Enter your name", Texts());
			Assert.DoesNotContain("Back", Texts());
		}
	}
}
