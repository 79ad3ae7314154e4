// Stand-in for UnityEngine.Light and RenderSettings (Unity is not on these machines): light and scene lighting/fog settings kept and given back; nothing is lit.
using UnityEngine.Rendering;

namespace UnityEngine
{
	/// <summary>
	/// Only two light types exist here; Unity's enum also has Spot (0) and area kinds.
	/// </summary>
	public enum LightType
	{
		Directional = 1,
		Point = 2
	}

	/// <summary>
	/// Unity's Exponential mode (2) is absent here; only Linear and ExponentialSquared exist.
	/// </summary>
	public enum FogMode
	{
		Linear = 1,
		ExponentialSquared = 3
	}

	public sealed class Light : Behaviour
	{
		[SerializeField] LightType m_Type = LightType.Point;
		[SerializeField] float m_Intensity = 1f;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] float m_ShadowStrength = 1f;
		[SerializeField] Texture m_Cookie;
		[SerializeField] float m_CookieSize = 10f;

		public LightType type { get { return m_Type; } set { m_Type = value; } }
		public float intensity { get { return m_Intensity; } set { m_Intensity = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public float shadowStrength { get { return m_ShadowStrength; } set { m_ShadowStrength = value; } }
		public Texture cookie { get { return m_Cookie; } set { m_Cookie = value; } }
		public float cookieSize { get { return m_CookieSize; } set { m_CookieSize = value; } }
	}

	public static class RenderSettings
	{
		public static AmbientMode ambientMode { get; set; }
		public static Color ambientSkyColor { get; set; }
		public static Color ambientEquatorColor { get; set; }
		public static Color ambientGroundColor { get; set; }
		public static bool fog { get; set; }
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static Color fogColor { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
		public static Material skybox { get; set; }
	}

	// Lighting is not baked here: updating the environment lighting does nothing.
	public static class DynamicGI
	{
		public static void UpdateEnvironment() { }
	}
}
