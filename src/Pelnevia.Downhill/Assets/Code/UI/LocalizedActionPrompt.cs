/*
 * Drives a TextMeshPro label that shows a localized string with a controller icon substituted for
 * its "{0}" placeholder, and can make that label act on a Rewired action. Text comes from
 * Localizer with the current arguments, and the icon comes from RewiredIconProvider for the
 * configured action. RefreshVisuals combines the two. Language and controller change events redo
 * the relevant part, or mark the prompt dirty while it is inactive so that OnEnable catches up.
 * When the prompt is interactive, the action event, a Button click or a UI selection publishes a
 * PauseMenuEvent and runs the registered delegates.
 */
using Pelnevia.Downhill.UI.IconProvider;
using Rewired;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using TMPro;
using UnityEngine.UI;

[DisallowMultipleComponent]
[AddComponentMenu("UI/Interactive UI Element", 11)]
[ExecuteInEditMode]
public partial class LocalizedActionPrompt : MonoBehaviour, IMessageSink, ISelectHandler
{
    [FormerlySerializedAs("m_delegates")]
	[SerializeField] private EventTrigger.Entry m_delegatesOnActivate;
	[SerializeField] private EventTrigger.Entry m_delegatesOnSelect;
	/// <summary>
	/// This event is published on activation unless it is Nothing, and any value above zero also
	/// makes IsInteractive true.
	/// </summary>
	[SerializeField] private PauseMenuEvent m_eventOnActivate;
	[SerializeField] private PauseMenuEvent m_eventOnSelect;
	
	[LocaEnum]
	[SerializeField] private string m_locaKeyString = string.Empty;

	[SerializeField] private int m_currentLocaKeySpriteCount = 0;
	/// <summary>
	/// Created in Awake. Slot i fills the loca string's {i} argument, and slots that were never set
	/// hold null.
	/// </summary>
	List<string> m_currentLocaParameters;

	/// <summary>
	/// With -1 the icon lookup returns the placeholder and OnEnable registers no action listener.
	/// </summary>
	[SerializeField] private int m_rewiredActionID = -1;
	
	/// <summary>
	/// When set, Awake forces the action ID to 5, and OnExecute and OnSelect then only act while
	/// this object is the current UI selection.
	/// </summary>
	[SerializeField] private bool m_requiresFocus = false;

	[SerializeField] private string m_fallbackTextMeshProIconString;
	[SerializeField] private TMP_SpriteAsset m_fallbackSpriteAsset = null;

	/// <summary>
	/// Cleared through SetInputEnabled(false) to mute OnExecute and OnSelect without unsubscribing
	/// anything.
	/// </summary>
	bool m_eventControlsEnabled = true;

	// -

	string m_icon;
	string m_locaPattern;
	TMP_SpriteAsset m_iconSpriteAsset;
	Image m_image;
	TextMeshProUGUI m_text;
	/// <summary>
	/// True whenever the provider or the fallback produced any non-null string, including a
	/// placeholder.
	/// </summary>
	bool m_hasIcon = false;
	/// <summary>
	/// Set when a refresh arrives while the object is inactive; OnEnable then refreshes both text
	/// and icon.
	/// </summary>
	bool m_visualisationDirty = false;
	bool m_didSubscribeSelect = false;
	bool m_didSubscribeButtonClick = false;

	// -

	public void AddActivateCallback(System.Action delegateMethod)
	{
		// hook up delegates

		m_delegatesOnActivate.callback.AddListener((eventData) =>
		{
			delegateMethod();
			eventData.Use();
		});

		// Only positive action IDs subscribe here. The flag makes OnEnable register the listener
		// again after each disable.
		if (m_rewiredActionID > 0)
		{
			// also register functionality as a listener for the button

			EventBus.AddListener(RewiredActionMap.ToActionEnum(m_rewiredActionID), OnExecute);

			m_didSubscribeButtonClick = true;
		}
	}

	public void AddSelectCallback(System.Action delegateMethod)
	{
		m_delegatesOnSelect.callback.AddListener((eventData) =>
		{
			delegateMethod();
			eventData.Use();
		});

		// This flag on its own makes IsInteractive true.
		m_didSubscribeSelect = true;
	}

