/*
 * Rider appearance enums for body, hair and helmet.
 */
using System;

namespace Pelnevia.Downhill.Rider
{
    /// <summary>
    /// This flags enum has no zero member, so default(BodyType) is an unnamed 0; Female | Male is
    /// 3.
    /// </summary>
    [Flags]
    public enum BodyType
    {
        Female = 1,
        Male = 2,
        Undefined = 16,
    }

    public enum HairType
    {
        None = 0,
        Short = 1,
        Ponytail = 2,
        DoublePigtail = 3,
        PigtailSide = 4,
    }

    public enum HelmetType
    {
        Half = 10,
        Bowl = 11,
        Fullface = 12,
        NoneDoNotUse = 13,
    }
}
