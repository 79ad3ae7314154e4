// Stand-in for UnityEngine.QualitySettings (Unity is not on these machines): keeps the values the
// game sets and gives them back; nothing is rendered.
namespace UnityEngine
{
	public enum ShadowQuality
	{
		Disable = 0,
		HardOnly = 1,
		All = 2
	}

	public enum ShadowResolution
	{
		Low = 0,
		Medium = 1,
		High = 2,
		VeryHigh = 3
	}

	public enum ShadowProjection
	{
		CloseFit = 0,
		StableFit = 1
	}

	public enum AnisotropicFiltering
	{
		Disable = 0,
		Enable = 1,
		ForceEnable = 2
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
		public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
		public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
		public static float shadowDistance { get; set; } = 150f;
		public static int shadowCascades { get; set; } = 4;
		public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.High;
		public static ShadowProjection shadowProjection { get; set; } = ShadowProjection.StableFit;
		public static int particleRaycastBudget { get; set; } = 4096;
		public static bool softParticles { get; set; } = true;
	}
}
