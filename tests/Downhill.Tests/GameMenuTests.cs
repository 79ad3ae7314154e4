/*
 * Drives the game menus end to end, by button clicks and by pad presses, on a booted game. Each
 * test then checks which route was loaded or which screen is up. Every test registers the scenes,
 * boots and runs five engine seconds so the title menu is up before the first input. Pad tests
 * wait one engine second after each press so the next page is showing.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Downhill.Tests
{
	public class GameMenuTests : EngineTest
	{
		[Fact]
		public void ALockedRouteLeftByThePageArrowsIsNotRiddenTheLastUnlockedOneIs()
		{
			Scenes.Register();
			BootGame();
			Engine.RunSeconds(5f);
			foreach (string button in new[] { "Play", "Select", "NextRoute", "NextMenu", "NextMenu", "NextMenu", "Ride" })
				Click(button);

			// Assert.Single also proves no second route was loaded. That one route must be the
			// race the run controller holds, ALP01_R1, although the page arrows had moved on to a
			// locked route.
			TrackRoute[] routes = Object.FindObjectsOfType<TrackRoute>();
			Assert.Equal("ALP01_R1", Assert.Single(routes).name);
			Assert.Same(routes[0], RunController.CurrentRace);
		}

		[Fact]
		public void ByPadTheMountainPagesNextMountainIsChosenAndRidden()
		{
			Scenes.Register();
			BootGame();
			Engine.RunSeconds(5f);
			Press(RewiredConsts.Action.UI_SUBMIT);
			Engine.RunSeconds(1f);
			// Right on the mountain page moves to the next mountain before the five submits walk
			// on to Ride, so the ridden route is AUT01_R1 rather than ALP01_R1.
			Press(RewiredConsts.Action.UI_NAVI_PRIMARY_RIGHT);
			// Mountain, route, progression page, rider, Ride.
			for (int page = 0; page < 5; page++)
			{
				Press(RewiredConsts.Action.UI_SUBMIT);
				Engine.RunSeconds(1f);
			}

			Assert.Equal("AUT01_R1", RunController.CurrentRace.name);
		}

		[Fact]
		public void ByPadAloneSubmitLeadsThroughThePagesToTheBikeAndCancelBackAPageAtATimeToTheTitle()
		{
			Scenes.Register();
			BootGame();
			Engine.RunSeconds(5f);
			// Play, mountain, route, progression page, rider.
			for (int page = 0; page < 5; page++)
			{
				Press(RewiredConsts.Action.UI_SUBMIT);
				Engine.RunSeconds(1f);
			}
			Assert.NotNull(Object.FindObjectOfType<BikeSelectionScreen>());

			// Cancel is pressed once per expected page, in reverse order of the submits. Each page
			// is checked after a one-second wait, ending on the title screen.
			foreach (System.Type page in new[] { typeof(RiderSelectionScreen), typeof(ProgressionScreen), typeof(RouteSelectionScreen2), typeof(Pelnevia.Downhill.UI.Screens.MainMenuScreen) })
			{
				Press(RewiredConsts.Action.UI_CANCEL);
				Engine.RunSeconds(1f);
				Assert.NotNull(Object.FindObjectOfType(page));
			}
		}
	}
}
