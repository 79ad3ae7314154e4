// The places and moves the menu camera and panels animate to.
public enum AnimationTarget
{
    /// <summary>
    /// Declaration order sets the underlying values. Appending new members keeps existing values
    /// stable.
    /// </summary>
    POS_C,
    GameMenu,
    BikeSelection,
    RouteSelection,
    Route,
    MoveLeft,
    MoveRight,
    Visible,
}
