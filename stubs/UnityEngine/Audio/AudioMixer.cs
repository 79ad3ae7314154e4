// Stand-in for UnityEngine.Audio.AudioMixer, AudioMixerSnapshot and AudioMixerGroup (Unity is not on these machines): the mixer keeps the exposed floats set on it; nothing is mixed.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

		public bool SetFloat(string name, float value)
		{
			m_Floats[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value)
		{
			return m_Floats.TryGetValue(name, out value);
		}

		// Snapshots carry no parameter values here, so a transition changes nothing that can be read back.
		public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
		{
		}
	}

	public class AudioMixerSnapshot : Object
	{
	}

	public class AudioMixerGroup : Object
	{
	}
}
