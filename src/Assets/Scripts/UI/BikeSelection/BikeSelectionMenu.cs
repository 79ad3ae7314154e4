/// <summary>
/// Empty subclass of GameMenuSubMenu that adds no members of its own.
/// </summary>
public class BikeSelectionMenu : GameMenuSubMenu
{
}
