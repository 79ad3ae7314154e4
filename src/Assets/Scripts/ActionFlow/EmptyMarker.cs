/// <summary>
/// A class with no members, carrying no data or behaviour.
/// </summary>
public class EmptyMarker
{
}
