// Sits on the bike's physics body (VehicleController.rayCollider) and leads triggers back to the bike it was bound to.
using UnityEngine;

public class VehicleBinder : MonoBehaviour, IVehicleBinder
{
	public VehicleController Vehicle { get; private set; }

	/// <summary>
	/// Vehicle stays null until Bind runs.
	/// </summary>
	public void Bind(VehicleController vehicle)
	{
		this.Vehicle = vehicle;
	}
}
