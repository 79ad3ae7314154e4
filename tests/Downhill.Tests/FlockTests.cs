using System.Linq;
using UnityEngine;
using Xunit;

namespace Downhill.Tests
{
	public class FlockTests : EngineTest
	{
		// The route's flock sits by the track at z 90 until the rider passes it, then flies up.
		[Fact]
		public void BirdsSittingByTheTrackFlyUpWhenTheRiderPasses()
		{
			RideFromMenus();
			// The axis stays at 1 (this is not Hold), so the rider keeps accelerating through both
			// waits.
			Rewired.ReInput.players.GetPlayer(0).SetAxis(RewiredConsts.Action.ACCELERATION_AXIS, 1f);
			Engine.RunSeconds(10f);
			BirdController[] birds = Object.FindObjectsOfType<BirdController>();
			Assert.Equal(3, birds.Length);
			// Every bird must climb 3 above the highest sitting bird.
			float sitting = birds.Max(b => b.transform.position.y);

			Engine.RunSeconds(5f);
			// Past z 95, the rider has gone by the flock at z 90.
			Assert.True(PlayerManager.FirstPlayer.Controller.SeatTransform.position.z > 95f);
			Assert.All(birds, b => Assert.True(b.transform.position.y > sitting + 3f));
		}
	}
}
