/// <summary>
/// Empty GameMenuSubMenu subclass that adds no behaviour of its own.
/// </summary>
public class FallbackSubScreen : GameMenuSubMenu
{
}
