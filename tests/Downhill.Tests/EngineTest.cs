using System;
using System.Collections;
using System.Reflection;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Downhill.Tests
{
	// Each test starts from a fresh engine and its own persistent-data folder.
	public abstract class EngineTest : IDisposable
	{
		/// <summary>
		/// "N" gives 32 hex digits with no dashes; xUnit builds a new instance for each test, so
		/// each test gets its own folder.
		/// </summary>
		protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "downhill-tests-" + Guid.NewGuid().ToString("N"));

		protected EngineTest()
		{
			// This is set before anything of the game runs in the test, so the game's files go to
			// this folder.
			Environment.SetEnvironmentVariable("DOWNHILL_DATA_PATH", DataPath);
			Engine.Reset();
			// The game's own signal that drops the settings singleton, so each test loads its own files.
			EventBus.Publish(GameEvent.Update);
			// The game's event bus is static, as in the game; a new test starts with no listeners.
			((IDictionary)typeof(EventBus).GetField("m_listeners", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		}

		// What the player does: play the boot scene, whose object carries GameBootstrap, for one frame.
		protected static void BootGame()
		{
			UnityEngine.SceneManagement.SceneManager.RegisterScene("Boot", () => new GameObject("GameBootstrap").AddComponent<GameBootstrap>());
			// This loads by index, not by the name registered above.
			UnityEngine.SceneManagement.SceneManager.LoadScene(0);
			Engine.Frame();
		}

		// What a person does: the player program's click on the shown button with that name, then a second passes.
		protected static void Click(string name)
		{
			Program.Click(name);
			// One second of frames lets the screen change finish before the next step.
			Engine.RunSeconds(1f);
		}

		// As the player program's press: the gamepad button bound to the action, held for three frames.
		protected static void Press(int action)
		{
			Rewired.Player pad = Rewired.ReInput.players.GetPlayer(0);
			pad.SetButton(action, true);
			// The trailing frame lets the release be read before the caller goes on.
			Engine.RunFrames(3);
			pad.SetButton(action, false);
			Engine.Frame();
		}

		// As the player program's hold: the action's gamepad axis and button at that value for those seconds, then released.
		protected static void Hold(int action, float value, float seconds)
		{
			Rewired.Player pad = Rewired.ReInput.players.GetPlayer(0);
			pad.SetAxis(action, value);
			// The button is down only for a non-zero value, so a value of 0 holds neither the axis
			// nor the button.
			pad.SetButton(action, value != 0f);
			Engine.RunSeconds(seconds);
			pad.SetAxis(action, 0f);
			pad.SetButton(action, false);
			Engine.Frame();
		}

		// The texts shown: each active text object's.
		protected static string[] Texts()
		{
			return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(UnityEngine.Object.FindObjectsOfType<TMPro.TMP_Text>(), t => t.text));
		}

		// The player's scenes, the boot scene, then ALP01_R1 chosen through the game menu's pages and started.
		protected static void RideFromMenus()
		{
			Scenes.Register();
			BootGame();
			Engine.RunSeconds(5f);
			foreach (string button in new[] { "Play", "Select", "Select", "Next", "Next", "Ride" })
				Click(button);
		}

		public virtual void Dispose()
		{
			// The engine is reset first, so the game is stopped before its data folder is removed.
			Engine.Reset();
			// The folder exists only if the game wrote something to it.
			if (Directory.Exists(DataPath))
				Directory.Delete(DataPath, true);
		}
	}
}
