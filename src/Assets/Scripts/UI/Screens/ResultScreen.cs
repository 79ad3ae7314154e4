/*
 * Runs the post-run result screen: it lists per-section and total results as times or ranks, then
 * shows either the rewards earned or a rank panel for the selected row. OnInitialize clones the
 * row and reward prototypes once, and every OnBeginShow reuses those pools: it resets to the
 * summary page in Time mode, fills the rows from ScoreSubmitter.CurrentSession and starts
 * AnimateShow. While the screen is shown, the Previous and Next button messages move m_activeIndex
 * across the section rows and the total row. Each move re-highlights the rows and requests new
 * ranks for every ResultRankPanel. Asynchronous rank callbacks carry a snapshot of
 * m_rankRequestId, so answers to older requests are ignored.
 */
using DG.Tweening;
using Google2u;
using Pelnevia.Downhill.Progression;
using Pelnevia.Framework.EventSystem;
using Pelnevia.Framework.Social;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Pelnevia.Downhill.UI.Screens
{
    public class ResultScreen : BaseScreen
    {
        public enum SortMode
        {
            Rank, Time
        }
        public enum ResultPage
        {
            Summary, Rankings
        }

        /// <summary>
        /// Which page the screen is on. AnimateShow and ShowRankDisplay set it, and it picks
        /// whether AnimateShow ends on rewards or rankings.
        /// </summary>
        private ResultPage m_trackState;
        [SerializeField, Header("UI Elements")]
        private ImageTextFader m_rewardControls;
        [SerializeField]
        private ImageTextFader m_rankingControls;

        [SerializeField]
        private PanelFadeAnimator m_header;
        [SerializeField]
        private TextMeshProUGUI m_sectionModeHeader;
        [SerializeField]
        private TextMeshProUGUI m_subheader;
        [SerializeField]
        private LocalizedActionPrompt m_toggleSortButton;

        [SerializeField]
        private ResultScreenRewardDisplay m_rewardDisplayPrototype;
        [SerializeField, Header("Reward List")]
        private int m_maxRewardDisplays = 4;
        [SerializeField]
        private GameObject m_rewardDisplayList;
        [SerializeField]
        private GameObject m_modeDisplay;
        [SerializeField]
        private TextMeshProUGUI m_modeLabel;
        [SerializeField]
        private TextMeshProUGUI m_rewardHeader;
        [SerializeField]
        private Image m_separator;
        /// <summary>
        /// Pooled reward widgets built by InitializeRewardDisplays. It holds exactly
        /// m_maxRewardDisplays entries, which is why UpdateRewardDisplay guards its index against
        /// that count.
        /// </summary>
        private List<ResultScreenRewardDisplay> m_rewardDisplays = new List<ResultScreenRewardDisplay>();

        [SerializeField]
        private ResultRowView m_sectionResultRowPrototype;
        [SerializeField]
        private ResultRowView m_totalResultRowPrototype;
        [SerializeField, FormerlySerializedAs("m_background_light")]
        private Sprite m_backgroundLight;
        [SerializeField, FormerlySerializedAs("m_background_dark")]
        private Sprite m_backgroundDark;
        [SerializeField, Tooltip("Maximum number of section entries to generate."), Header("Section Results")]
        private int m_maxSections = 10;
        [SerializeField]
        private SortMode m_displayMode = SortMode.Time;
        /// <summary>
        /// The rows shown this pass, in on-screen order: the used section rows first, then
        /// m_totalResult last. PopulateLeaderboardResults rebuilds it, and the highlight and entry
        /// animation index into it.
        /// </summary>
        private List<ResultRowView> m_sectionResults = new List<ResultRowView>();

        /// <summary>
        /// Pool of m_maxSections section rows created once. Unlike m_sectionResults it also
        /// contains rows hidden for the current trail, and the Populate*Value callbacks index it
        /// directly by section number.
        /// </summary>
        private List<ResultRowView> m_allResults;
        private ResultRowView m_totalResult;
        [SerializeField]
        private GameObject m_crashRow;
        [SerializeField]
        private GameObject m_categoriesRow;

        [SerializeField, Header("Rank Results")]
        private ResultRankPanel[] m_resultRankEntries;
        [SerializeField]
        private GameObject m_resultRankDisplay;
        private string m_trailName;
        /// <summary>
        /// Highest selectable index. Indexes 0 to m_maxEntries - 1 are sections, and m_maxEntries
        /// itself means the total row. Example: a value of 3 gives sections 0–2 plus the total at
        /// 3.
        /// </summary>
        private int m_maxEntries = 0;
        /// <summary>
        /// Selected row. It starts on the total row (m_maxEntries) and is clamped to
        /// 0..m_maxEntries by the navigation handlers.
        /// </summary>
        private int m_activeIndex = 0;
        private string[] m_sectionIDs;
        /// <summary>
        /// Incremented on each rank refresh. Callbacks compare their captured copy against it so
        /// that only the newest request writes to the panels.
        /// </summary>
        private int m_rankRequestId;

        [SerializeField, Header("Animations")]
        private float m_leaderboardEntryDelay;
        [SerializeField]
        private float m_leaderboardEntryMovement;
        [SerializeField]
        private float m_leaderboardEntryMovementTime;
        [SerializeField]
        private Ease m_leaderboardEntryMovementEase;
        [SerializeField]
        private float m_leaderboardEntryFadeInTime;
        [SerializeField]
        private Ease m_leaderboardEntryFadeInEase;

        [SerializeField]
        private float m_rewardsEntryDelay;
        [SerializeField]
        private float m_rewardsEntryMovement;
        [SerializeField]
        private float m_rewardsEntryMovementTime;
        [SerializeField]
        private Ease m_rewardsEntryMovementEase;
        [SerializeField]
        private float m_rewardsEntryFadeInTime;
        [SerializeField]
        private Ease m_rewardsEntryFadeInEase;


        public void OnGoToHighscoreScreen()
        {
            EventBus.Publish(EventType_ScreenState.HighscoreScreen);
        }

        /// <summary>
        /// Puts the page back to Summary before starting the scene load.
        /// </summary>
        public void OnGoToGameMenu()
        {
            m_trackState = ResultPage.Summary;
            SceneFlow.BeginLoad();
        }

        protected override void OnInitialize()
        {
            InitializeLeaderboardPrototypes();
            InitializeRewardDisplays();
        }

        /// <summary>
        /// Clones m_maxSections section rows and one total row under the prototype's parent, then
        /// hides both prototypes so only the clones appear.
        /// </summary>
        private void InitializeLeaderboardPrototypes()
        {
            var parent = m_sectionResultRowPrototype.transform.parent;
            m_allResults = new List<ResultRowView>(m_maxSections);
            for (int i = 0; i < m_maxSections; i++)
            {
                GameObject go = GameObject.Instantiate(m_sectionResultRowPrototype.gameObject, parent);
                ResultRowView displayComponent = go.GetComponent<ResultRowView>();
                m_allResults.Add(displayComponent);
                // Alternating backgrounds: even rows get the dark sprite and odd rows the light
                // one, so row 0 is dark and row 1 is light.
                if (i % 2 == 0)
                {
                    go.transform.GetComponent<Image>().sprite = m_backgroundDark;
                }
                else
                {
                    go.transform.GetComponent<Image>().sprite = m_backgroundLight;
                }
            }

            // The total row is cloned after the section loop and starts inactive until OnBeginShow
            // turns it on.
            GameObject totalResult = GameObject.Instantiate(m_totalResultRowPrototype.gameObject, parent);
            ResultRowView result = totalResult.GetComponent<ResultRowView>();
            result.gameObject.SetActive(false);
            m_totalResult = result;

            // Moves the crash row under the same parent as the result rows so that it sits in the
            // same container.
            m_crashRow.transform.SetParent(parent);

            m_sectionResultRowPrototype.gameObject.SetActive(false);
            m_totalResultRowPrototype.gameObject.SetActive(false);
        }

        /// <summary>
        /// Restores the defaults used at the start of each show. Unity also calls a MonoBehaviour
        /// method named Reset in the editor when the component is added or reset, so this also runs
        /// there.
        /// </summary>
        private void Reset()
        {
            m_trackState = ResultPage.Summary;
            m_displayMode = SortMode.Time;
        }
        /// <summary>
        /// Listeners are added first and removed in OnBeginHide, so they are paired with the
        /// show/hide cycle.
        /// </summary>
        protected override void OnBeginShow()
        {
            AddEntryNavigationListeners();
            Reset();

            bool isSectionTracking = false;
            if (m_trackState == ResultPage.Rankings)
            {
                isSectionTracking = true;
            }
            else
            {
                isSectionTracking = false;
            }
            m_categoriesRow.gameObject.SetActive(isSectionTracking);
            m_crashRow.gameObject.SetActive(isSectionTracking);
            m_resultRankDisplay.gameObject.SetActive(isSectionTracking);
            m_modeLabel.gameObject.SetActive(false);
            m_rewardHeader.gameObject.SetActive(false);
            m_separator.gameObject.SetActive(false);
            // When not tracking sections, each pooled row gets a zero-duration fade-out before it
            // is activated, so it starts invisible and ShowSectionResultsRoutine can fade it in.
            for (int i = 0; i < m_allResults.Count; i++)
            {
                if (!isSectionTracking)
                {
                    m_allResults[i].GetComponent<UIFadeMover>().SetupFadeOut(0f, Ease.Linear);
                }

                m_allResults[i].gameObject.SetActive(true);
            }
            if(!isSectionTracking)
            {
                m_totalResult.GetComponent<UIFadeMover>().SetupFadeOut(0f, Ease.Linear);
            }
            m_totalResult.gameObject.SetActive(true);

            for (int i = 0; i < m_rewardDisplays.Count; i++)
            {
                if (!isSectionTracking)
                {
                    m_rewardDisplays[i].GetComponent<UIFadeMover>().SetupFadeOut(0f, Ease.Linear);
                }
                m_rewardDisplays[i].gameObject.SetActive(true);
            }

            // Selection starts on the total row. PopulateLeaderboardResults recomputes
            // m_maxEntries from the same trail, and sets it to 0 for modes without sections.
            m_maxEntries = TrackSelector.GetCurrentMountain().GetTrail(TrackSelector.RouteIndex).Id - 1;
            m_activeIndex = m_maxEntries;

            PopulateLeaderboardResults();
            PopulateRankDisplay();
            UpdateCrashCount();

            // Only the summary page plays the intro sequence.
            if(m_trackState != ResultPage.Rankings)
            {
                StartCoroutine(AnimateShow());
            }
        }
        /// <summary>
        /// Sequence: header fade, a 1.5 s pause, the staggered section rows, a 0.5 s pause, then
        /// rewards if any progression entries were applied, otherwise the rank panel.
        /// </summary>
        private IEnumerator AnimateShow()
        {
            m_header.StartFadeIn();
            yield return new WaitForSeconds(1.5f);

            yield return StartCoroutine(ShowSectionResultsRoutine());

            yield return new WaitForSeconds(0.5f);

            // HasRewards reads the applied progression entries, and ShowRewardsDisplay reads the
            // same list again to fill the widgets.
            if (HasRewards() && m_trackState != ResultPage.Rankings)
            {
                HideRankDisplay();
                ShowRewardsDisplay();
                StartCoroutine(ShowBackgroundRoutine());
                m_trackState = ResultPage.Summary;

            }
            else
            {
                HideRewardsDisplay();
                ShowRankDisplay();
            }
        }

        /// <summary>
        /// Fades the category header images and texts from 0 to 1 alpha over 0.5 s. It then reveals
        /// each row of m_sectionResults in turn and shows the crash row at the end.
        /// </summary>
        IEnumerator ShowSectionResultsRoutine()
        {
            m_categoriesRow.SetActive(true);
            m_categoriesRow.GetComponent<Image>().DOFade(1f, 0.5f).ChangeStartValue(0f);
            Image[] images = m_categoriesRow.GetComponentsInChildren<Image>();
            TextMeshProUGUI[] texts = m_categoriesRow.GetComponentsInChildren<TextMeshProUGUI>();
            for (int i = 0; i < images.Length; i++)
            {
                images[i].DOFade(1f, 0.5f).ChangeStartValue(0f);
            }
            for (int i = 0; i < texts.Length; i++)
            {
                texts[i].DOFade(1f, 0.5f).ChangeStartValue(0f);
            }

            // Every row waits m_leaderboardEntryDelay before it appears, except the last one,
            // which is the total row and waits a fixed 0.5 s.
            for (int i = 0; i < m_sectionResults.Count; i++)
            {
                if (i != m_sectionResults.Count - 1)
                {
                    yield return new WaitForSeconds(m_leaderboardEntryDelay);
                }
                else
                {
                    yield return new WaitForSeconds(0.5f);
                }

                m_sectionResults[i].GetComponent<UIFadeMover>().SetupFadeIn(m_leaderboardEntryFadeInTime, m_leaderboardEntryFadeInEase);
                var rt = m_sectionResults[i].GetComponent<RectTransform>();
                // The row jumps left by m_leaderboardEntryMovement instantly, then slides back
                // over 0.5 s with the configured ease. Blendable moves add to any other tweens on
                // the same RectTransform, so the row ends where it started.
                rt.DOBlendableLocalMoveBy(new Vector3(-m_leaderboardEntryMovement, 0, 0), 0.0f);
                rt.DOBlendableLocalMoveBy(new Vector3(m_leaderboardEntryMovement, 0, 0), 0.5f).SetEase(m_leaderboardEntryMovementEase);
            }

            // The crash row appears 0.5 s after the last row's reveal begins.
            yield return new WaitForSeconds(0.5f);
            m_crashRow.SetActive(true);
        }

        /// <summary>
        /// Activates the mode label, the reward header and the separator, and fades each from 0 to
        /// 1 alpha over 1 s. The tweens run on their own after the coroutine yields its single
        /// frame.
        /// </summary>
        private IEnumerator ShowBackgroundRoutine()
        {
            m_modeLabel.gameObject.SetActive(true);
            m_rewardHeader.gameObject.SetActive(true);
            m_separator.gameObject.SetActive(true);
            m_modeLabel.DOFade(1f, 1f).ChangeStartValue(0f);
            m_rewardHeader.DOFade(1f, 1f).ChangeStartValue(0f);
            m_separator.DOFade(1f, 1f).ChangeStartValue(0f);
            yield return null;
        }

        protected override void OnBeginHide()
        {
            RemoveEntryNavigationListeners();
        }

        /// <summary>
        /// Both handlers listen for ButtonMessage.Previous and ButtonMessage.Next on the shared
        /// EventBus.
        /// </summary>
        private void AddEntryNavigationListeners()
        {
            EventBus.AddListener(ButtonMessage.Previous, SelectPreviousEntry);
            EventBus.AddListener(ButtonMessage.Next, SelectNextEntry);
        }

        private void RemoveEntryNavigationListeners()
        {
            EventBus.RemoveListener(ButtonMessage.Previous, SelectPreviousEntry);
            EventBus.RemoveListener(ButtonMessage.Next, SelectNextEntry);
        }

        /// <summary>
        /// Moving below 0 clamps back to 0 without refreshing, so the highlight and panels stay as
        /// they were.
        /// </summary>
        private void SelectPreviousEntry()
        {
            m_activeIndex--;
            if(m_activeIndex >= 0)
            {
                UpdateLeaderboardEntryHighlights();
                SetRankDisplayAnimated();
            }
            else
            {
                m_activeIndex = 0;
            }
         
        }

        /// <summary>
        /// Moving past m_maxEntries, the total row, clamps back to it without a refresh.
        /// </summary>
        private void SelectNextEntry()
        {
            m_activeIndex++;
            if (m_activeIndex <= m_maxEntries)
            {
                UpdateLeaderboardEntryHighlights();
                SetRankDisplayAnimated();
            }
            else
            {
                m_activeIndex = m_maxEntries;
            }
        }

        /// <summary>
        /// Flips between Rank and Time and updates the button label. The label names the other
        /// mode, so Rank mode shows the "show time" key. It then rebuilds every row's value.
        /// </summary>
        public void OnToggleSortMode()
        {
            m_displayMode = (m_displayMode == SortMode.Rank) ? SortMode.Time : SortMode.Rank;
            if(m_displayMode == SortMode.Rank)
            {
                m_toggleSortButton.SetLocaKey(LocalizationTable.rowIds.RESULTSSCREEN_SHOWTIME.ToString());
            }
            else
            {
                m_toggleSortButton.SetLocaKey(LocalizationTable.rowIds.RESULTSSCREEN_SHOWRANK.ToString());
            }
            PopulateLeaderboardResults();
        }

        private void SetColumnHeaders()
        {
            if(m_displayMode == SortMode.Rank)
            {
                m_sectionModeHeader.text = Localizer.Translate(LocalizationTable.rowIds.GENERIC_RANK.ToString());
            }
            else
            {
                m_sectionModeHeader.text = Localizer.Translate(LocalizationTable.rowIds.GENERIC_TIME.ToString());
            }
        }
        /// <summary>
        /// Rebuilds m_sectionResults from the current trail and fills each used row with a time or
        /// a rank. Ranks arrive asynchronously through ScoreSubmitter callbacks, while times are
        /// read immediately.
        /// </summary>
        private void PopulateLeaderboardResults()
        {
            m_sectionResults.Clear();
            SetColumnHeaders();
            Mountain mountain = TrackSelector.GetCurrentMountain();
            Trail trail = mountain.GetTrail(TrackSelector.RouteIndex);
            m_trailName = trail.Name;
            // In sectioned modes there are trail Id minus one section rows. Otherwise there are
            // none and only the total row remains.
            if (TrackSelector.CurrentGameMode.hasSections)
            {
                m_maxEntries = trail.Id - 1;
                m_sectionIDs = new string[m_maxEntries];
                trail.GetSegmentNames(false).CopyTo(m_sectionIDs, 0);
            }
            else
            {
                m_maxEntries = 0;
                m_sectionIDs = new string[1];
            }

            // The last slot of m_sectionIDs is overwritten with the trail name, so in sectioned
            // modes the final copied segment name is replaced.
            m_sectionIDs[m_sectionIDs.Length - 1] = m_trailName;

            for (int i = 0; i < m_maxSections; i++)
            {
                if(i < m_maxEntries)
                {
                    m_sectionResults.Add(m_allResults[i]);
                    m_allResults[i].SectionNrText = (i + 1).ToString();

                    if (m_displayMode == SortMode.Rank)
                    {
                        // The loop variable is copied because a C# for-loop variable is shared by
                        // all lambdas created in the loop. Without the copy, every callback would
                        // see the final value of i.
                        int index = i;
                        long previousRank = ScoreSubmitter.CurrentSession.GetPreviousBestTimeForFilter(index, LeaderboardScope.All);
                        ScoreSubmitter.CurrentSession.RequestSectionScore(index, r => PopulateRankValue(index, r, previousRank));
                    }
                    else
                    {
                        PopulateTimeValue(i, ScoreSubmitter.CurrentSession.GetCurrentRunSectionTime(i), ScoreSubmitter.CurrentSession.GetPreviousBestTime(i));
                    }
                }
                else
                {
                    m_allResults[i].gameObject.SetActive(false);
                }

                if (m_displayMode == SortMode.Rank)
                {
                    long previousTotalRank = ScoreSubmitter.CurrentSession.GetExistingRank(LeaderboardScope.All);
                    ScoreSubmitter.CurrentSession.RequestCurrentRunScore(r => PopulateTotalRank(r, previousTotalRank));
                }
                else
                {
                    PopulateTotalTime(ScoreSubmitter.CurrentSession.GetCurrentRunRouteTime(), ScoreSubmitter.CurrentSession.GetFinalPreviousBestTime());
                }
            }

            // The total row is added last, so its index in m_sectionResults equals the number of
            // section rows shown.
            m_sectionResults.Add(m_totalResult);
            UpdateLeaderboardEntryHighlights();
        }
        
        /// <summary>
        /// Colors rows 0 to min(m_maxEntries, m_maxSections) inclusive, highlighting m_activeIndex
        /// in lime. Example: with m_maxEntries 3 and m_maxSections 10, rows 0–3 are colored and row
        /// 3 is the total.
        /// </summary>
        private void UpdateLeaderboardEntryHighlights()
        {
            int maxIndex = Mathf.Min(m_maxEntries, m_maxSections);
            for (int i = 0; i < maxIndex + 1; i++)
            {
                m_sectionResults[i].SetColor(i == m_activeIndex ? UiColors.AccentLime : UiColors.White);
            }
        }
        /// <summary>
        /// Improvement is previous rank minus new rank. For example, previous 12 and now 9 gives
        /// +3.
        /// </summary>
        private void PopulateRankValue(int index, long value, long maxValue)
        {
            if(m_allResults[index] != null)
            {
                m_allResults[index].ValueText = value.ToString();
                m_allResults[index].SetImprovement(maxValue - value);
            }
        }

        /// <summary>
        /// Time delta is the current time minus the previous best, so a faster run is negative. For
        /// example, 61.2 s against 63.0 s gives -1.8.
        /// </summary>
        private void PopulateTimeValue(int index, float value, float maxValue)
        {
            if (m_allResults[index] != null)
            {
                m_allResults[index].ValueText = TextFormatter2.FormatTime(value, true, true);
                // A previous best of 999999 or more produces a delta of 0 instead of a
                // subtraction.
                float delta = (maxValue >= 999999f) ? 0f : value - maxValue;
                m_allResults[index].SetImprovement(delta);
            }
        }

        private void PopulateTotalRank(long value, long maxValue)
        {
            if (m_totalResult != null)
            {
                m_totalResult.ValueText = value.ToString();
                m_totalResult.SetImprovement(maxValue - value);
            }
        }

        private void PopulateTotalTime(float value, float maxValue)
        {
            if (m_totalResult != null)
            {
                m_totalResult.ValueText = TextFormatter2.FormatTime(value, true, true);
                float delta = (maxValue >= 999999f) ? 0f : value - maxValue;
                m_totalResult.SetImprovement(delta);
            }
        }
     
        /// <summary>
        /// Bumping the request id before clearing and re-requesting means that any callbacks still
        /// pending from the previous selection fail their id check.
        /// </summary>
        private void SetRankDisplayAnimated()
        {
            m_rankRequestId++;
            m_resultRankDisplay.SetActive(true);

            for (int i = 0; i < m_resultRankEntries.Length; i++)
            {
                ClearRankEntry(m_resultRankEntries[i]);
                SetRankEntryAnimated(m_resultRankEntries[i], m_rankRequestId);
            }
        }

        /// <summary>
        /// Selections at or past m_maxEntries request the whole-run rank for the panel's filter.
        /// Lower indexes request that section's rank.
        /// </summary>
        private void SetRankEntryAnimated(ResultRankPanel entry, int requestId)
        {
            // The panel's Filter picks the leaderboard scope for the rank and for its previous
            // value.
            if (m_activeIndex >= m_maxEntries)
            {
                long previousRank = ScoreSubmitter.CurrentSession.GetExistingRank(entry.Filter);
                ScoreSubmitter.CurrentSession.RequestCurrentRunScore(entry.Filter, r => SetEntryValue(r, previousRank, requestId, entry));
            }
            else
            {
                long previousRank = ScoreSubmitter.CurrentSession.GetPreviousBestTimeForFilter(m_activeIndex, entry.Filter);
                ScoreSubmitter.CurrentSession.RequestSectionScore(m_activeIndex, entry.Filter, r => SetEntryValue(r, previousRank, requestId, entry));
            }
        }

        /// <summary>
        /// This sign is the reverse of PopulateRankValue: new 9 against previous 12 gives -3. The
        /// panel is shown only after its value is set.
        /// </summary>
        private void SetEntryValue(long value, long maxValue, int requestId, ResultRankPanel entry)
        {
            if (m_rankRequestId == requestId)
            {
                entry.RankText = value.ToString();
                entry.SetImprovement(value - maxValue);
                entry.gameObject.SetActive(true);

                // The entry-count request captures the same requestId, so the percentage is also
                // dropped if the selection changed while it was pending.
                ScoreSubmitter.FetchEntryCount(m_trailName, TrackSelector.CurrentGameMode, total => UpdateTopPercentage(value, total, requestId, entry));
            }
        }
        private void ClearRankEntry(ResultRankPanel entry)
        {
            entry.RankText = null;
            entry.SetImprovement(0L);
            entry.TopPercentageText = null;
        }

        /// <summary>
        /// Formats the share from the rank and the total entry count, and writes it only if this
        /// request is still current.
        /// </summary>
        private void UpdateTopPercentage(long value, long total, int requestId, ResultRankPanel entry)
        {
            if (m_rankRequestId == requestId)
            {
                string str = TextFormatter2.FormatCompletion(value, total);
                entry.TopPercentageText = str;
            }
        }

        private void PopulateRankDisplay()
        {
            m_subheader.text = TrackSelector.GetRouteTitle();
        }

        private void ShowRewards(int count)
        {
            StartCoroutine(ShowRewardDisplays(count));
        }

        /// <summary>
        /// Reads the crash row's second child as its value text and writes the session crash
        /// statistic, rounded to a whole number.
        /// </summary>
        private void UpdateCrashCount()
        {
            m_crashRow.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = Mathf.RoundToInt(StatsTracker.SessionAggregator.GetValue(StatisticKey.GENERAL_CRASHES)).ToString();
        }

        /// <summary>
        /// Refreshes the rank panels, then toggles the sort mode. After Reset's Time this gives
        /// Rank and repopulates the rows. It then fades in the ranking controls and marks the page
        /// as Rankings.
        /// </summary>
        private void ShowRankDisplay()
        {
            SetRankDisplayAnimated();
            OnToggleSortMode();
            m_rankingControls.gameObject.SetActive(true);
            m_rankingControls.FadeIn(ImageTextFader.Region.All);

            m_trackState = ResultPage.Rankings;
            m_resultRankDisplay.GetComponent<UIFadeMover>().SetupBlendableAnimation();
        }

        private void HideRankDisplay()
        {
            m_resultRankDisplay.SetActive(false);
            m_rankingControls.gameObject.SetActive(false);
            m_rankingControls.FadeOut(ImageTextFader.Region.All);
        }

        /// <summary>
        /// Fills one widget per applied progression entry with its goal title, reward description
        /// and subtitle, then animates them in. With no entries it hides the list.
        /// </summary>
        private void ShowRewardsDisplay()
        {
            m_rewardControls.gameObject.SetActive(true);
            m_rewardControls.FadeIn(ImageTextFader.Region.All);

            List<ProgressionEntry> rewards = ProgressionManager.ProgressionDatabase.GetAppliedEntries();
            if(rewards.Count > 0)
            {
                for (int i = 0; i < rewards.Count; i++)
                {
                    ProgressionEntry reward = rewards[i];
                    string rewardTitle = TextFormatter2.FormatGoal(reward, true);
                    string sub;
                    string descr = TextFormatter2.FormatReward(reward.Reward, true, out sub);
                    UpdateRewardDisplay(i, rewardTitle, descr, sub);
                }

                ShowRewards(rewards.Count);
            } 
            else
            {
                m_rewardDisplayList.SetActive(false);
            }
        }

        private bool HasRewards()
        {
            return ProgressionManager.ProgressionDatabase.GetAppliedEntries().Count > 0;
        }


        /// <summary>
        /// Rewards beyond the pooled count are only logged, and no widget shows them.
        /// </summary>
        private void UpdateRewardDisplay(int index, string title, string descr, string sub)
        {
            if(index < m_maxRewardDisplays)
            {
                m_rewardDisplays[index].UpdateItem(title, descr, sub);
            }
            else
            {
                Debug.Log("ATTENTION: You got more rewards than reward displays! Reward index: " + index + " displays: " + m_maxRewardDisplays);
            } 
        }

        private void HideRewardsDisplay()
        {
            m_rewardDisplayList.gameObject.SetActive(false);
            m_rewardControls.FadeOut(ImageTextFader.Region.All);
            m_rewardControls.gameObject.SetActive(false);
            m_modeDisplay.SetActive(false);
        }

        /// <summary>
        /// Public action that leaves the rewards view for the rankings view. It takes the same path
        /// AnimateShow uses when there are no rewards.
        /// </summary>
        public void OnShowRankings()
        {
            HideRewardsDisplay();
            ShowRankDisplay();
        }

        /// <summary>
        /// Clones m_maxRewardDisplays inactive widgets under the list object and hides the
        /// prototype. Clearing first drops any earlier references in the list.
        /// </summary>
        private void InitializeRewardDisplays()
        {
            m_rewardDisplays.Clear();
            Transform parent = m_rewardDisplayList.transform;
            for (int i = 0; i < m_maxRewardDisplays; i++)
            {
                GameObject go = Instantiate(m_rewardDisplayPrototype.gameObject, parent);
                go.SetActive(false);
                ResultScreenRewardDisplay displayComponent = go.GetComponent<ResultScreenRewardDisplay>();
                m_rewardDisplays.Add(displayComponent);
            }

            m_rewardDisplayPrototype.gameObject.SetActive(false);
        }

        /// <summary>
        /// Reveals the first numDisplays widgets one after another, m_rewardsEntryDelay apart, and
        /// deactivates the rest. A count above the pool size simply shows all of them.
        /// </summary>
        IEnumerator ShowRewardDisplays(int numDisplays)
        {
            m_rewardDisplayList.gameObject.SetActive(true);
            for (int i = 0; i < m_rewardDisplays.Count; i++)
            {
                if (i < numDisplays)
                {
                    // Each widget is turned off and back on across two 0.001 s waits before its
                    // movement and fade are set up.
                    m_rewardDisplays[i].gameObject.SetActive(false);
                    yield return new WaitForSeconds(0.001f);

                    m_rewardDisplays[i].gameObject.SetActive(true);
                    yield return new WaitForSeconds(0.001f);

                    // Starts the slide with the configured distance, time and ease, then fades the
                    // widget in.
                    m_rewardDisplays[i].GetComponent<UIFadeMover>().SetupBlendableAnimation(m_rewardsEntryMovement, m_rewardsEntryMovementTime, m_rewardsEntryMovementEase, -1);
                    m_rewardDisplays[i].GetComponent<UIFadeMover>().SetupFadeIn(m_rewardsEntryFadeInTime, m_rewardsEntryMovementEase);
                    yield return new WaitForSeconds(m_rewardsEntryDelay);
                }
                else
                {
                    m_rewardDisplays[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
