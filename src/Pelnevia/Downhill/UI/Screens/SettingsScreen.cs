/*
 * Builds a settings screen from the user settings object and runs its two-level navigation. Each
 * sorted property group gets a category button under m_categoriesLayout and a container of setting
 * widgets under m_settingsEntries; list, button and container all share the same index. Selecting
 * a button shows its container. Activating the button without a mouse moves focus into the
 * container, and Back leaves the container or, from the top level, fades the screen out.
 * OnInitialize must run before OnBeginShow, which suppresses the settings store and subscribes to
 * input events; OnBeginHide undoes both.
 */
namespace Pelnevia.Downhill.UI.Screens
{
	/// <summary>
	/// In-game screen to display the game's settings
	/// </summary>
	public class SettingsScreen : BaseScreen
	{
		/// <summary>
		/// Parent of the category buttons. Each child's first child carries the Button and
		/// LocalizedActionPrompt used throughout.
		/// </summary>
		[UnityEngine.SerializeField]
		private UnityEngine.Transform m_categoriesLayout;
		/// <summary>
		/// Receives one cloned m_settingsLayout per category, so child i is category i's container.
		/// </summary>
		[UnityEngine.SerializeField]
		private UnityEngine.Transform m_settingsEntries;
		[UnityEngine.SerializeField]
		private UnityEngine.Transform m_settingsLayout;

		[UnityEngine.SerializeField]
		private UnityEngine.GameObject m_categoryButton;

		/// <summary>
		/// Templates cloned into a container once per entry, then activated; each must carry
		/// SettingItem and the matching setting component.
		/// </summary>
		[UnityEngine.SerializeField]
		private UnityEngine.GameObject m_settingsEntryEnum;
		[UnityEngine.SerializeField]
		private UnityEngine.GameObject m_settingsEntryToggle;
		[UnityEngine.SerializeField]
		private UnityEngine.GameObject m_settingsEntrySlider;
		[UnityEngine.SerializeField]
		private UnityEngine.GameObject m_settingsEntryHint;

		[UnityEngine.SerializeField]
		private PanelFadeAnimator m_headerAnimation;
		[UnityEngine.SerializeField]
		private ImageTextFader m_controlsAnimations;

		/// <summary>
		/// Parallel to the category order: index i is the SettingsMenu of category i.
		/// </summary>
		private System.Collections.Generic.List<SettingsMenu> m_settingsContainers = new System.Collections.Generic.List<SettingsMenu>();
		private string m_headerText_Default;
		private UserSettings m_settings;

		/// <summary>
		/// Starts at 0 and survives hiding, so reopening the screen selects the category that was
		/// current when it closed.
		/// </summary>
		private int m_currentContainerIndex;
		/// <summary>
		/// True while focus is inside a container rather than on the category buttons; Back,
		/// SelectCategory and device changes all check it.
		/// </summary>
		private bool m_selectingSetting;
		/// <summary>
		/// The three blocks are built in OnInitialize. Fields not set there, such as fadeDuration,
		/// keep the struct default of zero.
		/// </summary>
		private UnityEngine.UI.ColorBlock m_categoryButtonMouseHoverColor;
		private UnityEngine.UI.ColorBlock m_categoryButtonSelectedColor;
		private UnityEngine.UI.ColorBlock m_categoryButtonDefaultColor;

		protected override void OnInitialize()
		{
			// Must be assigned before InitializeSettings, because the registry is built from this
			// object.
			m_settings = SettingsManager.UserSettingsStore.Data;
			InitializeSettings();

			m_categoryButtonMouseHoverColor = new UnityEngine.UI.ColorBlock();
			m_categoryButtonMouseHoverColor.normalColor = UiColors.AccentLime;
			m_categoryButtonMouseHoverColor.highlightedColor = UiColors.AccentLime;
			m_categoryButtonMouseHoverColor.pressedColor = UiColors.AccentLime;
			m_categoryButtonMouseHoverColor.colorMultiplier = 1.0f;

			m_categoryButtonSelectedColor = new UnityEngine.UI.ColorBlock();
			m_categoryButtonSelectedColor.normalColor = UiColors.White;
			m_categoryButtonSelectedColor.highlightedColor = UiColors.AccentLime;
			m_categoryButtonSelectedColor.pressedColor = UiColors.AccentLime;
			m_categoryButtonSelectedColor.colorMultiplier = 1.0f;

			m_categoryButtonDefaultColor = new UnityEngine.UI.ColorBlock();
			m_categoryButtonDefaultColor.normalColor = UiColors.TranslucentWhite;
			m_categoryButtonDefaultColor.highlightedColor = UiColors.TranslucentWhite;
			m_categoryButtonDefaultColor.pressedColor = UiColors.TranslucentWhite;
			m_categoryButtonDefaultColor.colorMultiplier = 1.0f;

			// Captured once so LeaveCategory can restore the header after SetHeaderText shows a
			// category name.
			m_headerText_Default = m_headerAnimation.HeaderText;
		}

