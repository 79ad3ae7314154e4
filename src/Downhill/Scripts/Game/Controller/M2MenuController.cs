/*
 * Tracks the selected mountain, trail, time of day and game mode across the mountains in the
 * active game config. Initialize copies that list and builds a lookup from trail name to trail. A
 * frame later, the selection is restored from the saved profile, falling back to the first
 * mountain and trail, Day, and the first enabled game mode. Selecting a trail, game mode or time
 * of day writes the choice to the profile and returns whether the current trail is unlocked for
 * that mode and time of day. Route ids are matched to mountains by name prefix.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Pelnevia.Downhill;
using Pelnevia.Downhill.Config;
using Pelnevia.Downhill.Scoring;

public class TrackSelector : Singleton<TrackSelector> {

	private List<Mountain> activeMountain_List;

	private int mountainIndex;
	private int trackIndex;
	private Sides timeOfDay;
	private GameMode gameMode;

	Dictionary<string, Trail> trackRouteDict;

	public static int MountainIndex { get { return Instance.mountainIndex; } }
	public static int MountainCount { get { return Instance.activeMountain_List.Count; } }
	public static int RouteIndex { get { return Instance.trackIndex; } }
	public static int RouteCount { get { return Instance.activeMountain_List[Instance.mountainIndex].TrailCount; } }

	public static Sides TimeOfDay { get { return Instance.timeOfDay; } }
	public static Pelnevia.Downhill.Scoring.GameMode CurrentGameMode { get { return Instance.gameMode; } }

	/// <summary>
	/// Both indices stay at -1 until InitializeCurrentState runs, so any index-based getter called
	/// before then throws.
	/// </summary>
	public TrackSelector() {
		mountainIndex = -1;
		trackIndex = -1;
		timeOfDay = Sides.Day;
	}

	public static Mountain GetMountain(int index) {
		return Instance.activeMountain_List[index];
	}

	/// <summary>
	/// Returns the first mountain whose Name is a prefix of the id, or null when none matches.
	/// </summary>
	public static Mountain GetMountain(string mountainID){
		return Instance.activeMountain_List.Find(item => mountainID.StartsWith(item.Name));
    }

	/// <summary>
	/// Takes the first five characters of the id, so an id shorter than five characters throws.
	/// </summary>
	public static Mountain GetMountainForRoute(string trackRouteID) {
		return GetMountain(trackRouteID.Substring(0, 5));
	}

	public static Mountain GetCurrentMountain() {
		return Instance.activeMountain_List[MountainIndex];
	}

	/// <summary>
	/// Wraps once in either direction. With 3 mountains, index 2 and sign +1 gives 3, which becomes
	/// 0; index 0 and sign -1 gives -1, which becomes 2. The index moves even when the returned
	/// flag is false.
	/// </summary>
	public static bool CycleMountain(int sign) {
		int mountainIndex = Instance.mountainIndex;
		int mountainCount = MountainCount;
		int indexSum = mountainIndex + sign;

		if (indexSum < 0) {
			indexSum += mountainCount;
		}
		if (indexSum >= mountainCount) {
			indexSum -= mountainCount;
		}

		Instance.SetMountainIndex(indexSum);
		return GetCurrentMountain().IsEnabledForActiveMode;
	}

	/// <summary>
	/// The mountain is found by Unity instance id; if it is not in the list the index becomes -1.
	/// </summary>
	public static bool SelectMountain(Mountain mountain) {
		Instance.SetMountainIndex(mountain);
		return mountain.IsEnabledForActiveMode;
	}

	public static Trail GetCurrentRouteInfo() {
		return Instance.activeMountain_List[MountainIndex].GetTrail(RouteIndex);
	}

	public static Trail GetRouteInfo(int index) {
		return Instance.activeMountain_List[MountainIndex].GetTrail(index);
	}

	/// <summary>
	/// A missing key is logged and returns null instead of throwing to the caller.
	/// </summary>
	public static Trail GetRouteInfo(string trackRouteID) {
		try {
			return Instance.trackRouteDict[trackRouteID];
		}
		catch (System.Exception e) {
			Log.Exception(new KeyNotFoundException("Error getting TrackRouteInfo - '" + trackRouteID + "' not found!\n" + e.Message));
			return null;
		}
	}

	/// <summary>
	/// Route numbers are one-based, so trail index 0 appears as the translated mountain title, " |
	/// ", the translated route word and "1".
	/// </summary>
	public static string GetRouteTitle(string trackRouteID) {
		Mountain mountain = GetMountainForRoute(trackRouteID);
		mountain.GetTrail(trackRouteID);
		return GenerateTrackName(mountain, mountain.IndexOfTrail(trackRouteID));
	}

	public static string GetRouteTitle() {
		return GenerateTrackName(GetCurrentMountain(), RouteIndex);
	}

	private static string GenerateTrackName(Mountain mountain, int index) {
		return Localizer.Translate(mountain.Details.Title) + " | " + Localizer.Translate(Google2u.LocalizationTable.rowIds.GENERIC_ROUTE.ToString()) + " " + (index + 1);
	}

	public static bool SelectRoute(int index) {
		Instance.SetTrackIndex(index);
		return TrackSelector.CheckUnlockStatus();
	}

	public static bool SelectGameMode(Pelnevia.Downhill.Scoring.GameMode gameMode) {
		Instance.gameMode = gameMode;
		SettingsManager.ProfileStore.Data.GameProperties.ActiveGameModeID = gameMode.ID;
		return TrackSelector.CheckUnlockStatus();
	}

	public static bool SelectTimeOfDay(Sides timeOfDay) {
		Instance.timeOfDay = timeOfDay;
		SettingsManager.ProfileStore.Data.GameProperties.ActiveTimeOfDay = timeOfDay;
		return TrackSelector.CheckUnlockStatus();
	}

	public static int GetSavedValue(string sceneName, int index, Sides timeOfDay) {
		return ItemCodes.GetRowID(sceneName, index, (int)timeOfDay);
	}

	/// <summary>
	/// Unlock is checked for the current trail against the current game mode id and time of day.
	/// </summary>
	private static bool CheckUnlockStatus() {
		bool isUnlocked = GetCurrentRouteInfo().IsActive(CurrentGameMode.ID, TimeOfDay);
		if (isUnlocked) {
			Log.Write("Selected mountain/tod/gameMode combination valid (unlocked)!");
		}
		else {
			Log.Warning("Selected mountain/tod/gameMode combination INVALID (not yet unlocked)!");
		}
		return isUnlocked;
	}

	/// <summary>
	/// Trail names must be unique across all mountains, because Dictionary.Add throws on a repeated
	/// name.
	/// </summary>
	protected override void Initialize() {
		InitializeMountainList();

		//We need to setup the TrackRouteInfo lookup dictionary.
		trackRouteDict = new Dictionary<string, Trail>();
		Trail info;
		foreach (Mountain mountain in activeMountain_List) {
			for (int i = 0; i < mountain.TrailCount; i++) {
				info = mountain.GetTrail(i);
				trackRouteDict.Add(info.Name, info);
			}
		}
		// The restore step is deferred one frame through the Scheduler.
		Scheduler.DoActionNextFrame(InitializeCurrentState, 1);
	}

	//This runs a frame later because it relies on the saved profile being set up.
	private void InitializeCurrentState() {
		GameSettings localReference = SettingsManager.ProfileStore.Data;
		string previousTrackSelect = localReference.GameProperties.ActiveFullTrackRouteID;
		if(string.IsNullOrEmpty(previousTrackSelect)) {
			mountainIndex = 0;
			trackIndex = 0;
		}
		else {
			// The saved route id is matched by mountain-name prefix. An unknown mountain resets
			// both indices to 0, and an unknown trail resets only the trail index.
			mountainIndex = activeMountain_List.FindIndex(item => previousTrackSelect.StartsWith(item.Name));
			if (mountainIndex < 0) {
				mountainIndex = 0;
				trackIndex = 0;
			}
			else {
				trackIndex = activeMountain_List[mountainIndex].IndexOfTrail(previousTrackSelect);
				trackIndex = trackIndex < 0 ? 0 : trackIndex;
			}
		}

		timeOfDay = localReference.GameProperties.ActiveTimeOfDay;
		//If the data loaded had none/captures; use default.
		if (timeOfDay == 0 || timeOfDay == Sides.Both) {
			timeOfDay = Sides.Day;
		}

		//If the previous game mode is not found in the game config bounds for this version, default to the first enabled one
		try {
			// First throws when no enabled mode has the saved id, and the catch then picks the
			// first enabled mode; an empty list would throw there too.
			gameMode = GameConfig.ActiveConfig.enabledGameModes.First(gM => gM.ID == localReference.GameProperties.ActiveGameModeID);
		}
		catch {
			gameMode = GameConfig.ActiveConfig.enabledGameModes[0];
		}
	}

	private void SetMountainIndex(Mountain newMountain) {
		int index = activeMountain_List.FindIndex(item => item.GetInstanceID() == newMountain.GetInstanceID());
		SetMountainIndex(index);
	}

	private void SetMountainIndex(int index) {
		mountainIndex = index;
	}

	/// <summary>
	/// Also saves the chosen trail's name as the profile's active route id, so the index must be
	/// valid for the current mountain.
	/// </summary>
	private void SetTrackIndex(int index) {
		trackIndex = index;
		SettingsManager.ProfileStore.Data.GameProperties.ActiveFullTrackRouteID = activeMountain_List[mountainIndex].GetTrail(trackIndex).Name;
	}

	private void InitializeMountainList() {
		activeMountain_List = new List<Mountain>();
		activeMountain_List.AddRange(GameConfig.ActiveConfig.includedMountains);
	}
}
