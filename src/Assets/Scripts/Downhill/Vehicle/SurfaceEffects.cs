// Splashes where a vehicle touches a surface: the surface's particle system is moved to the contact and emits by speed.
using UnityEngine;

public static class SurfaceEffects
{
	private const float ParticlesPerSpeed = 0.5f;

	public static void Emit(GameObject surface, Transform vehicle, Vector3 point, Vector3 velocity)
	{
		// One particle system per surface serves every contact, so it is moved to each contact
		// before emitting.
		ParticleSystem particles = surface.GetComponentInChildren<ParticleSystem>();
		if (particles == null)
		{
			return;
		}
		// Half a particle per unit of speed, rounded: speed 0.8 emits nothing and speed 4 emits 2.
		int count = Mathf.RoundToInt(velocity.magnitude * ParticlesPerSpeed);
		if (count > 0)
		{
			particles.transform.SetPositionAndRotation(point, Quaternion.LookRotation(vehicle.forward, Vector3.up));
			particles.Emit(count);
		}
	}
}
