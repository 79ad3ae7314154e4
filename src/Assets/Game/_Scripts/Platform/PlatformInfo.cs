// Which platform and build flavour this is; a build is a Demo when GameConfig sets any demo/showcase option.
using Pelnevia.Downhill.Config;

namespace Pelnevia.Platforms
{
	public static class PlatformInfo
	{
		public static bool IsCurrentPlatform(TargetPlatform platform)
		{
			GameConfigSettings config = GameConfig.ActiveConfig;
			bool demo = config.oneMinuteDemo || config.idleTimeout || config.highscoreScreenShowcaseMode;
			TargetPlatform current = TargetPlatform.PC | (demo ? TargetPlatform.Demo : TargetPlatform.Release);
			return (platform & current) == current;
		}
	}
}
