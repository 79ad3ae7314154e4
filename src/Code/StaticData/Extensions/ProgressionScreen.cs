/*
 * Menu sub-screen with three tabs (progression, achievements, statistics), each backed by a
 * display component. Initialize prepares the achievement and statistics lists once; Show refreshes
 * all three displays, starts the screen animation, sets the title and selects the first tab.
 * SelectCategory shows one display, hides the other two and copies the chosen button's text into
 * the header.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Pelnevia.Downhill.UI.Screens;

public class ProgressionScreen : GameMenuSubScreen
{
    public enum ProgressionCategory
    {
        Achievements, Statistics, Progression
    }

    /// <summary>
    /// Index of the chosen button, read by UpdateCategoryHeader, so it is set before UpdateCategory
    /// runs.
    /// </summary>
    private int selectedCategory = 0;
    private ProgressionCategory currentCategory;

    [SerializeField] private TextMeshProUGUI m_categoriesHeader;
    
    [SerializeField] private List<UnityEngine.UI.Button> m_categoryButtons = new List<Button>();

    private ImageTextFader m_animations;
    
    [SerializeField] private StatisticsDisplay m_statisticsDisplay;
    [SerializeField] private AchievementsDisplay m_achievementsDisplay;
    [SerializeField] private ProgressionDisplay m_progressionDisplay;

    public override void Initialize()
    {
        base.Initialize();
        m_animations = GetComponent<ImageTextFader>();
        //initate statistics and achievements lists
        m_achievementsDisplay.Initialize();
        m_statisticsDisplay.Initialize();
    }

    /// <summary>
    /// Show the screen and handle its content
    /// </summary>
    public override void Show(System.Action a)
    {
        gameObject.SetActive(true);
        //refresh achievement progressions and statistics category lists before showing screen
        m_achievementsDisplay.RefreshAchievements();
        m_progressionDisplay.RefreshProgression();
        m_statisticsDisplay.RefreshStatistics();
        //do screen animation
        m_screenAnimations.Show(a);
        ApplyScreenTitle();
        //Select first category in the list
        m_categoryButtons[0].Select();
        SelectCategory(0);


    }

    /// <summary>
    /// Hide the screen and handle its content
    /// </summary>
    public override void Hide(System.Action a)
    {
        gameObject.SetActive(false);
        m_screenAnimations.Hide(a);
    }

    /// <summary>
    /// Called when a new category button is clicked
    /// </summary>
    /// <param name="categoryIndex">Index of the selected category</param>
    public void SelectCategory(int categoryIndex)
    {
        selectedCategory = categoryIndex;
        // Button indexes do not follow the enum order: 0 is Progression, 1 Achievements, 2
        // Statistics; any other index only updates selectedCategory and changes no display.
        switch (categoryIndex)
        {
            case 0:
                UpdateCategory(ProgressionCategory.Progression);
                ToggleAchievementsDisplay(false);
                ToggleStatisticsDisplay(false);
                ToggleProgressionDisplay(true);
                break;
            case 1:
                UpdateCategory(ProgressionCategory.Achievements);
                ToggleAchievementsDisplay(true);
                ToggleStatisticsDisplay(false);
                ToggleProgressionDisplay(false);
                break;
            case 2:
                UpdateCategory(ProgressionCategory.Statistics);
                ToggleAchievementsDisplay(false);
                ToggleStatisticsDisplay(true);
                ToggleProgressionDisplay(false);
                break;
            default:
                break;
        }

    }

    private void UpdateCategory(ProgressionCategory category)
    {
        currentCategory = category;
        UpdateCategoryHeader();
    }

    private void UpdateCategoryHeader()
    {
        // The text comes from a TextMeshProUGUI on the button's own GameObject, not its children;
        // without one, GetComponent returns null and this line throws.
        m_categoriesHeader.text = m_categoryButtons[selectedCategory].GetComponent<TextMeshProUGUI>().text;
    }

    private void RefreshCurrentCategory()
    {

    }

    private void ToggleAchievementsDisplay(bool value)
    {
        if (value)
        {
            // The true argument includes inactive children, so the scroll controls are found even
            // while the display is hidden.
            m_achievementsDisplay.GetComponentInChildren<ScrollRectGamepadControls>(true).Activate();
            m_achievementsDisplay.ShowAchievements();

        }
        else
        {
            m_achievementsDisplay.GetComponentInChildren<ScrollRectGamepadControls>(true).Deactivate();
            m_achievementsDisplay.HideAchievements();
        }
    }

    private void ToggleStatisticsDisplay(bool value)
    {
        if (value)
        {
            m_statisticsDisplay.GetComponentInChildren<ScrollRectGamepadControls>(true).Activate();
            m_statisticsDisplay.ShowStatistics();
        }
        else
        {
            m_statisticsDisplay.GetComponentInChildren<ScrollRectGamepadControls>(true).Deactivate();
            m_statisticsDisplay.HideStatistics();
        }
    }

    private void ToggleProgressionDisplay(bool value)
    {
        if (value)
        {
            // No gamepad scroll controls are toggled for this display.
            m_progressionDisplay.ShowProgression();
        }
        else
        {
            m_progressionDisplay.HideProgression();
        }
    }
}
