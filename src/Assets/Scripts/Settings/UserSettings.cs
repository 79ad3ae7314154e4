/*
 * Defines the saved user settings record as five option categories, each a RecordPart whose
 * setters call Run only when a value actually changes. The constructor fills in defaults and uses
 * reflection to attach every category to the SettingsManager user store. SaveSettings and
 * ReloadSettings go through that store and then flush each category. Attributes on the properties
 * describe each control: label key, order, platform, kind and option list. Graphics settings tie a
 * preset to the individual quality slots and switch the preset to Undefined when a slot is edited
 * by hand.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Pelnevia.Downhill.Config;
using Pelnevia.Platforms;

public class UserSettings : SaveRecord
{
    [SerializeField]
    GameSettings game = new GameSettings();
    [SerializeField]
    InputSettings input = new InputSettings();
    [SerializeField]
    GraphicSettings graphics = new GraphicSettings();
    [SerializeField]
    DisplaySettings display = new DisplaySettings();
    [SerializeField]
    AudioSettings audio = new AudioSettings();

    /// <summary>
    /// Defaults are written through the category setters, so any value that differs from a field's
    /// zero value also triggers Run during construction.
    /// </summary>
    public UserSettings()
    {
        //Default Values

        //input
        input.Mode = GetInputDefault();
        input.Haptic = true;
        input.AdaptiveGamepad = Pelnevia.Downhill.Input.Devices.GamepadConfigurations.Absolute;
        input.AdaptiveMouse = Pelnevia.Downhill.Input.Devices.MouseConfigurations.DistanceBased;
        input.AdaptiveKeyboard = Pelnevia.Downhill.Input.Devices.KeyboardConfigurations.Default;        

        //graphics
        graphics.PostEffects = true;
        // PostEffects above also goes through SetCustomMode, so the preset is set after it. The
        // explicit slot assignments that follow pass through SetCustomMode as well, and any that
        // differ from what UpdateGraphics derived switch the preset to Undefined.
        graphics.QualityLevel = Tier.High;
        graphics.ShadowQuality = SlotKind.High;
        graphics.AmbientOcclusion = SlotKind.High;
        graphics.AntiAliasing = SlotKind.High;
        graphics.DepthOfField = SlotKind.High;
        graphics.Particles = SlotKind.High;
        graphics.Water = SlotKind.High;

        //display
        display.Resolution = Screen.currentResolution;
        display.FullScreen = true;
        // VSync starts on only when Unity's quality settings already have a nonzero vSyncCount.
        display.VSync = QualitySettings.vSyncCount > 0;

        //audio
        audio.MasterVolume = 100;
        audio.FXVolume = 75;
        audio.UIVolume = 50;
        audio.MusicVolume = 25;

        //game
        game.Language = Localizer.Language.en;
        game.Blood = true;
        // Version 0.0 matches the fields' zero values, so these assignments do not call Run; the
        // manager's constructor later stamps the real app version through StampVersion.
        game.MainVersion = 0;
        game.SubVersion = 0;

        //attach all categories to the user settings store
        PropertyInfo[] propinfo = this.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
        foreach (var field in propinfo)
        {
            if (field.PropertyType.BaseType.Equals(typeof(SaveRecord.RecordPart)))
            {
                (field.GetValue(this, null) as SaveRecord.RecordPart).Attach(this, SettingsManager.UserSettingsStore);
            }
        }
    }

    #region Properties
    public GameSettings Game { get => game; private set => game = value; }
    public InputSettings Input { get => input; private set => input = value; }
    public GraphicSettings Graphics { get => graphics; private set => graphics = value; }
    public DisplaySettings Display { get => display; private set => display = value; }
    public AudioSettings Audio { get => audio; private set => audio = value; }
    #endregion

    private InputManager.InputMethod GetInputDefault()
    {
        return InputManager.InputMethod.Adaptive;
    }

    /// <summary>
    /// Passes the version held in the game category to CheckUpgrade, so the manager's saved-version
    /// state reflects whatever was loaded.
    /// </summary>
    public override void Refresh()
    {
        SettingsManager.CheckUpgrade(Game.MainVersion, Game.SubVersion);
    }

    /// <summary>
    /// Saving comes first, so categories are flushed only after the store has been written.
    /// </summary>
    public void SaveSettings()
    {
        Log.Write(LogLevel.DEV_INFO, "Saving changes...");
        SettingsManager.UserSettingsStore.Save(true);
        NotifyAllChanges();
    }

    /// <summary>
    /// Uses the same direct-RecordPart filter as the constructor, so the categories flushed are the
    /// ones that were attached.
    /// </summary>
    private void NotifyAllChanges()
    {
        PropertyInfo[] propinfo = this.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
        foreach (var field in propinfo)
        {
            if (field.PropertyType.BaseType.Equals(typeof(SaveRecord.RecordPart)))
            {
                (field.GetValue(this, null) as SaveRecord.RecordPart).Flush();
            }
        }
    }

    /// <summary>
    /// After the store reloads, each category is flushed so the reloaded values pass through its
    /// Flush.
    /// </summary>
    public void ReloadSettings()
    {
        SettingsManager.UserSettingsStore.Reload();
        NotifyAllChanges();
    }

    /// <summary>
    /// Writes the app's major, minor and patch numbers into the game category. The store is held
    /// Suppressed across these writes and the save, so the Run calls the setters make happen while
    /// suppressed. It is then set to Active whatever its state was before.
    /// </summary>
    public void StampVersion()
    {
        SettingsManager.UserSettingsStore.State = ToggleState.Suppressed;
        Game.MainVersion = AppVersion.MajorVersion();
        Game.SubVersion = AppVersion.MinorVersion();
        Game.PatchLevel = AppVersion.PatchLevel();
        SettingsManager.UserSettingsStore.Save(true);
        SettingsManager.UserSettingsStore.State = ToggleState.Active;
    }

    /// <summary>
    /// Every call logs the header as a warning; only oldVersion 0 with a newVersion below 1 adds
    /// the demo-to-alpha line. The builder from AcquireBuilder is read back through TakeString.
    /// </summary>
    protected override void OnMigrate(int oldVersion, int newVersion)
    {
        System.Text.StringBuilder message = Diagnostics2.AcquireBuilder();
        message.Append("Upgrading user settings:\n");
        if(oldVersion == 0 && newVersion < 1) //update from demo to alpha
        {
            message.Append("-- Upgrade from demo/pre alpha to alpha --");
        }
        Log.Write(LogLevel.DEV_WARNING, Diagnostics2.TakeString());
    }

    /// <summary>
    /// A derived option category of game settings
    /// </summary>
    [Serializable]
    [Category("OPTIONS_CATEGORY_GAME", 0, TargetPlatform.Everything)]
    public class GameSettings : SaveRecord.RecordPart
    {
        /// <summary>
        /// Unity serializes these by field name, in this and every category below, so renaming a
        /// short field loses previously saved values.
        /// </summary>
        [SerializeField] int mnV;
        [SerializeField] int sbV;
        [SerializeField] int ptc;
        [SerializeField] bool bld;
        [SerializeField] int lng;

        protected override GameEvent ChangeEvent => GameEvent.GAME_SETTINGS_CHAPTER_GAME;

        /// <summary>
        /// The version fields carry no control attribute, unlike Blood and Language.
        /// </summary>
        public int MainVersion { get => mnV; set { if (mnV != value) { mnV = value; Run(false); } } }
        public int SubVersion { get => sbV; set { if (sbV != value) { sbV = value; Run(false); } } }
        public int PatchLevel { get => ptc; set { if (ptc != value) { ptc = value; Run(false); } } }
        [Toggle("OPTIONS_GAME_BLOOD", 4, false, TargetPlatform.Everything)]
        public bool Blood { get => bld; set { if (bld != value) { bld = value; Run(false); } } }
        /// <summary>
        /// Language is stored as its int value in lng and cast back on read.
        /// </summary>
        [Dropdown("OPTIONS_GAME_LANGUAGE", typeof(Localizer.Language), true, 0, true, TargetPlatform.Everything)]
        public Localizer.Language Language { get => (Localizer.Language)lng; set { if (lng != (int)value) { lng = (int)value; Run(false); } } }
        /// <summary>
        /// Always reads false and ignores writes; it only carries the Hint attribute.
        /// </summary>
        [Hint("OPTIONS_GAME_AUTO_TRANSLATED", 1, TargetPlatform.Everything)]
        public bool AutoTranslateHint { get => false; set { } }
    }

    /// <summary>
    /// A derived option category of control settings
    /// </summary>
    [Serializable]
    [Category("OPTIONS_CATEGORY_INPUT", 40, TargetPlatform.Everything)]
    public class InputSettings : SaveRecord.RecordPart
    {
        [SerializeField] int mod;
        [SerializeField] int adGP;
        [SerializeField] int adKB;
        [SerializeField] int adMO;
        [SerializeField] bool hptc;

        protected override GameEvent ChangeEvent => GameEvent.GAME_SETTINGS_CHAPTER_INPUT;

        /// <summary>
        /// Mode always reads Adaptive whatever mod holds; the setter still stores the value and
        /// calls Run when it changes.
        /// </summary>
        public InputManager.InputMethod Mode { get => InputManager.InputMethod.Adaptive; set { if (mod != (int)value) { mod = (int)value; Run(false); } } }
        /// <summary>
        /// The three adaptive device settings call Run(true), while the other input settings call
        /// Run(false).
        /// </summary>
        [Dropdown("OPTIONS_CONTROLS_GAMEPAD", typeof(Pelnevia.Downhill.Input.Devices.GamepadConfigurations_LOCA), false, 10, false, TargetPlatform.Everything)]
        public Pelnevia.Downhill.Input.Devices.GamepadConfigurations AdaptiveGamepad { get => (Pelnevia.Downhill.Input.Devices.GamepadConfigurations)adGP; set { if (adGP != (int)value) { adGP = (int)value; Run(true); } } }
        [Dropdown("OPTIONS_CONTROLS_KEYBOARD", typeof(Pelnevia.Downhill.Input.Devices.KeyboardConfigurations_LOCA), false, 20, false, TargetPlatform.Everything)]
        public Pelnevia.Downhill.Input.Devices.KeyboardConfigurations AdaptiveKeyboard { get => (Pelnevia.Downhill.Input.Devices.KeyboardConfigurations)adKB; set { if (adKB != (int)value) { adKB = (int)value; Run(true); } } }
        [Dropdown("OPTIONS_CONTROLS_MOUSE", typeof(Pelnevia.Downhill.Input.Devices.MouseConfigurations_LOCA), false, 30, false, TargetPlatform.Everything)]
        public Pelnevia.Downhill.Input.Devices.MouseConfigurations AdaptiveMouse { get => (Pelnevia.Downhill.Input.Devices.MouseConfigurations)adMO; set { if (adMO != (int)value) { adMO = (int)value; Run(true); } } }
        [Toggle("OPTIONS_CONTROLS_VIBRATION", 12, true, TargetPlatform.Everything)]
        public bool Haptic { get => hptc; set { if (hptc != value) { hptc = value; Run(false); } } }
        /// <summary>
        /// Reading returns Adaptive; assigning throws NotImplementedException.
        /// </summary>
        [Obsolete("Old input method, not used anymore at the moment! Do not show in settings menu.")]
        public TouchInput.TouchControlMode Touch_UIMode { get => TouchInput.TouchControlMode.Adaptive; set => throw new NotImplementedException("Deprecated input mode"); }
    }

    /// <summary>
    /// A derived option category of gfx display settings
    /// </summary>
    [Serializable]
    [Category("OPTIONS_CATEGORY_DISPLAY", 20, TargetPlatform.Everything)]
    public class DisplaySettings : SaveRecord.RecordPart
    {
        /// <summary>
        /// Shared by all instances and replaced with Screen.resolutions each time a DisplaySettings
        /// is constructed; ResolutionOptions and the index conversions below read it.
        /// </summary>
        static Resolution[] AvaiableResolutions;
        [SerializeField] Resolution dRs;
        [SerializeField] bool dFS;
        [SerializeField] bool vsy;

        public DisplaySettings()
        {
            AvaiableResolutions = Screen.resolutions;
        }

        protected override GameEvent ChangeEvent => GameEvent.GAME_SETTINGS_CHAPTER_DISPLAY;

        public Resolution Resolution { get => dRs; set { if(!dRs.Equals(value)) { dRs = value; Run(false); } } }
        /// <summary>
        /// Resolution holds the full stored value, while ResolutionIndex maps it to and from a
        /// position in AvaiableResolutions for the dropdown.
        /// </summary>
        [Dropdown("OPTIONS_DISPLAY_RESOLUTION", typeof(ResolutionOptions), false, 0, false, TargetPlatform.Demo | TargetPlatform.Release | TargetPlatform.PC)]        
        public int ResolutionIndex { get => OptionIndex(dRs); set { Resolution resolution = OptionResolution(value); if (!dRs.Equals(resolution)) { dRs = resolution; Run(false); } } }

        /// <summary>
        /// The index must lie within AvaiableResolutions, since it is used directly.
        /// </summary>
        private Resolution OptionResolution(int index)
        {
            return AvaiableResolutions[index];
        }

        /// <summary>
        /// Returns the first entry that matches width, height and refresh rate; if none does, the
        /// last entry with the same width and height; if no size matches, 0. With 1280x720@60,
        /// 1920x1080@60 and 1920x1080@144 in the list, 1920x1080@60 returns 1, 1920x1080@120
        /// returns 2, and 800x600@60 returns 0.
        /// </summary>
        private int OptionIndex(Resolution resolution)
        {
            //Find most similar
            int best = 0;

            for (int i = 0; i < AvaiableResolutions.Length; i++)
            {
                if(resolution.height == AvaiableResolutions[i].height && resolution.width == AvaiableResolutions[i].width)
                {
                    best = i;
                    if (resolution.refreshRate == AvaiableResolutions[i].refreshRate)
                        return i; //exact, break
                }
            }

            return best;
        }

        [Toggle("OPTIONS_DISPLAY_FULLSCREEN", 10, false, TargetPlatform.Demo | TargetPlatform.Release | TargetPlatform.PC)]
        public bool FullScreen { get => dFS; set { if (dFS != value) { dFS = value; Run(false); } } }
        [Toggle("OPTIONS_DISPLAY_VSYNC", 20, false, TargetPlatform.Everything)]
        public bool VSync { get => vsy; set { if (vsy != value) { vsy = value; Run(false); } } }


        /// <summary>
        /// Builds a fresh label-to-index map on every read, keyed by Resolution.ToString(). When
        /// several entries give the same text, only the first index is kept, so the values are
        /// array positions that ResolutionIndex's setter accepts.
        /// </summary>
        public class ResolutionOptions : OptionList
        {
            public override Dictionary<string, int> Entries
            {
                get
                {
                    Dictionary<string, int> options = new Dictionary<string, int>(AvaiableResolutions.Length);
                    for (int i = 0; i < AvaiableResolutions.Length; i++)
                    {
                        if (!options.ContainsKey(AvaiableResolutions[i].ToString()))
                        {
                            options.Add(AvaiableResolutions[i].ToString(), i); //only first index
                        }
                    }
                    return options;
                }
            }
        }
    }

    /// <summary>
    /// A derived option category of gfx quality settings
    /// </summary>
    [Serializable]
    [Category("OPTIONS_CATEGORY_GRAPHICS", 30, TargetPlatform.Everything)]
    public class GraphicSettings : SaveRecord.RecordPart
    {
        [SerializeField] int qLv;
        [SerializeField] bool pFX;
        [SerializeField] int shw;
        [SerializeField] int ptl;
        [SerializeField] bool ani;
        [SerializeField] int dtl;
        [SerializeField] int pAA;
        [SerializeField] int pDF;
        [SerializeField] int pAO;
        [SerializeField] int vLg;
        [SerializeField] int wtr;

        /// <summary>
        /// These are not marked SerializeField, so both start false on each new instance whatever
        /// preset is stored. m_isCustom is true while the preset is Undefined; m_isOverriding is
        /// true only while UpdateGraphics writes the slots.
        /// </summary>
        bool m_isCustom = false;
        bool m_isOverriding = false;

        protected override GameEvent ChangeEvent => GameEvent.GAME_SETTINGS_CHAPTER_GRAPHICS;

        [Dropdown("OPTIONS_GRAPHICS_PRESET", typeof(QualityPreset_LOCA), false, 0, true, TargetPlatform.Everything)]
        public Tier QualityLevel
        {
            get => (Tier)qLv;
            set {
                if(qLv != (int)value) 
                {
                    qLv = (int)value;

                    // Choosing Undefined enters custom mode and leaves the slots as they are,
                    // while any other tier re-derives them. Run and the OptionGfxUpdate publish
                    // follow only on an actual change.
                    m_isCustom = value == Tier.Undefined;
                    UpdateGraphics();

                    Run(false);

                    EventBus.Publish(GameEvent.OptionGfxUpdate);
                    
                }
            }
        }
        /// <summary>
        /// Maps the preset number onto the slots: shadows, anti-aliasing, depth of field and
        /// ambient occlusion become qLv-1, Particles becomes qLv-2 floored at 0, and anisotropic
        /// filtering is on for any qLv above 0. For qLv 3 that gives slots 2, Particles 1 and
        /// filtering on; for qLv 1, slots 0 and Particles 0. VolumetricLight, Water and PostEffects
        /// are left untouched.
        /// </summary>
        private void UpdateGraphics()
        {
            if(!m_isCustom)
            {
                // Raised so the slot setters' SetCustomMode calls leave the preset alone while
                // UpdateGraphics is the one writing them.
                m_isOverriding = true;
                
                SlotKind quality = (SlotKind)qLv-1;

                ShadowQuality = quality;
                AnisotropicFiltering = qLv > 0;
                AntiAliasing = quality;
                Particles = (SlotKind)Mathf.Max(0,(qLv-2));
                DepthOfField = quality;
                AmbientOcclusion = quality;

                m_isOverriding = false;
            }
        }
        /// <summary>
        /// A slot changed by hand outside UpdateGraphics turns the preset to Undefined through the
        /// QualityLevel setter. This happens only once, because custom mode is set afterwards.
        /// </summary>
        private void SetCustomMode()
        {
            if(!m_isOverriding && !m_isCustom)
            {
                QualityLevel = Tier.Undefined;
            }
        }
        public bool PostEffects
        {
            // Reads always return true; the setter still stores pFX, enters custom mode and calls
            // Run on a change.
            get => true;
            set {
                if (pFX != value) { 
                    pFX = value;
                    SetCustomMode();
                    Run(false); 
                }
            }
        }
        [Dropdown("OPTIONS_GRAPHICS_SHADOWQUALITY", typeof(QualityTier_LOCA_OFF_LOW_MEDIUM_HIGH), false, 10, true, TargetPlatform.Everything)]
        public SlotKind ShadowQuality
        {
            get => (SlotKind)shw; set { if (shw != (int)value) { shw = (int)value; SetCustomMode(); Run(false); } }
        }
        [Dropdown("OPTIONS_GRAPHICS_PARTICLES", typeof(QualityTier_LOCA_LOW_MEDIUM_HIGH), false, 11, true, TargetPlatform.Everything)]
        public SlotKind Particles
        {
            get => (SlotKind)ptl; set { if (ptl != (int)value) { ptl = (int)value; SetCustomMode(); Run(false); } }
        }
        [Dropdown("OPTIONS_GRAPHICS_VOLUMETRICLIGHT", typeof(QualityTier_LOCA_OFF_LOW_MEDIUM_HIGH), false, 12, true, TargetPlatform.Everything)]
        public SlotKind VolumetricLight
        {
            get => (SlotKind)vLg; set { if (vLg != (int)value) { vLg = (int)value; SetCustomMode(); Run(false); } }
        }
        [Dropdown("OPTIONS_GRAPHICS_WATER", typeof(QualityTier_LOCA_LOW_MEDIUM_HIGH), false, 13, true, TargetPlatform.Everything)]
        public SlotKind Water
        {
            get => (SlotKind)wtr; set { if (wtr != (int)value) { wtr = (int)value; SetCustomMode(); Run(false); } }
        }
        [Toggle("OPTIONS_GRAPHICS_ANISOTROPIC", 25, true, TargetPlatform.Everything)]
        public bool AnisotropicFiltering
        {
            get => ani; set { if (ani != value) { ani = value; SetCustomMode(); Run(false); } }
        }
        [Dropdown("OPTIONS_GRAPHICS_ANTIALIASING", typeof(QualityTier_LOCA_OFF_LOW_HIGH), false, 20, true, TargetPlatform.Everything)]
        public SlotKind AntiAliasing
        {
            get => (SlotKind)pAA; set { if (pAA != (int)value) { pAA = (int)value; SetCustomMode(); Run(false); } }
        }
        [Dropdown("OPTIONS_GRAPHICS_DOF", typeof(QualityTier_LOCA_OFF_LOW_MEDIUM_HIGH), false, 40, true, TargetPlatform.Everything)]
        public SlotKind DepthOfField
        {
            get => (SlotKind)pDF; set { if (pDF != (int)value) { pDF = (int)value; SetCustomMode(); Run(false); } }
        }
        [Dropdown("OPTIONS_GRAPHICS_SSAO", typeof(QualityTier_LOCA_OFF_LOW_MEDIUM_HIGH), false, 50, true, TargetPlatform.Everything)]
        public SlotKind AmbientOcclusion
        {
            get => (SlotKind)pAO; set { if (pAO != (int)value) { pAO = (int)value; SetCustomMode(); Run(false); } }
        }
    }

    /// <summary>
    /// A derived option category of audio settings
    /// </summary>
    [Serializable]
    [Category("OPTIONS_CATEGORY_AUDIO", 50, TargetPlatform.Everything)]
    public class AudioSettings : SaveRecord.RecordPart
    {
        [SerializeField] int vMst;
        [SerializeField] int vFX;
        [SerializeField] int vUI;
        [SerializeField] int vMu;

        protected override GameEvent ChangeEvent => GameEvent.GAME_SETTINGS_CHAPTER_AUDIO;

        /// <summary>
        /// The check compares the raw value, but the stored value is clamped to 0..100: with vMst
        /// at 100, assigning 150 passes the check, stores 100 and still calls Run.
        /// </summary>
        [Slider("OPTIONS_AUDIO_MASTER", 0, 100, 5, 0, true, TargetPlatform.Everything)]
        public int MasterVolume { get => vMst; set { if (vMst != value) { vMst = Mathf.Clamp(value, 0, 100); Run(false); } } }
        [Slider("OPTIONS_AUDIO_SFX", 0, 100, 5, 10, true, TargetPlatform.Everything)]
        public int FXVolume { get => vFX; set { if (vFX != value) { vFX = Mathf.Clamp(value, 0, 100); Run(false); } } }
        [Slider("OPTIONS_AUDIO_UI", 0, 100, 5, 20, true, TargetPlatform.Everything)]
        public int UIVolume { get => vUI; set { if (vUI != value) { vUI = Mathf.Clamp(value, 0, 100); Run(false); } } }
        [Slider("OPTIONS_AUDIO_MUSIC", 0, 100, 5, 50, true, TargetPlatform.Everything)]
        public int MusicVolume { get => vMu; set { if (vMu != value) { vMu = Mathf.Clamp(value, 0, 100); Run(false); } } }
    }
}
