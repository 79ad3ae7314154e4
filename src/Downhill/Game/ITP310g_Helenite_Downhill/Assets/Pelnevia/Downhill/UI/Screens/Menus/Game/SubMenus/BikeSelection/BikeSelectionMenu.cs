public class BikeSelectionMenu : GameMenuSubMenu
{
}
