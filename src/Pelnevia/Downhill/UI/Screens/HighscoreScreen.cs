/*
 * Runs a paged leaderboard screen for a chosen mountain, trail, section, game mode and time frame,
 * and shows the results in a fixed pool of row objects. Changing any filter triggers a chain of
 * calls. The entry count is fetched first, then the player's rank, then the list is faded out and
 * one page of entries is requested after a short delay. Each received row then fetches its
 * player's name and icon. The callbacks share the current page, the player's rank and the entry
 * count, so each step depends on the values left by the previous one. The screen also hosts a name
 * and email popup, and a filter-editing mode that steps through filter rows using the MenuUp and
 * MenuDown events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Pelnevia.Downhill.Config;
using Pelnevia.Downhill.Input;
using Pelnevia.Downhill.Scoring;
using Pelnevia.Downhill.Vehicle.Configuration;
using Pelnevia.Framework.EventSystem;
using Pelnevia.Framework.Social;
using ReadWriteCsv;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace Pelnevia.Downhill.UI.Screens
{
  public partial class HighscoreScreen : BaseScreen
  {
    /// <summary>
    /// Number of rows on one page. It sets the size of the row pool and drives all page and rank
    /// arithmetic.
    /// </summary>
    [SerializeField]
    private int m_maxPerPage = 10;
    [SerializeField]
    private GameObject m_highscoreRowPrototype;
    /// <summary>
    /// Assigned to odd-indexed rows only, which gives the list alternating row backgrounds.
    /// </summary>
    [SerializeField]
    private Sprite m_background_2;
    [SerializeField]
    private float m_fadeInEntriesDuration = 0.25f;
    /// <summary>
    /// Also used as the delay before the next page request, plus 0.05 s, so new data only arrives
    /// after the old rows have faded out.
    /// </summary>
    [SerializeField]
    private float m_fadeOutEntriesDuration = 0.25f;
    /// <summary>
    /// Stagger between rows fading in. Row j starts after interval times j, so with 0.1 the fourth
    /// row (j = 3) starts after 0.3 s.
    /// </summary>
    [SerializeField]
    private float m_fadeInEntriesInterval = 0.1f;
    [SerializeField]
    private GameObject m_enterNameField;




    [SerializeField]
    private TMPLocalizer m_pageDisplay;
    [SerializeField]
    private TextMeshProUGUI m_sectionDisplay;
    [SerializeField]
    private TextMeshProUGUI m_modeDisplay;
    [SerializeField]
    private CanvasGroup m_nameInputGroup;
    [SerializeField]
    private TMP_InputField m_nameInputField;
    [SerializeField]
    private TMP_InputField m_emailInputField;
    [SerializeField]
    private TextMeshProUGUI m_enterNamePopupRank;
    [SerializeField]
    private TextMeshProUGUI m_errorMessageText;
    [SerializeField]
    private TextMeshProUGUI m_mountainName;
    [SerializeField]
    private TextMeshProUGUI m_overviewPlayerName;
    [SerializeField]
    private TextMeshProUGUI m_overviewPlayerPosition;
    [SerializeField]
    private TextMeshProUGUI m_overviewPlayerRank;
    [SerializeField]
    private TextMeshProUGUI m_overviewPlayerTime;
    [SerializeField]
    private TextMeshProUGUI m_playerCountDisplay;
    private Animator m_animator;
    /// <summary>
    /// One entry per on-page position, created once in initHighscoreRows and reused for every page.
    /// Index i here is row i on screen.
    /// </summary>
    private List<LeaderboardRankEntry> m_displayPool;
    /// <summary>
    /// Zero-based. OnCompleteGetHighscoreCount clamps it, and OnCompleteGetPlayerPosition
    /// overwrites it with the player's own page.
    /// </summary>
    private int m_currentPage = 0;
    private int m_pageCount;
    private int m_currentMountain; // #num containing the mountain being displayed.
    private int m_currentTrackRoute; // #num containing the track to be displayed.
    private int m_mountainCount = 0; // belongs to active mountain
    private int m_trackRouteCount; // belongs to active mountain
    /// <summary>
    /// Index into enabledGameModes; updateModeInformation turns it into m_currentGameModeValue.
    /// </summary>
    private int m_currentModeFilter; // #num containing the gamemode filter.
    private int m_modeCount;
    /// <summary>
    /// Index into enabledUserFilter. The shown code sets it only in OnBeginShow.
    /// </summary>
    private int m_currentUserFilter;
    private int m_currentTimeFilter; // #num pointing at the current time filter.
    private string m_currentSection;
    /// <summary>
    /// Index 0 means the whole trail. Every score request passes this value minus one, so the whole
    /// trail is sent as -1 and section n as n - 1.
    /// </summary>
    private int m_currentSectionIndex; // #num containing the section index on a track.
    private int m_sectionCount;
    /// <summary>
    /// Slot 0 is left null for the whole-trail entry, and slots 1 onward hold the trail's segment
    /// names.
    /// </summary>
    private string[] m_sectionNames;
    /// <summary>
    /// Position in m_filters of the row that has keyboard or gamepad focus while filters are being
    /// edited.
    /// </summary>
    private int m_filtersShowingIndex;
    private GameMode m_currentGameModeValue;
    /// <summary>
    /// One-based rank of the player from FetchPlayerRank. It stays at -1 until known, and any value
    /// of 0 or less is treated as having no rank when choosing a page.
    /// </summary>
    private long m_playerHighscorePosition = -1L;
    /// <summary>
    /// Number of entries for the current section, mode and scope, as returned by FetchEntryCount.
    /// It limits page size and page count.
    /// </summary>
    private long m_trackRouteHighscoreCount;
    /// <summary>
    /// True while up and down move focus between filter rows.
    /// </summary>
    private bool m_editingFilters;
    /// <summary>
    /// True while a filter dropdown is open. During that time up and down belong to the dropdown,
    /// and back closes it first.
    /// </summary>
    private bool m_editRebind;

    [SerializeField]
    private ImageTextFader m_controls;
    [SerializeField]
    private List<HighscoreFilter> m_filters = new List<HighscoreFilter>();
    [SerializeField]
    private TMP_Dropdown m_mountainFilter;
    [SerializeField]
    private TMP_Dropdown m_trailFilter;
    [SerializeField]
    private TMP_Dropdown m_sectionFilter;
    [SerializeField]
    private TMP_Dropdown m_modeFilter;
    [SerializeField]
    private TMP_Dropdown m_timeFilter;
    [SerializeField]
    private TMP_Dropdown m_friendsFilter;
    /// <summary>
    /// Starts true and is cleared after the first player-position callback, so the call-to-action
    /// prompt is scheduled at most once.
    /// </summary>
    private bool m_isShowingPlayer = true;
    private LeaderboardScope m_currentAreaModifiers; // time and user filter of the shown list

    /// <summary>
    /// Back closes the innermost layer first: an open dropdown, then filter editing. When the scene
    /// flow has completed, it starts a load instead of returning to the main menu.
    /// </summary>
    public void OnGoBack()
    {
      if (m_editRebind)
      {
        m_filters[m_filtersShowingIndex].CloseDropdown();
        return;
      }

      if (m_editingFilters)
      {
        StopEditingFilter();
        return;
      }

      if (SceneFlow.State == SceneFlow.SceneFlowState.Complete)
      {
        SceneFlow.BeginLoad();
        return;
      }

      EventBus.Publish(EventType_ScreenState.MainMenuScreen);
    }

    protected override void OnInitialize()
    {
      // The screen's fade triggers are driven through this animator in OnBeginShow and
      // OnBeginHide.
      m_animator = GetComponentInChildren<Animator>();
      initHighscoreRows();
    }

    /// <summary>
    /// Clones the prototype m_maxPerPage times under the prototype's own parent, so the rows sit in
    /// the same layout. With 10 rows, rows 1, 3, 5, 7 and 9 get the second background.
    /// </summary>
    private void initHighscoreRows()
    {
      Transform parent = m_highscoreRowPrototype.transform.parent;
      m_displayPool = new List<LeaderboardRankEntry>(m_maxPerPage);
      for (var i = 0; i < m_maxPerPage; i++)
      {
        var newRow = Instantiate(m_highscoreRowPrototype, parent);
        newRow.SetActive(true);
        var listEntry = newRow.GetComponent<LeaderboardRankEntry>();
        m_displayPool.Add(listEntry);

        if (i % 2 != 0)
          listEntry.transform.GetChild(0).GetComponent<Image>().sprite = m_background_2;
      }

      // The prototype stays in the hierarchy but is hidden, so it never appears as an extra row.
      m_highscoreRowPrototype.SetActive(false); // hides the prototype
    }

    protected override void OnBeginShow()
    {
      // Resetting the opposite trigger keeps a pending FadeOut from firing after the FadeIn.
      m_animator.ResetTrigger("FadeOut");
      m_animator.SetTrigger("FadeIn");
      registerEvents();

      // Seeds the filters from the track selection, so the screen opens on the current mountain,
      // trail and mode.
      m_mountainCount = TrackSelector.MountainCount;
      m_currentMountain = TrackSelector.MountainIndex;
      m_currentTrackRoute = TrackSelector.RouteIndex;
      m_trackRouteCount = TrackSelector.GetCurrentMountain().TrailCount;
      m_currentModeFilter = GameConfig.ActiveConfig.enabledGameModes.ToList().IndexOf(TrackSelector.CurrentGameMode);
      m_modeCount = GameConfig.ActiveConfig.enabledGameModes.Length;

      m_currentSectionIndex = 0;
      m_currentPage = 0;
      // Defaults to the World and AllTime filters. Both lookups throw if the config does not
      // enable those filters.
      m_currentUserFilter = getIndexFromUserFilter(UserFilterId.World);
      m_currentTimeFilter = getIndexFromTimeFilter(TimeFilterId.AllTime);
      // Must run before updateMountainInformation, because the count fetch started there reads
      // m_currentAreaModifiers.
      determineAreaModifierHub();
      m_errorMessageText.enabled = false;
      // The mode value must be set before the mountain update, because every fetch started there
      // passes m_currentGameModeValue.
      updateModeInformation();
      updateMountainInformation();
      m_nameInputGroup.gameObject.SetActive(false);
      m_controls.FadeIn(ImageTextFader.Region.All);

      // In showcase mode the name and email popup opens by itself 0.25 s after the screen starts
      // showing.
      if (GameConfig.ActiveConfig.highscoreScreenShowcaseMode)
      {
        Scheduler.DelayedCall(OnEnterNameBoxDisplayed, 0.25f);
      }
      // Runs last, so the dropdowns pick up the indices chosen above.
      updateFilterFromValues();
    }

    /// <summary>
    /// Linear search returning the config slot of the given user filter. It throws
    /// ArgumentOutOfRangeException when that filter is not enabled.
    /// </summary>
    private int getIndexFromUserFilter(UserFilterId userFilter)
    {
      for (var i = 0; i < GameConfig.ActiveConfig.enabledUserFilter.Length; i++)
      {
        if (GameConfig.ActiveConfig.enabledUserFilter[i].scoreFilterUser == userFilter) return i;
      }
      throw new ArgumentOutOfRangeException("Not included UserFilter!");
    }

    /// <summary>
    /// Same lookup as getIndexFromUserFilter, for time filters.
    /// </summary>
    private int getIndexFromTimeFilter(TimeFilterId timeFilter)
    {
      for (var i = 0; i < GameConfig.ActiveConfig.enabledTimeFilter.Length; i++)
      {
        if (GameConfig.ActiveConfig.enabledTimeFilter[i].scoreFilterTime == timeFilter) return i;
      }
      throw new ArgumentOutOfRangeException("Not included TimeFilter!");
    }

    /// <summary>
    /// Mirrors OnBeginShow. StopEditingFilter also drops the MenuUp and MenuDown listeners, so
    /// filter navigation does not outlive the screen.
    /// </summary>
    protected override void OnBeginHide()
    {
      m_animator.ResetTrigger("FadeIn");
      m_animator.SetTrigger("FadeOut");
      unregisterEvents();
      m_controls.FadeOut(ImageTextFader.Region.All);
      StopEditingFilter();
    }

    /// <summary>
    /// Added on show and when the name popup closes, and removed on hide and when the popup opens.
    /// Calls must stay paired, or a listener is added twice.
    /// </summary>
    private void registerEvents()
    {
      EventBus.AddListener(ButtonMessage.HighscoreSort, OnActionNotImplemented);
      EventBus.AddListener(GameEvent.InputDeviceChanged, ToggleFilter);
    }

    private void unregisterEvents()
    {
      EventBus.RemoveListener(ButtonMessage.HighscoreSort, OnActionNotImplemented);
      EventBus.RemoveListener(GameEvent.InputDeviceChanged, ToggleFilter);
    }

    /// <summary>
    /// Stops at the first mountain instead of wrapping, unlike trail, section and mode. Switching
    /// mountains resets trail and section to 0, both in state and in the dropdowns.
    /// </summary>
    public void OnShowPreviousMountain()
    {
      if (m_currentMountain <= 0)
        return;

      m_currentMountain--;
      m_currentTrackRoute = 0;
      m_trackRouteCount = TrackSelector.GetMountain(m_currentMountain).TrailCount;
      m_currentSectionIndex = 0;
      m_sectionCount = TrackSelector.GetMountain(m_currentMountain).GetTrail(m_currentTrackRoute).Id;
      updateMountainInformation();
      m_trailFilter.value = 0;
      m_sectionFilter.value = 0;
    }

    public void OnShowNextMountain()
    {
      // Stops at the last mountain; there is no wrap to the first.
      if (m_currentMountain + 1 >= m_mountainCount)
        return;

      m_currentMountain++;
      m_currentTrackRoute = 0;
      m_trackRouteCount = TrackSelector.GetMountain(m_currentMountain).TrailCount;
      m_currentSectionIndex = 0;
      m_sectionCount = TrackSelector.GetMountain(m_currentMountain).GetTrail(m_currentTrackRoute).Id;
      updateMountainInformation();
      m_trailFilter.value = 0;
      m_sectionFilter.value = 0;
    }

    /// <summary>
    /// Uses the given index as is, for example the dropdown's value, and resets trail and section
    /// like the step methods.
    /// </summary>
    public void OnSetMountain(int mountainNumber)
    {
      m_currentMountain = mountainNumber;
      m_currentTrackRoute = 0;
      m_trackRouteCount = TrackSelector.GetMountain(m_currentMountain).TrailCount;
      m_currentSectionIndex = 0;
      m_sectionCount = TrackSelector.GetMountain(m_currentMountain).GetTrail(m_currentTrackRoute).Id;
      updateMountainInformation();
      m_trailFilter.value = 0;
      m_sectionFilter.value = 0;
    }

    /// <summary>
    /// Wraps around: with 3 trails, stepping back from 0 lands on 2.
    /// </summary>
    public void OnShowPreviousTrackRoute()
    {
      m_currentTrackRoute--;
      if (m_currentTrackRoute < 0)
      {
        m_currentTrackRoute = m_trackRouteCount - 1;
      }

      updateMountainInformation();
      updateSectionFilter();
    }

    /// <summary>
    /// Wraps from the last trail back to 0, then rebuilds sections and refetches.
    /// </summary>
    public void OnShowNextTrackRoute()
    {
      m_currentTrackRoute++;
      if (m_currentTrackRoute >= m_trackRouteCount)
      {
        m_currentTrackRoute = 0;
      }

      updateMountainInformation();
      updateSectionFilter();
    }

    public void OnSetTrackRoute(int trackNumber)
    {
      m_currentTrackRoute = trackNumber;
      updateMountainInformation();
      updateSectionFilter();
    }

    /// <summary>
    /// Wraps using m_sectionCount. Stepping back from 0, the whole-trail entry, lands on the last
    /// section.
    /// </summary>
    public void OnShowPreviousSection()
    {
      m_currentSectionIndex--;
      if (m_currentSectionIndex < 0)
      {
        m_currentSectionIndex = m_sectionCount - 1;
      }
      // Only the count chain is restarted; the trail's section names are unchanged.
      updateSectionInformation();
    }

    public void OnShowNextSection()
    {
      m_currentSectionIndex++;
      if (m_currentSectionIndex >= m_sectionCount)
      {
        m_currentSectionIndex = 0;
      }
      updateSectionInformation();
    }

    public void OnSetSection(int sectionNumber)
    {
      m_currentSectionIndex = sectionNumber;
      updateSectionInformation();
    }

    /// <summary>
    /// Leaderboards are kept per mode, so a mode change re-reads the mode value and refetches both
    /// the mountain data and the section list.
    /// </summary>
    public void OnShowPreviousMode()
    {
      m_currentModeFilter--;
      if (m_currentModeFilter < 0)
      {
        m_currentModeFilter = m_modeCount - 1;
      }
      updateModeInformation();
      updateMountainInformation();
      updateSectionFilter();
    }

    public void OnShowNextMode()
    {
      m_currentModeFilter++;
      if (m_currentModeFilter >= m_modeCount)
      {
        m_currentModeFilter = 0;
      }
      updateModeInformation();
      updateMountainInformation();
      updateSectionFilter();
    }

    public void OnSetMode(int modeNumber)
    {
      m_currentModeFilter = modeNumber;
      updateModeInformation();
      updateMountainInformation();
      updateSectionFilter();
    }

    /// <summary>
    /// Rebuilds the scope flags before refetching, because the count and page requests both pass
    /// m_currentAreaModifiers.
    /// </summary>
    public void OnShowPreviousTimeFrame()
    {
      m_currentTimeFilter--;
      if (m_currentTimeFilter < 0)
        m_currentTimeFilter = GameConfig.ActiveConfig.enabledTimeFilter.Length - 1;

      determineAreaModifierHub();
      updateSectionInformation();
    }

    public void OnShowNextTimeFrame()
    {
      m_currentTimeFilter++;
      if (m_currentTimeFilter >= GameConfig.ActiveConfig.enabledTimeFilter.Length)
        m_currentTimeFilter = 0;

      determineAreaModifierHub();
      updateSectionInformation();
    }

    public void OnSetTimeFrame(int timeFrameNumber)
    {
      m_currentTimeFilter = timeFrameNumber;
      determineAreaModifierHub();
      updateSectionInformation();
    }

    /// <summary>
    /// Ignored while filters are being edited. Screen listeners are removed so menu input does not
    /// reach the list while the player is typing. The rank shows "-" when it is unknown.
    /// </summary>
    public void OnShowEnterNameField()
    {
      if (m_editingFilters) 
        return;

      unregisterEvents();
      clearInputFields();
      m_enterNamePopupRank.text = m_playerHighscorePosition >= 0 ? m_playerHighscorePosition.ToString() : "-";
      m_nameInputField.text = SocialManager.Instance2.CurrentUser.GetPlayerName();
      string email = null;
      // Prefills the stored email when the user has one; otherwise the field is emptied.
      if (SocialManager.Instance2.CurrentUser.TryGetMetaData("Email", ref email))
      {
        m_emailInputField.text = email;
      }
      else m_emailInputField.text = string.Empty;
      m_nameInputGroup.gameObject.SetActive(true);
      EventBus.Publish(GameEvent.OpenEnterNameGroup);



      // SetMenuControls moves focus between the name and email fields while the popup is open.
      EventBus.AddListener(GameEvent.SetMenuControls, OnSetInputField);
      // Selects the name field and sends it a synthetic click, so it is focused for typing as soon
      // as the popup appears.
      EventSystem.current.SetSelectedGameObject(m_nameInputField.gameObject, null);
      m_nameInputField.OnPointerClick(new PointerEventData(EventSystem.current));

      m_controls.SetVisible(false);
    }

    /// <summary>
    /// The name is sent only if it is non-empty and differs from the default name. The email is
    /// sent only if it passes IsValidEmail. Both use AcceptedNewUserName, which reloads the list on
    /// success. The popup closes in every case.
    /// </summary>
    public void OnApplyEnterNameField()
    {
      string playerName = m_nameInputField.text;
      string email = m_emailInputField.text;
      var sendDataNames = false;
      var sendDataEmail = false;
      sendDataEmail = IsValidEmail(email);

      sendDataNames = !string.IsNullOrEmpty(playerName) && playerName != SocialManager.Instance2.CurrentUser.GetDefaultPlayerName();
      if (sendDataNames)
      {
        SocialManager.Instance2.SetPlayerNameAndUpdateOnServer(playerName, AcceptedNewUserName);
      }
      if (sendDataEmail)
      {
        SocialManager.Instance2.ShareLink("Email", email, AcceptedNewUserName);
        if (GameConfig.ActiveConfig.highscoreScreenShowcaseMode)
        {
          // Showcase mode also writes the email to a local CSV file.
          BackupEmail(email);
        }
      }

      OnCloseEnterNameField();
    }

    public bool IsValidEmail(string str)
    {
      if (string.IsNullOrEmpty(str)) return false;
      var regex = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,3})+)$");
      var match = regex.Match(str);
      return match.Success;
    }

    /// <summary>
    /// Undoes OnShowEnterNameField: re-adds the screen listeners, drops the field-toggle listener,
    /// hides the popup and shows the controls.
    /// </summary>
    public void OnCloseEnterNameField()
    {
      unsetInputField();
      registerEvents();
      EventBus.Publish(GameEvent.CloseEnterNameGroup);

      EventBus.RemoveListener(GameEvent.SetMenuControls, OnSetInputField);
      m_nameInputGroup.gameObject.SetActive(false);

      m_controls.SetVisible(true);
    }

    /// <summary>
    /// Moves focus to the email field, or back to the name field when the email field already has
    /// focus.
    /// </summary>
    private void OnSetInputField()
    {
      if (m_emailInputField.isFocused)
      {
        EventSystem.current.SetSelectedGameObject(m_nameInputField.gameObject);
      }
      else
      {
        EventSystem.current.SetSelectedGameObject(m_emailInputField.gameObject);
      }
    }

    /// <summary>
    /// Reloads the current page only when the server accepted the change, so the new name shows in
    /// the list.
    /// </summary>
    private void AcceptedNewUserName(bool accepted)
    {
      if (accepted)
      {
        refreshHighscoreValues();
      }
    }

    private void OnActionNotImplemented()
    {
      Log.Write("Sorting / Filtering not implemented!");
    }

    /// <summary>
    /// Disabled while filters are being edited, and stops at the last page instead of wrapping.
    /// </summary>
    public void OnShowNextPage()
    {
      if (m_editingFilters)
        return;
      if (m_currentPage + 1 >= m_pageCount)
        return;
      m_currentPage++;
      refreshHighscoreValues();
    }

    public void OnShowPreviousPage()
    {
      if (m_editingFilters)
        return;
      if (m_currentPage <= 0)
        return;
      m_currentPage--;
      refreshHighscoreValues();
    }

    public void OnJumpToFirstPage()
    {
      m_currentPage = 0;
      refreshHighscoreValues();
    }

    /// <summary>
    /// Rank 15 with 10 per page gives floor(14 / 10) = 1, the second page, and rank 10 gives page
    /// 0. With no rank the current page is kept.
    /// </summary>
    public void OnJumpToPlayerPage()
    {
      if (m_playerHighscorePosition > 0)
        m_currentPage = Mathf.FloorToInt((float)(m_playerHighscorePosition - 1) / m_maxPerPage);
      refreshHighscoreValues();
    }

    private void updateModeInformation()
    {
      m_currentGameModeValue = GameConfig.ActiveConfig.enabledGameModes[m_currentModeFilter];
    }

    /// <summary>
    /// Rebuilds the section list from the trail's segments plus a leading whole-trail slot. For
    /// example, 3 segments give m_sectionCount 4. It then starts the overview fetch and the count
    /// chain.
    /// </summary>
    private void updateMountainInformation()
    {
      Mountain m = TrackSelector.GetMountain(m_currentMountain);
      Trail area = m.GetTrail(m_currentTrackRoute);
      m_currentSection = area.Name;
      string[] sectionNames = area.GetSegmentNames(false);
      // The extra slot is index 0, the whole trail.
      m_sectionCount = sectionNames.Length + 1;
      m_sectionNames = new string[m_sectionCount];

      // Add special section name for the total highscores
      m_sectionNames[0] = null;

      for (var i = 0; i < sectionNames.Length; i++)
      {
        m_sectionNames[i + 1] = sectionNames[i];
      }

      updateMountainNameReferences();
      updateSectionReferences();
      updateSectionInformation();
    }

    private void updateMountainNameReferences()
    {
      m_mountainName.text = TrackSelector.GetRouteTitle();
    }

    /// <summary>
    /// Resets the overview to placeholders, then requests the first entry, count 1, in the
    /// AllFriendsSelf scope for the current section and mode.
    /// </summary>
    private void updateSectionReferences()
    {
      refreshOverviewHighscoreInformation();
      ScoreSubmitter.FetchLeaderboard(m_currentSection, m_currentSectionIndex - 1, m_currentGameModeValue,
        0, 1, LeaderboardScope.AllFriendsSelf, OnCompleteGetPlayerComparison);
    }

    /// <summary>
    /// Starts the chain FetchEntryCount, then FetchPlayerRank, then the page request.
    /// </summary>
    private void updateSectionInformation()
    {
      updateSectionText();
      ScoreSubmitter.FetchEntryCount(m_currentSection, m_currentSectionIndex - 1, m_currentGameModeValue,
          m_currentAreaModifiers, OnCompleteGetHighscoreCount);
    }

    private void updatePageCountReference()
    {
      m_playerCountDisplay.text = m_trackRouteHighscoreCount + " Players";
    }

    /// <summary>
    /// 25 entries at 10 per page give 3 pages. The error text shows when there are no entries. In
    /// that case m_pageCount is 0 and the page becomes -1, but OnCompleteGetPlayerPosition sets the
    /// page again before any list request.
    /// </summary>
    private void OnCompleteGetHighscoreCount(long score)
    {
      m_trackRouteHighscoreCount = score;
      m_errorMessageText.enabled = score < 1;
      m_pageCount = Mathf.CeilToInt((float)score / (float)m_maxPerPage);
      m_currentPage = Mathf.Min(m_currentPage, m_pageCount - 1);

      // The rank is requested only after the count arrives, because the overview percentage built
      // later uses both values.
      ScoreSubmitter.FetchPlayerRank(m_currentSection, m_currentSectionIndex - 1, m_currentGameModeValue,
        OnCompleteGetPlayerPosition);
    }

    /// <summary>
    /// Moves the view to the page holding the player's rank, or to the first page when there is no
    /// rank, replacing any page the user had chosen.
    /// </summary>
    private void OnCompleteGetPlayerPosition(long score)
    {
      m_playerHighscorePosition = score;
      if (m_playerHighscorePosition > 0)
        m_currentPage = Mathf.FloorToInt((float)(m_playerHighscorePosition - 1) / m_maxPerPage);
      else m_currentPage = 0;
      refreshHighscoreValues();
      if (m_isShowingPlayer)
      {
        // Players still using the default name get the name-change prompt after 5 s.
        if (SocialManager.Instance2.CurrentUser.GetPlayerName() == SocialManager.Instance2.CurrentUser.GetDefaultPlayerName())
        {
          Scheduler.DelayedCall(ShowCallToActionBox, 5);
        }
        m_isShowingPlayer = false;
      }
      // Passing null updates rank and percentage but leaves the overview time as it was.
      refreshOverviewHighscoreInformation(null);
    }

    /// <summary>
    /// Only a single-entry result updates the overview; an empty result leaves the placeholders in
    /// place.
    /// </summary>
    private void OnCompleteGetPlayerComparison(List<LeaderboardEntry> entries)
    {
      if (entries.Count == 1)
        refreshOverviewHighscoreInformation(entries[0]);
    }

    /// <summary>
    /// Fades all rows out, then requests data once the fade is done. RequestHighscoreData checks
    /// IsShown because the screen may hide during the delay.
    /// </summary>
    private void refreshHighscoreValues()
    {
      ClearCurrentListEntries();
      Scheduler.DelayedCall(RequestHighscoreData, m_fadeOutEntriesDuration + 0.05f);
    }

    /// <summary>
    /// Rows beyond the received count are hidden. Each filled row fades in after a stagger.
    /// </summary>
    private void OnReceiveHighScores(List<LeaderboardEntry> list)
    {
      for (var i = 0; i < m_maxPerPage; i++)
      {
        if (i < list.Count)
        {
          // j and the page are copied for the delayed lambda, so the fade uses this row, and a
          // fade scheduled for an earlier page is skipped if the user has paged away.
          int j = i, currPage = m_currentPage;

          var highscoreEntryData = list[i];
          CreateNewEntryOnScreen(i, highscoreEntryData.GetScoringValue(), highscoreEntryData.GetProfileID(),
            highscoreEntryData.GetCarKey());
          Scheduler.DelayedCall(() =>
          {
            if (currPage == m_currentPage)
              m_displayPool[j].FadeIn(m_fadeInEntriesDuration);
          }, m_fadeInEntriesInterval * j);
        }
        else
        {
          m_displayPool[i].IsVisible = false;
        }
      }


      // Rows show "..." as the name until each player's profile arrives through
      // OnReceiveMemberInformationCallback.
      for (var i = 0; i < list.Count; i++)
      {
        // Save to query for entry member information
        SocialManager.Instance2.FetchUser(list[i].GetProfileID(),
          user => OnReceiveMemberInformationCallback(m_currentPage, user));
      }
      updatePageCountReference();
    }

    private void ClearCurrentListEntries()
    {
      for (var i = 0; i < m_displayPool.Count; i++)
      {
        m_displayPool[i].FadeOut(m_fadeOutEntriesDuration);
      }
    }

    /// <summary>
    /// Ignores null users, so a failed lookup leaves the placeholder name.
    /// </summary>
    private void OnReceiveMemberInformationCallback(int index, ISocialUser dataEntryPlayer)
    {
      if (index == m_currentPage && dataEntryPlayer != null)
      {
        UpdateMemberDataInEntry(dataEntryPlayer);
      }
    }

    /// <summary>
    /// The rank is the position plus the page times page size, plus one: position 2 on page 1 with
    /// 10 per page is rank 13. The row whose rank equals the player's rank is tinted lime.
    /// </summary>
    private void CreateNewEntryOnScreen(int position, long time, string id, int carPrefKey)
    {
      var time_f = TimeConversion.ToSeconds(time);
      var finalRank = position + m_currentPage * m_maxPerPage + 1;
      var isUserEntry = finalRank == m_playerHighscorePosition;
      m_displayPool[position].PlayerId = id;
      if (isUserEntry)
        m_displayPool[position].SetColor(UiColors.AccentLime);
      else
        m_displayPool[position].SetColor(Color.white);

      m_displayPool[position].IsVisible = true;
      m_displayPool[position].CrashesText = string.Empty;
      // The time text is written only for positive times.
      if (time > 0)
        m_displayPool[position].TimeText = TextFormatter2.FormatTime(time_f, true, true);
      m_displayPool[position].RankText = finalRank.ToString("0");
      m_displayPool[position].PlayerNameText = "...";
      m_displayPool[position].Icon = default(UserLeaderboardIcon);
      VehicleConfiguration vc = GameConfig.ActiveConfig.vehicleDB.GetVehicleConfiguration(carPrefKey);
      // An unknown vehicle key shows "?".
      if (vc != null)
        m_displayPool[position].BikeText = Localizer.Translate(vc.nameLocaKey);
      else m_displayPool[position].BikeText = "?";
    }

    /// <summary>
    /// Finds the row whose PlayerId matches and updates only the first match.
    /// </summary>
    private void UpdateMemberDataInEntry(ISocialUser dataEntryPlayer)
    {
      for (var i = 0; i < m_displayPool.Count; i++)
      {
        if (m_displayPool[i].PlayerId == dataEntryPlayer.GetProfileID())
        {
          m_displayPool[i].PlayerNameText = dataEntryPlayer.GetPlayerName();
          m_displayPool[i].Icon = dataEntryPlayer.GetIconIndex();
          return;
        }
      }
    }

    /// <summary>
    /// Converts the selected time and user filters into scope flags and combines them with bitwise
    /// OR, giving one LeaderboardScope for the count and page requests.
    /// </summary>
    private void determineAreaModifierHub()
    {
      var timeFilter = GameConfig.ActiveConfig.enabledTimeFilter[m_currentTimeFilter].scoreFilterTime;
      var userFilter = GameConfig.ActiveConfig.enabledUserFilter[m_currentUserFilter].scoreFilterUser;
      m_currentAreaModifiers = FilterFlagsBuilder.ToScope(timeFilter) | FilterFlagsBuilder.ToScope(userFilter);
    }

    private void updatePageCountText()
    {
      // Shows the page one-based: index 0 of 3 pages reads 1 and 3.
      m_pageDisplay.SetParameter(0, (m_currentPage + 1).ToString());
      m_pageDisplay.SetParameter(1, m_pageCount.ToString());
    }

    private void updateSectionText()
    {
      // Index 0 is labelled as the whole route; any other index is labelled as section followed by
      // that index.
      if (m_currentSectionIndex == 0)
      {
        m_sectionDisplay.text = Localizer.Translate(Google2u.LocalizationTable.rowIds
          .GENERIC_ROUTE.ToString());
      }
      else
      {
        m_sectionDisplay.text = Localizer.Translate(Google2u.LocalizationTable.rowIds
          .GENERIC_SECTION.ToString()) + " " + m_currentSectionIndex;
      }
    }

    private void clearInputFields()
    {
    }

    private void unsetInputField()
    {
    }

    /// <summary>
    /// Writes one line with the UTC date, the UTC time and the email to emailBackup.csv under the
    /// persistent data path.
    /// </summary>
    private void BackupEmail(string email)
    {
      var writer =
        new CsvFileWriter(PathProvider.GetPersistentDataPath() + "/emailBackup.csv", true);
      Debug.Log("Storing email at :" + PathProvider.GetPersistentDataPath() + "/emailBackup.csv");
      writer.WriteLine(DateTime.UtcNow.ToShortDateString() + " / " + DateTime.UtcNow.ToShortTimeString() + ": " +
                       email);
      writer.Close();
      writer.Dispose();
    }

    /// <summary>
    /// Rebuilds every dropdown from the config and selects the current indices. Leaves
    /// filter-editing mode unless the first input device is the mouse.
    /// </summary>
    private void updateFilterFromValues()
    {
      updateFilters();
      updateFriendsFilter();
      updateTrailFilter();
      updateSectionFilter();
      updateModeFilter();
      UpdateTimeFilterValues();
      if (InputManager.FirstInput.InputDevice != InputDevice.Mouse)
      {
        StopEditingFilter();
      }
    }

    /// <summary>
    /// Options are added in mountain index order, so the dropdown value equals m_currentMountain.
    /// </summary>
    private void updateFilters()
    {
      m_mountainFilter.ClearOptions();
      List<string> options = new List<string>();
      for (int i = 0; i < TrackSelector.MountainCount; i++)
      {
        options.Add(Localizer.Translate(TrackSelector.GetMountain(i).Details.Title));
      }
      m_mountainFilter.AddOptions(options);

      m_mountainFilter.value = m_currentMountain;
      m_mountainFilter.RefreshShownValue();
    }

    /// <summary>
    /// Labels are one-based, "route 1" and onward, while the values stay zero-based trail indices.
    /// </summary>
    private void updateTrailFilter()
    {
      m_trailFilter.ClearOptions();
      List<string> options = new List<string>();
      var routes = TrackSelector.GetMountain(m_currentMountain).TrailCount;
      for (int i = 0; i < routes; i++)
      {
        options.Add(Localizer.Translate(Google2u.LocalizationTable.rowIds
          .GENERIC_ROUTE.ToString()) + " " + (i + 1));
      }
      m_trailFilter.AddOptions(options);

      m_trailFilter.value = m_currentTrackRoute;
      m_trailFilter.RefreshShownValue();
    }

    /// <summary>
    /// The option count comes from the trail's Id. Option 0 is labelled total and option i is
    /// labelled section i, matching how m_currentSectionIndex is numbered.
    /// </summary>
    private void updateSectionFilter()
    {
      m_sectionFilter.ClearOptions();
      List<string> options = new List<string>();
      int NumSections = TrackSelector.GetMountain(m_currentMountain).GetTrail(m_currentTrackRoute).Id;
      for (int i = 0; i < NumSections; i++)
      {
        if (i != 0)
        {
          options.Add(Localizer.Translate(Google2u.LocalizationTable.rowIds.
            GENERIC_SECTION.ToString()) + " " + i);
        }
        else
        {
          options.Add(Localizer.Translate(Google2u.LocalizationTable.rowIds
            .GENERIC_TOTAL.ToString()));
        }
      }
      m_sectionFilter.AddOptions(options);

      m_sectionFilter.value = m_currentSectionIndex;
      m_sectionFilter.RefreshShownValue();
    }

    /// <summary>
    /// Options follow enabledGameModes order, so the value equals m_currentModeFilter.
    /// </summary>
    private void updateModeFilter()
    {
      m_modeFilter.ClearOptions();
      List<string> options = new List<string>();
      foreach (var filterMode in GameConfig.ActiveConfig.enabledGameModes)
      {
        options.Add(Localizer.Translate(filterMode.locaKey));
      }
      m_modeFilter.AddOptions(options);

      m_modeFilter.value = m_currentModeFilter;
      m_modeFilter.RefreshShownValue();

    }

    /// <summary>
    /// Options follow enabledTimeFilter order, so the value equals m_currentTimeFilter.
    /// </summary>
    private void UpdateTimeFilterValues()
    {
      m_timeFilter.ClearOptions();
      List<string> options = new List<string>();
      foreach (var time in GameConfig.ActiveConfig.enabledTimeFilter)
      {
        options.Add(Localizer.Translate(time.locaKey));
      }
      m_timeFilter.AddOptions(options);

      m_timeFilter.value = m_currentTimeFilter;
      m_timeFilter.RefreshShownValue();
    }

    private void updateFriendsFilter()
    {
    }

    /// <summary>
    /// Toggles filter editing. When leaving it, an open dropdown is closed first.
    /// </summary>
    public void OnSetFilters()
    {
      if (!m_editingFilters)
        StartEditingFilter();
      else
      {
        if (m_editRebind)
        {
          m_filters[m_filtersShowingIndex].CloseDropdown();
        }
        StopEditingFilter();
      }
    }

    /// <summary>
    /// Moves focus one filter row down, wrapping from the last row to the first.
    /// </summary>
    private void TriggerVerticalAction()
    {
      // Unset current row
      m_filters[m_filtersShowingIndex].ResetSelection();

      // Select new one
      if (m_filtersShowingIndex + 1 < m_filters.Count)
      {
        m_filtersShowingIndex = m_filtersShowingIndex + 1;
      }
      else
      {
        m_filtersShowingIndex = 0;
      }
      m_filters[m_filtersShowingIndex].OnSelect();
    }

    /// <summary>
    /// Requires at least one entry in m_filters, since it selects m_filters[0]. It registers up and
    /// down navigation, which StopEditingFilter removes again.
    /// </summary>
    private void StartEditingFilter()
    {
      for (int i = 0; i < m_filters.Count; i++)
      {
        m_filters[i].ApplyNormalColor();
      }
      m_filtersShowingIndex = 0;
      m_filters[0].OnSelect();
      m_editingFilters = true;

      EventBus.AddListener(ButtonMessage.MenuDown, TriggerVerticalAction);
      EventBus.AddListener(ButtonMessage.MenuUp, TriggerPreviousFilterVerticalAction);
    }

    /// <summary>
    /// Clears every row's selection. For non-mouse input all rows are highlighted instead. Up and
    /// down navigation is unregistered.
    /// </summary>
    private void StopEditingFilter()
    {
      for (int i = 0; i < m_filters.Count; i++)
      {
        m_filters[i].ResetSelection();
      }
      if (InputManager.FirstInput.InputDevice != InputDevice.Mouse)
      {
        for (int i = 0; i < m_filters.Count; i++)
        {
          m_filters[i].ApplyHighlightColor();
        }
      }
      m_editingFilters = false;

      EventBus.RemoveListener(ButtonMessage.MenuDown, TriggerVerticalAction);
      EventBus.RemoveListener(ButtonMessage.MenuUp, TriggerPreviousFilterVerticalAction);
    }

    /// <summary>
    /// Moves focus one filter row up, wrapping from the first row to the last.
    /// </summary>
    private void TriggerPreviousFilterVerticalAction()
    {
      // Unset current row
      m_filters[m_filtersShowingIndex].ResetSelection();

      // Select new one
      if (m_filtersShowingIndex > 0)
      {
        m_filtersShowingIndex = m_filtersShowingIndex - 1;
      }
      else
      {
        m_filtersShowingIndex = m_filters.Count - 1;
      }
      m_filters[m_filtersShowingIndex].OnSelect();
    }

    /// <summary>
    /// Called while a dropdown is open, so up and down no longer move between filter rows.
    /// DisableFilterNavigation restores them.
    /// </summary>
    public void EnableFilterNavigation()
    {
      m_editRebind = true;

      EventBus.RemoveListener(ButtonMessage.MenuDown, TriggerVerticalAction);
      EventBus.RemoveListener(ButtonMessage.MenuUp, TriggerPreviousFilterVerticalAction);
    }

    public void DisableFilterNavigation()
    {
      m_editRebind = false;

      EventBus.AddListener(ButtonMessage.MenuDown, TriggerVerticalAction);
      EventBus.AddListener(ButtonMessage.MenuUp, TriggerPreviousFilterVerticalAction);
    }

    /// <summary>
    /// On a device change, editing stops unless the new device is not the mouse and editing is
    /// already active; in that case it continues.
    /// </summary>
    private void ToggleFilter()
    {
      if (InputManager.FirstInput.InputDevice == InputDevice.Mouse)
      {
        StopEditingFilter();
      }
      else if (m_editingFilters == false)
        StopEditingFilter();
    }

    /// <summary>
    /// Placeholder overview shown while the player's entry is loading.
    /// </summary>
    private void refreshOverviewHighscoreInformation()
    {
      m_overviewPlayerRank.text = "-";
      m_overviewPlayerTime.text = "-";
      m_overviewPlayerPosition.text = "-";
      m_overviewPlayerName.text = SocialManager.Instance2.CurrentUser.GetPlayerName();
    }

    /// <summary>
    /// The rank shows "-" when unknown, and times above 999998 seconds show "-". FormatCompletion
    /// returning null shows "-", an empty string shows "last 50%", and any other string shows "top"
    /// followed by the value and a percent sign.
    /// </summary>
    private void refreshOverviewHighscoreInformation(LeaderboardEntry playerSectionHighscore)
    {
      m_overviewPlayerRank.text = m_playerHighscorePosition >= 0 ? m_playerHighscorePosition.ToString() : "-";
      if (playerSectionHighscore != null)
      {
        float time_f = TimeConversion.ToSeconds(playerSectionHighscore.GetScoringValue());
        if (time_f > 999998) m_overviewPlayerTime.text = "-";
        else m_overviewPlayerTime.text = TextFormatter2.FormatTime(time_f, true, true);
      }

      var posString = TextFormatter2.FormatCompletion(m_playerHighscorePosition, m_trackRouteHighscoreCount);
      if (posString == null)
        m_overviewPlayerPosition.text = "-";
      else if (posString == string.Empty)
      {
        m_overviewPlayerPosition.text = Localizer.Translate(Google2u.LocalizationTable.rowIds
                                          .GENERIC_LAST.ToString()) + " 50%";
      }
      else m_overviewPlayerPosition.text = Localizer.Translate(Google2u.LocalizationTable.rowIds
                                             .GENERIC_TOP.ToString()) + " " + posString + "%";

      m_overviewPlayerName.text = SocialManager.Instance2.CurrentUser.GetPlayerName();
    }

    private void OnEnterNameBoxDisplayed()
    {
      OnShowEnterNameField();
    }

    /// <summary>
    /// Asks the menu to open the name-change popup through the event bus.
    /// </summary>
    private static void ShowCallToActionBox()
    {
      EventBus.Publish(ButtonMessage.ShowNameChangePopup);
    }

    /// <summary>
    /// Start is page times page size, and the request size is capped by the remaining entries. For
    /// example, 25 entries on page 2 give start 20 and count 5.
    /// </summary>
    private void RequestHighscoreData()
    {
      if (IsShown)
      {
        var numEntriesOnPage = m_currentPage * m_maxPerPage;
        var sizeAdjustedEntriesOnPage = Mathf.Min(m_maxPerPage, (int)(m_trackRouteHighscoreCount - numEntriesOnPage));

        updatePageCountText();

        ScoreSubmitter.FetchLeaderboard(m_currentSection, m_currentSectionIndex - 1, m_currentGameModeValue, numEntriesOnPage,
          sizeAdjustedEntriesOnPage, m_currentAreaModifiers, OnReceiveHighScores);
      }
    }
  }
}
