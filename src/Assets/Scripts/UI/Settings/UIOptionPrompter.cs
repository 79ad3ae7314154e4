/*
 * Holds a label-to-value map for dropdowns; GetLabel picks an entry by position, not by value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class OptionList
{
    public Dictionary<String, int> entries;

    public OptionList()
    {
    }

    public virtual Dictionary<String, int> Entries
    {
        get => entries;
    }

    public string GetLabel(int index)
    {
        // Positions outside the range clamp to the ends: with five entries, 7 gives the last
        // label.
        index = Mathf.Clamp(index, 0, Entries.Count - 1);
        return Entries.Skip(index).First().Key;
    }
}
