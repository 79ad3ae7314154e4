/*
 * Quality option enums whose member names follow the OPTIONS_ localization key style also used in
 * LocalizationKeys.
 */
namespace Pelnevia.Downhill.Config
{
    public enum QualityPreset_LOCA
    {
        OPTIONS_CUSTOM = 0,
        OPTIONS_LOWEST = 1,
        OPTIONS_LOW = 2,
        OPTIONS_MEDIUM = 3,
        OPTIONS_HIGH = 4,
    }

    public enum QualityTier_LOCA_LOW_MEDIUM_HIGH
    {
        OPTIONS_LOW = 1,
        OPTIONS_MEDIUM = 2,
        OPTIONS_HIGH = 3,
    }

    /// <summary>
    /// Value 2 is skipped so that OFF, LOW and HIGH keep the same numbers (0, 1, 3) as in the
    /// four-level enum below.
    /// </summary>
    public enum QualityTier_LOCA_OFF_LOW_HIGH
    {
        OPTIONS_OFF = 0,
        OPTIONS_LOW = 1,
        OPTIONS_HIGH = 3,
    }

    public enum QualityTier_LOCA_OFF_LOW_MEDIUM_HIGH
    {
        OPTIONS_OFF = 0,
        OPTIONS_LOW = 1,
        OPTIONS_MEDIUM = 2,
        OPTIONS_HIGH = 3,
    }
}
