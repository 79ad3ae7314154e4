/*
 * Rides from the menus to check two things. A finished run returns to the game menu and can be
 * ridden again in the same session, and a ride sets the global wind and scrolls the route's cloud
 * shadow.
 */
using System.Linq;
using Pelnevia.Downhill.UI.Screens;
using UnityEngine;
using Xunit;

namespace Downhill.Tests
{
	public class RouteTests : EngineTest
	{

		[Fact]
		public void ARouteChosenInTheMenusIsRiddenToTheResultScreenAndBackToTheGameMenuTwiceInOneSession()
		{
			RideFromMenus();
			for (int run = 1; run <= 2; run++)
			{
				// The first pass starts from RideFromMenus. The second needs Ride clicked on the
				// game menu the first pass returned to.
				if (run == 2)
					Click("Ride");
				Assert.NotNull(Object.FindObjectsOfType<TrackRoute>().FirstOrDefault(r => r.name == "ALP01_R1"));
				Hold(RewiredConsts.Action.ACCELERATION_AXIS, 1f, 40f);
				Assert.NotNull(Object.FindObjectsOfType<ResultScreen>().FirstOrDefault());

				Click("Menu");
				Engine.RunSeconds(2f);
				// Single also proves returning did not leave a second game menu behind.
				Assert.True(Object.FindObjectsOfType<GameMenuScreen>().Single().gameObject.activeInHierarchy);
			}
		}

		[Fact]
		public void InARideTheRoutesWindBlowsAndItsCloudShadowScrolls()
		{
			RideFromMenus();
			Transform clouds = Object.FindObjectOfType<CloudShadow>().transform;
			// Position and wind are taken before two seconds run, so both can be shown to change.
			Vector3 cloudsAt = clouds.position;
			Vector4 wind = GlobalWind.WindVector;

			Engine.RunSeconds(2f);
			Assert.NotEqual(cloudsAt, clouds.position);
			// The route's wind area: strength 2 from 90 degrees, varying.
			Assert.InRange(GlobalWind.WindVector.x, 1.5f, 2.5f);
			Assert.NotEqual(wind, GlobalWind.WindVector);
		}
	}
}
