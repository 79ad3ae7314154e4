/*
 * Runs the game menu's page for starting a run. On Show it finds where the saved game mode sits
 * among the enabled modes and selects it. It then refreshes the route number, leaderboard rank,
 * record time, goal rows and mode highlight, and slides the trail and goal panels in. The route
 * and mode arrows change the TrackSelector selection at once and remember the last pair found
 * unlocked, which Hide puts back when a locked pair is showing. Leaderboard answers arrive
 * asynchronously, and a counter stamped on each query makes older answers be dropped. Mode buttons
 * and goal rows are cloned once in Awake, so their number is fixed for the life of the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Google2u;
using Pelnevia.Downhill.Config;
using Pelnevia.Downhill.Progression;
using Pelnevia.Downhill.Scoring;
using Pelnevia.Downhill.UI.Screens;
using Pelnevia.Framework.Social;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The sub screen of the <see cref="GameMenuScreen"/> to start a run. Shows the route and game mode to play.
/// </summary>
public class RouteSelectionScreen2 : GameMenuSubScreen
{
    /// <summary>
    /// Needs a UIFadeMover component, which HandleShowAnimations fetches without checking.
    /// </summary>
    [Header("Trail Display"), SerializeField]
    private RectTransform m_trailDisplay = null;

    [SerializeField]
    private TextMeshProUGUI m_routeNumberDisplay = null;

    [SerializeField]
    private TextMeshProUGUI m_bestTimeDisplay = null;

    [SerializeField]
    private TextMeshProUGUI m_alltimeRankDisplay = null;

    [SerializeField]
    private TextMeshProUGUI m_bikeDisplay = null;

    /// <summary>
    /// Zero-based route index on the current mountain; it is shown plus one and wraps at both ends
    /// in the route arrows.
    /// </summary>
    private int m_currentTrail;

    /// <summary>
    /// Last route and mode position seen as unlocked. Show resets both to 0 and only SetGameMode
    /// overwrites them, and only for an unlocked pair. So if nothing shown was unlocked, Hide falls
    /// back to route 0 with the first enabled mode.
    /// </summary>
    private int m_unlockedTrail;

    private int m_unlockedModeID;

    /// <summary>
    /// Number of goal rows cloned in Awake; goals past this count are logged and not shown.
    /// </summary>
    [Header("Goal Display"), SerializeField]
    private int m_maxGoalNumber;

    [SerializeField]
    private RectTransform m_goalDisplay = null;

    [SerializeField]
    private TextMeshProUGUI m_modeNameDisplay = null;

    [SerializeField]
    private GameObject m_lockedDisplay = null;

    [SerializeField]
    private GameObject m_goalsList = null;

    [SerializeField]
    private AchievementRow m_goalDisplayEntry = null;

    /// <summary>
    /// Pool of cloned goal rows; entry i shows the i-th goal that passed the filter in
    /// DisplayGoalsUnlockedForMode.
    /// </summary>
    private List<AchievementRow> m_goalsDisplayList;

    [Header("Modes Navigation")]
    private int m_activeModeID;   

    [SerializeField]
    private Transform m_modeNavigation = null;

    [SerializeField]
    private TextMeshProUGUI m_modeExplanationDisplay = null;

    [SerializeField]
    private GameObject m_modeNavigationButton = null;

    [SerializeField]
    private GameObject m_navigationSeparator = null;

    [SerializeField]
    private GameObject m_leftNavigationButton = null;

    [SerializeField]
    private GameObject m_rightNavigationButton = null;

    /// <summary>
    /// Texts of the mode buttons, in the same order as enabledGameModes, so a position in one is a
    /// position in the other.
    /// </summary>
    private List<TextMeshProUGUI> m_modesTextList;

    [Header("Screen Controls")]
    private ImageTextFader m_imageTextFader;

    [SerializeField]
    private LocalizedActionPrompt m_selectButton = null;

    [SerializeField]
    [Header("Animations")]
    private float m_onShowMovement;

    [SerializeField]
    private float m_onShowTime;

    [SerializeField]
    private Ease m_onShowFadeInEase;

    [SerializeField]
    private Ease m_onShowMoveInEase;

    [SerializeField]
    private Ease m_onShowFadeOutEase;

    [SerializeField]
    private float m_goalUpdateMovement;

    [SerializeField]
    private float m_goalUpdateDelay;

    [SerializeField]
    private float m_goalUpdateMovementTime;

    [SerializeField]
    private Ease m_goalUpdateMovementEase;

    /// <summary>
    /// Raised by every UpdateTrailDisplay call; each leaderboard query keeps the value it saw, and
    /// its answer is ignored once a newer query has raised it.
    /// </summary>
    private int m_uiUpdateSlot;

    public RouteSelectionScreen2() : base()
    {
        this.m_goalsDisplayList = new List<AchievementRow>();

        this.m_modesTextList = new List<TextMeshProUGUI>();
    }

    private void Awake()
    {
        // Show, Hide and SetSelectable all depend on this fader being found on the same object.
        this.m_imageTextFader = this.GetComponent<ImageTextFader>();

        CreateModesNavigation();

        CreateGoalsDisplay();
    }

    public override void Hide(Action onComplete)
    {
        UpdateTrailSelection();

        base.gameObject.SetActive(false);

        onComplete.Invoke();

        this.m_imageTextFader.FadeOut(ImageTextFader.Region.All);
    }

    public override void Show(Action onComplete)
    {
        // Both panels stay hidden until HandleShowAnimations has given them their start offset and
        // turns them on.
        m_trailDisplay.gameObject.SetActive(false);
        m_goalDisplay.gameObject.SetActive(false);

        ApplyScreenTitle();

        base.gameObject.SetActive(true);

        // Resetting the fallback pair here keeps a pair seen on an earlier visit from being
        // reused.
        this.m_currentTrail = TrackSelector.RouteIndex;
        this.m_unlockedTrail = 0;
        this.m_unlockedModeID = 0;
        onComplete.Invoke();

        this.m_imageTextFader.FadeIn(ImageTextFader.Region.Left);
        this.m_imageTextFader.FadeIn(ImageTextFader.Region.Middle);

        // The profile stores a mode ID, but this screen works with positions. Example: enabled IDs
        // {0, 3, 5} and saved ID 5 give position 2; an ID not in the list falls back to position
        // 0.
        int gameModeIndex = 0;
        int gameModeCount = GameConfig.ActiveConfig.enabledGameModes.Length;
        int activeGameModeID = SettingsManager.ProfileStore.Data.GameProperties.ActiveGameModeID;
        //find the index of the active game mode
        for (; gameModeIndex < gameModeCount; gameModeIndex++)
        {
            if (GameConfig.ActiveConfig.enabledGameModes[gameModeIndex].ID == activeGameModeID) { break; }
        }

        SetGameMode(gameModeIndex < gameModeCount ? gameModeIndex : 0);

        //Updating the route display
        UpdateTrailDisplay();

        UpdateModesDisplay();

        HandleShowAnimations();

        ScreenManager.MenuPanel.Animate(AnimationTarget.Route);
    }

    public override void ApplyScreenTitle()
    {
        base.ApplyScreenTitle();

        // The subheader shows the translated title of the mountain TrackSelector currently holds.
        m_gameMenuAnimations.SetSubheader(Localizer.Translate(TrackSelector.GetCurrentMountain().Details.Title));
    }

    private void HandleShowAnimations()
    {
        m_trailDisplay.gameObject.SetActive(true);

        UIFadeMover showMovementAnimations = m_trailDisplay.GetComponent<UIFadeMover>();
        // The trail panel gets direction +1 and the goal panel -1, so they start offset on
        // opposite sides and move in toward each other.
        showMovementAnimations.SetupBlendableAnimation(m_onShowMovement, m_onShowTime, m_onShowMoveInEase, +1);
        showMovementAnimations.SetupFadeIn(m_onShowTime, m_onShowFadeInEase);

        m_goalDisplay.gameObject.SetActive(true);

        showMovementAnimations = m_goalDisplay.GetComponent<UIFadeMover>();
        showMovementAnimations.SetupBlendableAnimation(m_onShowMovement, m_onShowTime, m_onShowMoveInEase, -1);
        showMovementAnimations.SetupFadeIn(m_onShowTime, m_onShowFadeInEase);
    }

    private void CreateModesNavigation()
    {
        GameMode[] gameModes = GameConfig.ActiveConfig.enabledGameModes;    //cache

        // The left arrow is reparented before the loop and the right arrow after it. This gives
        // the sibling order: left arrow, mode 0, separator, mode 1, and so on to the last mode,
        // then the right arrow.
        m_leftNavigationButton.transform.SetParent(m_modeNavigation);

        for (int i = 0; i < gameModes.Length; i++)
        {
            GameObject modeDisplayElement = Instantiate(m_modeNavigationButton);
            LocalizedActionPrompt modeDisplayButton = modeDisplayElement.GetComponent<LocalizedActionPrompt>();
            modeDisplayButton.SetLocaKey(gameModes[i].locaKey);

            //setup the action for the click
            var localIndex = i; //this is required to keep the correct value in the action, because i might have already changed by the time the button is actually clicked
            modeDisplayButton.AddSelectCallback((() => SetGameMode(localIndex)));

            modeDisplayElement.transform.SetParent(m_modeNavigation);
            // SetParent keeps the world transform by default, so the local scale is reset to one
            // to stop the parent's scale from resizing the clone.
            modeDisplayElement.transform.localScale = Vector3.one;

            m_modesTextList.Add(modeDisplayElement.GetComponent<TextMeshProUGUI>());

            // Separators go only between buttons: n modes get n-1 separators.
            if (i != gameModes.Length - 1)
            {
                GameObject separatorElement = Instantiate(m_navigationSeparator);
                separatorElement.transform.SetParent(m_modeNavigation);
                separatorElement.transform.localScale = Vector3.one;
            }
        }

        // Only the clones are meant to remain once the templates have been copied.
        Destroy(m_modeNavigationButton);
        Destroy(m_navigationSeparator);

        m_rightNavigationButton.transform.SetParent(m_modeNavigation);
    }

    public void StartRoute()
    {
        // The route is handed to TrackSelector before the parent menu moves to its next step.
        TrackSelector.SelectRoute(this.m_currentTrail);

        this.GetComponentInParent<GameMenuScreen>().OnNext();
    }

    public void SetPreviousRoute()
    {
        // Example: from route 0 on a mountain with 6 routes this wraps to index 5.
        this.m_currentTrail--;

        if(this.m_currentTrail < 0)
        {
            this.m_currentTrail = TrackSelector.GetCurrentMountain().TrailCount - 1;
        }

        // The selection changes even for a locked route; UpdateTrailSelection on Hide puts the
        // last unlocked pair back.
        TrackSelector.SelectRoute(this.m_currentTrail);

        UpdateTrailDisplay();

        // Re-applying the mode re-checks the lock state, goals and select button for the new
        // route.
        SetGameMode(this.m_activeModeID);
    }

    public void SetNextRoute()
    {
        this.m_currentTrail++;

        // Example: index 5 of 6 routes wraps to 0.
        if(this.m_currentTrail >= TrackSelector.GetCurrentMountain().TrailCount)
        {
            this.m_currentTrail = 0;
        }

        TrackSelector.SelectRoute(this.m_currentTrail);

        UpdateTrailDisplay();

        SetGameMode(this.m_activeModeID);
    }

    private void UpdateTrailDisplay()
    {
        //display the correct trail number on the UI
        m_routeNumberDisplay.text = ((this.m_currentTrail+1)).ToString("00");
        // Captured by both callbacks below so their answers can be matched against the newest
        // query.
        int updateSlot = ++m_uiUpdateSlot;

        // Rank and record are per mode, so the active mode position picks which mode is queried.
        GameMode mode = GameConfig.ActiveConfig.enabledGameModes[m_activeModeID];

        //Query the rank
        ScoreSubmitter.FetchPlayerRank(TrackSelector.GetCurrentRouteInfo().Name, -1, mode, new System.Action<long>((rank) =>
        {
            SetRankDisplay(updateSlot, rank);
        }));

        //Query the record time
        ScoreSubmitter.FetchLeaderboard(TrackSelector.GetCurrentRouteInfo().Name, -1, mode, 0, 1, LeaderboardScope.All, new System.Action<List<LeaderboardEntry>>((leaderboardList) =>
        {
            SetRecordDisplay(updateSlot, leaderboardList);
        }));
    }

    private void SetRankDisplay(int slot, long rank)
    {
        //make sure nobody is overwriting the information
        if (slot != this.m_uiUpdateSlot)
        {
            return;
        }

        // A rank of zero or below shows as " - ".
        if (rank > 0)
        {
            m_alltimeRankDisplay.text = rank.ToString();
        }
        else
        {
            m_alltimeRankDisplay.text = " - ";
        }
    }

    private void SetRecordDisplay(int slot, List<LeaderboardEntry> leaderboardList)
    {
        //make sure nobody is overwriting the information
        if (slot != this.m_uiUpdateSlot)
        {
            return;
        }

        // Any other count, including an empty list, shows dashes for both time and bike. The
        // single entry's score goes through TimeConversion.ToSeconds, and its car key looks up the
        // bike's name key in the vehicle database.
        if (leaderboardList.Count == 1)
        {
            m_bestTimeDisplay.text = TextFormatter2.FormatTime(TimeConversion.ToSeconds(leaderboardList[0].GetScoringValue()), true, true);

            string bikeName = GameConfig.ActiveConfig.vehicleDB.GetVehicleConfiguration(leaderboardList[0].GetCarKey()).nameLocaKey;
            m_bikeDisplay.text = Localizer.Translate(bikeName);
        }
        else
        {
            m_bestTimeDisplay.text = " - ";
            m_bikeDisplay.text = " - ";
        }
    }

    public void SetGameMode(int modeIndex)
    {
        if (modeIndex != m_activeModeID)
        {
            m_activeModeID = modeIndex;
        }

        // Name, highlight and trail data are refreshed from m_activeModeID before TrackSelector is
        // given the mode.
        UpdateModeNameDisplay();

        UpdateModesDisplay();

        UpdateTrailDisplay();

        TrackSelector.SelectGameMode(GameConfig.ActiveConfig.enabledGameModes[m_activeModeID]);

        // The lock state depends on the current route, this mode's ID and TrackSelector.TimeOfDay.
        bool isUnlocked = TrackSelector.GetCurrentRouteInfo().IsActive(GameConfig.ActiveConfig.enabledGameModes[m_activeModeID].ID, TrackSelector.TimeOfDay);

        if (isUnlocked)
        {
            // Recorded as the pair Hide falls back to.
            m_unlockedTrail = m_currentTrail;
            m_unlockedModeID = m_activeModeID;
            DisplayGoalsUnlockedForMode(true);
            SetSelectable(true);
        }
        else
        {
            DisplayGoalsUnlockedForMode(false);
            SetSelectable(false);
        }

        //Remove the reward state of the selected mode

        string routeId = TrackSelector.GetRouteInfo(this.m_currentTrail).Name;
        // The reward entry is keyed by TrackSelector.GetSavedValue for route name, mode ID and
        // time of day. It is removed whether or not the pair is unlocked.
        ProgressionManager.RewardSettings.RemoveReward(GameSettings.RewardStateSettings.RewardKind.TrailUnlock, TrackSelector.GetSavedValue(routeId, GameConfig.ActiveConfig.enabledGameModes[m_activeModeID].ID, TrackSelector.TimeOfDay));
    }

    // Leaving the page with a locked route or mode shown selects the last unlocked one again, as the rider page does with outfits.
    private void UpdateTrailSelection()
    {
        // Nothing is reselected when the shown pair is already the last unlocked one.
        if (m_unlockedTrail != m_currentTrail || m_unlockedModeID != m_activeModeID)
        {
            GameMode[] gameModes = GameConfig.ActiveConfig.enabledGameModes;
            SelectUnlockedTrail(m_currentTrail, gameModes[m_activeModeID], m_unlockedTrail, gameModes[m_unlockedModeID]);
        }
    }

    // Also the mountain page's, when the route or mode carried from another mountain is locked on the one shown.
    public static void SelectUnlockedTrail(int trail, GameMode mode, int unlockedTrail, GameMode unlockedMode)
    {
        // Route numbers are logged one-based to match the route number on screen. TrackSelector is
        // given the route before the mode.
        Log.Warning("Route " + (trail + 1) + " " + Localizer.Translate(mode.locaKey) + " is not unlocked yet: back to route " + (unlockedTrail + 1) + " " + Localizer.Translate(unlockedMode.locaKey));
        TrackSelector.SelectRoute(unlockedTrail);
        TrackSelector.SelectGameMode(unlockedMode);
    }

    private void SetSelectable(bool state)
    {
        if (state)
        {
            m_imageTextFader.FadeIn(ImageTextFader.Region.Right);
            m_selectButton.SetInputEnabled(true);
        }
        else
        {
            m_imageTextFader.FadeOut(ImageTextFader.Region.Right);
            m_selectButton.SetInputEnabled(false);
        }
    }

    private void DisplayGoalsUnlockedForMode(bool state)
    {
        // The template row is kept hidden; only the pooled clones display goals.
        m_lockedDisplay.gameObject.SetActive(!state);

        m_goalDisplayEntry.gameObject.SetActive(false);

        if (state)
        {
            List<ProgressionEntry> goalList = ProgressionManager.ProgressionDatabase.FindEntries(TrackSelector.GetCurrentRouteInfo().Name, TrackSelector.CurrentGameMode.ID, TrackSelector.TimeOfDay);
            if (goalList.Count > 0)
            {
                int nextDisplayIndex = 0;
                for (int i = 0; i < goalList.Count; i++)
                {
                    ProgressionEntry progressionGoal = goalList[i];

                    // Only entries whose reward is neither a goal nor achieved get a row, and
                    // nextDisplayIndex counts them so the rows stay packed. Example: A achieved, B
                    // and C open puts B in row 0 and C in row 1.
                    if (progressionGoal.Reward.goal == false && progressionGoal.Reward.achieved == false)
                    {
                        string progressionValues = TextFormatter2.FormatGoal(progressionGoal, false);
                        string progressionTypeEntryString = TextFormatter2.FormatReward(progressionGoal.Reward, false);
                        SetGoalDisplayState(nextDisplayIndex, progressionGoal.IsUnlocked, progressionValues, progressionTypeEntryString);

                        nextDisplayIndex++;
                    }

                    // Runs after every entry with the running count, so the last call uses the
                    // total number of rows filled. Each call starts its own UpdateGoalsText
                    // coroutine.
                    UpdateGoalDisplayState(nextDisplayIndex);
                }
            }
            else
            {
                // An empty goal list, like a locked pair, hides the whole list.
                m_goalsList.gameObject.SetActive(false);
            }
        }
        else
        {
            m_goalsList.gameObject.SetActive(false);
        }
    }

    public void SetNextGameMode()
    {
        // Example: with 4 enabled modes, position 3 wraps to 0.
        if (m_activeModeID + 1 < GameConfig.ActiveConfig.enabledGameModes.Length)
        {
            m_activeModeID++;
        }
        else
        {
            m_activeModeID = 0;
        }

        SetGameMode(m_activeModeID);
    }

    public void SetPreviousGameMode()
    {
        // Position 0 wraps to the last enabled mode.
        if (m_activeModeID < 1)
        {
            m_activeModeID = GameConfig.ActiveConfig.enabledGameModes.Length - 1;
        }
        else
        {
            m_activeModeID--;
        }

        SetGameMode(m_activeModeID);
    }

    private void UpdateModeNameDisplay()
    {
        m_modeNameDisplay.GetComponent<TMPLocalizer>().SetLocaKey(GameConfig.ActiveConfig.enabledGameModes[m_activeModeID].locaKey);

        // The explanation is chosen by position, not by mode ID: positions 0 to 3 give empty,
        // hard, one-life and time-out text, so reordering enabledGameModes changes it. Any other
        // position logs and sets the name text to "ERROR", leaving the explanation's previous key
        // in place.
        switch (m_activeModeID)
        {
            case 0: m_modeExplanationDisplay.GetComponent<TMPLocalizer>().SetLocaKey(LocalizationTable.rowIds.GENERIC_EMPTY.ToString()) ;
                    break; 

            //Hard Mode
            case 1: m_modeExplanationDisplay.GetComponent<TMPLocalizer>().SetLocaKey(LocalizationTable.rowIds.ROUTESELECTION_MODE_HARD_EXPLANATION.ToString());
                    break; 

            //One-Life Mode
            case 2: m_modeExplanationDisplay.GetComponent<TMPLocalizer>().SetLocaKey(LocalizationTable.rowIds.ROUTESELECTION_MODE_ONELIFE_EXPLANATION.ToString());
                    break;

            //Time-Out Mode
            case 3: m_modeExplanationDisplay.GetComponent<TMPLocalizer>().SetLocaKey(LocalizationTable.rowIds.ROUTESELECTION_MODE_TIMEOUT_EXPLANATION.ToString());
                    break; 

            default: Log.Write("Mode number doesn't exist. No name to display");
                     m_modeNameDisplay.text = "ERROR";
                     break; 
        }
    }

    private void UpdateModesDisplay()
    {
        // Every button goes white before the active one turns lime, so exactly one is highlighted.
        for (int i = 0; i < m_modesTextList.Count; i++)
        {
            DeselectMode(i);
        }

        SelectMode(m_activeModeID);
    }

    private void SelectMode(int id)
    {
        m_modesTextList[id].color = UiColors.AccentLime;
    }

    private void DeselectMode(int id)
    {
        m_modesTextList[id].color = UiColors.White;
    }

    public void OnOpenHighscore()
    {
        EventBus.Publish(Pelnevia.Framework.EventSystem.EventType_ScreenState.HighscoreScreen);
    }

    private void CreateGoalsDisplay()
    {
        // Clones are parented under m_goalsList so they lay out inside the list.
        for (int i = 0; i < m_maxGoalNumber; i++)
        {
            GameObject goalObject = Instantiate(m_goalDisplayEntry.gameObject, m_goalsList.transform);
            AchievementRow instance = goalObject.GetComponent<AchievementRow>();

            m_goalsDisplayList.Add(instance);
        }

        m_goalDisplayEntry.gameObject.SetActive(false);
    }

    private void SetGoalDisplayState(int id, bool progress, string progressText, string goalText)
    {
        // A goal position past the pool is logged and dropped.
        if (id < m_goalsDisplayList.Count)
        {
            m_goalsDisplayList[id].SetAchievement(progress, progressText, goalText);
        }
        else
        {
            Log.Write("Attention please: You have more goals than the UI can display!");
        }
    }

    private void UpdateGoalDisplayState(int Number)
    {
        // Example: 7 goals with a pool of 5 logs this warning, and only rows 0 to 4 are shown.
        if (Number > m_maxGoalNumber)
        {
            Log.Write("Attention please: You have more goals than the UI can display!");
        }

        Number = Math.Min(Number, m_goalsDisplayList.Count);

        //Disable all
        for (int i = 0; i < m_goalsDisplayList.Count; i++)
        {
            m_goalsDisplayList[i].gameObject.SetActive(false);
        }

        //Enable only necessary
        for (int i = 0; i < Number; i++)
        {
            m_goalsDisplayList[i].gameObject.SetActive(true);
        }

        StartCoroutine(UpdateGoalsText(Number));
    }

    private IEnumerator UpdateGoalsText(int goalNumber)
    {
        for (int i = 0; i < goalNumber; i++)
        {
            // Rows start fully transparent before they are moved and faded back in.
            m_goalsDisplayList[i].GetComponent<UIFadeMover>().SetupFadeOut(0f, Ease.Linear);
        }

        // The container passes through active, inactive and active again over at least two frames,
        // because each WaitForSeconds resumes on a later frame.
        m_goalsList.SetActive(true);
        yield return new WaitForSeconds(0.0001f);
        m_goalsList.SetActive(false);
        yield return new WaitForSeconds(0.0001f);
        m_goalsList.SetActive(true);

        for (int i = 0; i < goalNumber; i++)
        {
            RectTransform rect = m_goalsDisplayList[i].GetComponent<RectTransform>();
            // Each row jumps to local x = m_goalUpdateMovement with a zero-length tween, then
            // tweens back to x 0 while fading in.
            rect.DOLocalMoveX(m_goalUpdateMovement, 0f, false);
            rect.DOLocalMoveX(0, m_goalUpdateMovementTime, false).SetEase(m_goalUpdateMovementEase); ;

            m_goalsDisplayList[i].GetComponent<UIFadeMover>().SetupFadeIn();
            // Rows start one after another: with a 0.1 s delay, three rows start at 0, 0.1 and 0.2
            // s.
            yield return new WaitForSeconds(m_goalUpdateDelay);
        }
    }
}
