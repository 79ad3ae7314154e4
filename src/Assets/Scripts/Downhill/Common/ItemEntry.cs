/// <summary>
/// An amount tagged with Sides flags, so one entry can stand for Day, Night or Both.
/// </summary>
public struct ItemEntry
{
    public Sides Flags;
    public int Amount;
}
