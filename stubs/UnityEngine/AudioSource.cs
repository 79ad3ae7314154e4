// Stand-in for UnityEngine.AudioSource and AudioClip (Unity is not on these machines): no sound; a source keeps its settings and is playing for its clip's length (scaled by pitch, in unscaled time), while looping, or until Stop, Pause or disabling.
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		// A blank placeholder clip: silent, one second long.
		public float length { get { return 1f; } }
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f;
		[SerializeField] float m_Pitch = 1f;
		[SerializeField] bool m_Loop;
		[SerializeField] bool m_Mute;
		[SerializeField] float m_SpatialBlend;
		[SerializeField] AudioMixerGroup m_Output;
		bool m_Playing;
		float m_Start;
		float m_PausedAt = -1f;
		float m_OneShotsEnd;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }
		public float spatialBlend { get { return m_SpatialBlend; } set { m_SpatialBlend = Mathf.Clamp01(value); } }
		public AudioMixerGroup outputAudioMixerGroup { get { return m_Output; } set { m_Output = value; } }

		float Length { get { return m_Clip != null ? m_Clip.length : 0f; } }
		float Position { get { return m_PausedAt >= 0f ? m_PausedAt : (Time.unscaledTime - m_Start) * m_Pitch; } }

		public float time
		{
			get
			{
				float p = Math.Max(0f, Position);
				return !m_Playing ? 0f : m_Loop && Length > 0f ? p % Length : Math.Min(p, Length);
			}
		}

		public bool isPlaying
		{
			get { return m_PausedAt < 0f && (m_Playing && (m_Loop || Position < Length) || Time.unscaledTime < m_OneShotsEnd); }
		}

		// Resumes a paused source, else starts the clip from the beginning.
		public void Play()
		{
			m_Start = Time.unscaledTime - (m_Playing && m_PausedAt >= 0f ? m_PausedAt / m_Pitch : 0f);
			m_PausedAt = -1f;
			m_Playing = m_Clip != null;
		}

		public void PlayDelayed(float delay)
		{
			Stop();
			Play();
			m_Start += delay;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip != null)
				m_OneShotsEnd = Math.Max(m_OneShotsEnd, Time.unscaledTime + clip.length / m_Pitch);
		}

		public void Pause()
		{
			if (m_Playing && m_PausedAt < 0f)
				m_PausedAt = Position;
		}

		public void Stop()
		{
			m_Playing = false;
			m_PausedAt = -1f;
			m_OneShotsEnd = 0f;
		}

		internal override void OnBecameInactive()
		{
			Stop();
		}

		internal override void OnEnabledLost()
		{
			Stop();
		}
	}
}
