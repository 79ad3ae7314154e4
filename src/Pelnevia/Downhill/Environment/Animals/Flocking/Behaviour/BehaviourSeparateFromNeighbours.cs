/*
 * Computes a separation steering force for one boid by summing the negated offsets of every flock
 * point that passes the flock's range check against a minimum distance. Each call scales that
 * distance by a fresh random factor, and the sum is averaged when more than one neighbour
 * contributes.
 */
using UnityEngine;

//-------------------------------------------------------------------------
namespace Pelnevia.Downhill.Environment.Animals.Flocking
{
	namespace Behaviour
	{
        //-------------------------------------------------------------------------
        [RequiresBoidInRangeCheck]
        [RequiresBoidDistanceNormalized]
        [RequiresMultipleBoids]
        public class BehaviourSeparateFromNeighbours : BaseBehaviour
		{
			[SerializeField]
			float m_minNeighbourDistance;
            [SerializeField]
            [Range(0, 0.5f)]
            private float m_minNeighbourDistanceVariance;

			//-------------------------------------------------------------------------
			protected override void ApplyForce( int _boid )
			{
				m_force = Vector3.zero;

				int neighbours = 0;

                // The factor lies between 1 - variance and 1 + variance. For example, a variance
                // of 0.2 and a distance of 2 give a check distance between 1.6 and 2.4.
                float adjustedMinNeighbourDistance = 1 + UnityEngine.Random.Range( -m_minNeighbourDistanceVariance, m_minNeighbourDistanceVariance );
                for ( int i = 0; i < m_flock.PointCount; ++i )
				{
					if( m_flock.ContainsProgress( _boid, i, m_minNeighbourDistance * adjustedMinNeighbourDistance ) )
					{
						m_force -= m_flock.GetOffset( _boid, i );
						++neighbours;
					}
				}

				// With zero neighbours the force stays zero. With one neighbour it is already that
				// neighbour's negated offset, so the division is skipped.
				if( neighbours > 1 )
				{
					m_force /= neighbours;
				}
			}
		}
	}
}
