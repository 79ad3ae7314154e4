/*
 * Checks small game pieces one at a time, building each object directly without booting the game:
 * time conversion and formatting, chunk heights, a camera blend, a progress bar prefab and an idle
 * node read from JSON.
 */
using Pelnevia.Downhill.Environment.Animals.Flocking.Movement;
using Pelnevia.Downhill.TerrainSystem.Data;
using UnityEngine;
using Xunit;

namespace Downhill.Tests
{
	public class CoreTests : EngineTest
	{
		[Fact]
		public void TimeConversionRoundsSecondsUpToWholeMilliseconds()
		{
			// 1.2341 s is 1234.1 ms, and expecting 1235 rather than 1234 is what shows the
			// rounding goes up.
			Assert.Equal(1235, TimeConversion.ToMilliseconds(1.2341f));
			Assert.Equal(new long[] { 500, 2000 }, TimeConversion.ToMilliseconds(new[] { 0.5f, 2f }));
			float[] seconds = TimeConversion.ToSeconds(new long[] { 1500, 1 });
			Assert.Equal(1.5f, seconds[0], 5);
			Assert.Equal(0.001f, seconds[1], 5);
		}

		[Fact]
		public void TextFormatterWritesRunTimesAndTopPercentages()
		{
			// 75.5 s is 1 minute 15.5 seconds, written with two decimals; a negative time keeps
			// its sign ahead of the minutes.
			Assert.Equal("1:15.50", TextFormatter2.FormatTime(75.5f));
			Assert.Equal("-0:03.00", TextFormatter2.FormatTime(-3f));
			Assert.Equal("5.25", TextFormatter2.FormatTime(5.25f, true, false));
			Assert.Equal("2:05", TextFormatter2.FormatTime(125f, false));
			// Expected outputs: 3 of 100 gives 3, 3 of 200 (1.5%) gives 2, 27 of 100 gives 30,
			// while 80 of 100 and 1 of 100 give null.
			Assert.Equal("3", TextFormatter2.FormatCompletion(3, 100));
			Assert.Equal("2", TextFormatter2.FormatCompletion(3, 200));
			Assert.Equal("30", TextFormatter2.FormatCompletion(27, 100));
			Assert.Null(TextFormatter2.FormatCompletion(80, 100));
			Assert.Null(TextFormatter2.FormatCompletion(1, 100));
		}

		[Fact]
		public void ChunkDataKeepsEachHeightAtItsOwnGridPoint()
		{
			ChunkData chunk = ScriptableObject.CreateInstance<ChunkData>();
			chunk.Initialize(3);

			chunk.SetHeight(5, 2, 1.5f);
			chunk.SetHeight(31, 31, -2f);

			Assert.Equal(1.5f, chunk.GetHeight(5, 2));
			// The swapped coordinates read 0, so x and y are not interchangeable in the grid.
			Assert.Equal(0f, chunk.GetHeight(2, 5));
			Assert.Equal(-2f, chunk.GetHeight(31, 31));
			Assert.Equal(3, chunk.Hash);
		}

		[Fact]
		public void CameraBlendCarriesTheCameraOntoTheVolumeAndLetsGoAfterReset()
		{
			Transform rig = new GameObject("Rig").transform;
			rig.rotation = Quaternion.Euler(0f, 90f, 0f);
			// Yawing the rig 90 degrees turns the volume's local (0, 2, 5) into the world offset
			// (5, 2, 0), so with the rig at (10, 0, 0) the camera should end at (15, 2, 0).
			rig.position = new Vector3(10f, 0f, 0f);
			Transform volume = new GameObject("Volume").transform;
			volume.SetParent(rig, false);
			volume.localPosition = new Vector3(0f, 2f, 5f);
			Transform camera = new GameObject("Camera").transform;

			CameraBlend blend = new CameraBlend();
			blend.Start(volume, 1f, 0.5f);
			for (int frame = 0; frame < 30; frame++)
			{
				Engine.Frame();
				Assert.True(blend.Step(camera, Time.deltaTime));
			}
			Assert.True((camera.position - new Vector3(15f, 2f, 0f)).magnitude < 1e-3f);
			Assert.True(Quaternion.Angle(camera.rotation, volume.rotation) < 0.01f);

			// After Reset, Step must start returning false within 20 to 30 steps of
			// Engine.FrameTime each.
			blend.Reset(0.5f);
			int framesToRelease = 0;
			while (blend.Step(camera, Engine.FrameTime))
				framesToRelease++;
			Assert.InRange(framesToRelease, 20, 30);
		}

		[Fact]
		public void ProgressBarFromAPrefabFillsItsOwnBar()
		{
			ProgressBar prefab = Resources.Load<ProgressBar>("Tests/ProgressBar");
			ProgressBar bar = Object.Instantiate(prefab);

			bar.SetProgress(0.25f);

			// The instance's bar is filled through anchorMax.x while the prefab's bar keeps (0.5,
			// 0.5), so SetProgress changes only the instance's own child.
			RectTransform filled = (RectTransform)bar.transform.Find("m_bar");
			Assert.Equal(new Vector2(0.25f, 1f), filled.anchorMax);
			Assert.Equal(new Vector2(0.5f, 0.5f), ((RectTransform)prefab.transform.Find("m_bar")).anchorMax);
		}

		[Fact]
		public void IdleNodeFromDataCentresOnItsSpotsAndHandsThemOut()
		{
			IdleNode node = JsonUtility.FromJson<IdleNode>("{\"m_ID\":7,\"m_spots\":[{\"x\":0,\"y\":0,\"z\":0},{\"x\":4,\"y\":2,\"z\":0}]}");

			// The centre is the mean of the two spots, (0+4)/2 and (2+0)/2, giving (2, 1, 0).
			node.RecalculatePosition();

			Assert.Equal(7, node.ID);
			Assert.Equal(new Vector3(2f, 1f, 0f), node.position);
			node.MarkSpotUsed(node.FindFreeSpotIndex());
			Assert.Equal(1, node.FindFreeSpotIndex());
			node.MarkSpotUsed(1);
			Assert.Equal(-1, node.FindFreeSpotIndex());
			node.ClearSpotStates();
			Assert.Equal(0, node.FindFreeSpotIndex());
		}
	}
}
