// Marks a component that publishes the vehicle's state (the VehicleController).
public interface IStatePublisher
{
}
