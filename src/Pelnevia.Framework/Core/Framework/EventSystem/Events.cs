// Event enums published and heard through EventBus; a second name equal to a value is the name it is heard under.
// A value keeps its number when a name joins another value's group: the value after the gap is numbered explicitly.
public enum GameEvent {
	/// <summary>
	/// Each unassigned name takes the previous member's value plus one, and an alias counts as that
	/// member. So GAME_SETTINGS_CHAPTER_INPUT follows LanguageChange (1) and becomes 2.
	/// </summary>
	None = 0,
	GAME_SETTINGS_CHAPTER_GAME,
	/// <summary>
	/// On EventBus every name sharing a value is one key: publishing LanguageChange runs the
	/// listeners registered under GAME_SETTINGS_CHAPTER_GAME, and the reverse.
	/// </summary>
	LanguageChange = GAME_SETTINGS_CHAPTER_GAME,
	GAME_SETTINGS_CHAPTER_INPUT,
	InputControlsChanged = GAME_SETTINGS_CHAPTER_INPUT,
	InputChange = GAME_SETTINGS_CHAPTER_INPUT,
	GAME_SETTINGS_CHAPTER_DISPLAY,
	DisplaySettingsChanged = GAME_SETTINGS_CHAPTER_DISPLAY,
	SCREEN_RESOLUTION_CHANGED = GAME_SETTINGS_CHAPTER_DISPLAY,
	GAME_SETTINGS_CHAPTER_GRAPHICS,
	OptionGfxUpdate = GAME_SETTINGS_CHAPTER_GRAPHICS,
	GraphicsSettingsChanged = GAME_SETTINGS_CHAPTER_GRAPHICS,
	GRAPHICS_CONFIG_CHANGED = GAME_SETTINGS_CHAPTER_GRAPHICS,
	/// <summary>
	/// This name has the graphics value 4, not the input value 2, so it fires together with
	/// GraphicsSettingsChanged.
	/// </summary>
	Input_Changed_ActionMode_Settings = GAME_SETTINGS_CHAPTER_GRAPHICS,
	GAME_SETTINGS_CHAPTER_AUDIO,
	AudioSettingsChanged = GAME_SETTINGS_CHAPTER_AUDIO,
	SocialSettingsChanged,
	LocalizationLanguageChanged,
	LanguageChanged = LocalizationLanguageChanged,
	MenuOpened,
	MenuOpen = MenuOpened,
	/// <summary>
	/// MenuOpened, MenuOpen, GamePaused, GAME_PAUSED and ResultsShown are all 8, and publishing any
	/// one of them reaches the listeners of all five.
	/// </summary>
	GamePaused = MenuOpened,
	GAME_PAUSED = MenuOpened,
	ResultsShown = MenuOpened,
	MenuClosed,
	MenuStartIdleResetWarning,
	UNHIDE_CRASH_COUNTER = MenuStartIdleResetWarning,
	MenuCancelIdleResetWarning,
	HIDE_CRASH_COUNTER = MenuCancelIdleResetWarning,
	MenuIdleReset,
	LevelLoading,
	StartSceneLoad = LevelLoading,
	LoadingStarted = LevelLoading,
	/// <summary>
	/// SfxDisabled shares 13 with LevelLoading, and SfxEnabled below shares 14 with LevelLoaded.
	/// Their listeners run whenever a load start or load end is published.
	/// </summary>
	SfxDisabled = LevelLoading,
	LevelLoaded,
	EndSceneLoad = LevelLoaded,
	LoadingFinished = LevelLoaded,
	SCENE_STARTED = LevelLoaded,
	TrackLoaded = LevelLoaded,
	TRICK_VOLUME_UPDATED = LevelLoaded,
	SfxEnabled = LevelLoaded,
	RunReady,
	GAME_RESTARTED = RunReady,
	RESET_COUNTER = RunReady,
	LevelStarted = RunReady,
	PlayerReady = RunReady,
	InputReady,
	RunStarted = InputReady,
	RIDER_SPAWNED = InputReady,
	BIKER_START_RUNNING = InputReady,
	InGameUIInitialize,
	SectionChanged,
	TrailCompleted = SectionChanged,
	GAME_STARTED = SectionChanged,
	RouteFinished,
	GAME_FINISHED = RouteFinished,
	SectionFinished,
	RunStopped,
	LevelCompleted = RunStopped,
	/// <summary>
	/// Resumed is fixed at 23, leaving 22 unused. One new member after LevelCompleted (21) would
	/// take 22, and a second would also be 23 and merge with Resumed.
	/// </summary>
	Resumed = 23,
	RUN_RESUMED = Resumed,
	GameResumed = Resumed,
	PlayerCrashed,
	RIDER_CRASHED = PlayerCrashed,
	/// <summary>
	/// SectionEnded carries the crash value 24; SectionFinished is the separate value 20.
	/// </summary>
	SectionEnded = PlayerCrashed,
	CheckpointTriggered,
	InputDeviceChanged,
	ControllerChanged = InputDeviceChanged,
	Input_Changed_InputDevice = InputDeviceChanged,
	InputDevicesChanged = InputDeviceChanged,
	OpenEnterNameGroup,
	TextInputMode_Enabled = OpenEnterNameGroup,
	InputLockActivated = OpenEnterNameGroup,
	CloseEnterNameGroup,
	TextInputMode_Disabled = CloseEnterNameGroup,
	InputLockDeactivated = CloseEnterNameGroup,
	TextInputMode_TabKey,
	SetMenuControls = TextInputMode_TabKey,
	GAMEPLAY_ENDED,
	RiderUpdated,
	ON_CONTROL_UPDATE_ADVANCED = RiderUpdated,
	/// <summary>
	/// RiderUpdated, ON_CONTROL_UPDATE_ADVANCED and OnDynamicLoadPlayer are all 31.
	/// </summary>
	OnDynamicLoadPlayer = RiderUpdated,
	ProgressionReset,
	ProfileLoaded,
	Boot,
	Update,
	/// <summary>
	/// The explicit 39 leaves 36 to 38 free after Update (35); later explicit values leave 42, 46
	/// and 54 free.
	/// </summary>
	RequestSceneReload = 39,
	CheatAdvance,
	CheatAdvanceUp,
	BIKER_START_FREEFALL = 43,
	GROUND_IMPACT,
	CONTROL_CHANGED,
	STATE_ENTERED_BIKE_SCRUB = 47,
	PauseStateChanged,
	FocusChanged,
	GameplayModeStart,
	GameplayModeEnd,
	MouseInputDetected,
	NavigationInputDetected,
	UIInteraction = 55,
	RaceFinished,
	StartGame,
	StartRound,
	LoadBegin,
	ReloadLevelInstance,
	RiderReset,
	SectionContinue,
	REQUEST_RESTART = SectionContinue,
	OnVisualsLoaded,
	TimeOfDayNext,
	TimeOfDayDown,
	WeatherNext,
	LightingUp,
	LightingDown,
	/// <summary>
	/// MenuClose is 69 and MenuClosed is 9, so a listener on one never hears the other.
	/// </summary>
	MenuClose
}

