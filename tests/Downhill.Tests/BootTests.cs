/*
 * Boots the game through its boot scene and drives it by clicking buttons by name, then checks
 * which screen components exist and which texts show after the engine has run for given seconds.
 */
using System.Linq;
using Pelnevia.Downhill.UI.Screens;
using UnityEngine;
using Xunit;

namespace Downhill.Tests
{
	public class BootTests : EngineTest
	{
		/// <summary>
		/// Gives the first object of type T the engine finds, or null when there is none; a null
		/// result is how these tests tell that a screen is gone.
		/// </summary>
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

		[Fact]
		public void DeutschAppliedInTheSettingsShowsTheMainMenuInGerman()
		{
			BootGame();
			Engine.RunSeconds(5f);
			foreach (string button in new[] { "Settings", "Next", "Apply", "Back" })
				Click(button);

			Assert.Contains("Spiel starten", Texts());
			Assert.DoesNotContain("Start Game", Texts());
		}

		[Fact]
		public void WithNoFeedbackServerFeedbackOpensNoFormAndSaysForAWhileThatTheServerIsOffline()
		{
			// Port 1 on the loopback address is where this test expects no feedback server to
			// answer; the variable is cleared again at the end.
			System.Environment.SetEnvironmentVariable("DOWNHILL_SERVICES_URL", "http://127.0.0.1:1");
			BootGame();
			Engine.RunSeconds(5f);

			Click("Feedback");
			Assert.Contains("The feedback server is offline.", Texts());
			Assert.Empty(Object.FindObjectsOfType<TMPro.TMP_InputField>());
			// Together with the second inside Click, the offline message is expected to be gone
			// four seconds after the click.
			Engine.RunSeconds(3f);
			Assert.DoesNotContain("The feedback server is offline.", Texts());
			System.Environment.SetEnvironmentVariable("DOWNHILL_SERVICES_URL", null);
		}
	}
}
