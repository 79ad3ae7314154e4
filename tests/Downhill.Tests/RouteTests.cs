using System.Linq;
using Pelnevia.Downhill.UI.Screens;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Downhill.Tests
{
	public class RouteTests : EngineTest
	{
		static void Click(string name)
		{
			Object.FindObjectsOfType<Button>().First(b => b.name == name).OnPointerClick(new PointerEventData(EventSystem.current));
			Engine.RunSeconds(2f);
		}

		[Fact]
		public void ARouteChosenInTheMenusIsRiddenToTheResultScreen()
		{
			Scenes.Register();
			BootGame();
			Engine.RunSeconds(5f);
			foreach (string button in new[] { "Play", "Select", "Select", "Next", "Next", "Ride" })
				Click(button);
			Assert.NotNull(Object.FindObjectsOfType<TrackRoute>().FirstOrDefault(r => r.name == "ALP01_R1"));

			Rewired.ReInput.players.GetPlayer(0).SetAxis(RewiredConsts.Action.ACCELERATION_AXIS, 1f);
			Engine.RunSeconds(40f);

			Assert.NotNull(Object.FindObjectsOfType<ResultScreen>().FirstOrDefault());
		}
	}
}
