/// <summary>
/// Builds a rider state for a slot from the shared profile settings and a view made by the given
/// builder, using the slot number as the view's visible layer.
/// </summary>
public class RiderControllerFactory
{
    public IRiderState CreateController(int slot, RiderModelBuilder modelBuilder)
    {
        IRiderState controller = new RiderSlot(slot, GetSettings(slot), modelBuilder.CreateRiderView(slot));
        return controller;
    }

    private GameSettings GetSettings(int slot)
    {
        return SettingsManager.ProfileStore.Data;
    }
}