		protected override void OnBeginShow()
		{
			// Stays Suppressed for as long as the screen is open; OnBeginHide sets it back to
			// Active.
			SettingsManager.UserSettingsStore.State = ToggleState.Suppressed;

			// Uses the button of the current category, so the remembered index decides the first
			// selection.
			m_defaultSelection = m_categoriesLayout.GetChild(m_currentContainerIndex).GetChild(0).gameObject;
			SelectDefault();

			EventBus.AddListener(GameEvent.Input_Changed_InputDevice, OnInputDeviceChanged);

			EventBus.AddListener(GameEvent.Input_Changed_ActionMode_Settings, OnChanged_MenuContext);

			m_controlsAnimations.FadeIn(ImageTextFader.Region.All);
			m_headerAnimation.StartFadeIn();

			// The EntryListFader exists only because InitializeSettings added it.
			m_categoriesLayout.GetComponent<EntryListFader>().FadeInEntries(OnCategoriesShown);
		}

		protected override void OnBeginHide()
		{
			SettingsManager.UserSettingsStore.State = ToggleState.Active;
			EventBus.RemoveListener(GameEvent.Input_Changed_InputDevice, OnInputDeviceChanged);
			EventBus.RemoveListener(GameEvent.Input_Changed_ActionMode_Settings, OnChanged_MenuContext);
		}

		private void InitializeSettings()
		{
			var settingsObject = new PropertyRegistry(m_settings);

			// ===================================================
			// Sort the categories and add them and create buttons
			System.Collections.Generic.List<PropertyRegistry.PropertyGroup> categories = settingsObject.Groups;

			// Orders groups by ascending Order. List.Sort is not stable, so groups with equal
			// Order may appear in any order.
			categories.Sort(delegate (PropertyRegistry.PropertyGroup a, PropertyRegistry.PropertyGroup b)
			{
				return a.Order.CompareTo(b.Order);
			});

			// Passing the same i to both calls is what keeps a button's index equal to its
			// container's index.
			for (int i = 0; i < categories.Count; i++)
			{
				CreateCategoryEntry(categories[i].Name, i);
				CreateContainer(categories[i], i);
			}

			// ============================================
			// Move the button template out of the layout
			m_categoryButton.transform.SetParent(transform);

			// Added after all buttons exist so navigation and the fader see the full list;
			// SetLayoutVertical positions the buttons straight away.
			m_categoriesLayout.gameObject.AddComponent<NavigationLinker>();
			m_categoriesLayout.gameObject.GetComponent<UnityEngine.UI.VerticalLayoutGroup>().SetLayoutVertical();
			m_categoriesLayout.gameObject.AddComponent<EntryListFader>();
		}

