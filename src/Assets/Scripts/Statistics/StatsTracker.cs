/*
 * Collects run figures into several statistics aggregators and notifies subscribers, manages UI
 * overlays and a nested loading screen, and wires riders to their spawned models. StatsTracker
 * adds, maximises or sets each value in the level, session, global, vehicle and mountain
 * aggregators at once, so BeginSession must run before any end-of-run call that reads the wheel
 * state. OverlayManager creates overlay prefabs lazily under one master UI and lets a new overlay
 * replace the active one only by higher priority. RiderSlot forwards its lifecycle to a
 * RiderModel, which rebuilds rider objects when the settings mark them dirty. SpawnData and
 * SaveEntry are serializable data holders.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Pelnevia.Downhill.ResourceCollection.UI;
using Pelnevia.Downhill.Statistics;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class StatsTracker : Singleton<StatsTracker>
{
	/// <summary>
	/// Per key, one multicast delegate combining every callback passed to Subscribe; Subscribe only
	/// adds to it.
	/// </summary>
	private Dictionary<StatisticKey, Action<float>> listeners;

	private StatisticsAggregatorCollection aggregatorCollection;

	private StatisticsAggregator globalAggregator;

	private StatisticsAggregator sessionAggregator;

	private StatisticsAggregator levelAggregator;

	/// <summary>
	/// Vehicle and mountain aggregators point at levelAggregator from Initialize until StartSession
	/// swaps in the entries from aggregatorCollection, so they are never null.
	/// </summary>
	private StatisticsAggregator vehicleAggregator;

	private StatisticsAggregator mountainAggregator;

	private IWheelState wheelState;

	public static StatisticsAggregatorCollection AggregatorCollection => Instance.aggregatorCollection;

	public static StatisticsAggregator GlobalAggregator => Instance.globalAggregator;

	public static StatisticsAggregator LevelAggregator => Instance.levelAggregator;

	public static StatisticsAggregator SessionAggregator => Instance.sessionAggregator;

	private StatisticsAggregator VehicleAggregator
	{
		get
		{
			return vehicleAggregator;
		}
		set
		{
			vehicleAggregator = value;
		}
	}

	private StatisticsAggregator MountainAggregator
	{
		get
		{
			return mountainAggregator;
		}
		set
		{
			mountainAggregator = value;
		}
	}

	public static float Subscribe(StatisticKey key, Action<float> callback)
	{
		// Delegates are immutable, so the combined delegate is written back to the dictionary; the
		// return is the current global value, the same figure later notifications carry.
		Action<float> value = null;
		if (Instance.listeners.TryGetValue(key, out value))
		{
			value += callback;
			Instance.listeners[key] = value;
		}
		else
		{
			Instance.listeners.Add(key, callback);
		}
		return Instance.globalAggregator.GetValue(key);
	}

	public static void BeginSession(string mountainId, int vehicleId, IWheelState state)
	{
		Instance.StartSession(mountainId, vehicleId, state);
	}

	/// <summary>
	/// StartGameplay records a completed run, FinishGameplay a crashed one and RestartLevel one
	/// with neither; each first folds in the wheel state given to BeginSession.
	/// </summary>
	public static void StartGameplay()
	{
		Instance.EndSuccess();
	}

	public static void FinishGameplay()
	{
		Instance.EndFailure();
	}

	public static void RestartLevel()
	{
		Instance.EndNeutral();
	}

	public static void ResetLevelStats()
	{
		Instance.ClearLevelAggregator();
	}

	public static void RecordCheckpoint()
	{
		Instance.EndWithCheckpoint();
	}

	protected override void Initialize()
	{
		listeners = new Dictionary<StatisticKey, Action<float>>();
		globalAggregator = SettingsManager.ProfileStore.Data.Statistics.GlobalStatistics;
		aggregatorCollection = SettingsManager.ProfileStore.Data.Statistics.GlobalStatisticsCollection;
		sessionAggregator = new StatisticsAggregator();
		levelAggregator = new StatisticsAggregator();
		VehicleAggregator = levelAggregator;
		MountainAggregator = levelAggregator;
	}

	/// <summary>
	/// Writes the value to every tracked aggregator, then notifies with the global aggregator's
	/// resulting value rather than the input.
	/// </summary>
	private void AddStatistic(StatisticKey key, float value)
	{
		levelAggregator.AddValue(key, value);
		sessionAggregator.AddValue(key, value);
		globalAggregator.AddValue(key, value);
		VehicleAggregator.AddValue(key, value);
		MountainAggregator.AddValue(key, value);
		NotifyListeners(key, globalAggregator.GetValue(key));
	}

	/// <summary>
	/// Same fan-out as AddStatistic, through UpdateMax.
	/// </summary>
	private void UpdateMaxStatistic(StatisticKey key, float value)
	{
		levelAggregator.UpdateMax(key, value);
		sessionAggregator.UpdateMax(key, value);
		globalAggregator.UpdateMax(key, value);
		VehicleAggregator.UpdateMax(key, value);
		MountainAggregator.UpdateMax(key, value);
		NotifyListeners(key, globalAggregator.GetValue(key));
	}

	/// <summary>
	/// Same fan-out as AddStatistic, through SetValue.
	/// </summary>
	private void SetStatistic(StatisticKey key, float value)
	{
		levelAggregator.SetValue(key, value);
		sessionAggregator.SetValue(key, value);
		globalAggregator.SetValue(key, value);
		VehicleAggregator.SetValue(key, value);
		MountainAggregator.SetValue(key, value);
		NotifyListeners(key, globalAggregator.GetValue(key));
	}

	/// <summary>
	/// Moves the wheel state's figures into the aggregators, the first nine as additions and the
	/// last six as maxima, then calls Apply on the state.
	/// </summary>
	private void CollectRunStatistics(IWheelState state)
	{
		AddStatistic(StatisticKey.GENERAL_TIME, state.Friction);
		AddStatistic(StatisticKey.GENERAL_JUMP_DISTANCE, state.Travel);
		AddStatistic(StatisticKey.GENERAL_DISTANCE_ASCENT, state.Damping);
		AddStatistic(StatisticKey.GENERAL_DISTANCE_DESCENT, state.Mass);
		AddStatistic(StatisticKey.GENERAL_DISTANCE, state.Radius);
		AddStatistic(StatisticKey.DISTANCE_WITHOUT_BRAKING, state.Load);
		AddStatistic(StatisticKey.DISTANCE_WITHOUT_PEDALING, state.Angle);
		AddStatistic(StatisticKey.GENERAL_SPRINT_TIME, state.Slip);
		AddStatistic(StatisticKey.GENERAL_DROP_HEIGHT, state.Pressure);
		UpdateMaxStatistic(StatisticKey.MAX_SPEED, state.Offset);
		UpdateMaxStatistic(StatisticKey.MAX_JUMP_DISTANCE, state.Temperature);
		UpdateMaxStatistic(StatisticKey.MAX_DROP_HEIGHT, state.Wear);
		UpdateMaxStatistic(StatisticKey.MAX_CRASH_IMPACT, state.Spin);
		UpdateMaxStatistic(StatisticKey.LONGEST_DISTANCE_WITHOUT_BRAKING, state.Height);
		UpdateMaxStatistic(StatisticKey.LONGEST_DISTANCE_WITHOUT_PEDALING, state.Tilt);
		state.Apply();
	}

	/// <summary>
	/// Clears level and session totals, selects the vehicle and mountain aggregators and resets the
	/// wheel state; every End method and PublishSnapshot read wheelState, so this must run first.
	/// </summary>
	public void StartSession(string mountainId, int vehicleId, IWheelState state)
	{
		levelAggregator.Reset();
		sessionAggregator.Reset();
		VehicleAggregator = aggregatorCollection.GetVehicleAggregator(vehicleId);
		MountainAggregator = aggregatorCollection.GetMountainAggregator(mountainId);
		wheelState = state;
		wheelState.Reset();
	}

	public void EndSuccess()
	{
		CollectRunStatistics(wheelState);
		AddStatistic(StatisticKey.GENERAL_TRIES, 1f);
		AddStatistic(StatisticKey.GENERAL_RUNS_WITH_COMPLETIONS, 1f);
		UpdateRunMaxima();
	}

	public void EndFailure()
	{
		CollectRunStatistics(wheelState);
		AddStatistic(StatisticKey.GENERAL_TRIES, 1f);
		AddStatistic(StatisticKey.GENERAL_CRASHES, 1f);
		UpdateRunMaxima();
		// The session crash count, which already includes this crash, becomes a candidate for the
		// per-run crash maximum; the no-crash streak then drops to 0 in every aggregator.
		float sessionCrashes = sessionAggregator.GetValue(StatisticKey.GENERAL_CRASHES);
		UpdateMaxStatistic(StatisticKey.MAX_CRASHES_IN_RUN, sessionCrashes);
		SetStatistic(StatisticKey.MAX_RUNS_WITHOUT_CRASH_STREAK, 0f);
	}

	public void EndNeutral()
	{
		CollectRunStatistics(wheelState);
		AddStatistic(StatisticKey.GENERAL_TRIES, 1f);
		UpdateRunMaxima();
	}

	public void ClearLevelAggregator()
	{
		// Only level totals reset; session totals keep counting toward MAX_TRIES_PER_RUN.
		levelAggregator.Reset();
	}

	public void EndWithCheckpoint()
	{
		CollectRunStatistics(wheelState);
		AddStatistic(StatisticKey.GENERAL_RUN_SECTIONS_COMPLETED, 1f);
		// Crash counts are stored as floats, so the count is rounded before comparing: 0 crashes
		// this session extends the streak, one or more skips it. E.g. a global streak of 3 becomes
		// 4 and MAX_RUNS_WITHOUT_CRASH rises to 4 if it was lower.
		if (Mathf.RoundToInt(sessionAggregator.GetValue(StatisticKey.GENERAL_CRASHES)) < 1)
		{
			AddStatistic(StatisticKey.MAX_RUNS_WITHOUT_CRASH_STREAK, 1f);
			float streak = globalAggregator.GetValue(StatisticKey.MAX_RUNS_WITHOUT_CRASH_STREAK);
			UpdateMaxStatistic(StatisticKey.MAX_RUNS_WITHOUT_CRASH, streak);
		}
		// Session time and distance so far are offered as run maxima.
		UpdateMaxStatistic(StatisticKey.MAX_TIME_IN_RUN, sessionAggregator.GetValue(StatisticKey.GENERAL_TIME));
		UpdateMaxStatistic(StatisticKey.MAX_DISTANCE_IN_RUN, sessionAggregator.GetValue(StatisticKey.GENERAL_DISTANCE));
	}

	public void PublishSnapshot()
	{
		// Folds in the wheel state without counting a try, crash or section.
		CollectRunStatistics(wheelState);
	}

	private void UpdateRunMaxima()
	{
		// Level tries feed MAX_TRIES_PER_SECTION and session tries MAX_TRIES_PER_RUN; level totals
		// also reset through ResetLevelStats, so the two can differ, e.g. 2 level tries against 5
		// session tries.
		float levelRuns = levelAggregator.GetValue(StatisticKey.GENERAL_TRIES);
		UpdateMaxStatistic(StatisticKey.MAX_TRIES_PER_SECTION, levelRuns);
		float sessionRuns = sessionAggregator.GetValue(StatisticKey.GENERAL_TRIES);
		UpdateMaxStatistic(StatisticKey.MAX_TRIES_PER_RUN, sessionRuns);
	}

	private void NotifyListeners(StatisticKey key, float value)
	{
		try
		{
			// A key with no subscriber makes the indexer throw KeyNotFoundException, which the
			// empty catch absorbs; it also absorbs an exception from a callback, and that stops
			// the remaining callbacks in the delegate.
			listeners[key](value);
		}
		catch
		{
		}
	}
}
public class OverlayManager : Singleton<OverlayManager>
{
	private Canvas masterCanvas;

	private Transform masterTransform;

	/// <summary>
	/// Sibling index of the ScreenPlaceholder child under the master canvas, read once in
	/// Initialize.
	/// </summary>
	private static int placeholderIndex;

	private Dictionary<Overlays.Types, IActionGate> overlays;

	private IActionGate activeOverlay;

	/// <summary>
	/// Depth of nested LoadingStarted/LoadingFinished pairs.
	/// </summary>
	private int loadingCount;

	public static Canvas MasterCanvas => Instance.masterCanvas;

	public static Transform MasterTransform => Instance.masterTransform;

	public static int PlaceholderIndex
	{
		get
		{
			return placeholderIndex;
		}
		private set
		{
			placeholderIndex = value;
		}
	}

	public static bool HasActiveOverlay
	{
		get
		{
			// True only when an active overlay exists and is both locked and visible; an unlocked
			// or hidden one does not block SetOverlayVisible.
			if (Instance.ActiveOverlay != null && Instance.ActiveOverlay.IsLocked)
			{
				return Instance.ActiveOverlay.IsVisible;
			}
			return false;
		}
	}

	public static void ShowOverlay(Overlays.Types type)
	{
		Instance.SetOverlayVisible(type, true);
	}

	public static void HideOverlay(Overlays.Types type)
	{
		Instance.SetOverlayVisible(type, false);
	}

	public static void PreloadOverlay(Overlays.Types type)
	{
		Instance.GetOrCreateOverlay(type);
	}

	private IActionGate ActiveOverlay
	{
		get
		{
			return activeOverlay;
		}
		set
		{
			activeOverlay = value;
		}
	}

	protected override void Initialize()
	{
		masterTransform = Resources.Load<Transform>(GuiPaths.UiPath);
		if (masterTransform == null)
		{
			Log.Exception(new NullReferenceException("Master UI could not be created, not found in Resources. Check path in [ResourceCollection.UI.Base] and asset."));
		}
		overlays = new Dictionary<Overlays.Types, IActionGate>();
		// masterTransform first holds the loaded prefab and is then replaced by its instance;
		// every overlay is parented under that instance.
		masterTransform = UnityEngine.Object.Instantiate(masterTransform);
		masterCanvas = masterTransform.GetComponentInChildren<Canvas>();
		// ScreenPlaceholder must exist under the canvas, or Find returns null and this line
		// throws.
		PlaceholderIndex = masterCanvas.transform.Find("ScreenPlaceholder").GetSiblingIndex();
		EventBus.AddListener(AppEvent.Ready, OnGameReady);
		EventBus.AddListener(GameEvent.LoadingStarted, OnLoadingStarted);
		EventBus.AddListener(GameEvent.LoadingFinished, OnLoadingFinished);
		EventBus.AddListener(CheatEventId.GameEntered, OnGameEntered);
		EventBus.AddListener(GameEvent.RunReady, OnRunReady);
		EventBus.AddListener(CheatEventId.GameLeft, OnGameLeft);
		// Sets the current thread's culture, so later number formatting, such as the percentage
		// text in achievement entries, uses en-US separators.
		System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo("en-US");
	}

	private void OnGameReady()
	{
		if (Pelnevia.Downhill.Config.GameConfig.ActiveConfig.feedbackUI)
		{
			GetOrCreateOverlay(Overlays.Types.StomtUI);
		}
		if (Pelnevia.Downhill.Config.GameConfig.ActiveConfig.updateNotification)
		{
			// The update notifier is created after a delay of 5 passed to Scheduler.DelayedCall.
			Scheduler.DelayedCall(ShowUpdateNotifier, 5f);
		}
	}

	// The one-minute demo's overlay is made as play is entered (its timer then hears the route load), open while riding.
	private void OnGameEntered()
	{
		if (Pelnevia.Downhill.Config.GameConfig.ActiveConfig.oneMinuteDemo)
		{
			GetOrCreateOverlay(Overlays.Types.OneMinuteDemo);
		}
	}

	private void OnRunReady()
	{
		if (Pelnevia.Downhill.Config.GameConfig.ActiveConfig.oneMinuteDemo)
		{
			SetOverlayVisible(Overlays.Types.OneMinuteDemo, true);
		}
	}

	private void OnGameLeft()
	{
		SetOverlayVisible(Overlays.Types.OneMinuteDemo, false);
	}

	private void OnLoadingStarted()
	{
		// E.g. start, start, finish, finish shows the overlay when the count goes from 0 to 1 and
		// hides it when it goes from 1 to 0; an extra finish drives it below 0, which is logged
		// and reset to 0.
		if (loadingCount == 0)
		{
			SetOverlayVisible(Overlays.Types.LoadingScreenOverlay, true);
		}
		loadingCount++;
	}

	private void OnLoadingFinished()
	{
		if (loadingCount == 1)
		{
			SetOverlayVisible(Overlays.Types.LoadingScreenOverlay, false);
		}
		loadingCount--;
		if (loadingCount < 0)
		{
			Log.Write("Inequal call to System->Loading events!");
			loadingCount = 0;
		}
	}

	private void SetOverlayVisible(Overlays.Types type, bool visible)
	{
		if (visible)
		{
			// Showing creates the overlay if needed; with an active overlay present, the new one
			// opens only if its Priority is strictly higher, closing the old one, e.g. 2 over 1
			// opens, but 1 over 1 leaves the new overlay created yet closed.
			IActionGate overlay = GetOrCreateOverlay(type);
			if (HasActiveOverlay)
			{
				if (overlay.Priority > ActiveOverlay.Priority)
				{
					ActiveOverlay.Close();
				}
				else
				{
					return;
				}
			}
			overlay.Open();
			ActiveOverlay = overlay;
		}
		else if (overlays.ContainsKey(type))
		{
			// Hiding touches only overlays already created and leaves ActiveOverlay set;
			// HasActiveOverlay then depends on that overlay's IsVisible.
			overlays[type].Close();
		}
	}

	private void ClearActiveOverlay(IActionGate overlay)
	{
		if (ActiveOverlay == overlay)
		{
			ActiveOverlay = null;
		}
	}

	private IActionGate GetOrCreateOverlay(Overlays.Types type)
	{
		IActionGate value = null;
		// Instances are cached by type, so each overlay prefab is instantiated at most once;
		// SetParent with false keeps its local position, rotation and scale values under the
		// master UI.
		if (!overlays.TryGetValue(type, out value))
		{
			GameObject original = Resources.Load<GameObject>(GetOverlayPath(type));
			GameObject gameObject = UnityEngine.Object.Instantiate(original);
			Transform transform = gameObject.transform;
			transform.SetParent(MasterTransform.transform, false);
			value = gameObject.GetComponent<IActionGate>();
			overlays.Add(type, value);
		}
		return value;
	}

	private static string GetOverlayPath(Overlays.Types type)
	{
		System.Type overlaysType = typeof(Overlays);
		// Reads the public static property on Overlays whose name equals the enum member, e.g.
		// Types.UpdateNotifier reads Overlays.UpdateNotifier, and uses its string as the Resources
		// path.
		System.Reflection.PropertyInfo property = overlaysType.GetProperty(type.ToString(), System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
		if (property == null)
		{
			Log.Exception(new ArgumentException("Could not find entry for " + type + " asset in ResourceCollection.UI.Overlays"));
		}
		return (string)property.GetValue(null, null);
	}

	private void ShowUpdateNotifier()
	{
		GetOrCreateOverlay(Overlays.Types.UpdateNotifier);
	}
}
/// <summary>
/// Holds one rider index and the game settings and forwards visibility and lifecycle calls to its
/// IRiderController.
/// </summary>
public class RiderSlot : IRiderState
{
	private IRiderController rider;

	private GameSettings settings;

	private int riderIndex;

	private int secondaryIndex;

	private bool isPaused;

	public int ActiveSlot => riderIndex;

	public IRiderController Controller
	{
		get
		{
			return rider;
		}
		set
		{
			rider = value;
		}
	}

	public int SeatCount => settings.GameProperties.ActiveVehicle;

	public bool IsEnabled
	{
		get
		{
			return isPaused;
		}
		set
		{
			isPaused = value;
		}
	}

	public RiderSlot(int index, GameSettings gameSettings, IRiderController riderController)
	{
		riderIndex = index;
		settings = gameSettings;
		Controller = riderController;
		IsEnabled = false;
	}

	public void SetVisible(bool visible)
	{
		// visible goes to SetPose as createSecondary and IsEnabled as its paused argument.
		Controller.SetPose(visible, settings, IsEnabled);
	}

	public void Activate()
	{
		InputManager.GetInput(riderIndex);
	}

	public void Finish()
	{
		Controller.Prepare();
	}

	public void Deactivate()
	{
		Controller.Release();
	}
}
public partial class RiderModel : IRiderController
{
	private IRiderBody riderBody;

	private Transform riderRoot;

	private ILocomotionModel locomotion;

	private Transform secondaryRoot;

	private RiderAttachment[] attachments;

	private FollowMover followMover;

	/// <summary>
	/// True whenever the current rider has no secondary object yet; DestroyInstances sets it and
	/// CreateSecondary clears it.
	/// </summary>
	private bool needsSecondary = true;

	private PrefabFactory prefabFactory;

	private PrefabResolver prefabResolver;

	public IRiderController2 Vehicle => locomotion;

	public Transform SeatTransform => riderRoot;

	public Transform HandTransform => secondaryRoot;

	public IRiderBody Rig
	{
		get
		{
			return riderBody;
		}
		private set
		{
			riderBody = value;
		}
	}

	public RiderModel(PrefabFactory factory, PrefabResolver resolver)
	{
		prefabFactory = factory;
		prefabResolver = resolver;
	}

	public void SetPose(bool createSecondary, GameSettings settings, bool paused)
	{
		// A dirty flag rebuilds the rider from the factory and then clears the flag; with no rider
		// built yet the flag must be set, since the steps below read riderRoot.
		if (settings.GameProperties.IsInstanceDirty)
		{
			needsSecondary = true;
			DestroyInstances();
			CreateRider(settings);
			attachments = riderRoot.GetComponentsInChildren<RiderAttachment>();
			settings.GameProperties.ClearDirty();
		}
		// The secondary object is made at most once per rider instance, and only when asked for.
		if (needsSecondary && createSecondary)
		{
			CreateSecondary();
		}
		if (followMover == null)
		{
			followMover = Extensions.GetComponent<FollowMover>(riderRoot.gameObject, true);
		}
		// The as casts pass null for any interface locomotion does not implement.
		followMover.Configure(locomotion as IVehicleMotion, locomotion as ITrackStatus, paused);
		locomotion.Reset();
	}

	public void Prepare()
	{
		// Shows the rider, hides the secondary object and registers the follow mover; followMover
		// comes from an earlier SetPose.
		if (SeatTransform != null)
		{
			SeatTransform.gameObject.SetActive(true);
		}
		if (secondaryRoot != null)
		{
			secondaryRoot.gameObject.SetActive(false);
		}
		followMover.SetRegistered(true);
	}

	public void Release()
	{
		if (SeatTransform != null)
		{
			SeatTransform.gameObject.SetActive(false);
		}
		if (secondaryRoot != null)
		{
			secondaryRoot.gameObject.SetActive(false);
		}
		followMover.SetRegistered(false);
	}

	private void CreateRider(GameSettings settings)
	{
		GameObject gameObject = prefabFactory(settings);
		riderRoot = gameObject.transform;
		Rig = riderRoot.GetComponent<IRiderBody>();
		locomotion = gameObject.GetComponent<ILocomotionModel>();
		SceneHierarchy.Attach(riderRoot);
	}

	private void CreateSecondary()
	{
		GameObject gameObject = prefabResolver(SeatTransform);
		secondaryRoot = gameObject.transform;
		needsSecondary = false;
	}

	private void DestroyInstances()
	{
		// Rebuild runs on locomotion before its object goes; Object.Destroy takes effect at the
		// end of the frame, while the fields clear at once so the next CreateRider starts fresh.
		if (locomotion != null)
		{
			locomotion.Rebuild();
		}
		if (riderRoot != null)
		{
			UnityEngine.Object.Destroy(riderRoot.gameObject);
		}
		if (secondaryRoot != null)
		{
			UnityEngine.Object.Destroy(secondaryRoot.gameObject);
		}
		followMover = null;
		needsSecondary = true;
		secondaryRoot = null;
		riderRoot = null;
		locomotion = null;
	}

	public void Teleport(Vector3 position, Quaternion rotation)
	{
		// attachments comes from the last rebuild in SetPose, so Teleport needs one first.
		riderRoot.SetPositionAndRotation(position, rotation);
		ResetAttachments();
	}

	private void ResetAttachments()
	{
		for (int i = 0; i < attachments.Length; i++)
		{
			attachments[i].ResetPosition();
		}
	}
}
/// <summary>
/// Serialized spawn settings in which -1, Unassigned, Both or None mark a field as absent; each Has
/// property tests one field.
/// </summary>
[Serializable]
public class SpawnData
{
	public string key;

	public int primaryIndex;

	public int secondaryIndex;

	public Sides Kind;

	public float weight;

	public SlotIndex zone;

	public float rate;

	public int tertiaryIndex;

	/// <summary>
	/// Needs primaryIndex of 0 or more and a key longer than five characters, e.g. a five-character
	/// key gives false.
	/// </summary>
	public bool HasKey => primaryIndex > -1 && !string.IsNullOrEmpty(key) && key.Length > 5;

	public bool HasSecondaryIndex => secondaryIndex > -1;

	/// <summary>
	/// Any weight above -1 counts, so -0.5 is treated as set.
	/// </summary>
	public bool HasWeight => weight > -1f;

	public bool HasTertiaryIndex => tertiaryIndex > -1;

	public bool HasKind
	{
		get
		{
			// Both and None mean no specific kind; every other Sides value counts.
			if (Kind != Sides.Both)
			{
				return Kind != Sides.None;
			}
			return false;
		}
	}

	public bool HasZone => zone != SlotIndex.Unassigned;

	public bool HasRate => rate > -1f;
}
[Serializable]
public class SaveEntry
{
	public SessionState Data;

	public int Index;

	public string Label;

	public SaveEntry(MountainItemTracker tracker, string label)
	{
		// Index and Data are read from the tracker once, in the constructor.
		Index = tracker.ItemPerMountainId;
		Label = label;
		Data = tracker.ItemCategory;
	}
}
