// Stand-in for UnityEngine.Rendering's ShadowCastingMode and AmbientMode (Unity is not on these machines): the values renderers and RenderSettings keep.
namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
		Off = 0,
		On = 1
	}

	public enum AmbientMode
	{
		Skybox = 0,
		Trilight = 1
	}
}