	public bool IsInteractive
	{
		get
		{
			// Inspector setup counts when an activate event is chosen, or when a select event is
			// chosen on a prompt that requires focus.
			bool didAnythingSetupInEditor = 
				((int)m_eventOnActivate > 0) ||
				(m_requiresFocus && (int)m_eventOnSelect > 0);

			if (didAnythingSetupInEditor || m_didSubscribeButtonClick || m_didSubscribeSelect)
				return true;

			if (m_delegatesOnActivate != null && m_delegatesOnActivate.callback != null)
			{
				if (m_delegatesOnActivate.callback.GetPersistentEventCount() > 0)
					return true;
			}

			if (m_requiresFocus && m_delegatesOnSelect != null && m_delegatesOnSelect.callback != null)
			{
				if (m_delegatesOnSelect.callback.GetPersistentEventCount() > 0)
					return true;
			}

			return didAnythingSetupInEditor;
		}
	}

	public bool IsSelected
	{
		// Always false in edit mode; otherwise it compares this object against the EventSystem's
		// current selection.
		get { return Application.isPlaying && EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject.Equals(gameObject); }
	}

	public void SetInputEnabled( bool isEnabled )
	{
		m_eventControlsEnabled = isEnabled;
	}

	public void SetLocaKey(string locaKeyString)
	{
		// Without a text component there is nothing to render into, so the key is not even stored.
		if (m_text == null)
		{
			return;
		}

		// The key is upper-cased, so "menu_ok" and "MENU_OK" resolve the same. Icon and text are
		// refreshed before RefreshVisuals because it combines their results.
		m_locaKeyString = locaKeyString.ToUpper();
		RefreshIcon();
		RefreshLocalText();
		RefreshVisuals();
	}

	public string GetLocaKey()
	{
		return m_locaKeyString;
	}

	/// <summary>
	/// Assigns a string parameter that will replace a pattern in the loca string.
	/// </summary>
	/// <remarks>
	/// Example:
	/// Loca = "CURRENCY_REWARDEACH":"You've won 10 {0} Each","RewardAmount":"Reward"
	/// You need to use this method to assign 'Reward' to {0}.
	/// Reassignments overwrite previous ones.
	/// </remarks>
	public void SetLocaArgument(int parameterIndex, string value)
	{
		if (m_text == null)
		{
			return;
		}

		// Pads the list with nulls until the index exists. For example, setting index 2 on an
		// empty list adds three slots, the first two null.
		while (parameterIndex >= m_currentLocaParameters.Count)
		{
			m_currentLocaParameters.Add(null);
		}

		m_currentLocaParameters[parameterIndex] = value;

		RefreshLocalText();
		RefreshVisuals();
	}

	// mono

	void Awake()
	{
		// Created here so that translation always receives a list, even when there are no
		// arguments.
		m_currentLocaParameters = new List<string>();
		m_text = GetComponent<TextMeshProUGUI>();
		m_image = GetComponent<Image>();
		m_locaPattern = string.Empty;

		if (m_requiresFocus)
		{
			m_rewiredActionID = 5;
		}
	}

	void Start()
	{
		if (m_text != null)
		{
			// Performs the first icon, text and visual refresh using the serialized key.
			SetLocaKey(m_locaKeyString);
		}

		if (Application.isPlaying)
		{
			// These listeners are subscribed in play mode only, so edit-mode previews do not react
			// to language or controller changes.
			EventBus.AddListener(GameEvent.LanguageChanged, OnLanguageChanged);
			EventBus.AddListener(GameEvent.ControllerChanged, OnControllerChanged);
		}

		// Runs after the key setup, so IsInteractive sees both the inspector data and any
		// callbacks added before Start.
		HandleRegisteringInInspectorSetCallbacks();
	}

	void OnEnable()
	{
		if (m_visualisationDirty)
		{
			// Catches up on language or controller changes that arrived while the object was
			// inactive.
			RefreshOnActivate(true, true);
		}

		// The action listener is registered on every enable because OnDisable removes it.
		var shouldRegisterEventsForController = m_didSubscribeButtonClick || ( IsInteractive && m_rewiredActionID >= 0);

		if (shouldRegisterEventsForController)
		{
			EventBus.AddListener(RewiredActionMap.ToActionEnum(m_rewiredActionID), OnExecute);
		}
	}

	void OnDisable()
	{
		// Removal happens unconditionally, including for prompts that never registered a listener.
		EventBus.RemoveListener(RewiredActionMap.ToActionEnum(m_rewiredActionID), OnExecute);
	}