/// <summary>
/// This enum counts from MenuEntered = 0 by the same alias rule. It shares no bus key with
/// GameEvent because the enum type is part of the key, so EVENT_SECTION_CHANGED (12) is not heard
/// as GameEvent.SectionChanged.
/// </summary>
public enum CheatEventId {
	MenuEntered,
	LoadMenuScene = MenuEntered,
	EnterMenu = MenuEntered,
	MenuLeft,
	UnloadMenuScene = MenuLeft,
	GameEntered,
	StartRun = GameEntered,
	EnterGameplay = GameEntered,
	GameStarts = GameEntered,
	GameLeft,
	EndRun = GameLeft,
	/// <summary>
	/// LoadingScreenOverlay publishes LoadingScreenOverlayShow (4) on Open and
	/// LoadingScreenOverlayHide (5) on Close.
	/// </summary>
	LoadingScreenOverlayShow,
	LoadingScreenOverlayHide,
	DebuggingConsoleOpen,
	DebuggingConsoleClose,
	CheatMenuOpened,
	CheatMenuClosed,
	TELEPORT_FORWARD,
	TELEPORT_BACKWARD,
	EVENT_SECTION_CHANGED,
	BIKER_END_RUNNING
}

public enum PauseMenuEvent {
	/// <summary>
	/// Nothing is 0, the default of an unset PauseMenuEvent.
	/// </summary>
	Nothing = 0,
	Open,
	Resume,
	Restart,
	NextSection,
	ShowResults,
	ResettingFromIdle
}

