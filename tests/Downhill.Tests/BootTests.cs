using System.Linq;
using Pelnevia.Downhill.UI.Screens;
using UnityEngine;
using Xunit;

namespace Downhill.Tests
{
	public class BootTests : EngineTest
	{
		static T Shown<T>() where T : Component
		{
			return Object.FindObjectsOfType<T>().FirstOrDefault();
		}

		[Fact]
		public void TheBootSceneShowsTheSplashThenTheMainMenuWhoseButtonsLeadOn()
		{
			BootGame();

			Assert.NotNull(Shown<SplashScreen>());
			Engine.RunSeconds(5f);
			Assert.Null(Shown<SplashScreen>());
			Assert.NotNull(Shown<MainMenuScreen>());

			Click("Settings");
			Assert.NotNull(Shown<SettingsScreen>());
			Click("Back");
			Assert.NotNull(Shown<MainMenuScreen>());
			Click("Play");
			Assert.NotNull(Shown<GameMenuScreen>());
		}
	}
}
