/*
 * Gameplay HUD screen showing the live and best section times, the overall run time, the crash
 * count, section progress, a stamina bar, a restart panel and a list of unmet progression goals.
 * Showing the screen subscribes its handlers on the event bus and starts a loop that refreshes
 * timers, stamina and warnings every 0.05 seconds; hiding unsubscribes the handlers. Start,
 * restart, resume, crash and finish events decide the timer-panel visibility, whether the stamina
 * bar is enabled, and the overlays. Goal slots are cloned once from a prefab and filled on each
 * show. They turn dark red once the crash count or overall time passes their limit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Pelnevia.Downhill.Config;
using Pelnevia.Downhill.Progression;
using Pelnevia.Framework.Audio;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Pelnevia.Downhill.UI.Screens
{
    public partial class PlayScreen : BaseScreen
    {
        [Serializable]
        public partial class StaminaBar
        {
            /// <summary>
            /// Stamina HUD. Refresh reads StaminaRatio from the cached rig, fills and tints the
            /// image from this gradient, and slides the bar in or out through m_animSlider.
            /// </summary>
            [SerializeField] private Gradient m_staminaColor;
            [SerializeField] private IRiderBody m_staminaInfo;
            [SerializeField] private Image m_image;
            [SerializeField] private PanelSlider m_animSlider;
            /// <summary>
            /// Strength of the fatigue effect at zero stamina; Refresh scales it by one minus the
            /// stamina ratio.
            /// </summary>
            [SerializeField, Range(0, 1)] private float m_maxFatigueEffect = .33f;

            /// <summary>
            /// True while the bar is logically shown. MakeVisible and MakeInvisible set it, and
            /// Refresh checks it so a slide is not triggered again.
            /// </summary>
            private bool m_active;
            private bool m_enabled;
            /// <summary>
            /// User-level toggle flipped by ToggleGlobalEnabled, combined with m_enabled (set by
            /// game events) to form Enabled.
            /// </summary>
            private bool m_globalEnabled = true;

            public void InitializeStamina()
            {
                m_animSlider.Initialize();
                RefreshStaminaInfo();
            }

            /// <summary>
            /// Called on every show of the screen, so Refresh reads the first player's current rig
            /// and not one cached earlier.
            /// </summary>
            public void RefreshStaminaInfo()
            {
                m_staminaInfo = PlayerManager.FirstPlayer.Controller.Rig;
            }

            public bool Enabled
            {
                get
                {
                    return m_enabled && m_globalEnabled;
                }
                set
                {
                    m_enabled = value;
                    // The short 0.05 duration makes event-driven changes nearly instant, compared
                    // with the 0.25 used by the periodic Refresh.
                    Refresh(0.05f);
                }
            }

            public void ToggleGlobalEnabled()
            {
                m_globalEnabled = !m_globalEnabled;
                Refresh(0.05f);
            }

            public void Refresh()
            {
                Refresh(0.25f);
            }

            private void Refresh(float i_duration)
            {
                float value = m_staminaInfo.StaminaRatio;
                // Slides in once stamina drops to 0.99 or below while enabled, and slides out when
                // it is above 0.99 again or the bar is disabled. Example: a ratio of 0.99 on a
                // hidden, enabled bar shows it; a ratio of 1.0 on a shown bar hides it.
                if (value <= 0.99f && !m_active && Enabled)
                {
                    MakeVisible(i_duration);
                }
                else if ((value > 0.99f && m_active) || (!Enabled && m_active))
                {
                    MakeInvisible(i_duration);
                }

                m_image.fillAmount = value;

                m_image.color = m_staminaColor.Evaluate(m_staminaInfo.StaminaRatio);

                // Fatigue grows linearly with missing stamina while the bar is shown. With the
                // default 0.33 and a ratio of 0.4 this gives 0.33 − 0.132 = 0.198; a hidden bar
                // gives 0.
                ScreenManager.GamePanel.SetFatigueEffect(m_active ? m_maxFatigueEffect - m_maxFatigueEffect * value : 0.0f);
            }

            private void MakeVisible(float i_duration)
            {
                m_active = true;
                if (m_globalEnabled)
                {
                    m_animSlider.AnimateToMax(i_duration);
                }
            }

            private void MakeInvisible(float i_duration)
            {
                m_active = false;
                m_animSlider.AnimateToMin(i_duration);
            }
        }

        /// <summary>
        /// Restart prompt faded through a CanvasGroup: it fades in over 0.35 and out over 0.12, in
        /// both cases starting from the current alpha.
        /// </summary>
        [Serializable]
        public class RestartPanel
        {
            [SerializeField] private CanvasGroup m_restartPanel;

            public void InitializePanel()
            {
                UpdateAlpha(0f);
            }

            public void FadeInPanel()
            {
                // UpdateAlpha is the callback that applies each animated value to the group.
                FadeAnimator.Animate(m_restartPanel.alpha, 1f, 0.35f, UpdateAlpha);
            }

            public void FadeOutPanel()
            {
                FadeAnimator.Animate(m_restartPanel.alpha, 0f, 0.12f, UpdateAlpha);
            }

            private void UpdateAlpha(float i_alpha)
            {
                m_restartPanel.alpha = i_alpha;
                // Input is enabled only above 0.1 alpha, so an almost invisible panel neither
                // blocks clicks nor reacts to them; for example, 0.05 during a fade-out is already
                // non-interactive.
                var loc_interactable = i_alpha > .1f;
                m_restartPanel.blocksRaycasts = loc_interactable;
                m_restartPanel.interactable = loc_interactable;
            }
        }

        // Slides a HUD panel along x between its hidden (min) and shown (max) anchored position.
        [Serializable]
        public class PanelSlider
        {
            [SerializeField] private RectTransform m_panel;
            [SerializeField] private float m_minPosition;
            [SerializeField] private float m_maxPosition;

            public void Initialize()
            {
                // Snaps straight to the hidden position with no tween and keeps the current y.
                m_panel.anchoredPosition = new Vector2(m_minPosition, m_panel.anchoredPosition.y);
            }

            public void AnimateToMax(float i_duration)
            {
                m_panel.DOAnchorPosX(m_maxPosition, i_duration);
            }

            public void AnimateToMin(float i_duration)
            {
                m_panel.DOAnchorPosX(m_minPosition, i_duration);
            }
        }

        [SerializeField] private CanvasGroup m_liveTimePanel;
        [SerializeField] private PanelSlider m_liveTimePanel_Slider;
        [SerializeField] private CanvasGroup m_finishOverlayPanel;
        [SerializeField] private TextMeshProUGUI m_timePanelText;
        [SerializeField] private TextMeshProUGUI m_bestTimePanelText;
        /// <summary>
        /// Localized idle-timeout countdown, visible from UNHIDE_CRASH_COUNTER until
        /// HIDE_CRASH_COUNTER, GAME_PAUSED or hide.
        /// </summary>
        [SerializeField] private LocalizedActionPrompt m_resetWarning;

        [SerializeField] private Image m_logoOverlay;
        [SerializeField] private TextMeshProUGUI m_permanentDescription;

        [SerializeField] private TextMeshProUGUI m_endDemoTimerText;
        [SerializeField] private AudioClipGroup m_beepSound;

        /// <summary>
        /// With a negative value, EventHandle_GameFinished does not schedule the ShowResults
        /// publish.
        /// </summary>
        [SerializeField] [Tooltip("A delay of 0 or greater will enable automatic progression to result screen after finishing.")] private float m_resultScreenDelay = 1.5f;

        [SerializeField] private StaminaBar m_staminaBar;
        [SerializeField] private RestartPanel m_restartPanel;

        [SerializeField] private GameObject m_goalDisplay;
        /// <summary>
        /// Template object in the hierarchy. Clones are made under its parent, and the template
        /// itself is then deactivated.
        /// </summary>
        [SerializeField] [FormerlySerializedAs("m_goalEntry")] private GameObject m_goalEntryPrefab;

        private List<GoalEntry> m_goals = new List<GoalEntry>();
        /// <summary>
        /// Lazy LINQ queries over m_goals, built by SetupGoalUI. They are evaluated again on each
        /// enumeration, so they follow the slots' current active state.
        /// </summary>
        private IEnumerable<GoalEntry> m_activeCrashGoals;
        private IEnumerable<GoalEntry> m_activeTimeGoals;

        [SerializeField] private TextMeshProUGUI m_crashCounterDisplay;
        [SerializeField] private TextMeshProUGUI m_overallTimeDisplay;
        [SerializeField] private TextMeshProUGUI m_gameModeDisplay;
        [SerializeField] private TextMeshProUGUI m_sectionDisplay;
        
        // Internal
        private bool m_showResetWarning;
        /// <summary>
        /// True while the live timer should show for the current race. The panel slides in only
        /// when this and m_isBestTimeShown are both true.
        /// </summary>
        private bool m_isTimerShown;
        /// <summary>
        /// User toggle flipped by TOGGLE_TIMER.
        /// </summary>
        private bool m_isBestTimeShown = true;
        /// <summary>
        /// Once true, the update loop stops refreshing the overall time and checking time goals.
        /// </summary>
        private bool m_finished;
        private bool m_statsSent;
        /// <summary>
        /// Previous best for the current section, filled by a ScoreSubmitter callback; values above
        /// 9999 display as "-".
        /// </summary>
        private float m_previousDemoTime;
        /// <summary>
        /// Run total taken from ScoreSubmitter; the overall time shown is this value plus
        /// Scheduler.GetElapsed.
        /// </summary>
        private float m_previousOverallTime;

        /// <summary>
        /// Number of goal slots cloned at initialization and filled on each show.
        /// </summary>
        [SerializeField] private int m_maxGoalsEntries;
        private bool m_showGoals = true;
        /// <summary>
        /// Cached and reused for every tick of the update loop, so no new wait object is allocated
        /// each time.
        /// </summary>
        private WaitForSeconds m_updateWaitOperation = new WaitForSeconds(0.05f);

        /// <summary>
        /// Panels are snapped to their hidden states before any show. Goal slots are created only
        /// here, so a changed m_maxGoalsEntries has an effect only on initialization.
        /// </summary>
        protected override void OnInitialize()
        {
            m_liveTimePanel_Slider.Initialize();
            m_staminaBar.InitializeStamina();
            m_restartPanel.InitializePanel();

            m_logoOverlay.gameObject.SetActive(GameConfig.ActiveConfig.gameLogoOverlay);
            m_permanentDescription.gameObject.SetActive(GameConfig.ActiveConfig.permanentDescriptionOverlay);
            m_permanentDescription.text = GameConfig.ActiveConfig.niceBuildName + " v" + AppVersion.GetCurrentVersionString();

            m_showGoals = GameConfig.ActiveConfig.displayGoalsInPlayScreen;
            CreateGoalEntries();
        }

        protected override void OnBeginShow()
        {
            // Returning early keeps a repeated show from adding listeners again and starting a
            // second update coroutine.
            if (IsShown)
            {
                return;
            }

            m_staminaBar.RefreshStaminaInfo();
            m_restartPanel.FadeOutPanel();

            m_finished = RunController.CurrentRace.IsFinished;

            SetupGoalUI();
            // Removing every listener first means each handler below is registered once, even if a
            // previous show was never followed by a hide.
            setupEventsInverse();

            EventBus.AddListener(GameEvent.GAME_RESTARTED, EventHandle_Reset);
            EventBus.AddListener(GameEvent.RIDER_SPAWNED, EventHandle_RiderSpawned);
            EventBus.AddListener(GameEvent.RIDER_CRASHED, EventHandle_Crashed);
            EventBus.AddListener(GameEvent.GAME_STARTED, EventHandle_Started);
            EventBus.AddListener(GameEvent.GAME_FINISHED, EventHandle_GameFinished);

            EventBus.AddListener(GameEvent.UNHIDE_CRASH_COUNTER, EventHandle_UnlockCrashCounter);
            EventBus.AddListener(GameEvent.HIDE_CRASH_COUNTER, EventHandle_CrashCounterCancel);
            EventBus.AddListener(GameEvent.GAME_PAUSED, EventHandle_CrashCounterCancel);

            EventBus.AddListener(UiEvent.TOGGLE_STAMINABAR, EventHandle_ToggleStaminaBar);
            EventBus.AddListener(UiEvent.TOGGLE_LOGO, EventHandle_ToggleLogo);
            EventBus.AddListener(UiEvent.TOGGLE_TIMER, EventHandle_ToggleTimer);

            m_endDemoTimerText.enabled = false;
            StartCoroutine(UpdateEverySecond());

            // Starts disabled; RIDER_SPAWNED or RUN_RESUMED enables it.
            m_staminaBar.Enabled = false;
            // Called directly so the HUD matches the current race state without waiting for
            // GAME_STARTED.
            EventHandle_Started();
            if (!m_finished)
            {
                EventHandle_TimerStart();
            }
            SetupGameModeUI();
            RefreshOverallTime();
            SetupOverallTimeUI();
            SetupProgressUI();
        }

        /// <summary>
        /// Shared by GAME_STARTED and OnBeginShow. It reads the finish state again, shows the
        /// finish overlay only for a finished race, and runs the reset logic.
        /// </summary>
        private void EventHandle_Started()
        {
            m_finished = RunController.CurrentRace.IsFinished;
            m_finishOverlayPanel.gameObject.SetActive(m_finished);

            EventHandle_Reset();

            // The run total and the section counter are read again after a delayed call, not right
            // away.
            Scheduler.DelayedCall((() =>
            {
                RefreshLastDemoTime();
                SetupProgressUI();
            }), 1);
        }

        protected override void OnBeginHide()
        {
            setupEventsInverse();
            StopCoroutine(UpdateEverySecond());
            EventHandle_TimerCancel();
            m_staminaBar.Enabled = false;
            // Also hides the idle-timeout warning so it is not still visible the next time the
            // screen shows.
            EventHandle_CrashCounterCancel();
        }

        /// <summary>
        /// Removes every handler, including RUN_RESUMED, which is added in EventHandle_Reset rather
        /// than in OnBeginShow.
        /// </summary>
        private void setupEventsInverse()
        {
            EventBus.RemoveListener(GameEvent.GAME_RESTARTED, EventHandle_Reset);
            EventBus.RemoveListener(GameEvent.RIDER_SPAWNED, EventHandle_RiderSpawned);
            EventBus.RemoveListener(GameEvent.RUN_RESUMED, EventHandle_Resumed);
            EventBus.RemoveListener(GameEvent.RIDER_CRASHED, EventHandle_Crashed);
            EventBus.RemoveListener(GameEvent.GAME_STARTED, EventHandle_Started);
            EventBus.RemoveListener(GameEvent.GAME_FINISHED, EventHandle_GameFinished);

            EventBus.RemoveListener(GameEvent.UNHIDE_CRASH_COUNTER, EventHandle_UnlockCrashCounter);
            EventBus.RemoveListener(GameEvent.HIDE_CRASH_COUNTER, EventHandle_CrashCounterCancel);
            EventBus.RemoveListener(GameEvent.GAME_PAUSED, EventHandle_CrashCounterCancel);

            EventBus.RemoveListener(UiEvent.TOGGLE_STAMINABAR, EventHandle_ToggleStaminaBar);
            EventBus.RemoveListener(UiEvent.TOGGLE_LOGO, EventHandle_ToggleLogo);
            EventBus.RemoveListener(UiEvent.TOGGLE_TIMER, EventHandle_ToggleTimer);
        }

        private void EventHandle_Reset()
        {
            // RUN_RESUMED is listened for only after a start or a restart has run this handler.
            EventBus.AddListener(GameEvent.RUN_RESUMED, EventHandle_Resumed);
            // The best time arrives through the callback; until it does, the previous
            // m_previousDemoTime stays on display.
            ScoreSubmitter.CurrentSession.RequestSectionPreviousBest(RunController.CurrentRace.CurrentSection, (a) => m_previousDemoTime = a);
            // Shows a zero live time right away instead of waiting for the next update tick.
            RefreshBestTime(0f);

            m_restartPanel.FadeOutPanel();

            if (!RunController.CurrentRace.IsFinished)
            {
                EventHandle_TimerStart();
            }
            else
            {
                EventHandle_TimerCancel();
            }
        }

        private void EventHandle_Resumed()
        {
            // A finished race keeps its finish overlay when the run resumes.
            if (!RunController.CurrentRace.IsFinished)
            {
                HideFinishOverlay();
            }
            m_staminaBar.Enabled = true;
            m_restartPanel.FadeOutPanel();
            SetupOverallTimeUI();
        }

        private void EventHandle_Crashed()
        {
            m_staminaBar.Enabled = false;
            m_restartPanel.FadeInPanel();
            // The crash counter and crash-goal colours are refreshed through a delayed call after
            // the crash.
            Scheduler.DelayedCall(SetupOverallTimeUI, 1);
        }

        private void EventHandle_GameFinished()
        {
            ShowFinishOverlay();
            // Stops overall-time and time-goal updates in the update loop.
            m_finished = true;
            if (m_resultScreenDelay >= 0f)
            {
                Scheduler.DelayedCall(() => EventBus.Publish(PauseMenuEvent.ShowResults), m_resultScreenDelay);
            }
        }

        private void EventHandle_RiderSpawned()
        {
            m_staminaBar.Enabled = true;
        }

        private void EventHandle_UnlockCrashCounter()
        {
            m_showResetWarning = true;
            m_resetWarning.gameObject.SetActive(true);
            RefreshWarning();
        }
        
        private void EventHandle_CrashCounterCancel()
        {
            m_showResetWarning = false;
            m_resetWarning.gameObject.SetActive(false);
        }

        private void TimerVisibilityCheck()
        {
            // Example: with the timer running but the user toggle off, the panel slides to its
            // hidden position.
            if (m_isTimerShown && m_isBestTimeShown)
            {
                m_liveTimePanel_Slider.AnimateToMax(0.5f);
            }
            else
            {
                m_liveTimePanel_Slider.AnimateToMin(0.5f);
            }
        }

        private void EventHandle_TimerStart()
        {
            m_isTimerShown = true;
            TimerVisibilityCheck();
        }

        private void EventHandle_TimerCancel()
        {
            m_isTimerShown = false;
            TimerVisibilityCheck();
        }

        private void EventHandle_ToggleStaminaBar()
        {
            m_staminaBar.ToggleGlobalEnabled();
            m_staminaBar.Refresh();
        }

        private void EventHandle_ToggleTimer()
        {
            m_isBestTimeShown = !m_isBestTimeShown;
            TimerVisibilityCheck();
        }

        private void EventHandle_ToggleLogo()
        {
            // Each overlay is toggled only if the config enables it, so this never reveals an
            // overlay that the config turned off.
            if (GameConfig.ActiveConfig.gameLogoOverlay)
            {
                m_logoOverlay.gameObject.SetActive(!m_logoOverlay.gameObject.activeSelf);
            }
            if (GameConfig.ActiveConfig.permanentDescriptionOverlay)
            {
                m_permanentDescription.gameObject.SetActive(!m_permanentDescription.gameObject.activeSelf);
            }
        }

        private void ShowFinishOverlay()
        {
            m_finishOverlayPanel.gameObject.SetActive(true);
        }

        private void HideFinishOverlay()
        {
            m_finishOverlayPanel.gameObject.SetActive(false);
        }

        public void OnRestartPanel()
        {
            EventBus.Publish(GameEvent.REQUEST_RESTART);
        }

        /// <summary>
        /// Ticks every 0.05 seconds through m_updateWaitOperation. The counter i triggers the goal
        /// check once it exceeds 9: first on the 11th tick, then every 10th tick (0.5 seconds)
        /// while unfinished. Because i keeps growing while finished, the check fires on the first
        /// unfinished tick after that.
        /// </summary>
        private IEnumerator UpdateEverySecond()
        {
            for (int i = 0; ; )
            {
                RefreshBestTime();
                m_staminaBar.Refresh();
                UpdateFatalityDebuffBeep();

                if (m_showResetWarning)
                {
                    RefreshWarning();
                }
                // The demo countdown label becomes visible on the first tick whenever this config
                // flag is set.
                if (GameConfig.ActiveConfig.oneMinuteDemo)
                {
                    m_endDemoTimerText.enabled = true;
                    m_endDemoTimerText.text = TextFormatter2.FormatTime(DemoTimer.GetRemainingTime(), false);
                }
                if (!m_finished)
                {
                    float newDemoTime = RefreshOverallTime();

                    if(i > 9)
                    {
                        i = 0;
                        UpdateGoalsEntries(newDemoTime);
                    }
                }

                i++;

                yield return m_updateWaitOperation;
            }
        }

        private void RefreshBestTime()
        {
            // The live value comes from Scheduler.GetElapsed, the same clock RefreshOverallTime
            // adds to the run total.
            RefreshBestTime(Scheduler.GetElapsed());
        }

        private void RefreshBestTime(float i_liveContdownValue)
        {
            m_timePanelText.text = TextFormatter2.FormatTime(i_liveContdownValue, true, false);
            // Example: a best of 83.46 shows as "83.5", and anything above 9999 shows as "-".
            m_bestTimePanelText.text = (m_previousDemoTime > 9999f) ? "-" : m_previousDemoTime.ToString("0.0");
        }

        private void RefreshWarning()
        {
            // The cast to long truncates the remaining idle seconds (12.8 becomes 12) before
            // formatting; the result fills localization argument 0.
            m_resetWarning.SetLocaArgument(0, NumberFormatter.Format((long)IdleTimeoutMonitor.RemainingSeconds, 1));
        }

        private void UpdateFatalityDebuffBeep()
        {
        }
        
        /// <summary>
        /// Clones are made while the template is still active, so they start active. The template
        /// is deactivated afterwards whether or not goals are shown.
        /// </summary>
        private void CreateGoalEntries()
        {
            if (m_showGoals)
            {
                for (var i = 0; i < m_maxGoalsEntries; i++)
                {
                    var newEntry = Instantiate(m_goalEntryPrefab, m_goalEntryPrefab.transform.parent);
                    // progressionEntry stays null until SetupGoalUI assigns an entry.
                    var goal = new GoalEntry()
                    {
                        root = newEntry,
                        progressionEntry = null,
                        label = newEntry.GetComponentInChildren<TextMeshProUGUI>()
                    };
                    m_goals.Add(goal);
                }
            }
            
            m_goalEntryPrefab.SetActive(false);
        }

        /// <summary>
        /// Fills the slots in order, each with the next locked, applicable, keyed, non-duplicate
        /// entry. Example: entries [A unlocked, B, C with the same weight and tertiaryIndex as B,
        /// D] and three slots give slot 0 B, slot 1 D, and slot 2 hidden.
        /// </summary>
        private void SetupGoalUI()
        {
            if (!m_showGoals)
                return;

            var entries = ProgressionManager.ProgressionDatabase.FindEntries(TrackSelector.GetCurrentRouteInfo().Name, TrackSelector.CurrentGameMode.ID, TrackSelector.TimeOfDay);

            int entriesReadCount = 0;
            string entryString = string.Empty;

            var encounteredGoals = new List<SpawnData>();

            for (int i = 0; i < m_maxGoalsEntries; i++)
            {
                bool hasGoalForEntry = false;
                // Scanning resumes after the last used entry, so each entry fills at most one slot
                // and the list order is kept.
                for (int j = entriesReadCount; !hasGoalForEntry && j < entries.Count; j++)
                {
                    ProgressionEntry entry = entries[j];

                    if (entry.IsUnlocked || !IsApplicable(entry))
                        continue;

                    entryString = string.Empty;
                    var isDuplicate = false;

                    //If this goal is already set within the local entry list, there is no reason to do the same twice. Duplicates will not display.
                    if(encounteredGoals.Count > 0)
                    {
                        for (var l = 0; l < encounteredGoals.Count; l++)
                        {
                            //If the goal is already in the List, we will set this to be a dup in order to skip repeats in the UI.
                            if(entry.Requirements.HasKey && encounteredGoals[l].HasKey)
                            {
                                // Duplicates are detected by equal weight and tertiaryIndex alone.
                                if(entry.Requirements.weight == encounteredGoals[l].weight 
                                    && entry.Requirements.tertiaryIndex == encounteredGoals[l].tertiaryIndex)
                                {
                                    isDuplicate = true;
                                    break;
                                }
                            }
                        }
                    }

                    if (!isDuplicate && entry.Requirements.HasKey)
                    {
                        entryString = TextFormatter2.FormatGoal(entry, true);
                        GoalEntry goal = m_goals[i];
                        goal.label.text = entryString;
                        // Resets the colour to white, clearing any dark red set during an earlier
                        // show.
                        goal.label.color = UiColors.White;
                        goal.root.SetActive(true);
                        goal.progressionEntry = entry;
                        // GoalEntry is a struct, so the changed copy has to be written back into
                        // the list.
                        m_goals[i] = goal;

                        hasGoalForEntry = true;
                        entriesReadCount = j + 1;

                        encounteredGoals.Add(entry.Requirements);
                    }
                }
                if (!hasGoalForEntry)
                {
                    m_goals[i].root.SetActive(false);
                }
            }

            // activeSelf is tested first, so hidden slots, whose progressionEntry may be null, are
            // skipped before it is read.
            m_activeCrashGoals = m_goals.Where((a) => (a.root.activeSelf && a.progressionEntry.Requirements.HasTertiaryIndex));
            m_activeTimeGoals = m_goals.Where((a) => (a.root.activeSelf && a.progressionEntry.Requirements.HasWeight));
        }

        private bool IsApplicable(ProgressionEntry a)
        {
            // Entries without a secondary index apply to every slot; the others only to the first
            // player's active slot.
            return !a.Requirements.HasSecondaryIndex || a.Requirements.secondaryIndex == PlayerManager.FirstPlayer.ActiveSlot;
        }

        private void SetupGameModeUI()
        {
            m_gameModeDisplay.text = Localizer.Translate(TrackSelector.CurrentGameMode.locaKey);
        }

        private void SetupProgressUI()
        {
            // Example: route Id 6 gives a total of 5; section index 2 shows "3/5", and any index
            // of 4 or more shows "5/5".
            var value = TrackSelector.GetCurrentRouteInfo().Id - 1;
            m_sectionDisplay.text = (Mathf.Min(RunController.CurrentRace.CurrentSection + 1, value)).ToString() + "/" + value.ToString();
        }

        private void SetupOverallTimeUI()
        {
            // Updates the crash counter from the rounded session crash statistic, then recolours
            // the crash-limited goals.
            int crashes = Mathf.RoundToInt(StatsTracker.SessionAggregator.GetValue(StatisticKey.GENERAL_CRASHES));
            m_crashCounterDisplay.text = crashes.ToString();

            TimeBasedCrashGoalColoring(crashes);
        }

        private void RefreshLastDemoTime()
        {
            m_previousOverallTime = ScoreSubmitter.CurrentSession.GetCurrentRunTotalTime();
        }

        private float RefreshOverallTime()
        {
            // Example: a run total of 120 plus 15.5 elapsed gives 135.5, which is displayed and
            // returned for the time-goal check.
            var currentDemoTime = m_previousOverallTime + Scheduler.GetElapsed();
            m_overallTimeDisplay.text = TextFormatter2.FormatTime(currentDemoTime, false, true);

            return currentDemoTime;
        }

        private void TimeBasedCrashGoalColoring(int i_value)
        {
            if (!m_showGoals)
                return;

            foreach (var goal in m_activeCrashGoals)
            {
                // A goal turns dark red once crashes exceed its tertiaryIndex, for example 4
                // crashes against a limit of 3. Only SetupGoalUI sets it back to white.
                if (!goal.progressionEntry.IsUnlocked && i_value > goal.progressionEntry.Requirements.tertiaryIndex)
                {
                    goal.label.color = UiColors.DarkRed;
                }
            }
        }

        private void UpdateGoalsEntries(float newTimeValue)
        {
            if (!m_showGoals)
                return;

            foreach (var goal in m_activeTimeGoals)
            {
                // Time goals follow the same rule against weight, for example an overall time of
                // 90.4 against a limit of 90.
                if (!goal.progressionEntry.IsUnlocked && newTimeValue > goal.progressionEntry.Requirements.weight)
                {
                    goal.label.color = UiColors.DarkRed;
                }
            }
        }

        /// <summary>
        /// One goal slot: its object, the assigned entry and the cached label. Because label is a
        /// reference, colouring it through the struct copies the queries yield still changes the
        /// UI.
        /// </summary>
        private struct GoalEntry
        {
            public GameObject root;
            public ProgressionEntry progressionEntry;
            public TextMeshProUGUI label;
        }
    }
}
