/*
 * Drives the bike selection step of the game menu. The player cycles through the configured
 * vehicles with wraparound; each bike shows its name and stat sliders, plus either its
 * collected-parts count when locked or a PaintJobSelector when unlocked. The chosen vehicle and
 * paint job are written into the profile through SetBikeVariant. Show seeds the current bike from
 * the profile, and every bike change runs RestoreToActivePaintJobIndex before
 * DisplayPaintJobVariants, because the former loads the m_variants list that the latter reads.
 * PaintJobSelector calls back into SetPaintJob and SetPlayEnabled, so both classes drive the play
 * prompt, and NotifyBikeChanged publishes an event after every bike or paint-job change.
 */
using DG.Tweening;
using Pelnevia.Downhill;
using Pelnevia.Downhill.Config;
using System.Collections.Generic;
using Pelnevia.Downhill.UI;
using Pelnevia.Downhill.UI.Screens;
using Pelnevia.Downhill.Vehicle.Configuration;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BikeSelectionScreen : GameMenuSubScreen
{
    #region BIKE
    [Header("Bike Selection")]
    [SerializeField]
    private UIFadeMover m_bikeSelection;

    [SerializeField]
    private Slider m_stabilityDisplay;
    [SerializeField]
    private Slider m_agilityDisplay;
    [SerializeField]
    private Slider m_sprintingDisplay;
    [SerializeField]
    private Slider m_suspensionDisplay;
    [SerializeField]
    private Slider m_accelerationDisplay;
    [SerializeField]
    private Slider m_gripDisplay;
    [SerializeField]
    private TextMeshProUGUI m_bikeNameDisplay;

    /// <summary>
    /// Index into m_vehiclesList of the bike on screen; it moves on every NextBike or PreviousBike,
    /// whether the bike is locked or not.
    /// </summary>
    private int m_activeBikeVariantIndex;
    /// <summary>
    /// Set only by SelectActiveBike, that is, only when the player lands on an unlocked bike;
    /// SetPaintJob passes it to SetBikeVariant.
    /// </summary>
    private int m_selectedBikeVariantIndex;

    private List<VehicleConfiguration> m_vehiclesList;
    #endregion

    #region PARTS
    [Header("Parts Display")]
    [SerializeField]
    private UIFadeMover m_partsDisplay;

    [SerializeField]
    private TextMeshProUGUI m_collectedPartsNumber;
    #endregion

    #region PAINTJOB
    [Header("Paint Job Selection")]
    [SerializeField]
    private PaintJobSelector m_paintJobDisplay;

    /// <summary>
    /// Paint-job variants of the bike on screen, reloaded by RestoreToActivePaintJobIndex and
    /// handed to PaintJobSelector.ShowVariants.
    /// </summary>
    private List<VehicleCustomizationVariant> m_variants;

    /// <summary>
    /// Index into m_variants of the paint job stored in the profile for the bike on screen;
    /// DisplayPaintJobVariants forces it to 0 for locked bikes.
    /// </summary>
    private int m_activePaintJobIndex;
    private int m_selectedPaintJobsIndex;
    #endregion

    #region CONTROLS
    [Header("Controls")]
    [SerializeField]
    private LocalizedActionPrompt m_playButton;

    /// <summary>
    /// Found on this GameObject in Initialize; Show fades in its Left and Middle regions, and
    /// SetPlayEnabled drives its Right region.
    /// </summary>
    private ImageTextFader m_controlsAnimations;
    #endregion

    [Header("Bike")]
    [SerializeField]
    private Transform m_playerPosition;

    #region ANIMATION
    /// <summary>
    /// Offset, duration and ease shared by both UIFadeMover animations, the bike selection panel
    /// and the parts panel.
    /// </summary>
    [Header("Animations")]
    [SerializeField]
    private float m_onShowMovement;
    [SerializeField]
    private float m_onShowTime;
    [SerializeField]
    private Ease m_onShowMovementEase;
    #endregion


    /// <summary>
    /// Looks up the controls fader on this GameObject and the HeaderPanel above it; Show and
    /// ApplyScreenTitle use both, so this must run before them.
    /// </summary>
    public override void Initialize()
    {
        m_controlsAnimations = GetComponent<ImageTextFader>();
        m_gameMenuAnimations = GetComponentInParent<HeaderPanel>();
    }


    public override void Show(System.Action onCompleteAction)
    {
        // The profile store stays in the Suppressed state while this screen is open; Hide sets it
        // back to Active.
        SettingsManager.ProfileStore.State = ToggleState.Suppressed;
        this.gameObject.SetActive(true);

        ApplyScreenTitle();

        m_screenAnimations.
            Show(onCompleteAction);

        m_controlsAnimations
            .FadeIn(ImageTextFader.Region.Left);

        m_controlsAnimations
            .FadeIn(ImageTextFader.Region.Middle);

        // The vehicle list is reloaded on every Show, so all indices below are computed against
        // the current database.
        m_vehiclesList = GameConfig.ActiveConfig.vehicleDB
            .GetVehicleConfigurations();

        // A negative ActiveVehicle means no stored choice, so the first bike is shown; otherwise
        // the stored ID is mapped to its list position, e.g. ID 7 stored at position 2 gives index
        // 2.
        if (SettingsManager.ProfileStore.Data.GameProperties.ActiveVehicle >= 0)
        {
            int selectedVehicle = SettingsManager.ProfileStore.Data.GameProperties.ActiveVehicle;

            m_activeBikeVariantIndex = GameConfig.ActiveConfig.vehicleDB.
                GetVehicleConfigurations().
                FindIndex(x => x.ID == selectedVehicle);
        }
        else
        {
            m_activeBikeVariantIndex = 0;
        }

        // Order matters: this loads m_variants and the paint-job index that
        // DisplayPaintJobVariants reads two calls later.
        RestoreToActivePaintJobIndex();
        ShowBikeSelection();
        DisplayPaintJobVariants();

        NotifyBikeChanged();

        ScreenManager.MenuPanel.Animate(AnimationTarget.BikeSelection);
    }


    /// <summary>
    /// Writes whichever bike and paint job are on screen to the profile when leaving, and undoes
    /// the profile store state set in Show.
    /// </summary>
    public override void Hide(System.Action onCompleteAction)
    {
        SettingsManager.ProfileStore.State = ToggleState.Active;

        SetBikeVariant(m_activeBikeVariantIndex, m_activePaintJobIndex);

        m_screenAnimations.
            Hide(onCompleteAction);

        m_isActive = false;
    }

    
    /// <summary>
    /// Publishes ON_CONTROL_UPDATE_ADVANCED on the EventBus; called on Show and after every bike or
    /// paint-job change.
    /// </summary>
    public void NotifyBikeChanged()
    {
        EventBus.Publish(GameEventType.ON_CONTROL_UPDATE_ADVANCED);
    }


    /// <summary>
    /// Stores the ID of the bike at m_activeBikeVariantIndex as the profile's active vehicle and
    /// records m_variants[paintJobIndex] as that vehicle's variant, so paintJobIndex must lie
    /// within m_variants.
    /// </summary>
    private void SetBikeVariant(int bikeVariantIndex, int paintJobIndex)
    {
        SettingsManager.ProfileStore.Data.GameProperties.ActiveVehicle = m_vehiclesList[m_activeBikeVariantIndex].ID;
        SettingsManager.ProfileStore.Data.GameProperties.SetVariant(m_vehiclesList[m_activeBikeVariantIndex].ID, m_variants[paintJobIndex].ID);
    }


    /// <summary>
    /// Keeps the base title and sets the header's subheader to the current route title from
    /// TrackSelector.
    /// </summary>
    public override void ApplyScreenTitle()
    {
        base.ApplyScreenTitle();

        Mountain mountain = TrackSelector.GetCurrentMountain();

        string levelName = TrackSelector.GetRouteTitle();

        m_gameMenuAnimations.SetSubheader(levelName);
    }


    /// <summary>
    /// Steps to the next bike, wrapping from last to first: with 4 bikes, index 3 becomes 0. An
    /// unlocked bike becomes the selected one; a locked one is written to the profile without
    /// changing m_selectedBikeVariantIndex.
    /// </summary>
    public void NextBike()
    {
        if (m_activeBikeVariantIndex + 1 < m_vehiclesList.Count)
        {
            m_activeBikeVariantIndex++;
        }
        else
        {
            m_activeBikeVariantIndex = 0;
        }

        RestoreToActivePaintJobIndex();
        
        if (m_vehiclesList[m_activeBikeVariantIndex].unlocked)
        {
            SelectActiveBike();
        }
        else
        {
            ApplyActiveBike();
        }

        NotifyBikeChanged();
        DisplayPaintJobVariants();
    }


    /// <summary>
    /// Mirror of NextBike, wrapping backward: with 4 bikes, index 0 becomes 3.
    /// </summary>
    public void PreviousBike()
    {
        if (m_activeBikeVariantIndex - 1 >= 0)
        {
            m_activeBikeVariantIndex--;
        }
        else
        {
            m_activeBikeVariantIndex = m_vehiclesList.Count - 1;
        }

        RestoreToActivePaintJobIndex();

        if (m_vehiclesList[m_activeBikeVariantIndex].unlocked)
        {
            SelectActiveBike();
        }
        else
        {
            ApplyActiveBike();
        }

        NotifyBikeChanged();
        DisplayPaintJobVariants();
    }


    /// <summary>
    /// Marks the bike's unlock reward as seen, reloads its paint-job variants and finds its stored
    /// variant in the profile. A non-negative stored ID is looked up in m_variants by ID, and a
    /// negative one falls back to index 0. It ends by refreshing the name and stat sliders, so
    /// every bike change updates them.
    /// </summary>
    private void RestoreToActivePaintJobIndex()
    {
        bool vehicleIsUnlockable = ProgressionManager.RewardSettings.HasUnseenReward(GameSettings.RewardStateSettings.RewardKind.VEHICLE_UNLOCK, m_vehiclesList[m_activeBikeVariantIndex].ID);
        bool vehicleIsActive = ProgressionManager.RewardSettings.HasReward(GameSettings.RewardStateSettings.RewardKind.VEHICLE_UNLOCK, m_vehiclesList[m_activeBikeVariantIndex].ID);
        ProgressionManager.RewardSettings.MarkRewardSeen(GameSettings.RewardStateSettings.RewardKind.VEHICLE_UNLOCK, m_vehiclesList[m_activeBikeVariantIndex].ID);

        m_variants = m_vehiclesList[m_activeBikeVariantIndex].
            GetVariants();

        if (SettingsManager.ProfileStore.Data.GameProperties.GetVariantId(m_vehiclesList[m_activeBikeVariantIndex].ID) >= 0)
        {
            int selectedPaintJob = SettingsManager
                .ProfileStore.Data.GameProperties
                .GetVariantId(m_vehiclesList[m_activeBikeVariantIndex].ID);

            m_activePaintJobIndex = m_variants.
                FindIndex(x => x.ID == selectedPaintJob);
        }
        else
        {
            m_activePaintJobIndex = 0;
        }

        DisplayBikeVariantProperty();
    }


    /// <summary>
    /// Starts the bike selection panel's fade-move with the shared animation settings and a last
    /// argument of 1.
    /// </summary>
    private void ShowBikeSelection()
    {
        m_bikeSelection.
            SetupBlendableAnimation(m_onShowMovement, m_onShowTime, m_onShowMovementEase, 1);
    }


    /// <summary>
    /// Writes the bike on screen to the profile without making it the selected bike; used for
    /// locked bikes.
    /// </summary>
    private void ApplyActiveBike()
    {
        SetBikeVariant(m_activeBikeVariantIndex, m_activePaintJobIndex);
    }


    /// <summary>
    /// Records the bike on screen as the selected one before writing it to the profile; used for
    /// unlocked bikes.
    /// </summary>
    private void SelectActiveBike()
    {
        m_selectedBikeVariantIndex = m_activeBikeVariantIndex;
        SetBikeVariant(m_selectedBikeVariantIndex, m_activePaintJobIndex);
    }


    /// <summary>
    /// The name turns AccentLime for unlocked bikes and White for locked ones. Each slider tweens
    /// to its stat over 0.25 seconds with DOTween, and the suspension slider reads the m_jumping
    /// property.
    /// </summary>
    private void DisplayBikeVariantProperty()
    {
        VehicleConfiguration bikeVariant = m_vehiclesList[m_activeBikeVariantIndex];

        m_bikeNameDisplay.text = Localizer.Translate(bikeVariant.nameLocaKey);
        m_bikeNameDisplay.color = m_vehiclesList[m_activeBikeVariantIndex].unlocked ? UiColors.AccentLime : UiColors.White;
        
        m_stabilityDisplay.DOValue(bikeVariant.displayProperties.m_stability, 0.25f);
        m_agilityDisplay.DOValue(bikeVariant.displayProperties.m_agility, 0.25f);
        m_sprintingDisplay.DOValue(bikeVariant.displayProperties.m_sprinting, 0.25f);
        m_suspensionDisplay.DOValue(bikeVariant.displayProperties.m_jumping, 0.25f);
        m_accelerationDisplay.DOValue(bikeVariant.displayProperties.m_acceleration, 0.25f);
        m_gripDisplay.DOValue(bikeVariant.displayProperties.m_grip, 0.25f);
    }

    
    /// <summary>
    /// Unlocked bikes hide the parts counter and show paint jobs. Locked bikes reset the paint job
    /// to 0, show collected parts and hide paint jobs. SetPlayEnabled(false) comes last so it
    /// overrides the single-variant case in DisplayBikePaintJobs, which would otherwise enable play
    /// for a locked bike.
    /// </summary>
    private void DisplayPaintJobVariants()
    {
        if(m_vehiclesList[m_activeBikeVariantIndex].unlocked)
        {
            DisplayBikeStats(false);
            DisplayBikePaintJobs(true);
        }
        else
        {
            m_activePaintJobIndex = 0;
            DisplayBikeStats(true);
            DisplayBikePaintJobs(false);
            SetPlayEnabled(false);
        }
    }


    /// <summary>
    /// The selector appears only with more than one variant. With exactly one, play is enabled
    /// here, since no selector exists to decide; with none, the play state is left as it was.
    /// </summary>
    private void DisplayBikePaintJobs(bool show)
    {
        if (show && m_variants.Count > 1)
        {
            m_paintJobDisplay.ShowVariants(m_variants, m_activePaintJobIndex);
        }
        else
        {
            m_paintJobDisplay.Hide();
            if (m_variants.Count == 1)
            {
                SetPlayEnabled(true);
            }
        }
    }

    /// <summary>
    /// Entry point for PaintJobSelector: stores the chosen index, writes it to the profile and
    /// announces the change.
    /// </summary>
    public void SetPaintJob(int paintJobIndex)
    {
        m_activePaintJobIndex = paintJobIndex;

        SetBikeVariant(m_selectedBikeVariantIndex, m_activePaintJobIndex);
        NotifyBikeChanged();
    }


    /// <summary>
    /// For locked bikes, shows progress as collected/total, e.g. 3 of 8 parts gives 3/8, and
    /// animates the parts panel with a last argument of -1 where the bike panel uses 1.
    /// </summary>
    private void DisplayBikeStats(bool show)
    {
        if (show)
        {
            int total = m_vehiclesList[m_activeBikeVariantIndex].partCountTotal;
            int total2 = m_vehiclesList[m_activeBikeVariantIndex].partCountCollected;

            m_partsDisplay.gameObject.SetActive(true);

            m_collectedPartsNumber.text = total2 + "/" + total;

            m_partsDisplay.
                SetupBlendableAnimation(m_onShowMovement, m_onShowTime, m_onShowMovementEase, -1);
        }
        else
        {
            m_partsDisplay.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Enables or disables input on the play prompt and fades the Right controls region to match;
    /// called from this screen and from PaintJobSelector.
    /// </summary>
    public void SetPlayEnabled(bool active)
    {
        m_playButton.SetInputEnabled(active);
        if(!active)
        {
            m_controlsAnimations.FadeOut(ImageTextFader.Region.Right);
        }
        else
        {
            m_controlsAnimations.FadeIn(ImageTextFader.Region.Right);
        }
    }
}
