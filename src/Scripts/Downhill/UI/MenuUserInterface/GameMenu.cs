/// <summary>
/// Concrete menu; all of its behaviour comes from GameMenuSubMenu.
/// </summary>
public class GameMenu : GameMenuSubMenu
{
}
