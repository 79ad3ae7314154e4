/*
 * Displays one paint-job variant at a time for the bike shown by the parent BikeSelectionScreen
 * and lets the player cycle through the list with wraparound. BikeSelectionScreen hands over the
 * list and starting index through ShowVariants; each step then pushes the new index back through
 * SetPaintJob and redraws. A redraw shows the variant's two-digit number and name, and for a
 * locked variant also its unlock requirement as trail, mode and goal. It disables play on the
 * parent screen until an unlocked variant is shown.
 */
using Pelnevia.Downhill;
using Pelnevia.Downhill.Config;
using Pelnevia.Downhill.Scoring;
using Pelnevia.Downhill.UI.Screens;
using Pelnevia.Downhill.Vehicle.Configuration;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class PaintJobSelector : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI m_paintJobIndex;
    [SerializeField]
    private TextMeshProUGUI m_paintJobName;

    [SerializeField]
    private GameObject m_goalDisplay;

    [SerializeField]
    private GameObject m_conditionDisplay;

    [SerializeField]
    private GameObject m_lockedDisplay;
    [SerializeField]
    private TextMeshProUGUI m_trailCondition;
    [SerializeField]
    private TextMeshProUGUI m_modeCondition;
    [SerializeField]
    private TextMeshProUGUI m_goalCondition;

    /// <summary>
    /// Both indices are overwritten with the activeIndex passed to ShowVariants, so serialized
    /// values only matter before that call.
    /// </summary>
    [SerializeField]
    private int m_activatedBikeVariantIndex;
    [SerializeField]
    private int m_selectedBikeVariantIndex;

    private List<VehicleCustomizationVariant> m_paintJobVariantsList;

    /// <summary>
    /// Parent screen found in Awake; it receives the SetPaintJob and SetPlayEnabled calls.
    /// </summary>
    private BikeSelectionScreen m_gameMenu;

    #region MONO METHODS
    private void Awake()
    {
        m_gameMenu = GetComponentInParent<BikeSelectionScreen>();
    }
    #endregion

    /// <summary>
    /// Does nothing with zero or one variant, and requires ShowVariants to have set the list first.
    /// Otherwise it advances with wraparound, e.g. with 3 variants index 2 becomes 0, then applies
    /// the new variant to the profile before redrawing, whether it is unlocked or not.
    /// </summary>
    public void NextBikeVariant()
    {
        if (m_paintJobVariantsList.Count > 1)
        {
            if (m_selectedBikeVariantIndex + 1 < m_paintJobVariantsList.Count)
            {
                m_selectedBikeVariantIndex++;
            }
            else
            {
                m_selectedBikeVariantIndex = 0;
            }

            ApplyBikeVariant();
            DisplayIndividualPaintJob();
        }
    }


    /// <summary>
    /// Mirror of NextBikeVariant: with 3 variants, index 0 wraps to 2.
    /// </summary>
    public void PreviousBikeVariant()
    {
        if (m_paintJobVariantsList.Count > 1)
        {
            if (m_selectedBikeVariantIndex - 1 >= 0)
            {
                m_selectedBikeVariantIndex--;
            }
            else
            {
                m_selectedBikeVariantIndex = m_paintJobVariantsList.Count - 1;
            }

            ApplyBikeVariant();
            DisplayIndividualPaintJob();
        }
    }


    /// <summary>
    /// Keeps a reference to the caller's list. Both indices start at activeIndex, so nothing is
    /// written to the profile until the player steps.
    /// </summary>
    public void ShowVariants(List<VehicleCustomizationVariant> variants, int activeIndex)
    {
        m_selectedBikeVariantIndex = activeIndex;
        m_activatedBikeVariantIndex = activeIndex;

        m_paintJobVariantsList = variants;

        this.gameObject.SetActive(true);

        DisplayIndividualPaintJob();

        // Replays the fade-mover animation with its default arguments each time the selector is
        // shown.
        GetComponent<UIFadeMover>().SetupBlendableAnimation();
    }


    public void Hide()
    {
        this.gameObject.SetActive(false);
    }


    /// <summary>
    /// Locked variants show their requirement, disable play and give the name White; unlocked ones
    /// hide the requirement, enable play and use OpaqueWhite.
    /// </summary>
    private void DisplayIndividualPaintJob()
    {
        DisplayIndividualPaintJobIndex();

        if(!m_paintJobVariantsList[m_selectedBikeVariantIndex].unlocked)
        {
            DisplayCondition(true);
            m_gameMenu.SetPlayEnabled(false);
            m_paintJobName.color = UiColors.White;
        }
        else
        {
            DisplayCondition(false);
            m_gameMenu.SetPlayEnabled(true);
            m_paintJobName.color = UiColors.OpaqueWhite;
        }
    }


    private void DisplayIndividualPaintJobIndex()
    {
        // One-based and zero-padded to two digits: index 0 shows 01 and index 11 shows 12.
        m_paintJobIndex.text = (m_selectedBikeVariantIndex + 1).ToString("00");
        m_paintJobName.text = Localizer.Translate(m_paintJobVariantsList[m_selectedBikeVariantIndex].nameLocaKey);
    }


    /// <summary>
    /// Makes the browsed variant the active one and sends it to the parent screen, which writes it
    /// to the profile.
    /// </summary>
    private void ApplyBikeVariant()
    {
        m_activatedBikeVariantIndex = m_selectedBikeVariantIndex;

        m_gameMenu.SetPaintJob(m_activatedBikeVariantIndex);
    }

    /// <summary>
    /// Goal, condition and lock objects are switched on or off together.
    /// </summary>
    private void DisplayCondition(bool display)
    {
        m_goalDisplay.gameObject.SetActive(display);
        m_conditionDisplay.gameObject.SetActive(display);
        m_lockedDisplay.gameObject.SetActive(display);

        if (display)
        {
            List<SpawnData> otherConditions = ProgressionManager.ProgressionDatabase.
                GetCustomizationRequirements(m_paintJobVariantsList[m_selectedBikeVariantIndex].ID);

            // With no requirements, shows a placeholder goal with dashes for trail and mode, both
            // in DarkRed.
            if (otherConditions.Count < 1)
            {
                m_goalCondition.text = "Coming soon...";
                m_trailCondition.text = "-";
                m_modeCondition.text = "-";

                m_trailCondition.color = UiColors.DarkRed;
                m_modeCondition.color = UiColors.DarkRed;
            }
            else
            {
                // Requirements without a key are skipped. Each keyed one overwrites the three
                // texts, so the last keyed requirement in the list is the one shown; if none has a
                // key, the texts keep their earlier contents.
                foreach (SpawnData otherCondition in otherConditions)
                {
                    if (otherCondition.HasKey)
                    {
                        Mountain mountain = TrackSelector.GetMountainForRoute(otherCondition.key);
                        string mountainName = TrackSelector.GetRouteTitle(otherCondition.key);
                        GameMode[] inGameModes = GameConfig.ActiveConfig.enabledGameModes;
                        // Finds the enabled game mode whose ID equals primaryIndex and shows its
                        // translated name.
                        string gameMode = Localizer.Translate(System.Array.Find(inGameModes, m => m.ID == otherCondition.primaryIndex).locaKey);
                        string goalString = TextFormatter2.FormatGoal(otherCondition, false, false);

                        m_trailCondition.text = mountainName;
                        m_modeCondition.text = gameMode;
                        m_goalCondition.text = goalString;

                        // The trail turns DarkRed when the required route differs from the current
                        // route name and White when it matches.
                        if (otherCondition.key != TrackSelector.GetCurrentRouteInfo().Name)
                        {
                            m_trailCondition.color = UiColors.DarkRed;
                        }
                        else
                        {
                            m_trailCondition.color = UiColors.White;
                        }

                        // Same rule for the mode: DarkRed unless primaryIndex equals the current
                        // game mode's ID.
                        if (otherCondition.primaryIndex != TrackSelector.CurrentGameMode.ID)
                        {
                            m_modeCondition.color = UiColors.DarkRed;
                        }
                        else
                        {
                            m_modeCondition.color = UiColors.White;
                        }
                    }
                }
            }
        }
    }
}
