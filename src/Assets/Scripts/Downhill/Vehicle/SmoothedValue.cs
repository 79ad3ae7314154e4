// Ring buffer of the most recent float samples: average and peak.
public class SmoothedValue
{
	private float[] m_samples;
	private int m_next;

	/// <summary>
	/// Must precede other calls; every slot holds value, so Average returns value until size
	/// samples replace it.
	/// </summary>
	public void Initialize(int size, float value)
	{
		m_samples = new float[size];
		Fill(value);
	}

	public void Fill(float value)
	{
		for (int i = 0; i < m_samples.Length; i++)
		{
			m_samples[i] = value;
		}
		m_next = 0;
	}

	public void Add(float value)
	{
		m_samples[m_next] = value;
		// Wraps past the last slot, overwriting the oldest; size 3 after adds a, b, c, d holds d,
		// b, c.
		m_next = (m_next + 1) % m_samples.Length;
	}

	public float Average()
	{
		float sum = 0f;
		foreach (float s in m_samples)
		{
			sum += s;
		}
		return sum / m_samples.Length;
	}

	public float Peak()
	{
		float peak = m_samples[0];
		foreach (float s in m_samples)
		{
			if (s > peak)
			{
				peak = s;
			}
		}
		return peak;
	}
}
