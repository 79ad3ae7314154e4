/*
 * Attribute describing a dropdown setting. Its options come either from an enum, optionally shown
 * as each language's self-name, or from an OptionList subclass, and they are rebuilt whenever the
 * language changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine.Events;
using Google2u;
using Pelnevia.Platforms;

[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class DropdownAttribute : ControlAttribute
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] OptionList options;
    public bool localized;
    Type optionType;
    bool enumPrefix;

    public DropdownAttribute(string locaCache, Type type, bool enumPrefix = false, int sortIndex = 0, bool immediately = false, TargetPlatform targetPlatform = TargetPlatform.Everything)
    {
        Label = locaCache;
        Order = sortIndex;
        Platform = targetPlatform;
        DefaultState = immediately;
        this.enumPrefix = enumPrefix;
        optionType = type;
        BuildOptions();
        // Each attribute instance stays subscribed, so its labels follow later language switches.
        EventBus.AddListener(GameEvent.LanguageChanged, new UnityAction(BuildOptions));
    }

    public override RaceState2 Kind => RaceState2.Dropdown;

    public OptionList Options
    {
        get => options;
        protected set => options = value;
    }

    private void BuildOptions()
    {
        // A type that is neither an enum nor an OptionList leaves Options as it was, which is null
        // on the first build.
        if (optionType.IsSubclassOf(typeof(Enum)))
        {
            BuildEnumOptions(optionType, enumPrefix);
        }
        else if (optionType.IsSubclassOf(typeof(OptionList)))
        {
            localized = true;
            Options = (OptionList)Activator.CreateInstance(optionType);
        }
    }

    private void BuildEnumOptions(Type enumType, bool prefix)
    {
        localized = prefix;
        Options = new OptionList();
        int count = Enum.GetValues(enumType).Length;
        Options.entries = new Dictionary<string, int>(count);
        string[] names = Enum.GetNames(enumType);
        Array values = Enum.GetValues(enumType);
        for (int i = 0; i < count; i++)
        {
            // With the prefix, names that do not parse as a language are dropped, and each label
            // is that language's LANGUAGE_SELF text in that language. Labels must be unique,
            // because Dictionary.Add throws on a repeated key.
            if (prefix && Localizer.ParseLanguage(names[i]) == Localizer.Language.None)
                continue;
            string label = prefix ? Localizer.Translate(LocalizationTable.rowIds.LANGUAGE_SELF.ToString(), Localizer.ParseLanguage(names[i])) : names[i];
            Options.entries.Add(label, (int)values.GetValue(i));
        }
    }
}
