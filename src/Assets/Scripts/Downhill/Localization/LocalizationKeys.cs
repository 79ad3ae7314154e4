/// <summary>
/// String constants for the localization keys used by the options menu: one for a generic empty
/// entry, one per options category (game, input, display, graphics, UI, audio), and one each for
/// individual settings. Values follow the constant names in upper case, grouped by prefixes such as
/// OPTIONS_GRAPHICS_ or OPTIONS_AUDIO_; for example, OptionsGraphicsShadowQuality is
/// OPTIONS_GRAPHICS_SHADOWQUALITY. Because they are const, the strings are embedded into calling
/// code at compile time. The OPTIONS_CONTROLS_ keys share their prefix with the member names of the
/// _LOCA control enums, which extend them with a scheme suffix.
/// </summary>
public static class LocalizationKeys
{
    public const string GenericEmpty = "GENERIC_EMPTY";
    public const string OptionsCategoryGame = "OPTIONS_CATEGORY_GAME";
    public const string OptionsCategoryInput = "OPTIONS_CATEGORY_INPUT";
    public const string OptionsCategoryDisplay = "OPTIONS_CATEGORY_DISPLAY";
    public const string OptionsCategoryGraphics = "OPTIONS_CATEGORY_GRAPHICS";
    public const string OptionsCategoryUi = "OPTIONS_CATEGORY_UI";
    public const string OptionsCategoryAudio = "OPTIONS_CATEGORY_AUDIO";
    public const string OptionsGameBlood = "OPTIONS_GAME_BLOOD";
    public const string OptionsGameLanguage = "OPTIONS_GAME_LANGUAGE";
    public const string OptionsGameAutoTranslated = "OPTIONS_GAME_AUTO_TRANSLATED";
    public const string OptionsControlsGamepad = "OPTIONS_CONTROLS_GAMEPAD";
    public const string OptionsControlsMouse = "OPTIONS_CONTROLS_MOUSE";
    public const string OptionsControlsKeyboard = "OPTIONS_CONTROLS_KEYBOARD";
    public const string OptionsControlsVibration = "OPTIONS_CONTROLS_VIBRATION";
    public const string OptionsDisplayResolution = "OPTIONS_DISPLAY_RESOLUTION";
    public const string OptionsDisplayFullscreen = "OPTIONS_DISPLAY_FULLSCREEN";
    public const string OptionsDisplayVsync = "OPTIONS_DISPLAY_VSYNC";
    public const string OptionsGraphicsPreset = "OPTIONS_GRAPHICS_PRESET";
    public const string OptionsGraphicsShadowQuality = "OPTIONS_GRAPHICS_SHADOWQUALITY";
    public const string OptionsGraphicsParticles = "OPTIONS_GRAPHICS_PARTICLES";
    public const string OptionsGraphicsVolumetricLight = "OPTIONS_GRAPHICS_VOLUMETRICLIGHT";
    public const string OptionsGraphicsWater = "OPTIONS_GRAPHICS_WATER";
    public const string OptionsGraphicsAnisotropic = "OPTIONS_GRAPHICS_ANISOTROPIC";
    public const string OptionsGraphicsAntialiasing = "OPTIONS_GRAPHICS_ANTIALIASING";
    public const string OptionsGraphicsDof = "OPTIONS_GRAPHICS_DOF";
    public const string OptionsGraphicsSsao = "OPTIONS_GRAPHICS_SSAO";
    public const string OptionsAudioMaster = "OPTIONS_AUDIO_MASTER";
    public const string OptionsAudioSfx = "OPTIONS_AUDIO_SFX";
    public const string OptionsAudioUi = "OPTIONS_AUDIO_UI";
    public const string OptionsAudioMusic = "OPTIONS_AUDIO_MUSIC";
}
