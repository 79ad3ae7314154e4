using System;

namespace Pelnevia.Framework.Culling
{
	// The build's culling settings (GameConfigSettings.cullingSettings), handed to GeoChunkManager at boot.
	[Serializable]
	public class CullingGroupSettings
	{
	}
}