		/// <summary>
		/// Creates a settings container, populates it with the settings options from the category
		/// </summary>
		/// <param name="index">The category's index</param>
		private void CreateContainer(PropertyRegistry.PropertyGroup category, int index)
		{
			// Sorted by ascending Order before widgets are created, so widgets and their
			// SettingsMenu registration follow that order.
			System.Collections.Generic.List<PropertyRegistry.PropertyEntry> entries = category.Entries;
			entries.Sort(delegate (PropertyRegistry.PropertyEntry a, PropertyRegistry.PropertyEntry b)
			{
				return a.Order.CompareTo(b.Order);
			});

			PropertyRegistry.PropertyEntry tmp;

			UnityEngine.Transform container = UnityEngine.Object.Instantiate(m_settingsLayout, m_settingsEntries);
			// Registered before any entry is created, because each CreateSettingsEntry_ method
			// looks this component up on the container.
			m_settingsContainers.Add(container.gameObject.AddComponent<SettingsMenu>());

			for (int i = 0; i < category.Entries.Count; i++)
			{
				tmp = category.Entries[i];
				// Any Kind not handled below throws, which aborts InitializeSettings and leaves
				// the screen partly built.
				switch (tmp.Kind)
				{
					case RaceState2.Toggle:
						// The generic getter and setter become delegates bound to this entry, so
						// the widget reads and writes the setting object directly.
						CreateSettingsEntry_Toggle(tmp.Name, tmp.GetValue<bool>, tmp.SetValue<bool>, container);
						break;

					case RaceState2.Dropdown:
						// The dropdown's localized flag is passed in the parameter named
						// canChange.
						CreateSettingsEntry_Enum(tmp.Name, tmp.AsDropdown.Options, tmp.AsDropdown.localized, tmp.GetValue<int>, tmp.SetValue<int>, container);
						break;

					case RaceState2.Slider:
						// Step travels in the parameter named defaultValue; it is logged and
						// forwarded to SliderSetting.Setup as given.
						CreateSettingsEntry_Slider(tmp.Name, tmp.AsSlider.MinValue,
							tmp.AsSlider.MaxValue, tmp.AsSlider.Step, tmp.GetValue<int>, tmp.SetValue<int>,
							container);
						break;

					case RaceState2.Hint:
						CreateSettingsEntry_Hint(tmp.Name, container);
						break;

					default:
						throw new System.NotImplementedException("SettingsType not implemented in SettingsScreen!");
				}

			}

			// Gives each container its own fader, which SelectCategory uses to play the entries in
			// each time a different category is chosen.
			container.gameObject.AddComponent<EntryListFader>();
			container.gameObject.GetComponent<EntryListFader>().MoveInAmount = -128.0f;
			container.gameObject.GetComponent<EntryListFader>().MoveInTime = 0.25f;
			container.gameObject.GetComponent<EntryListFader>().FadeInTime = 0.25f;
			container.gameObject.GetComponent<EntryListFader>().FadeInInterval = 0.1f;
		}

		private void CreateCategoryEntry(string name, int index)
		{
			// Holds the index and owner so the prompt callbacks reach SelectCategory and
			// EnterCategory for this button alone.
			CategoryClickHandler enter = new CategoryClickHandler();
			enter.categoryIndex = index;
			enter.owner = this;

			Log.Write("CreateCategoryEntry {0}", new object[1]
			{
				name
			});

			UnityEngine.GameObject button = UnityEngine.Object.Instantiate(m_categoryButton, m_categoriesLayout);
			button.SetActive(true);
			// The object name uses translated text only; the prompt gets the raw key below.
			button.name = "CategoryButton_" + Localizer.Translate(name);

			LocalizedActionPrompt prompt = button.transform.GetChild(0).GetComponent<LocalizedActionPrompt>();
			prompt.AddSelectCallback(enter.OnSelect);
			prompt.AddActivateCallback(enter.OnEditRequested);
			prompt.SetLocaKey(name);
		}

		private void CreateSettingsEntry_Toggle(string name, System.Func<bool> get, System.Action<bool> set, UnityEngine.Transform container)
		{
			Log.Write("CreateSettingsEntry_Toggle {0}", new object[1]
			{
				name
			});

			UnityEngine.GameObject entry = UnityEngine.Object.Instantiate(m_settingsEntryToggle, container);
			entry.SetActive(true);
			entry.name = "SettingsToggle_" + Localizer.Translate(name);

			container.GetComponent<SettingsMenu>().AddEntry(entry.GetComponent<SettingItem>());
			entry.transform.GetChild(0).GetComponent<TMPLocalizer>().SetLocaKey(name);
			entry.GetComponent<ToggleSetting>().Setup(set, get);
		}

