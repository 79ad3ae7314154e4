using Pelnevia.Framework.Culling;
using UnityEngine;

// Holds what terrain chunk culling works from: the build's culling settings and the camera of the active rig.
public static class GeoChunkManager
{
	private static CullingGroupSettings s_settings;
	private static Camera s_camera;

	public static void SetCullingSettings(CullingGroupSettings settings)
	{
		s_settings = settings;
	}

	public static void SetCamera(Camera camera)
	{
		s_camera = camera;
	}
}