public enum FeedbackEvent {
	FormOpened,
	Opened = FormOpened,
	FormClosed,
	Closed = FormClosed,
	StatusChanged,
	UploadStateChanged,
	MAIL_SERVICE_CONNECTED
}

// WorldEvent and GameEventType name values of GameEvent, so that the rider and bike choices reach the menu rider (SceneController).
public static class WorldEvent {
	public const GameEvent OnVisualsLoaded = GameEvent.OnVisualsLoaded;
	/// <summary>
	/// This constant is GameEvent 31, so listening through it also hears RiderUpdated and
	/// GameEventType.ON_CONTROL_UPDATE_ADVANCED.
	/// </summary>
	public const GameEvent OnDynamicLoadPlayer = GameEvent.OnDynamicLoadPlayer;
	public const GameEvent TimeOfDayNext = GameEvent.TimeOfDayNext;
	public const GameEvent TimeOfDayDown = GameEvent.TimeOfDayDown;
	public const GameEvent WeatherNext = GameEvent.WeatherNext;
	public const GameEvent LightingUp = GameEvent.LightingUp;
	public const GameEvent LightingDown = GameEvent.LightingDown;
}

public enum VisualizationEvent {
	UnloadVisualizationPool
}

public enum UiEvent {
	TOGGLE_STAMINABAR,
	TOGGLE_LOGO,
	TOGGLE_TIMER
}

public enum BroadcastEvents {
	UIController_PreviousScreenClosed
}

public static class GameEventType {
	public const GameEvent ON_CONTROL_UPDATE_ADVANCED = GameEvent.ON_CONTROL_UPDATE_ADVANCED;
}

public enum AppEvent {
	Ready,
	QuitRequested
}

public enum PlayerEvent {
	CHARACTER_CHANGED
}

public enum PlayerEventId {
	PlayerReset
}

public enum EventType_Analytics {
	UITutorialSkip_Clicked,
	UITutorialSkip_Abort,
	UITutorialSkip_Success,
	UIRunStart
}

// Values follow RewiredActionMap (Rewired action ids as in RewiredConsts).
public enum ButtonMessage {
	/// <summary>
	/// Submit is 1. MenuUp and MenuDown below take 17 and 18, the values of Special3 and Special4,
	/// so they are the same messages.
	/// </summary>
	None = 0,
	Submit,
	UIController_SubmitPressed = Submit,
	MenuInteract = Submit,
	Cancel,
	UIController_ReturnPressed = Cancel,
	PreviousTab,
	Previous = PreviousTab,
	NextTab,
	Next = NextTab,
	NavigateUp,
	Up = NavigateUp,
	ListUp = NavigateUp,
	NavigateDown,
	Down = NavigateDown,
	ListDown = NavigateDown,
	NavigateLeft,
	Left = NavigateLeft,
	UIController_LeftPressed = NavigateLeft,
	NavigateRight,
	Right = NavigateRight,
	UIController_RightPressed = NavigateRight,
	Option1,
	Option2,
	Option3,
	Option4,
	Option5,
	Option6,
	Special1,
	Special2,
	Special3,
	MenuUp = Special3,
	Special4,
	MenuDown = Special4,
	HighscoreSort,
	ShowNameChangePopup,
	TestEvent
}

namespace Pelnevia.Framework.EventSystem {

	// Value names are the screen class names in Pelnevia.Downhill.UI.Screens (ScreenManager2 looks them up).
	public enum EventType_ScreenState {
		/// <summary>
		/// Values count from SplashScreen = 0 in order, so inserting a screen renumbers every later
		/// value up to Previous (8).
		/// </summary>
		SplashScreen,
		MainMenuScreen,
		GameMenuScreen,
		PlayScreen,
		PauseScreen,
		ResultScreen,
		HighscoreScreen,
		SettingsScreen,
		Previous
	}
}
