// Stand-in for PostProcessing v2's effect settings and parameters (PostProcessing is not on these machines): each effect keeps the parameter values set on it; nothing is rendered.
using System;

namespace UnityEngine.Rendering.PostProcessing
{
	public enum KernelSize
	{
		Small = 0,
		Medium = 1,
		Large = 2,
		VeryLarge = 3
	}

	public enum AmbientOcclusionMode
	{
		ScalableAmbientObscurance = 0,
		MultiScaleVolumetricObscurance = 1
	}

	public enum AmbientOcclusionQuality
	{
		Lowest = 0,
		Low = 1,
		Medium = 2,
		High = 3,
		Ultra = 4
	}

	/// <summary>
	/// Unlike PostProcessing v2's ParameterOverride, this stub has no overrideState flag, no
	/// Override method and no implicit conversion to T, so every parameter is read and written only
	/// through its value field.
	/// </summary>
	[Serializable]
	public class ParameterOverride<T>
	{
		public T value;
	}

	[Serializable] public sealed class FloatParameter : ParameterOverride<float> { }
	[Serializable] public sealed class BoolParameter : ParameterOverride<bool> { }
	[Serializable] public sealed class KernelSizeParameter : ParameterOverride<KernelSize> { }
	[Serializable] public sealed class AmbientOcclusionModeParameter : ParameterOverride<AmbientOcclusionMode> { }
	[Serializable] public sealed class AmbientOcclusionQualityParameter : ParameterOverride<AmbientOcclusionQuality> { }

	public class PostProcessEffectSettings : ScriptableObject
	{
		public BoolParameter enabled = new BoolParameter();
	}

	public sealed class DepthOfField : PostProcessEffectSettings
	{
		public FloatParameter focusDistance = new FloatParameter { value = 10f };
		public FloatParameter aperture = new FloatParameter { value = 5.6f };
		public FloatParameter focalLength = new FloatParameter { value = 50f };
		public KernelSizeParameter kernelSize = new KernelSizeParameter { value = KernelSize.Medium };
	}

	public sealed class AmbientOcclusion : PostProcessEffectSettings
	{
		public AmbientOcclusionModeParameter mode = new AmbientOcclusionModeParameter { value = AmbientOcclusionMode.MultiScaleVolumetricObscurance };
		public FloatParameter intensity = new FloatParameter();
		public FloatParameter radius = new FloatParameter { value = 0.25f };
		public AmbientOcclusionQualityParameter quality = new AmbientOcclusionQualityParameter { value = AmbientOcclusionQuality.Medium };
	}
}
