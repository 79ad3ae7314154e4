// The link from the bike's physics body (VehicleController.rayCollider) back to its VehicleController, read by the track triggers.
public interface IVehicleBinder
{
    VehicleController Vehicle { get; }
    /// <summary>
    /// Takes the controller as a parameter; the interface itself holds no state.
    /// </summary>
    void Bind(VehicleController vehicle);
}
