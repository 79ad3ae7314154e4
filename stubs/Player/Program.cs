// Stand-in for the Unity player (Unity is not on these machines): plays the boot scene, a GameObject
// carrying GameBootstrap, runs the frame loop and takes typed commands, one a line:
//   wait S, press ACTION, hold ACTION VALUE S, key KEYCODE, click NAME, show, quit
// ACTION is a RewiredConsts.Action name; log lines are printed as they come.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
	static int Main()
	{
		Application.logMessageReceived += (text, stack, type) => Console.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text);
		SceneManager.RegisterScene("Boot", () => new GameObject("GameBootstrap").AddComponent<GameBootstrap>());
		// The menu backdrop the menus load: where the rider stands, and its lighting (scene art is not part of the project).
		SceneManager.RegisterScene("MenuScene", () =>
		{
			new GameObject("PlayerPosition");
			new GameObject("Lighting").AddComponent<EnvironmentLighting>();
		});
		SceneManager.LoadScene(0);
		Engine.Frame();
		string line;
		while (!Engine.isQuitting && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
				continue;
			Console.WriteLine("> " + line.Trim());
			try
			{
				Run(words);
			}
			catch (Exception e)
			{
				Console.WriteLine("! " + e.Message);
			}
		}
		return 0;
	}

	static void Run(string[] words)
	{
		switch (words[0])
		{
			case "wait":
				Engine.RunSeconds(Number(words[1]));
				break;
			case "press":
				Hold(Action(words[1]), 1f, 3);
				break;
			case "hold":
				Hold(Action(words[1]), Number(words[2]), Mathf.Max(1, Mathf.RoundToInt(Number(words[3]) / Engine.FrameTime)));
				break;
			case "key":
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
				Input.SetKey(key, true);
				Engine.RunFrames(2);
				Input.SetKey(key, false);
				Engine.Frame();
				break;
			case "click":
				Click(string.Join(" ", words, 1, words.Length - 1));
				break;
			case "show":
				Show();
				break;
			case "quit":
				Application.Quit();
				Engine.RunSeconds(1f);
				break;
			default:
				Console.WriteLine("! unknown command: " + words[0]);
				break;
		}
	}

	static float Number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	static int Action(string name)
	{
		FieldInfo field = typeof(RewiredConsts.Action).GetField(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
		if (field == null)
			throw new ArgumentException("no action " + name);
		return (int)field.GetValue(null);
	}

	static void Hold(int action, float value, int frames)
	{
		Rewired.Player player = Rewired.ReInput.players.GetPlayer(0);
		player.SetButton(action, value != 0f);
		player.SetAxis(action, value);
		Engine.RunFrames(frames);
		player.SetButton(action, false);
		player.SetAxis(action, 0f);
		Engine.Frame();
	}

	static void Click(string name)
	{
		foreach (Selectable selectable in UnityEngine.Object.FindObjectsOfType<Selectable>())
		{
			if (selectable.name != name || !(selectable is IPointerClickHandler handler))
				continue;
			handler.OnPointerClick(new PointerEventData(EventSystem.current));
			Engine.Frame();
			return;
		}
		Console.WriteLine("! nothing to click named " + name);
	}

	// Each active UI object's text, toggles, sliders and the selection, then the debug values.
	static void Show()
	{
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
			if (t.parent == null)
				Print(t, 0);
		GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
		Console.WriteLine("selected: " + (selected != null ? selected.name : "none"));
		foreach (var entry in DebuggingOutput.Entries)
			Console.WriteLine(entry.Key + ": " + entry.Value);
		foreach (string drawn in GUILayout.Drawn)
			Console.WriteLine("gui: " + drawn);
	}

	static void Print(Transform t, int depth)
	{
		if (!t.gameObject.activeInHierarchy)
			return;
		string text = null;
		if (t.GetComponent<Text>() is Text label)
			text = "\"" + label.text + "\"";
		else if (t.GetComponent<TMPro.TMP_Text>() is TMPro.TMP_Text tmp)
			text = "\"" + tmp.text + "\"";
		else if (t.GetComponent<Toggle>() is Toggle toggle)
			text = "[" + (toggle.isOn ? "x" : " ") + "] " + t.name;
		else if (t.GetComponent<Slider>() is Slider slider)
			text = t.name + " = " + slider.value.ToString(CultureInfo.InvariantCulture);
		else if (t.GetComponent<Button>() != null)
			text = "(" + t.name + ")";
		if (text != null)
			Console.WriteLine(new string(' ', depth * 2) + text);
		foreach (Transform child in t)
			Print(child, text != null ? depth + 1 : depth);
	}
}
