/*
 * Rides from the menus at full throttle and checks three things: the SFX mixer snapshot, the
 * bike's wind and rolling sounds being audible five seconds in, and every one of its audio sources
 * being silent once the route is finished at thirty.
 */
using System.Linq;
using Pelnevia.Framework.Audio;
using UnityEngine;
using Xunit;

namespace Downhill.Tests
{
	public class SoundTests : EngineTest
	{
		[Fact]
		public void TheSfxAreOnOnceLoadedAndTheBikesRidingSoundsPlayFromTheRidesStartToItsEnd()
		{
			RideFromMenus();
			Assert.Equal("SFX_On", Resources.Load<MixerGroups>(ConfigPaths.AudioMixerGroupsPath).SFX.snapshot.name);

			Rewired.Player pad = Rewired.ReInput.players.GetPlayer(0);
			pad.SetAxis(RewiredConsts.Action.ACCELERATION_AXIS, 1f);
			Engine.RunSeconds(5f);
			// All AudioSources on the BikerAudio object. The two sounds are picked by clip name,
			// skipping sources with no clip.
			AudioSource[] sources = Object.FindObjectOfType<BikerAudio>().GetComponents<AudioSource>();
			Assert.True(sources.First(s => s.clip != null && s.clip.name == "WindLow").volume > 0f);
			Assert.True(sources.First(s => s.clip != null && s.clip.name == "DirtRoll").volume > 0f);

			Engine.RunSeconds(25f);
			Assert.True(RunController.CurrentRace.IsFinished);
			Assert.All(sources, s => Assert.Equal(0f, s.volume));
		}
	}
}
