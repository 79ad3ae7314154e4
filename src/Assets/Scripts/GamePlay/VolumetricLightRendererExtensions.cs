using UnityEngine;

// The game's addition to the Volumetric Lights renderer: applies a graphics quality level.
public static class VolumetricLightRendererExtensions
{
	/// <summary>
	/// Toggles the renderer and sets its resolution, then pushes the sample count to every
	/// VolumetricLight found at call time. Lights created later keep their own count.
	/// </summary>
	public static void UpdateSettings(this VolumetricLightRenderer renderer, bool enabled, VolumetricLightRenderer.VolumtericResolution resolution, int sampleCount)
	{
		renderer.enabled = enabled;
		renderer.Resolution = resolution;
		foreach (VolumetricLight light in Object.FindObjectsOfType<VolumetricLight>())
			light.SampleCount = sampleCount;
	}
}
