// Stand-in for the Unity player (Unity is not on these machines): plays the boot scene, a GameObject
// carrying GameBootstrap, runs the frame loop and takes typed commands, one a line:
//   wait S, press ACTION, hold ACTION VALUE [ACTION VALUE ...] S, key KEY[+KEY...], mouse X Y,
//   click NAME|PATH|TEXT, type TEXT, show, quit
// ACTION is a RewiredConsts.Action name, or (in hold) a KEY; a KEY is a KeyCode name or Mouse0/1/2 (the left,
// right, middle mouse button, as Unity names them); log lines are printed as they come. What show prints and
// click finds are the UI objects a user sees (active, not under a CanvasGroup at alpha 0) and the buttons OnGUI drew.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
	static int Main()
	{
		Application.logMessageReceived += (text, stack, type) => Console.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text);
		Scenes.Register();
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
				Exception inner = e;
				while (inner is TargetInvocationException && inner.InnerException != null)
					inner = inner.InnerException;
				Console.WriteLine("! " + inner.Message);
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
				Hold(new[] { words[0], words[1], "1" }, 3);
				break;
			case "hold":
				Hold(words, Mathf.Max(1, Mathf.RoundToInt(Number(words[words.Length - 1]) / Engine.FrameTime)));
				break;
			case "key":
				Action<bool>[] keys = Array.ConvertAll(words[1].Split('+'), Key);
				foreach (Action<bool> key in keys)
					key(true);
				Engine.RunFrames(2);
				foreach (Action<bool> key in keys)
					key(false);
				Engine.Frame();
				break;
			case "mouse":
				Input.SetMousePosition(new Vector3(Number(words[1]), Number(words[2]), 0f));
				Engine.Frame();
				break;
			case "click":
				Click(string.Join(" ", words, 1, words.Length - 1));
				break;
			case "type":
				Type(string.Join(" ", words, 1, words.Length - 1));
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

	// What presses and releases a key, by KeyCode name, or a mouse button (Mouse0 left, Mouse1 right, Mouse2 middle).
	static Action<bool> Key(string name)
	{
		if (name.StartsWith("Mouse", StringComparison.OrdinalIgnoreCase) && int.TryParse(name.Substring(5), out int button))
			return down => Input.SetMouseButton(button, down);
		KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
		return down => Input.SetKey(key, down);
	}

	// What sets a Rewired action's button and axis to a value, else holds a key or mouse button while the value is not 0.
	static Action<float> Feed(string name)
	{
		FieldInfo field = typeof(RewiredConsts.Action).GetField(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
		if (field == null)
		{
			Action<bool> key = Key(name);
			return value => key(value != 0f);
		}
		int action = (int)field.GetValue(null);
		Rewired.Player player = Rewired.ReInput.players.GetPlayer(0);
		return value =>
		{
			player.SetButton(action, value != 0f);
			player.SetAxis(action, value);
		};
	}

	// words: the command, then ACTION VALUE pairs (a trailing seconds word is left out).
	static void Hold(string[] words, int frames)
	{
		Action<float>[] feeds = new Action<float>[(words.Length - 1) / 2];
		float[] values = new float[feeds.Length];
		for (int i = 0; i < feeds.Length; i++)
		{
			feeds[i] = Feed(words[1 + 2 * i]);
			values[i] = Number(words[2 + 2 * i]);
		}
		for (int i = 0; i < feeds.Length; i++)
			feeds[i](values[i]);
		Engine.RunFrames(frames);
		foreach (Action<float> feed in feeds)
			feed(0f);
		Engine.Frame();
	}

	// The seen selectable with that name or path (its last names), else the one showing that text; pressed
	// (which selects it) and clicked, as a pointer does; else the button with that text that OnGUI drew.
	// The left mouse button is held down over the click's frame, so what reads the mouse sees the click.
	internal static void Click(string name)
	{
		List<Selectable> found = Matching(name);
		if (found.Count == 0)
			found = Seen().FindAll(s => Shown(s.transform) == name);
		bool drawn = found.Count == 0 && GUILayout.Click(name);
		if (found.Count != 1 && !drawn)
		{
			Console.WriteLine(found.Count == 0 ? "! nothing to click named " + name : "! " + name + " is shared: " + string.Join(", ", found.ConvertAll(s => Label(s.transform))));
			return;
		}
		Input.SetMouseButton(0, true);
		if (found.Count == 1)
		{
			PointerEventData pointer = new PointerEventData(EventSystem.current);
			found[0].OnPointerDown(pointer);
			if (found[0] is IPointerClickHandler handler)
				handler.OnPointerClick(pointer);
		}
		Engine.Frame();
		Input.SetMouseButton(0, false);
	}

	static void Type(string text)
	{
		GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
		TMPro.TMP_InputField field = selected != null ? selected.GetComponent<TMPro.TMP_InputField>() : null;
		if (field == null || !field.IsInteractable())
		{
			Console.WriteLine("! no input field selected");
			return;
		}
		foreach (char c in text)
			field.Type(c);
		Engine.Frame();
	}

	static bool Visible(Transform t)
	{
		if (!t.gameObject.activeInHierarchy)
			return false;
		for (; t != null; t = t.parent)
			if (t.GetComponent<CanvasGroup>() is CanvasGroup group && group.enabled && group.alpha == 0f)
				return false;
		return true;
	}

	static List<Selectable> Seen()
	{
		return new List<Selectable>(UnityEngine.Object.FindObjectsOfType<Selectable>()).FindAll(s => Visible(s.transform));
	}

	static string Path(Transform t)
	{
		return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}

	static List<Selectable> Matching(string path)
	{
		return Seen().FindAll(s => ("/" + Path(s.transform)).EndsWith("/" + path, StringComparison.Ordinal));
	}

	// The name, or as many of the last names of the path as tell it from the others seen.
	static string Label(Transform t)
	{
		string label = t.name;
		for (Transform p = t.parent; p != null && Matching(label).Count > 1; p = p.parent)
			label = p.name + "/" + label;
		return label;
	}

	// The text on the object or, for a button, on its first child that has one.
	static string Shown(Transform t)
	{
		if (t.GetComponent<Text>() is Text label)
			return label.text;
		if (t.GetComponent<TMPro.TMP_Text>() is TMPro.TMP_Text tmp)
			return tmp.text;
		foreach (Transform child in t)
			if (child.GetComponent<Selectable>() == null && (child.GetComponent<Text>() != null || child.GetComponent<TMPro.TMP_Text>() != null))
				return Shown(child);
		return null;
	}

	// Each seen UI object's text, buttons, toggles, sliders, fields, dropdowns and fills, the selection, the debug values, what is heard and what the settings applied.
	static void Show()
	{
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
			if (t.parent == null)
				Print(t, 0);
		GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
		Console.WriteLine("selected: " + (selected != null ? Label(selected.transform) : "none"));
		foreach (var entry in DebuggingOutput.Entries)
			Console.WriteLine(entry.Key + ": " + entry.Value);
		foreach (string drawn in GUILayout.Drawn)
			Console.WriteLine("gui: " + drawn);
		// What a user hears: the mixers and each playing source.
		Pelnevia.Framework.Audio.MixerGroups mixers = Resources.Load<Pelnevia.Framework.Audio.MixerGroups>(ConfigPaths.AudioMixerGroupsPath);
		Console.WriteLine("mixer: " + (mixers.SFX.snapshot != null ? mixers.SFX.snapshot.name : "no snapshot") + ", " + Decibels(mixers.Master, "VolMaster") + ", " + Decibels(mixers.Master, "VolSFX") + ", " + Decibels(mixers.Master, "VolMusic"));
		foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
			if (source.isPlaying)
				Console.WriteLine("audio: " + Label(source.transform) + " plays " + source.clip.name + " at volume " + source.volume.ToString("0.00", CultureInfo.InvariantCulture));
		// What the display and graphics rows applied: the screen, the quality settings, the active camera's post-processing.
		Console.WriteLine(FormattableString.Invariant($"display: {Screen.currentResolution}, {(Screen.fullScreen ? "fullscreen" : "windowed")}, vSyncCount {QualitySettings.vSyncCount}"));
		Console.WriteLine(FormattableString.Invariant($"quality: shadows {QualitySettings.shadows} {QualitySettings.shadowResolution} to {QualitySettings.shadowDistance:0.#} m in {QualitySettings.shadowCascades} cascades, anisotropic {QualitySettings.anisotropicFiltering}, particle raycasts {QualitySettings.particleRaycastBudget}{(QualitySettings.softParticles ? " soft" : "")}, water shadow steps {Shader.GetGlobalFloat("_VOLUME_SHADOW_STEPS")}"));
		if (UnityEngine.Object.FindObjectOfType<PostProcessLayer>() is PostProcessLayer layer)
		{
			PostProcessProfile profile = layer.GetComponentInChildren<PostProcessVolume>().sharedProfile;
			profile.TryGetSettings(out DepthOfField dof);
			profile.TryGetSettings(out AmbientOcclusion ao);
			VolumetricLightRenderer volumetric = layer.GetComponent<VolumetricLightRenderer>();
			Console.WriteLine(FormattableString.Invariant($"post: anti-aliasing {layer.antialiasingMode}, depth of field {(dof.enabled.value ? $"aperture {dof.aperture.value:0.##} focal length {dof.focalLength.value:0.#} blur {dof.kernelSize.value}" : "off")}, ambient occlusion {(ao.enabled.value ? $"{ao.mode.value} intensity {ao.intensity.value:0.##} radius {ao.radius.value:0.##} quality {ao.quality.value}" : "off")}, volumetric light {(volumetric != null && volumetric.enabled ? volumetric.Resolution.ToString() : "off")}"));
		}
	}

	static string Decibels(UnityEngine.Audio.AudioMixer mixer, string name)
	{
		mixer.GetFloat(name, out float value);
		return name + " " + value.ToString("0.#", CultureInfo.InvariantCulture) + " dB";
	}

	static void Print(Transform t, int depth)
	{
		if (!Visible(t))
			return;
		string text = null;
		if (t.GetComponent<Toggle>() is Toggle toggle)
			text = "[" + (toggle.isOn ? "x" : " ") + "] " + Label(t);
		else if (t.GetComponent<Slider>() is Slider slider)
			text = Label(t) + " = " + slider.value.ToString(CultureInfo.InvariantCulture);
		else if (t.GetComponent<TMPro.TMP_Dropdown>() is TMPro.TMP_Dropdown dropdown)
			text = Label(t) + " = " + (dropdown.value < dropdown.options.Count ? dropdown.options[dropdown.value].text : "");
		else if (t.GetComponent<TMPro.TMP_InputField>() is TMPro.TMP_InputField field)
			text = Label(t) + ": \"" + field.text + "\"";
		else if (t.GetComponent<Button>() != null)
			text = "(" + Label(t) + ")";
		else if (t.GetComponent<Image>() is Image image && image.fillAmount < 1f)
			text = t.name + " " + Mathf.RoundToInt(image.fillAmount * 100f) + "% filled";
		if (t.GetComponent<Text>() is Text label)
			text = (text != null ? text + " " : "") + "\"" + label.text + "\"";
		else if (t.GetComponent<TMPro.TMP_Text>() is TMPro.TMP_Text tmp)
			text = (text != null ? text + " " : "") + "\"" + tmp.text + "\"";
		if (text != null)
			Console.WriteLine(new string(' ', depth * 2) + text);
		foreach (Transform child in t)
			Print(child, text != null ? depth + 1 : depth);
	}
}
