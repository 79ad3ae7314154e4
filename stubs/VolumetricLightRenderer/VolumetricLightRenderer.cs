// Stand-in for the Volumetric Lights asset's VolumetricLightRenderer and VolumetricLight (the asset is not on these machines): they keep their resolution and sample count; nothing is rendered.
using UnityEngine;

public class VolumetricLightRenderer : MonoBehaviour
{
	public enum VolumtericResolution
	{
		Full = 0,
		Half = 1,
		Quarter = 2
	}

	public VolumtericResolution Resolution = VolumtericResolution.Half;
}

public class VolumetricLight : MonoBehaviour
{
	public int SampleCount = 8;
}
