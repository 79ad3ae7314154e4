// Stand-in for UnityEngine.Gradient (Unity is not on these machines): colour and alpha keys blended linearly by Evaluate, clamped outside the keys.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct GradientColorKey
	{
		public Color color;
		public float time;

		public GradientColorKey(Color col, float time)
		{
			color = col;
			this.time = time;
		}
	}

	[Serializable]
	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;

		public GradientAlphaKey(float alpha, float time)
		{
			this.alpha = alpha;
			this.time = time;
		}
	}

	[Serializable]
	public class Gradient
	{
		[SerializeField] private GradientColorKey[] m_ColorKeys;
		[SerializeField] private GradientAlphaKey[] m_AlphaKeys;

		public Gradient()
		{
			m_ColorKeys = new[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
			m_AlphaKeys = new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
		}

		public GradientColorKey[] colorKeys
		{
			get { return m_ColorKeys == null ? new GradientColorKey[0] : (GradientColorKey[])m_ColorKeys.Clone(); }
			set
			{
				m_ColorKeys = value == null ? new GradientColorKey[0] : (GradientColorKey[])value.Clone();
				Array.Sort(m_ColorKeys, (a, b) => a.time.CompareTo(b.time));
			}
		}

		public GradientAlphaKey[] alphaKeys
		{
			get { return m_AlphaKeys == null ? new GradientAlphaKey[0] : (GradientAlphaKey[])m_AlphaKeys.Clone(); }
			set
			{
				m_AlphaKeys = value == null ? new GradientAlphaKey[0] : (GradientAlphaKey[])value.Clone();
				Array.Sort(m_AlphaKeys, (a, b) => a.time.CompareTo(b.time));
			}
		}

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			this.colorKeys = colorKeys;
			this.alphaKeys = alphaKeys;
		}

		/// <summary>
		/// Evaluate always blends linearly between neighbouring keys. Unity's Gradient also has a
		/// mode that steps from key to key without blending, and this stub has no such mode.
		/// </summary>
		public Color Evaluate(float time)
		{
			Color c = Color.white;
			GradientColorKey[] ck = m_ColorKeys;
			if (ck != null && ck.Length > 0)
			{
				int last = ck.Length - 1;
				if (time <= ck[0].time)
					c = ck[0].color;
				else if (time >= ck[last].time)
					c = ck[last].color;
				else
				{
					int i = 0;
					while (i < last - 1 && time >= ck[i + 1].time)
						i++;
					float span = ck[i + 1].time - ck[i].time;
					float t = span > 0f ? (time - ck[i].time) / span : 0f;
					c = Color.LerpUnclamped(ck[i].color, ck[i + 1].color, t);
				}
			}
			float alpha = 1f;
			GradientAlphaKey[] ak = m_AlphaKeys;
			if (ak != null && ak.Length > 0)
			{
				int last = ak.Length - 1;
				if (time <= ak[0].time)
					alpha = ak[0].alpha;
				else if (time >= ak[last].time)
					alpha = ak[last].alpha;
				else
				{
					int i = 0;
					while (i < last - 1 && time >= ak[i + 1].time)
						i++;
					float span = ak[i + 1].time - ak[i].time;
					float t = span > 0f ? (time - ak[i].time) / span : 0f;
					alpha = Mathf.LerpUnclamped(ak[i].alpha, ak[i + 1].alpha, t);
				}
			}
			return new Color(c.r, c.g, c.b, alpha);
		}
	}
}
