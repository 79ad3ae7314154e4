// Stand-in for UnityEngine.Audio.AudioMixer, AudioMixerSnapshot and AudioMixerGroup (Unity is not on these machines): the mixer keeps the exposed floats set on it and the snapshot it went to last; nothing is mixed.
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

		// Stand-in only: the snapshot of the last transition (the one with the largest weight).
		public AudioMixerSnapshot snapshot { get; private set; }

		public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
		{
			int best = 0;
			for (int i = 1; i < snapshots.Length; i++)
				if (weights[i] > weights[best])
					best = i;
			snapshot = snapshots[best];
		}
	}

	public class AudioMixerSnapshot : Object
	{
	}

	public class AudioMixerGroup : Object
	{
	}
}
