/*
 * The Instance getter builds the component and its looping AudioSource on first use, on an object
 * kept across scene loads. Play reuses that single source.
 */
using UnityEngine;

namespace Pelnevia.Framework.Audio
{
	// The one looping 2D sound: playing a clip replaces the previous loop.
	public class AudioLoopSFX : MonoBehaviour
	{
		private static AudioLoopSFX s_instance;
		private AudioSource m_source;

		public static AudioLoopSFX Instance
		{
			get
			{
				// Unity's null check also matches a destroyed instance, so a destroyed player is
				// rebuilt on the next access.
				if (s_instance == null)
				{
					GameObject obj = new GameObject("AudioLoopSFX");
					DontDestroyOnLoad(obj);
					s_instance = obj.AddComponent<AudioLoopSFX>();
					s_instance.m_source = obj.AddComponent<AudioSource>();
					s_instance.m_source.loop = true;
				}
				return s_instance;
			}
		}

		/// <summary>
		/// The clip restarts from its beginning even when it is the clip already looping.
		/// </summary>
		public void Play(AudioClip clip)
		{
			m_source.Stop();
			m_source.clip = clip;
			m_source.Play();
		}
	}
}
