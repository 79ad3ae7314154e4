/*
 * An asset that bundles one flock's steering behaviours, caches the reflection-marked requirements
 * they carry, and adds their weighted forces into one steering vector for each boid.
 * CacheBehaviourRequirements and AssignFlock must run before CalculateSteering, because each
 * behaviour needs its multiple-boids flag and a flock reference first.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

//-------------------------------------------------------------------------
namespace Pelnevia.Downhill.Environment.Animals.Flocking.Behaviour
{
	//-------------------------------------------------------------------------
	[CreateAssetMenu(fileName = "newFlockBehaviour", menuName = "Pelnevia Industries/Animals/Flock Behaviour", order = 1000)]
	public class FlockBehaviour : ScriptableObject
	{
		[SerializeField]
		private List<BaseBehaviour> m_behaviours;

		public bool m_requiresGetDistanceToBoidNormalized;

		public bool m_requiresIsOtherBoidWithinRange;

		public bool m_requiresGetDistanceToFlockCenter;

		[SerializeField]
        [Range(0.01f, 1)]
        private float m_drag = 0.99f;
        public float Drag => m_drag;

		//-------------------------------------------------------------------------
		public void CacheBehaviourRequirements()
		{
			// Resetting first makes a repeated call reflect only the current behaviour list.
			m_requiresGetDistanceToBoidNormalized = false;
			m_requiresIsOtherBoidWithinRange = false;
			m_requiresGetDistanceToFlockCenter = false;

			foreach ( var behaviour in m_behaviours )
			{
				behaviour.CacheMultipleBoidsRequirement();

                Type type = behaviour.GetType();

                m_requiresGetDistanceToBoidNormalized |= type.GetCustomAttributes <RequiresBoidDistanceNormalized>() != null;
                m_requiresIsOtherBoidWithinRange |= type.GetCustomAttributes<RequiresBoidInRangeCheck>() != null;
                m_requiresGetDistanceToFlockCenter |= type.GetCustomAttributes<RequiresFlockCenterDistance>() != null;
            }
        }

		//-------------------------------------------------------------------------
		public void AssignFlock( ITrackSource _flock )
		{
			foreach( var behaviour in m_behaviours )
			{
				behaviour.SetFlock( _flock );
			}
		}

		//-------------------------------------------------------------------------
		public Vector3 CalculateSteering( int _boid )
		{
			Vector3 sum = Vector3.zero;
			foreach( var behaviour in m_behaviours )
			{
				// Each behaviour already scales its force by its own jittered influence, so the
				// result is a plain sum with no normalising or clamping.
				sum += behaviour.CalculateForce( _boid );
			}
			return sum;
		}
	}
}