	public void OnSelect(BaseEventData data)
	{
		if (data.selectedObject.gameObject == gameObject)
		{
			OnSelect();
		}
		else
		{
			global::Log.Error("If this happens, keep code and remove error. If not... remove error and if check above");
		}
	}

    // -

    private void OnExecute()
	{
        if (!m_eventControlsEnabled)
            return;

		// For focus-requiring prompts, only the selected prompt reacts to the action.
		if (m_requiresFocus && !IsSelected)
			return;

		if (m_eventOnActivate != PauseMenuEvent.Nothing)
		{
			EventBus.Publish(m_eventOnActivate);
		}

		var data = new BaseEventData(EventSystem.current);

		// Runs both the inspector-set and the code-added activate delegates with a fresh event
		// data object.
		m_delegatesOnActivate.callback.Invoke(data);

		data.Use();
	}

	private void OnSelect()
	{
		if (!m_eventControlsEnabled)
			return;

		if (!IsSelected)
			return;

		if (m_eventOnSelect != PauseMenuEvent.Nothing)
		{
			EventBus.Publish(m_eventOnSelect);
		}

		var data = new BaseEventData(EventSystem.current);

		m_delegatesOnSelect.callback.Invoke(data);

		data.Use();
	}

	private void OnLanguageChanged()
	{
		RefreshOnActivate(true, false);
	}

	private void OnControllerChanged()
	{
		RefreshOnActivate(false, true);
	}

    private void RefreshOnActivate(bool refreshLocaString, bool refreshIcon)
	{
		if (m_text == null)
		{
			return;
		}

		// Inactive objects defer the work, and the flag makes OnEnable do a full refresh even if
		// only one part was requested.
		if (!gameObject.activeInHierarchy)
		{
			m_visualisationDirty = true;
			return;
		}

		if (refreshLocaString)
		{
			RefreshLocalText();
		}

		if (refreshIcon)
		{
			RefreshIcon();
		}

		RefreshVisuals();

		m_visualisationDirty = false;
	}

	private void RefreshIcon()
	{
        // The icon lookup always uses the first player's active slot as the Rewired player ID.
        RewiredIconProvider.ResolveIcon(m_rewiredActionID, PlayerManager.FirstPlayer.ActiveSlot, out m_icon, out m_iconSpriteAsset);

		// An empty or null result switches to the inspector fallback icon and its sprite asset
		// when one is set. An empty result comes from an unmapped mouse action, and null comes
		// from a joystick with no database entry.
		if (string.IsNullOrEmpty(m_icon))
		{
			if (!string.IsNullOrEmpty(m_fallbackTextMeshProIconString))
			{
				m_icon = m_fallbackTextMeshProIconString;
				m_iconSpriteAsset = m_fallbackSpriteAsset;
			}
		}

		m_hasIcon = m_icon != null;
	}

	private void RefreshLocalText()
	{
		// A null translation keeps whatever text the component already shows and uses it as the
		// pattern.
		m_locaPattern = Localizer.Translate(m_locaKeyString, m_currentLocaParameters);

		if (m_locaPattern == null)
		{
			m_locaPattern = m_text.text;
		}
	}

	private void RefreshVisuals()
	{
		var visualizationString = string.Empty;

		// Prompts that are not interactive show their text only while a joystick is active;
		// otherwise the label is blanked.
		if (RewiredIconProvider.IsJoystickActive || IsInteractive)
		{
			visualizationString = m_locaPattern;

			if (m_hasIcon)
			{
				m_text.spriteAsset = m_iconSpriteAsset;
				// Example: the pattern "Press {0} to jump" with the icon "<sprite=3>" renders
				// "Press <sprite=3> to jump". The sprite asset is swapped first so the index
				// points into the right asset.
				visualizationString = visualizationString.Replace("{0}", m_icon);
			}
		}

		m_text.text = visualizationString;
	}

    private void HandleRegisteringInInspectorSetCallbacks()
    {
        if (IsInteractive)
        {
            var button = gameObject.GetComponent<Button>(true);

			if (m_text != null)
			{
				// Button transitions target the text if there is one, otherwise the image.
				button.targetGraphic = m_text;
			}
			else
			{
				button.targetGraphic = m_image;
			}

            // Clicks go through OnExecute, so they obey the same enabled and focus checks as the
            // Rewired action.
            button.onClick.AddListener(OnExecute);
        }
    }
}
