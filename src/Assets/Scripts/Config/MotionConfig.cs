/*
 * Obsolete streaming settings: any reference raises a compiler warning that points to GameConfig
 * instead.
 */
using System;
using UnityEngine;

[Obsolete( "Use GameConfig for global configuration values")]
public static class LevelStreamingSettings
{
	public static float SectionLoadDistance = 25.0f;
	public static float SectionUnloadDistance = 12;
	[Obsolete("Load one section ahead, will be completely removed when switching to chunk based level loading system.")]
	public static bool LoadNextSectionAhead = true;
}