		private void CreateSettingsEntry_Enum(string name, OptionList options, bool canChange, System.Func<int> get, System.Action<int> set, UnityEngine.Transform container)
		{
			// Joins the option keys for the log, e.g. A, B, C gives "A, B, C". Aggregate without a
			// seed throws on an empty key set.
			string optionNames = System.Linq.Enumerable.Aggregate(options.Entries.Keys, (left, right) => left + ", " + right);

			Log.Write("CreateSettingsEntry_Enum {0}, Option Count: {1} | Options:\n{2}", new object[3]
			{
				name,
				options.Entries.Count,
				optionNames
			});

			UnityEngine.GameObject entry = UnityEngine.Object.Instantiate(m_settingsEntryEnum, container);
			entry.SetActive(true);
			entry.name = "SettingsEnum_" + Localizer.Translate(name);

			container.GetComponent<SettingsMenu>().AddEntry(entry.GetComponent<SettingItem>());
			entry.transform.GetChild(0).GetComponent<TMPLocalizer>().SetLocaKey(name);
			entry.GetComponent<ChoiceSetting>().Setup(options, canChange, get, set);
		}

		private void CreateSettingsEntry_Slider(string name, int min, int max, int defaultValue, System.Func<int> get, System.Action<int> set, UnityEngine.Transform container)
		{
			Log.Write("CreateSettingsEntry_Slider {0}, {1}, {2}, {3}", new object[4]
			{
				name,
				min,
				max,
				defaultValue
			});

			UnityEngine.GameObject entry = UnityEngine.Object.Instantiate(m_settingsEntrySlider, container);
			entry.SetActive(true);
			entry.name = "SettingsSlider_" + Localizer.Translate(name);

			container.GetComponent<SettingsMenu>().AddEntry(entry.GetComponent<SettingItem>());
			entry.transform.GetChild(0).GetComponent<TMPLocalizer>().SetLocaKey(name);
			entry.GetComponent<SliderSetting>().Setup(min, max, defaultValue, set, get);
		}

		private void CreateSettingsEntry_Hint(string name, UnityEngine.Transform container)
		{
			Log.Write("CreateSettingsEntry_Hint {0}", new object[1]
			{
				name
			});

			UnityEngine.GameObject entry = UnityEngine.Object.Instantiate(m_settingsEntryHint, container);
			entry.SetActive(true);
			entry.name = "SettingsHint_" + Localizer.Translate(name);

			container.GetComponent<SettingsMenu>().AddEntry(entry.GetComponent<SettingItem>());
			entry.transform.GetChild(0).GetComponent<TMPLocalizer>().SetLocaKey(name);
			entry.GetComponent<LabelSetting>().ResetState();
		}

		private void OnChanged_MenuContext()
		{
			// Redraws only the visible container when the settings action mode changes.
			m_settingsContainers[m_currentContainerIndex].RefreshAll();
		}

		public void OnButton_ApplyChanges()
		{
			// The only call here that persists edits.
			m_settings.SaveSettings();
		}

		/// <summary>
		/// Traced from index 0 inside its container to index 2: container 0 is deactivated and
		/// hidden, button 0 gets the selected colors, then container 2 is shown, button 2 is
		/// selected and remembered, and its entries fade in. Selecting the same index again neither
		/// hides the container nor replays the fade.
		/// </summary>
		private void SelectCategory(int index)
		{
			int previousIndex = m_currentContainerIndex;

			if (m_selectingSetting)
			{
				m_settingsContainers[m_currentContainerIndex].Deactivate();
				m_selectingSetting = false;
			}

			if (index != m_currentContainerIndex)
			{
				m_settingsEntries.GetChild(m_currentContainerIndex).gameObject.SetActive(false);
			}

			// Runs before the index changes, so it resets the outgoing button, which
			// DimCategoryButtons may have dimmed.
			m_categoriesLayout.GetChild(m_currentContainerIndex).GetChild(0).GetComponent<UnityEngine.UI.Button>().colors = m_categoryButtonSelectedColor;

			m_currentContainerIndex = index;
			m_settingsEntries.GetChild(m_currentContainerIndex).gameObject.SetActive(true);
			m_categoriesLayout.GetChild(m_currentContainerIndex).GetChild(0).GetComponent<UnityEngine.UI.Button>().Select();
			SetLastSelected(m_categoriesLayout.GetChild(m_currentContainerIndex).GetChild(0).gameObject);

			// With a mouse, the current button is painted lime in every state, so it stays marked
			// when the pointer moves away.
			if (InputManager.FirstInput.InputDevice == Pelnevia.Downhill.Input.InputDevice.Mouse)
			{
				m_categoriesLayout.GetChild(m_currentContainerIndex).GetChild(0).GetComponent<UnityEngine.UI.Button>().colors = m_categoryButtonMouseHoverColor;
			}

			if (previousIndex != index)
			{
				m_settingsEntries.GetChild(m_currentContainerIndex).GetComponent<EntryListFader>().FadeInEntries(OnEntriesShown);
			}
		}

