using UnityEngine;

/// <summary>Marks a string field as a localization key; the inspector offers the keys starting with prefix.</summary>
public class LocaEnumAttribute : PropertyAttribute
{
    public readonly string label;
    public readonly string prefix;

    /// <summary>
    /// Leaves both label and prefix as string.Empty rather than null.
    /// </summary>
    public LocaEnumAttribute() : this(string.Empty, string.Empty)
    {
    }

    public LocaEnumAttribute(string label, string prefix)
    {
        this.label = label;
        this.prefix = prefix;
    }
}
