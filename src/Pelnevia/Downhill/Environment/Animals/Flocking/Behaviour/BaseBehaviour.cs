/*
 * Base for flock steering behaviours stored as assets. CalculateForce runs a subclass's ApplyForce
 * for one boid and returns m_force scaled by a jittered influence. SetFlock and
 * CacheMultipleBoidsRequirement must be called first, because m_flock is dereferenced on every
 * call and the multiple-boids flag stays false until it is cached.
 */
using System;
using System.Reflection;
using UnityEngine;

//-------------------------------------------------------------------------
namespace Pelnevia.Downhill.Environment.Animals.Flocking
{
	namespace Behaviour
	{
		//-------------------------------------------------------------------------
		public abstract class BaseBehaviour : ScriptableObject
		{
			[Range(0, 1)]
			[SerializeField]
			private float m_influence;
            [SerializeField]
            [Range(0, 0.5f)]
            private float m_influenceVariation = 0.1f;

            /// <summary>
            /// Scratch result that ApplyForce overwrites on each call and that is read right after.
            /// </summary>
            protected Vector3 m_force;

			protected ITrackSource m_flock;

			//-------------------------------------------------------------------------
			public void CacheMultipleBoidsRequirement()
            {
                m_requiresMultipleBoids = this.GetType().GetCustomAttribute<RequiresMultipleBoids>() != null;
            }

			//-------------------------------------------------------------------------
			public void SetFlock( ITrackSource _flock )
			{
				m_flock = _flock;
			}

			//-------------------------------------------------------------------------
			public Vector3 CalculateForce( int _boid )
	        {
				// Influence 0.5 with variation 0.1 gives a multiplier between 0.45 and 0.55, drawn
				// again on every call.
				float influence = m_influence * (1 + UnityEngine.Random.Range(-m_influenceVariation, m_influenceVariation));
	            // Behaviours marked RequiresMultipleBoids contribute nothing while the flock has
	            // fewer than two points.
	            if ((m_requiresMultipleBoids && m_flock.PointCount < 2) || m_influence < 0)
	                return Vector3.zero;

                if (_boid < 0 || _boid >= m_flock.PointCount)
                {
                    Debug.Log("Bla");
                }

                ApplyForce( _boid );
	            return m_force * influence;
	        }

	        protected abstract void ApplyForce( int _boid );

			private bool m_requiresMultipleBoids;
	    }
	}
}
