using System;

/// <summary>
/// The rewards granted by a progression entry. Negative ids mean no reward of that kind.
/// </summary>
[Serializable]
public class ProgressionReward
{
    public TrailUnlock Trail;
    public int VehicleId;
    public int CustomizationId;
    public int SkinId;
    public int UnlockItemId;
    // Set on entries kept off the route selection's goal list.
    public bool goal;
    public bool achieved;

    public bool HasTrail
    {
        // Requires a non-negative mode, a side other than None, and a non-empty trail name.
        get { return Trail.GameModeId > -1 && Trail.TimeOfDay != Sides.None && !string.IsNullOrEmpty(Trail.TrailName); }
    }

    public bool HasVehicle
    {
        get { return VehicleId > -1; }
    }

    public bool HasCustomization
    {
        get { return CustomizationId > -1; }
    }

    public bool HasSkin
    {
        get { return SkinId > -1; }
    }

    public bool HasUnlockItem
    {
        get { return UnlockItemId > -1; }
    }

    [Serializable]
    public struct TrailUnlock
    {
        /// <summary>
        /// A null or empty name means this reward grants no trail.
        /// </summary>
        public string TrailName;
        public int GameModeId;
        public Sides TimeOfDay;
    }

    [Serializable]
    public struct IntPair
    {
        public int First;
        public int Second;
    }
}
