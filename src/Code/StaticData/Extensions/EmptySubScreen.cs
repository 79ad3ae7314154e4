/// <summary>
/// Sub-screen with no behaviour beyond what GameMenuSubMenu provides.
/// </summary>
public class EmptySubScreen : GameMenuSubMenu
{
}
