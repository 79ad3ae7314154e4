// A sub-panel of a screen: set up once, then shown and hidden with its screen (Show/Hide return their duration).
public interface IPanelTransition
{
    void Initialize();
    float Show();
    float Hide();
}
