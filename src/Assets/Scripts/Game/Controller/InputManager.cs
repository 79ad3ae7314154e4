/*
 * Loads the Rewired input setup and hands out player input prompts, keyed by an integer input
 * type. Once an EventSystem exists, a Rewired UI input module is attached to it. Each prompt is
 * built the first time its input type is requested, from a prefab chosen by the current input
 * method. The prompt is appended to a list, and its index is stored in a dictionary so later
 * requests reuse it. Building a prompt also saves the method to user settings and publishes an
 * input-change event. Update publishes world-event shortcuts unless an event-driven input lock is
 * active.
 */
using System.Collections;
using System.Collections.Generic;
using Pelnevia.Downhill.Config;
using Rewired;
using Rewired.Integration.UnityUI;
using UnityEngine;
using UnityEngine.EventSystems;

public class InputManager : Singleton<InputManager> {
	public enum InputMethod { Keyboard, Gamepad, Mouse, Touch, Adaptive };
	private InputMethod currentInputMethod;

	/// <summary>
	/// Parallel to inputTypeDict, which maps an input type to an index in this list, so both must
	/// be added to and cleared together.
	/// </summary>
	private List<PlayerInputBehaviour> controllerPrompts;
	private Dictionary<int, int> inputTypeDict;

	private GameObject rewiredObj;
	private bool userInputEnabled;
	private bool inputLocked;

	/// <summary>
	/// Coroutine started from Initialize. It polls once per frame until an EventSystem exists,
	/// yields one more frame, then configures the module's UI axes and a one-second repeat delay.
	/// </summary>
	private IEnumerator InitRewired() {
		GameObject prefab = Resources.Load<GameObject>(InputPaths.RewiredInputManagerPath);
		rewiredObj = GameObject.Instantiate(prefab);

		EventSystem e = null;
		while(e == null) {
			e = FindObjectOfType<EventSystem>();
			//Wait until the game manages to find the event system object;
			yield return null;
		}
		RewiredStandaloneInputModule r = e.gameObject.AddComponent<RewiredStandaloneInputModule>();
		r.horizontalAxis = "UI_Horizontal";
		r.verticalAxis = "UI_Vertical";
		r.repeatDelay = 1.0f;
	}
	/// <summary>
	/// Throws if no prompt has been created yet, because index 0 must already exist.
	/// </summary>
	public static PlayerInputBehaviour FirstInput { get { return Instance.controllerPrompts[0]; } }
	public static InputMethod CurrentMethod { get { return Instance.currentInputMethod; } }

	public static PlayerInputBehaviour GetInput(int inputType) {
		return Instance.GetInputTypePrompt(inputType);
	}

	public static void DestroySelf() {
		Destroy(Instance.gameObject);
	}

	private void Update() {
		// Shortcuts are ignored while the input lock is active or when the config flag is off.
		if (!inputLocked && GameConfig.ActiveConfig.uiConfigShortkeysEnabled) {
			if(Input.GetKeyDown(KeyCode.T)) {
				EventBus.Publish(WorldEvent.TimeOfDayNext);
			}
			if(Input.GetKeyDown(KeyCode.Z)) {
				EventBus.Publish(WorldEvent.WeatherNext);
			}
			if(Input.GetKeyDown(KeyCode.U)) {
				EventBus.Publish(WorldEvent.TimeOfDayDown);
			}
			if(Input.GetKeyDown(KeyCode.O)) {
				EventBus.Publish(WorldEvent.LightingUp);
			}
			if (Input.GetKeyDown(KeyCode.P)) {
				EventBus.Publish(WorldEvent.LightingDown);
			}
		}
	}

	/// <summary>
	/// Destroys the Rewired object that InitRewired instantiated.
	/// </summary>
	private void OnDisable() {
		Destroy(rewiredObj);
	}

	protected override void Initialize() {
		controllerPrompts = new List<PlayerInputBehaviour>();
		inputTypeDict = new Dictionary<int, int>();

		// With Touch as the starting method, the first prompt request loads the adaptive prompt
		// prefab.
		currentInputMethod = InputMethod.Touch;
		StartCoroutine(InitRewired());

		EventBus.AddListener(GameEvent.InputLockActivated, EnableInputLock);
		EventBus.AddListener(GameEvent.InputLockDeactivated, DisableInputLock);
		userInputEnabled = true;
    }

	private void EnableInputLock() {
		inputLocked = true;
	}

	private void DisableInputLock() {
		inputLocked = false;
	}

	/// <summary>
	/// Example: the first call for type 3 builds a prompt at index 0 and records 3 -&gt; 0; the
	/// next call for type 3 returns that same prompt.
	/// </summary>
	private PlayerInputBehaviour GetInputTypePrompt(int inputType) {
		int index = 0;
		if (inputTypeDict.TryGetValue(inputType, out index)) {
			return controllerPrompts[index];
		}
		else {
			return CreatePromptForType(currentInputMethod, inputType);
		}
	}

	/// <summary>
	/// Dictionary.Add throws on a repeated input type, so this is only reached after
	/// GetInputTypePrompt finds no existing entry.
	/// </summary>
	private PlayerInputBehaviour CreatePromptForType(InputMethod promptType, int inputType) {
		string path = null;
		switch (promptType) {                    
			case InputMethod.Keyboard:
				path = InputPaths.InputTouchPath;
				break;
			case InputMethod.Gamepad:
				path = InputPaths.InputPeripheralPath;
				break;
			case InputMethod.Mouse:
				path = InputPaths.InputDebugPath;
				break;
			case InputMethod.Touch:
				path = InputPaths.InputAdaptivePath;
				break;
			default:
				Log.Error("Unsupported input method in InputManager: " + promptType.ToString());
				break;
		}
		

		GameObject controlPromptPrefab = Resources.Load<GameObject>(path);
		GameObject prefab = GameObject.Instantiate(controlPromptPrefab);
		PlayerInputBehaviour prompt = prefab.GetComponent<PlayerInputBehaviour>();
		prompt.Initialize(inputType);

		controllerPrompts.Add(prompt);
		inputTypeDict.Add(inputType, controllerPrompts.Count-1);
		currentInputMethod = promptType;

		SettingsManager.UserSettingsStore.Data.Input.Mode = currentInputMethod;
		EventBus.Publish(GameEvent.InputChange);
		return prompt;
	}

	/// <summary>
	/// Deinitializes every prompt, then empties both collections so no stored index points past the
	/// list.
	/// </summary>
	private void DestroyAllControlPrompts() {
		for(int i = 0; i < controllerPrompts.Count; i++) {
			controllerPrompts[i].Deinitialize();
		}
		controllerPrompts.Clear();
		inputTypeDict.Clear();
	}
}
