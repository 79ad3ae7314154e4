using UnityEngine;
using UnityEngine.Audio;

namespace Pelnevia.Framework.Audio
{
	// The game's mixers: Master exposes VolMaster, VolUI, VolMusic and VolSFX; SFX switches between its two snapshots.
	[CreateAssetMenu(fileName = "AudioMixerGroups", menuName = "Pelnevia Industries/Audio/Mixer Groups")]
	public class MixerGroups : ScriptableObject
	{
		/// <summary>
		/// Assigned in the asset created from the Create menu. A field left empty stays null.
		/// </summary>
		public AudioMixer Master;
		public AudioMixer SFX;
		public AudioMixerSnapshot SFX_On;
		public AudioMixerSnapshot SFX_Off;
	}
}
