/*
 * Marks a settings category class with its label key, sort order and platforms, at most once per
 * class.
 */
using System;
using Pelnevia.Platforms;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
public class CategoryAttribute : SettingAttribute
{
    public CategoryAttribute(string locaCache, int sortIndex = 0, TargetPlatform targetPlatform = TargetPlatform.Everything)
    {
        Label = locaCache;
        Order = sortIndex;
        Platform = targetPlatform;
    }   
}
