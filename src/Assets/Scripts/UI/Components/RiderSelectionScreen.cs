/*
 * Lets the player customise the rider: body, hair, helmet and outfit are cycled through a text
 * carousel, and skin and hair colour through a colour swatch. Initialize caches the option lists
 * from the active config's rider database. Show then loads the saved choices from the profile
 * store, clamps them to valid indices and opens the Outfit category. Each Next/Previous handler
 * wraps around its list and writes the choice straight into the profile, publishing RiderUpdated
 * only when the value changes. Locked outfits show their unlock conditions, and the last unlocked
 * outfit is written back to the save whenever the category changes or the screen hides.
 */
using DG.Tweening;
using Google2u;
using Pelnevia.Downhill;
using Pelnevia.Downhill.Config;
using Pelnevia.Downhill.Rider;
using Pelnevia.Downhill.UI.Screens;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RiderSelectionScreen : GameMenuSubScreen
{
    /// <summary>
    /// The enum order differs from the button indices that SelectCategory receives; for example,
    /// button 1 is Skin and button 2 is Hair.
    /// </summary>
    public enum RiderCategory
    {
        Body,
        Hair,
        Skin,
        HairColor,
        Outfit,
        Helmet
    }

    private List<RiderSkinConfiguration> m_availableSkins;
    private List<Color32> m_availableColors;
    private List<Color32> m_availableHairColors;
    private List<BodyType> m_availableBodyTypes;
    private List<HelmetType> m_availableHelmetTypes;
    private List<HairType> m_availableHairTypes;
    /// <summary>
    /// The last outfit that was unlocked when it was viewed. UpdateRiderSkin restores this one in
    /// the save.
    /// </summary>
    private RiderSkinConfiguration m_riderSkinIndex;
    /// <summary>
    /// The outfit currently shown in the carousel, which may be locked.
    /// </summary>
    private RiderSkinConfiguration m_riderSkinIndexNotConfirmed;
    /// <summary>
    /// Per-category positions into the cached lists. The two colour indices are also the exact
    /// values the save stores.
    /// </summary>
    private int m_bodyIndex;
    private int m_colorIndex;
    private int m_hairIndex;
    private int m_hairColorIndex;
    private int m_outfitIndex;
    private int m_helmetIndex;

    [SerializeField]
    private UIFadeMover m_categoriesLayout;
    [SerializeField]
    private UIFadeMover m_categoriesHeaderDisplay;
    [SerializeField]
    private TMPro.TextMeshProUGUI m_categoriesHeaderText;
    private ImageTextFader m_imageTextFader;
    [SerializeField]
    private List<Button> m_categoryButtons = new List<Button>();
    [SerializeField]
    private UIFadeMover m_partsSelectionDisplay;
    [SerializeField]
    private TMPro.TextMeshProUGUI m_partsSelectionText;
    [SerializeField]
    private UIFadeMover m_colorSelectionDisplay;
    [SerializeField]
    private Image m_colorSelectionColorField;
    [SerializeField]
    private TMPro.TextMeshProUGUI m_lockedDisplay;

    [SerializeField]
    private UIFadeMover m_conditionDisplay;
    [SerializeField]
    private TMPro.TextMeshProUGUI m_trailCondition;
    [SerializeField]
    private TMPro.TextMeshProUGUI m_modeCondition;

    [SerializeField]
    private UIFadeMover m_goalDisplay;
    [SerializeField]
    private TMPro.TextMeshProUGUI m_goalCondition;

    /// <summary>
    /// Decides which index, list and panel every Next/Previous, Get and Update call works on.
    /// </summary>
    private RiderCategory m_activeCategory;

    [Header("Animations")]
    [SerializeField]
    private float m_onShowMovement;

    [SerializeField]
    private float m_onShowTime;

    [SerializeField]
    private Ease m_onShowMovementEase;

    /// <summary>
    /// Caches the option lists from the rider database. Show and every handler index into these
    /// lists, so this must run before Show.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        m_imageTextFader = GetComponent<ImageTextFader>();
        RiderSkinConfigurationDatabase riderDB = GameConfig.ActiveConfig.riderDB;
        m_availableBodyTypes = riderDB.AvailableBodyTypes;
        m_availableColors = riderDB.AvailableSkinColors;
        m_availableHairTypes = riderDB.AvailableHairTypes;
        m_availableHairColors = riderDB.AvailableHairColors;
        m_availableSkins = riderDB.GetConfigurations();
        m_availableHelmetTypes = riderDB.AvailableHelmetTypes;
    }

    /// <summary>
    /// Restores the saved choices into the cached indices before any panel is refreshed, because
    /// UpdateParts and UpdateColorIndex read those indices.
    /// </summary>
    public override void Show(Action onComplete)
    {

        var saveGameComponent = SettingsManager.ProfileStore.Data;


        // Body, helmet and hair are saved as items and found with IndexOf, and the outfit is saved
        // as an ID. Skin and hair colour are saved as raw list positions, which is why only those
        // two are range-checked below.
        m_bodyIndex = m_availableBodyTypes.IndexOf(saveGameComponent.GameProperties.ActiveBodyType);
        m_colorIndex = saveGameComponent.GameProperties.ActiveRiderSkinColor;
        m_hairColorIndex = saveGameComponent.GameProperties.ActiveRiderHairColor;
        m_outfitIndex = m_availableSkins.FindIndex(i => i.ID == saveGameComponent.GameProperties.ActiveRiderSkinID);
        m_helmetIndex = m_availableHelmetTypes.IndexOf(saveGameComponent.GameProperties.ActiveRiderHelmet);
        m_hairIndex = m_availableHairTypes.IndexOf(saveGameComponent.GameProperties.ActiveRiderHair);

        // A saved item that is missing from the current list gives -1, and each index then falls
        // back to 0. For example, a saved helmet no longer in the database shows helmet 0. This
        // relies on every list having at least one entry.
        if (m_bodyIndex < 0)
        {
            m_bodyIndex = 0;
        }
        if (m_colorIndex < 0 || m_colorIndex >= m_availableColors.Count)
        {
            m_colorIndex = 0;
        }
        if (m_hairColorIndex < 0 || m_hairColorIndex >= m_availableHairColors.Count)
        {
            m_hairColorIndex = 0;
        }
        if (m_hairIndex < 0)
        {
            m_hairIndex = 0;
        }
        if (m_outfitIndex < 0)
        {
            m_outfitIndex = 0;
        }
        if (m_helmetIndex < 0)
        {
            m_helmetIndex = 0;
        }


        // Both outfit fields start out equal, so UpdateRiderSkin writes nothing until a locked
        // outfit has been previewed.
        m_riderSkinIndexNotConfirmed = m_availableSkins[ m_outfitIndex ];
        m_riderSkinIndex = m_availableSkins[m_outfitIndex];

        gameObject.SetActive(true);

        // The goal and condition panels start hidden, and UpdateConditionOverview animates them in
        // only for a locked outfit.
        m_goalDisplay.gameObject.SetActive( false );
        m_conditionDisplay.gameObject.SetActive(false);
        // m_screenAnimations is inherited. onComplete depends on that animation, while the setup
        // below runs immediately.
        m_screenAnimations.Show(onComplete);

        ApplyScreenTitle();
        AnimateCategories();
        AnimateCategoryDisplay();

        m_categoryButtons[0].Select();
        // Opens button index 4, Outfit, which shows the parts carousel and the outfit's unlock
        // conditions.
        SelectCategory(4);

        // Refreshes the carousel for the current outfit. UpdateParts writes to the save only when
        // the value differs, so this causes no extra RiderUpdated.
        UpdateParts(GetPartIndex());
        ScreenManager.MenuPanel.Animate(AnimationTarget.MoveRight);
    }

    private void AnimateCategories()
    {
        // All six panel animations share the serialized distance, duration and ease. Only the
        // category list passes 1 as the final argument; the other panels pass -1.
        m_categoriesLayout.SetupBlendableAnimation(m_onShowMovement, m_onShowTime, m_onShowMovementEase, 1);
    }

    private void AnimateCategoryDisplay()
    {
        m_categoriesHeaderDisplay.SetupBlendableAnimation(m_onShowMovement, m_onShowTime, m_onShowMovementEase, -1);
    }

    private void AnimateColorSelection()
    {
        m_colorSelectionDisplay.SetupBlendableAnimation(m_onShowMovement, m_onShowTime, m_onShowMovementEase, -1);
    }

    private void AnimatePartsSelection()
    {
        m_partsSelectionDisplay.SetupBlendableAnimation(m_onShowMovement, m_onShowTime, m_onShowMovementEase, -1);
    }

    private void AnimateConditionDisplay()
    {
        m_conditionDisplay.SetupBlendableAnimation(m_onShowMovement, m_onShowTime, m_onShowMovementEase, -1);
    }

    private void AnimateGoalDisplay()
    {
        m_goalDisplay.SetupBlendableAnimation(m_onShowMovement, m_onShowTime, m_onShowMovementEase, -1);
    }

    /// <summary>
    /// Deactivates the screen, starts the hide animation and then commits the outfit.
    /// </summary>
    public override void Hide( Action onComplete)
    {
        gameObject.SetActive(false);
        m_screenAnimations.Hide(onComplete);

        // If the player leaves while previewing a locked outfit, this puts back the ID of the last
        // unlocked outfit, which UpdateParts had overwritten.
        UpdateRiderSkin();
    }

    /// <summary>
    /// Takes a button index from 0 to 5. Any other value only clears the condition panels and
    /// commits the outfit.
    /// </summary>
    public void SelectCategory(int categoryIndex)
    {
        // Clears the lock and goal panels and reverts a previewed locked outfit before the
        // category changes.
        Hide();
        UpdateRiderSkin();
        switch ( categoryIndex )
        {
            case 0: 
                // The category must be set before the toggles. Toggling on calls UpdateParts or
                // UpdateColorIndex, which read m_activeCategory and throw for a category they
                // don't handle. Toggling off never reads the category.
                OnCategorySelected(RiderCategory.Body);
                ToggleColorSelectionActive(false);
                TogglePartsSelectionActive(true);
        
                ScreenManager.MenuPanel.Animate(AnimationTarget.MoveRight);
                break;
            case 1:
                OnCategorySelected(RiderCategory.Skin);
                ToggleColorSelectionActive(true);
                TogglePartsSelectionActive(false);
         
                ScreenManager.MenuPanel.Animate(AnimationTarget.MoveRight);
                break;
            case 2:
                OnCategorySelected(RiderCategory.Hair);
                ToggleColorSelectionActive(false);
                TogglePartsSelectionActive(true);
          
                // Only the two hair categories move the menu panel left; all the others move it
                // right.
                ScreenManager.MenuPanel.Animate(AnimationTarget.MoveLeft);
                break;
            case 3:
                OnCategorySelected(RiderCategory.HairColor);
                ToggleColorSelectionActive(true);
                TogglePartsSelectionActive(false);
        
                ScreenManager.MenuPanel.Animate(AnimationTarget.MoveLeft);
                break;
            case 4:
                OnCategorySelected(RiderCategory.Outfit);
                ToggleColorSelectionActive(false);
                TogglePartsSelectionActive(true);
           
                ScreenManager.MenuPanel.Animate(AnimationTarget.MoveRight);
                break;
            case 5:
                OnCategorySelected(RiderCategory.Helmet);
                ToggleColorSelectionActive(false);
                TogglePartsSelectionActive(true);
            
                ScreenManager.MenuPanel.Animate(AnimationTarget.MoveRight);
                break;
        }
    }

    private void OnCategorySelected(RiderCategory category)
    {

        m_activeCategory = category;
        UpdateCategoryHeaderText();
    }

    /// <summary>
    /// Every save write in this class is followed by this call, so listeners learn about each
    /// change to the rider.
    /// </summary>
    private void PlayerUpdated()
    {
        EventBus.Publish(GameEvent.RiderUpdated);
        Debug.Log("Update Player");
    }

    /// <summary>
    /// Picks the header title's localisation row by the active category, translating the row ID's
    /// enum name.
    /// </summary>
    private void UpdateCategoryHeaderText()
    {
        switch (m_activeCategory)
        {
            case RiderCategory.Body:
                m_categoriesHeaderText.text = Localizer.Translate(LocalizationTable.rowIds.RIDERSELECTION_BODY.ToString());
                break;
            case RiderCategory.Skin:
                m_categoriesHeaderText.text = Localizer.Translate(LocalizationTable.rowIds.RIDERSELECTION_SKIN.ToString());
                break;
            case RiderCategory.Hair:
                m_categoriesHeaderText.text = Localizer.Translate(LocalizationTable.rowIds.RIDERSELECTION_HAIR.ToString());
                break;
            case RiderCategory.HairColor:
                m_categoriesHeaderText.text = Localizer.Translate(LocalizationTable.rowIds.RIDERSELECTION_HAIRCOLOR.ToString());
                break;
            case RiderCategory.Outfit:
                m_categoriesHeaderText.text = Localizer.Translate(LocalizationTable.rowIds.RIDERSELECTION_OUTFIT.ToString());
                break;
            case RiderCategory.Helmet:
                m_categoriesHeaderText.text = Localizer.Translate(LocalizationTable.rowIds.RIDERSELECTION_HELMET.ToString());
                break;
        }
    }

    /// <summary>
    /// Steps forward with wraparound; with 4 parts, index 3 goes to 0. In Skin or HairColor it
    /// throws NotImplementedException, because GetPartIndex has no case for them.
    /// </summary>
    public void OnNextPart()
    {
        int index = GetPartIndex();
        int count = GetPartCount();
        if (index < count - 1)
        {
            index++;
        }
        else
        {
            // looping.
            index = 0;
        }

        UpdateParts(index);
    }

    /// <summary>
    /// Steps back with wraparound; with 4 parts, index 0 becomes 3.
    /// </summary>
    public void OnPreviousPart()
    {
        int index = GetPartIndex();
        int count = GetPartCount();
        if (index > 0)
        {
            index--;
        }
        else
        {
            // looping.
            index = count - 1;
        }

        UpdateParts(index);
    }

    /// <summary>
    /// Stores the index for the active part category and writes the chosen item to the save only
    /// when it differs. It then refreshes the carousel text. The index is not range-checked here,
    /// so callers must keep it inside the category's list.
    /// </summary>
    private void UpdateParts(int index)
    {
        GameSettings save = SettingsManager.ProfileStore.Data;
        switch (m_activeCategory)
        {
            case RiderCategory.Body:

                m_bodyIndex = index;

                if ( save.GameProperties.ActiveBodyType != m_availableBodyTypes[m_bodyIndex] )
                {
                    save.GameProperties.ActiveBodyType = m_availableBodyTypes[m_bodyIndex];
                    PlayerUpdated();
                }
                // Body, helmet and hair show their enum names as they are; only outfits show a
                // localised name.
                UpdateCarouselText( m_availableBodyTypes[m_bodyIndex].ToString());
                break;

            case RiderCategory.Outfit:

                m_outfitIndex = index;
                if (save.GameProperties.ActiveRiderSkinID != m_availableSkins[m_outfitIndex].ID)
                {
                    save.GameProperties.ActiveRiderSkinID = m_availableSkins[m_outfitIndex].ID;
                    PlayerUpdated();
                }
                UpdateCarouselText(Localizer.Translate(m_availableSkins[m_outfitIndex].nameLocaKey));
                // Outfits also record which outfit is being previewed and show its unlock
                // conditions when it is locked.
                UpdateConditionOverview( m_availableSkins[m_outfitIndex] );
                break;
            case RiderCategory.Helmet:

                m_helmetIndex = index;
                if (save.GameProperties.ActiveRiderHelmet != m_availableHelmetTypes[m_helmetIndex])
                {
                    save.GameProperties.ActiveRiderHelmet = m_availableHelmetTypes[m_helmetIndex];
                    PlayerUpdated();
                }
                UpdateCarouselText(m_availableHelmetTypes[m_helmetIndex].ToString());
                break;

            case RiderCategory.Hair:
                m_hairIndex = index;
                if (save.GameProperties.ActiveRiderHair != m_availableHairTypes[m_hairIndex])
                {
                    save.GameProperties.ActiveRiderHair = m_availableHairTypes[m_hairIndex];
                    PlayerUpdated();
                }
                UpdateCarouselText(m_availableHairTypes[m_hairIndex].ToString());
                break;
            default:
                // Skin and HairColor reach this default, which is why only the parts categories
                // may call UpdateParts.
                throw new System.NotImplementedException($"UpdateParts for category {m_activeCategory} not implemented!");
        }
    }

    /// <summary>
    /// Maps the active part category to its cached index. Colour categories are not parts and
    /// throw.
    /// </summary>
    private int GetPartIndex()
    {
        if (m_activeCategory == RiderCategory.Body)
        {
            return m_bodyIndex;
        }
        else if (m_activeCategory == RiderCategory.Outfit)
        {
            return m_outfitIndex;
        }
        else if (m_activeCategory == RiderCategory.Helmet)
        {
            return m_helmetIndex;
        }
        else if (m_activeCategory == RiderCategory.Hair)
        {
            return m_hairIndex;
        }

        throw new System.NotImplementedException($"GetPartIndex for category {m_activeCategory} not implemented!");
    }

    /// <summary>
    /// Gives the list length used for wraparound in the parts carousel, and throws for colour
    /// categories.
    /// </summary>
    private int GetPartCount()
    {
        if (m_activeCategory == RiderCategory.Body)
        {
            return m_availableBodyTypes.Count;
        }
        else if (m_activeCategory == RiderCategory.Outfit)
        {
            return m_availableSkins.Count;
        }
        else if (m_activeCategory == RiderCategory.Helmet)
        {
            return m_availableHelmetTypes.Count;
        }
        if (m_activeCategory == RiderCategory.Hair)
        {
            return m_availableHairTypes.Count;
        }

        throw new System.NotImplementedException($"GetPartCount for category {m_activeCategory} not implemented!");
    }

    private void UpdateCarouselText(string text)
    {
        m_partsSelectionText.text = text;
    }

    /// <summary>
    /// Wraps around the active colour list the same way OnNextPart does, and throws outside Skin
    /// and HairColor.
    /// </summary>
    public void OnNextColor()
    {
        int index = GetColorIndex();
        int count = GetColorCount();
        if (index < count - 1)
        {
            index++;
        }
        else
        {
            // looping.
            index = 0;
        }

        UpdateColorIndex(index);
    }

    public void OnPreviousColor()
    {
        int index = GetColorIndex();
        int count = GetColorCount();
        if (index > 0)
        {
            index--;
        }
        else
        {
            // looping.
            index = count - 1;
        }

        UpdateColorIndex(index);
    }

    /// <summary>
    /// Colour choices are saved as list positions, not colour values, and Show reads them back the
    /// same way. Any other category throws.
    /// </summary>
    private void UpdateColorIndex(int index)
    {
        GameSettings save = SettingsManager.ProfileStore.Data;
        if (m_activeCategory == RiderCategory.Skin)
        {
            m_colorIndex = index;
            if (save.GameProperties.ActiveRiderSkinColor != m_colorIndex)
            {
                save.GameProperties.ActiveRiderSkinColor = m_colorIndex;
                PlayerUpdated();
            }
            UpdateColorPreviewColor(m_availableColors[m_colorIndex]);
        }
        else if (m_activeCategory == RiderCategory.HairColor)
        {
            m_hairColorIndex = index;
            if (save.GameProperties.ActiveRiderHairColor != m_hairColorIndex)
            {
                save.GameProperties.ActiveRiderHairColor = m_hairColorIndex;
                PlayerUpdated();
            }
            UpdateColorPreviewColor(m_availableHairColors[m_hairColorIndex]);
        }
        else
        {
            throw new System.NotImplementedException();
        }
    }

    private void UpdateColorPreviewColor(Color32 color)
    {
        // Alpha is forced to 255, so a partly transparent palette entry still shows as a solid
        // swatch.
        m_colorSelectionColorField.color = new Color32(color.r, color.g, color.b, 255);
    }

    private int GetColorIndex()
    {
        if (m_activeCategory == RiderCategory.Skin)
        {
            return m_colorIndex;
        }
        else if (m_activeCategory == RiderCategory.HairColor)
        {
            return m_hairColorIndex;
        }
        else
        {
            throw new System.NotImplementedException();
        }
    }

    private int GetColorCount()
    {
        if (m_activeCategory == RiderCategory.Skin)
        {
            return m_availableColors.Count;
        }
        else if (m_activeCategory == RiderCategory.HairColor)
        {
            return m_availableHairColors.Count;
        }
        else
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>
    /// Turning the panel on plays its show animation and refreshes it for the active category.
    /// Turning it off only deactivates it.
    /// </summary>
    private void ToggleColorSelectionActive( bool toggle )
    {
        m_colorSelectionDisplay.gameObject.SetActive( toggle );
        if( toggle )
        {
            AnimateColorSelection();
            UpdateColorIndex(GetColorIndex());
        }
    }

    /// <summary>
    /// Like the colour toggle, but it refreshes the parts carousel, which throws in colour
    /// categories.
    /// </summary>
    private void TogglePartsSelectionActive( bool toggle )
    {

        m_partsSelectionDisplay.gameObject.SetActive( toggle );
        if (toggle )
        {
            AnimatePartsSelection();
            UpdateParts(GetPartIndex());
        }
    }

    #region goalcondition
    /// <summary>
    /// Marks the outfit as previewed and, if it is unlocked, as confirmed. For a locked outfit it
    /// shows the locked label and fills the trail, mode and goal text from each unlock requirement.
    /// With several requirements, the last one's text is what remains.
    /// </summary>
    private void UpdateConditionOverview( RiderSkinConfiguration ridersSkinData )
    {
        m_riderSkinIndexNotConfirmed = ridersSkinData;
        m_lockedDisplay.gameObject.SetActive( !ridersSkinData.unlocked );

        if( !ridersSkinData.unlocked )
        {
            // The goal and condition animations play only when the goal panel is not already
            // active in the hierarchy, for example after an unlocked outfit or after Hide.
            if(! m_goalDisplay.gameObject.activeInHierarchy)
            {
                AnimateGoalDisplay();
                AnimateConditionDisplay();
            }
        }
        else
        {
            m_goalDisplay.gameObject.SetActive( false );
            m_conditionDisplay.gameObject.SetActive(false);
        }

        if( !ridersSkinData.unlocked )
        {

            List<SpawnData> unlockConditions = ProgressionManager.ProgressionDatabase.GetSkinRequirements(ridersSkinData.ID);

            foreach (var uC in unlockConditions)
            {
                // A requirement with a key names a trail and a game mode. The mode name is found
                // by matching primaryIndex against the IDs of the enabled game modes, so it
                // expects a match.
                if (uC.HasKey)
                {
                    m_modeCondition.gameObject.SetActive( true );
                    m_trailCondition.gameObject.SetActive(true);
                    Mountain mountain = TrackSelector.GetMountainForRoute(uC.key);
                    string trailName = TrackSelector.GetRouteTitle(uC.key) ;
                    var gameModes = GameConfig.ActiveConfig.enabledGameModes;

                    string modeName = Localizer.Translate(System.Array.Find(gameModes, m => m.ID == uC.primaryIndex).locaKey);
                    string condition = TextFormatter2.FormatGoal(uC, false, false);

                    m_trailCondition.text = trailName;
                    m_modeCondition.text = modeName;
                    m_goalCondition.text = condition;
                }
                else if(uC.HasRate)
                {
                    m_modeCondition.gameObject.SetActive(false);
                    Mountain m = TrackSelector.GetMountainForRoute(uC.key);
                    m_trailCondition.text = Localizer.Translate(m.Details.Title);
                    m_goalCondition.text = $"Find {uC.rate*100f}% of all flowers!";
                }

                // Runs for every requirement. Each label turns dark red when it differs from the
                // currently selected route or game mode, and white when it matches.
                if (uC.key != TrackSelector.GetCurrentRouteInfo().Name)
                {
                    m_trailCondition.color = UiColors.DarkRed;
                }
                else
                {
                    m_trailCondition.color = UiColors.White;
                }

                if (uC.primaryIndex != TrackSelector.CurrentGameMode.ID)
                {
                    m_modeCondition.color = UiColors.DarkRed;
                }
                else
                {
                    m_modeCondition.color = UiColors.White;
                }
            }
        }
        else
        {
            // Only an unlocked outfit becomes the confirmed choice. A locked one stays a preview
            // that UpdateRiderSkin will replace.
            m_riderSkinIndex = ridersSkinData;
        }
    }

    /// <summary>
    /// Private overload used when the category changes. It clears the locked label and both
    /// condition panels without running the screen animation.
    /// </summary>
    private void Hide()
    {
        m_lockedDisplay.gameObject.SetActive(false);
        m_conditionDisplay.gameObject.SetActive(false);

        m_goalDisplay.gameObject.SetActive(false);
    }

    /// <summary>
    /// Compares the two outfit references. Example: after viewing unlocked A and then locked B,
    /// UpdateParts has saved B's ID. Switching category or hiding then writes A's ID back and
    /// publishes RiderUpdated.
    /// </summary>
    private void UpdateRiderSkin()
    {
        if(m_riderSkinIndex != m_riderSkinIndexNotConfirmed)
        {
            var save= SettingsManager.ProfileStore.Data;
            save.GameProperties.ActiveRiderSkinID = m_riderSkinIndex.ID;
            PlayerUpdated();
        }
    }

    #endregion goalcondition
}
