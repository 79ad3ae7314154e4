/*
 * Shared UI colors held in mutable static fields, so assigning one anywhere changes it for every
 * later reader; ButtonColorBlock starts as default(ColorBlock), with every field zero.
 */
using UnityEngine;
using UnityEngine.UI;


public static class UiColors
{
    public static Color White  = new Color( 1f, 1f, 1.0f, 1f );
    /// <summary>
    /// AccentLime, SecondaryLime and TertiaryLime hold the same RGBA values but are separate
    /// fields, so changing one leaves the others as they are.
    /// </summary>
    public static Color AccentLime     = new Color( 0.561f, 0.737f, 0.063f, 1f );
    public static Color SecondaryLime  = new Color( 0.561f, 0.737f, 0.063f, 1f ); 
    public static Color PureGreen   = new Color(    0f, 0.8f,   0f, 1f );

    public static Color TranslucentWhite = new Color( 1f, 1f, 1f, 0.25f );
    public static Color OpaqueWhite = new Color( 1f, 1f, 1f, 1f );

    public static Color TertiaryLime = new Color( 0.561f, 0.737f, 0.063f, 1f );
    public static Color LightLime = new Color( 0.612f, 0.914f, 0.314f, 1f );
    public static Color DarkRed = new Color( 0.686f, 0f, 0f, 1f );

    /// <summary>
    /// Generic Button Colors
    /// </summary>
    public static ColorBlock ButtonColorBlock = default( ColorBlock );
}
