/*
 * Ground particle emitter: Emit receives ground sample, pose, speed, velocity, planar normal,
 * impact coefficient.
 */
using UnityEngine;

//-------------------------------------------------------------------------
public interface IGroundParticles
{
	void Emit( GroundSampler ground, Vector3 position, Quaternion rotation, float speed, float velocity, PlanarVector normal, float impactCoefficient );
}
