using System.Linq;
using Pelnevia.Downhill.UI.Screens;
using UnityEngine;
using Xunit;

namespace Downhill.Tests
{
	public class RouteTests : EngineTest
	{

		[Fact]
		public void ARouteChosenInTheMenusIsRiddenToTheResultScreen()
		{
			RideFromMenus();
			Assert.NotNull(Object.FindObjectsOfType<TrackRoute>().FirstOrDefault(r => r.name == "ALP01_R1"));

			Rewired.ReInput.players.GetPlayer(0).SetAxis(RewiredConsts.Action.ACCELERATION_AXIS, 1f);
			Engine.RunSeconds(40f);

			Assert.NotNull(Object.FindObjectsOfType<ResultScreen>().FirstOrDefault());
		}
	}
}