		private void EnterCategory()
		{
			// Mouse input never enters a container. Other devices get container focus, lose the
			// category button selection, see the category key in the header and have all buttons
			// dimmed.
			if (InputManager.FirstInput.InputDevice != Pelnevia.Downhill.Input.InputDevice.Mouse)
			{
				m_settingsContainers[m_currentContainerIndex].Activate();
				UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
				m_selectingSetting = true;
				SetHeaderText(m_categoriesLayout.GetChild(m_currentContainerIndex).GetChild(0).GetComponent<LocalizedActionPrompt>().GetLocaKey());
				DimCategoryButtons();
			}
		}

		/// <summary>
		/// Back first leaves an open container. Only from the category level does it fade the
		/// screen out, and OnHidden finishes the exit once the button fade ends.
		/// </summary>
		public void OnButton_Back()
		{
			if (m_selectingSetting)
			{
				LeaveCategory();
			}
			else
			{
				m_controlsAnimations.FadeOut(ImageTextFader.Region.All);
				m_headerAnimation.StartFadeOut();
				m_categoriesLayout.GetComponent<EntryListFader>().FadeOutEntries(OnHidden);
			}
		}

		/// <summary>
		/// Undoes EnterCategory: container off, focus back on the category button, default header,
		/// undimmed buttons.
		/// </summary>
		private void LeaveCategory()
		{
			m_settingsContainers[m_currentContainerIndex].Deactivate();
			m_categoriesLayout.GetChild(m_currentContainerIndex).GetChild(0).GetComponent<UnityEngine.UI.Button>().Select();
			m_selectingSetting = false;
			SetHeaderText(m_headerText_Default);
			ResetCategoryButtons();
		}

		/// <summary>
		/// Switching to the mouse repaints the current button and closes any open container,
		/// matching EnterCategory's refusal to open one for the mouse.
		/// </summary>
		private void OnInputDeviceChanged()
		{
			if (InputManager.FirstInput.InputDevice == Pelnevia.Downhill.Input.InputDevice.Mouse)
			{
				m_categoriesLayout.GetChild(m_currentContainerIndex).GetChild(0).GetComponent<UnityEngine.UI.Button>().colors = m_categoryButtonMouseHoverColor;

				if (m_selectingSetting)
				{
					LeaveCategory();
				}
			}
		}

		private void SetHeaderText(string text)
		{
			m_headerAnimation.ChangeHeaderText(text);
		}

		private void OnCategoriesShown()
		{
		}

		private void OnEntriesShown()
		{
		}

		private void OnHidden()
		{
			// Runs after the fade-out ends, then publishes Previous to return to the prior screen.
			m_settings.ReloadSettings();
			EventBus.Publish(Pelnevia.Framework.EventSystem.EventType_ScreenState.Previous);
		}

		/// <summary>
		/// Covers every child of the layout, so it depends on the template having been moved out.
		/// </summary>
		private void DimCategoryButtons()
		{
			for (int i = 0; i < m_categoriesLayout.childCount; i++)
			{
				m_categoriesLayout.GetChild(i).GetChild(0).GetComponent<UnityEngine.UI.Button>().colors = m_categoryButtonDefaultColor;
			}
		}

		/// <summary>
		/// Gives every button the selected block (white normal, lime when highlighted or pressed),
		/// undoing DimCategoryButtons.
		/// </summary>
		private void ResetCategoryButtons()
		{
			for (int i = 0; i < m_categoriesLayout.childCount; i++)
			{
				m_categoriesLayout.GetChild(i).GetChild(0).GetComponent<UnityEngine.UI.Button>().colors = m_categoryButtonSelectedColor;
			}
		}

		private sealed class CategoryClickHandler
		{
			internal int categoryIndex;
			internal SettingsScreen owner;

			internal void OnSelect()
			{
				owner.SelectCategory(categoryIndex);
			}

			internal void OnEditRequested()
			{
				owner.EnterCategory();
			}
		}
	}
}
