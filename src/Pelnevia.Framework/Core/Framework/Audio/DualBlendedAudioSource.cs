/*
 * Both looping sources are added to the parent's GameObject and start at volume 0. SetVolume and
 * SetPitch only store clamped values, and Update writes them to the sources. Nothing is heard
 * until Update runs after a nonzero SetVolume.
 */
using UnityEngine;

namespace Pelnevia.Framework.Audio
{
	// Two looping sources on one transform, cross-faded: the first two clips of a group, blended by pitch (0..1).
	public class DualBlendedAudioSource
	{
		private readonly AudioSource m_low;
		private readonly AudioSource m_high;
		private float m_volume;
		private float m_pitch;

		public DualBlendedAudioSource(Transform parent)
		{
			m_low = CreateSource(parent);
			m_high = CreateSource(parent);
		}

		private static AudioSource CreateSource(Transform parent)
		{
			AudioSource source = parent.gameObject.AddComponent<AudioSource>();
			source.loop = true;
			source.spatialBlend = 1f;
			source.volume = 0f;
			return source;
		}

		public void Play(AudioClipGroup group)
		{
			Play(m_low, group.GetClip(0), group);
			// A one-clip group plays that clip on both sources.
			Play(m_high, group.GetClip(1) ?? group.GetClip(0), group);
		}

		private static void Play(AudioSource source, AudioClip clip, AudioClipGroup group)
		{
			// A source already playing this clip keeps running, so calling Play every frame does
			// not restart the loop.
			if (source.clip == clip && source.isPlaying)
				return;
			source.clip = clip;
			source.outputAudioMixerGroup = group.Output;
			if (clip != null)
				source.Play();
			else
				source.Stop();
		}

		// Silent, until played at a volume again.
		public void Stop()
		{
			// The sources keep playing, but at zero volume; Update is called so the silence takes
			// effect at once.
			SetVolume(0f);
			Update();
		}

		public void SetVolume(float volume)
		{
			m_volume = Mathf.Clamp01(volume);
		}

		public void SetPitch(float pitch)
		{
			m_pitch = Mathf.Clamp01(pitch);
		}

		public void Update()
		{
			// For example, volume 0.5 and pitch 0.25 give low 0.375, high 0.125, and a playback
			// pitch of 0.9 on both. The playback pitch ranges from 0.8 to 1.2.
			m_low.volume = m_volume * (1f - m_pitch);
			m_high.volume = m_volume * m_pitch;
			m_low.pitch = 0.8f + 0.4f * m_pitch;
			m_high.pitch = m_low.pitch;
		}
	}
}
