/*
 * After riding from the menus, casts a ray down from five metres above the bike onto the ground
 * layer. It checks which terrain chunk the ray hits, which chunks have colliders, and that the hit
 * height lies on the trail's slope.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Downhill.Tests
{
	public class TerrainTests : EngineTest
	{
		[Fact]
		public void ARouteLoadBuildsTheTerrainChunksInTheCameraViewAndTheBikeStandsOnTheCarvedTrail()
		{
			RideFromMenus();

			string[] shown = Object.FindObjectsOfType<MeshCollider>().Select(c => c.name).ToArray();
			Transform bike = Object.FindObjectOfType<VehicleController>().transform;
			Assert.True(Physics.Raycast(bike.position + Vector3.up * 5f, Vector3.down, out RaycastHit hit, 20f, LayerMask.GetMask(LayerNames.GroundLayerName)));
			Assert.Equal("chunk_8255", hit.collider.name);
			Assert.Contains("chunk_8255", shown);
			Assert.DoesNotContain("chunk_9151", shown);
			// The hit must be 0.4 to 0.6 above the line y = -0.15·z. At z = 10 that means between
			// -1.1 and -0.9.
			Assert.InRange(hit.point.y, -0.15f * bike.position.z + 0.4f, -0.15f * bike.position.z + 0.6f);
		}
	}
}
