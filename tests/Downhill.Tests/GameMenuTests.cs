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

			TrackRoute[] routes = Object.FindObjectsOfType<TrackRoute>();
			Assert.Equal("ALP01_R1", Assert.Single(routes).name);
			Assert.Same(routes[0], RunController.CurrentRace);
		}
	}
}
