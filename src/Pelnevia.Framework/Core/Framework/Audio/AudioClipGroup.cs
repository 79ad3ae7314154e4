/*
 * Holds a serialized clip array with its mixer output and 3D flag. GetClip picks a clip by index
 * and GetRandomClip picks one at random; both give null past the end or on an empty array.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Pelnevia.Framework.Audio
{
	// A set of interchangeable clips: each play picks one of them.
	public class AudioClipGroup : MonoBehaviour
	{
		[SerializeField] private AudioClip[] m_clips;
		[SerializeField] private AudioMixerGroup m_output;
		[SerializeField] private bool m_is3DSound;

		public bool Is3DSound { get { return m_is3DSound; } }

		public AudioMixerGroup Output { get { return m_output; } }

		public AudioClip GetClip(int index)
		{
			// A negative index still reaches the array and throws.
			return index < m_clips.Length ? m_clips[index] : null;
		}

		public AudioClip GetRandomClip()
		{
			// The int overload of Random.Range excludes its upper bound, so each index from 0 to
			// Length-1 can come up.
			return m_clips.Length > 0 ? m_clips[Random.Range(0, m_clips.Length)] : null;
		}
	}
}
