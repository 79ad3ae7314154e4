// Ring buffer of the most recent Vector3 samples: average.
using UnityEngine;

public class VectorSmoother
{
	private Vector3[] m_samples;
	private int m_next;

	public void Initialize(int size)
	{
		m_samples = new Vector3[size];
		// Slots start as zero vectors, so early averages lean toward zero.
		m_next = 0;
	}

	public int GetSize()
	{
		return m_samples.Length;
	}

	public void Add(Vector3 value)
	{
		m_samples[m_next] = value;
		m_next = (m_next + 1) % m_samples.Length;
	}

	public Vector3 GetAverage()
	{
		Vector3 sum = Vector3.zero;
		foreach (Vector3 s in m_samples)
		{
			sum += s;
		}
		// Divides by size, not by samples added: size 4 holding only (4,0,0) gives (1,0,0).
		return sum / m_samples.Length;
	}
}
