/*
 * Drives the route selection menu screen. Show restores the mountain of the saved active route,
 * starts the inherited screen animations and the display fades, and refreshes every per-mountain
 * readout. Hide fades those displays out. Cycling mountains reruns the same Update helpers, and
 * toggling day and night reruns some of them. The helpers read TrackSelector, the profile store
 * and the progression database, and write labels, notification bubbles and button states. Each
 * helper reads GetCurrentMountain, so it must run after TrackSelector points at the mountain to be
 * shown.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using Pelnevia.Downhill;
using Pelnevia.Downhill.Config;
using Pelnevia.Downhill.UI.Screens;

public class RouteSelectionScreen : GameMenuSubScreen
{
	[SerializeField] private RoutePreviewDisplay m_routePreviewDisplay;
	[SerializeField] private RouteInformationDisplay m_routeInformationDisplay;
	[SerializeField] private RouteSelectionAnimation m_routeSelectionAnimation;
	[SerializeField] private TextMeshProUGUI m_mountainNumberDisplay;
	[SerializeField] private TextMeshProUGUI m_goalsCompletedDisplay;
	[SerializeField] private TextMeshProUGUI m_flowersFoundDisplay;
	[SerializeField] private TextMeshProUGUI m_timeOfDayLabel;
	[SerializeField] private GameObject m_newTrailAvailableNotification;
	[SerializeField] private GameObject m_newModeAvailableNotification;
	[SerializeField] private UIFadeMover m_timeOfDayDisplay;
	[SerializeField] private ImageTextFader m_controls;
	[SerializeField] private UIFadeMover m_mountainSelection;
	[SerializeField] private GameObject m_nextMountainButton;
	[SerializeField] private GameObject m_previousMountainButton;
	[SerializeField] private LocalizedActionPrompt m_selectMountainButton;

	[SerializeField]
	[Header("Animations")]
	private float m_onShowMovementTime;
	[SerializeField]
	private int m_onShowMovement;
	[SerializeField]
	private Ease m_onShowMovementEase;

	public override void Show(System.Action callback)
	{
		//Fix missing mountain ID in player savegame
		if (SettingsManager.ProfileStore.Data.GameProperties.ActiveFullTrackRouteID != string.Empty)
		{
			// A saved route ID other than the empty string moves TrackSelector to the mountain
			// that owns that route. Otherwise the current mountain is kept.
			TrackSelector.SelectMountain(TrackSelector.GetMountainForRoute(SettingsManager.ProfileStore.Data.GameProperties.ActiveFullTrackRouteID));
		}

		ApplyScreenTitle();
		gameObject.SetActive(true);

		//Setup Routes UI
		m_screenAnimations.Show(callback);
		m_routePreviewDisplay.FadeIn();
		m_routePreviewDisplay.SetButtonInteractable(TrackSelector.GetCurrentMountain().IsEnabledForActiveMode);
		m_timeOfDayDisplay.SetupFadeIn();
		m_routeInformationDisplay.FadeIn();

		UpdateMountainNumberDisplay();
		UpdateCollectiblesFoundDisplay();
		UpdateTimePassedDisplay();
		UpdateTimeOfDayAndBackgroundDisplay();
		UpdateRoutesUnlockedDisplay();

		//Animate in preview and switchers
		m_routePreviewDisplay.GetComponent<UIFadeMover>().SetupBlendableAnimation((float)m_onShowMovement, m_onShowMovementTime, m_onShowMovementEase, 1);
		m_mountainSelection.SetupBlendableAnimation((float)m_onShowMovement, m_onShowMovementTime, m_onShowMovementEase, -1);
		UpdateNewModeAvailableNotification();

		ScreenManager.MenuPanel.Animate(AnimationTarget.RouteSelection);
	}

	public override void Hide(System.Action callback)
	{
		m_screenAnimations.Hide(callback);

		m_routePreviewDisplay.FadeOut();
		m_routeInformationDisplay.FadeOut();
		m_timeOfDayDisplay.SetupFadeOut();
	}
	
	public void ShowNextMountain()
	{			
		if (TrackSelector.MountainCount > 0)
		{
			TrackSelector.CycleMountain(1);
			// The shift is 64 over 0.5 s with a linear ease. ShowPreviousMountain uses -64 for its
			// direction.
			m_routeInformationDisplay.ShiftMountain(64, 0.5f, Ease.Linear);
			UpdateCurrentMountain();
		}
	}

	public void ShowPreviousMountain()
	{
		if (TrackSelector.MountainCount > 1)
		{
			TrackSelector.CycleMountain(-1);
			m_routeInformationDisplay.ShiftMountain(-64, 0.5f, Ease.Linear);
			UpdateCurrentMountain();
		}
	}

	private void UpdateCurrentMountain()
	{
		// TrackSelector has already been cycled by the caller, so every refresh below reads the
		// new mountain.
		m_routePreviewDisplay.RefreshPreview();
		m_routePreviewDisplay.SetButtonInteractable(TrackSelector.GetCurrentMountain().IsEnabledForActiveMode);
		UpdateMountainNumberDisplay();
		UpdateCollectiblesFoundDisplay();
		UpdateTimePassedDisplay();
		UpdateTimeOfDayAndBackgroundDisplay();
		UpdateRoutesUnlockedDisplay();

		//The route and mode carried from the last mountain, when locked here, give way to route 1, first mode, as on the route page.
		if (!TrackSelector.SelectRoute(TrackSelector.RouteIndex))
			RouteSelectionScreen2.SelectUnlockedTrail(TrackSelector.RouteIndex, TrackSelector.CurrentGameMode, 0, GameConfig.ActiveConfig.enabledGameModes[0]);
	}

	private void UpdateTimeOfDayAndBackgroundDisplay()
	{
		//If the current mountain has a night version, show button to switch, otherwise disable button. 
		if (TrackSelector.GetCurrentMountain().GetTrail(0).IsActive(GameConfig.ActiveConfig.enabledGameModes[0].ID, Sides.Night))
			m_timeOfDayDisplay.gameObject.SetActive(true);
		else
		{
			m_timeOfDayDisplay.gameObject.SetActive(false);
			// Day is forced so that a night choice carried over from the previous mountain is not
			// kept on one without night.
			TrackSelector.SelectTimeOfDay(Sides.Day);
		}

		//Update the ToD text display.
		if (TrackSelector.TimeOfDay == Sides.Day)
			m_timeOfDayLabel.text = Localizer.Translate(Google2u.LocalizationTable.rowIds.GENERIC_DAY.ToString());
		else
			m_timeOfDayLabel.text = Localizer.Translate(Google2u.LocalizationTable.rowIds.GENERIC_NIGHT.ToString());
	}

	public void ToggleTimeOfDay()
	{
		//Switch day/night in game and update UI.
		TrackSelector.SelectTimeOfDay(TrackSelector.TimeOfDay == Sides.Day ? Sides.Night : Sides.Day);

		m_timeOfDayLabel.text = TrackSelector.TimeOfDay.ToString();
		UpdateCollectiblesFoundDisplay();
		UpdateTimePassedDisplay();
		m_routePreviewDisplay.ShowPreviewForTimeOfDay();
	}

	private void UpdateMountainNumberDisplay()
	{
		//Show Mountain 1, Mountain 2, etc. using ID numbering. 
		m_mountainNumberDisplay.text = (TrackSelector.MountainIndex + 1).ToString("00");
	}

	private void UpdateCollectiblesFoundDisplay()
	{
		Mountain activeMountain = TrackSelector.GetCurrentMountain();
		string mountainID = activeMountain.Name;

		//Calculate total number of objectives completed.
		int flowersTotal = TrackSelector.GetCurrentMountain().CountRunsInCategory(SessionState.SmallBag);
		// The total counts the mountain's runs in the SmallBag category. The collected count comes
		// from profile unlocks keyed by the mountain's name, so 1 of 8 shows "1 / 8".
		int flowersCollected = SettingsManager.ProfileStore.Data.Unlocks.CountItemUnlocks(mountainID, SessionState.SmallBag);

		m_flowersFoundDisplay.text = flowersCollected + " / " + flowersTotal;

		// The two counts differ only in the last flag: true counts completed entries and false
		// counts all entries under the mountain-name prefix.
		int goalsCompleted = ProgressionManager.ProgressionDatabase.CountByNamePrefix(mountainID, false, false, true);
		int goalsTotal = ProgressionManager.ProgressionDatabase.CountByNamePrefix(mountainID, false, false, false);

		m_goalsCompletedDisplay.text = goalsCompleted + " / " + goalsTotal;
	}

	private void UpdateTimePassedDisplay()
	{
		//Check what time is passed (new or moderate).
		bool newTrail = false;
		bool moderateActive = false;
		bool newMode = false;
		bool newActive = false;

		Mountain activeMountain = TrackSelector.GetCurrentMountain();
		string modeID = activeMountain.GetTrail(0).Name;

		// With no trail-unlock rewards the scan is skipped. All flags stay false, which hides both
		// bubbles and their parent.
		if (SettingsManager.ProfileStore.Data.Rewards.HasAnyOfKind(GameSettings.RewardStateSettings.RewardKind.TrailUnlock))
		{
			//Put all time trial IDs inside their own list.
			List<int> timeTrialIDs = new List<int>(8);

			for (int i = 0; i < activeMountain.TrailCount; ++i)
			{
				// List positions follow trail indices, so timeTrialIDs[0] is the type ID of trail
				// 0.
				timeTrialIDs.Add(ItemCodes.GetItemTypeId(activeMountain.GetTrail(i).Name));
			}

			List<int> timePassedBuckets = SettingsManager.ProfileStore.Data.Rewards.GetRewardIds(timeTrialIDs);

			int ID = 0;
			int magnitude = 0;

			foreach (var trail in timePassedBuckets)
			{
				// ID and magnitude are overwritten by reference on each reward.
				ItemCodes.GetTimeTrialBucket(trail, ref ID, ref magnitude);

				if (magnitude == 1)
				{
					if (ID == 1)
					{
						// Subtracting trail % 100 rounds the reward ID down to a multiple of 100,
						// so 1234 becomes 1200. A match with trail 0 sets newTrail, and a match
						// with any other trail sets moderateActive.
						if (timeTrialIDs[0] == trail - trail % 100)
						{
							newTrail = true;
						}
						else
						{
							moderateActive = true;
						}
					}
					else
					{
						newMode = true;
					}
				}
				else
				{
					newActive = true;
				}
			}
		}

		//NOTIFICATION BUBBLES
		m_newModeAvailableNotification.transform.parent.gameObject.SetActive(newMode || moderateActive ? true : false);
		m_newModeAvailableNotification.SetActive(newMode ? true : false);
		m_newTrailAvailableNotification.SetActive(moderateActive ? true : false);
	}

	private void UpdateNewModeAvailableNotification()
	{
		//Localize Notification messages.
		List<string> message = new List<string>();

		message.Add(Localizer.Translate(Google2u.LocalizationTable.rowIds.GENERIC_NEWTRAIL.ToString()));
		// GENERIC_AVAILABLE is filled with the translated noun. Passing true to
		// GetComponentInChildren also finds inactive children, so the text is set even while a
		// bubble is hidden.
		m_newTrailAvailableNotification.GetComponentInChildren<TextMeshProUGUI>(true).text = Localizer.Translate(Google2u.LocalizationTable.rowIds.GENERIC_AVAILABLE.ToString(), message);

		// The list is reused, so it is cleared before the second noun is added.
		message.Clear();
		message.Add(Localizer.Translate(Google2u.LocalizationTable.rowIds.GENERIC_NEWMODE.ToString()));
		m_newModeAvailableNotification.GetComponentInChildren<TextMeshProUGUI>(true).text = Localizer.Translate(Google2u.LocalizationTable.rowIds.GENERIC_AVAILABLE.ToString(), message);
	}

	private void UpdateRoutesUnlockedDisplay()
	{
		//Updates whether player is on last mountain or mountain list.
		if (TrackSelector.MountainCount > 1)
		{
			m_previousMountainButton.SetActive(true);
			m_nextMountainButton.SetActive(true);
		}
		else
		{
			m_previousMountainButton.SetActive(false);
			m_nextMountainButton.SetActive(false);
		}

		bool unlocked = TrackSelector.GetCurrentMountain().IsEnabledForActiveMode;
		m_selectMountainButton.SetInputEnabled(unlocked);

		// A mountain locked for the active mode disables the select prompt's input and fades the
		// right controls region out.
		if (!unlocked)
			m_controls.FadeOut(ImageTextFader.Region.Right);
		else
			m_controls.FadeIn(ImageTextFader.Region.Right);
	}
}
