/// <summary>
/// Receives a GroundSampler through a write-only property.
/// </summary>
public interface IOwned
{
    GroundSampler GroundInfo { set; }
}
