/*
 * Concrete flock steering behaviours, each overriding ApplyForce to write one boid's raw steering
 * vector into the shared m_force field. BaseBehaviour.CalculateForce calls ApplyForce and scales
 * the result by a jittered influence, and FlockBehaviour adds up those results for each boid. The
 * neighbour-based behaviours loop over every point of m_flock and let ContainsProgress decide
 * which points count. Their range is jittered by a new random factor on every call.
 */
using System;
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

                // The factor lies in 1 ± variance, so a distance of 2 with variance 0.2 gives a
                // threshold anywhere from 1.6 to 2.4. It is drawn again for each boid on each
                // call.
                float adjustedMinNeighbourDistance = 1 + UnityEngine.Random.Range( -m_minNeighbourDistanceVariance, m_minNeighbourDistanceVariance );
                for ( int i = 0; i < m_flock.PointCount; ++i )
				{
					if( m_flock.ContainsProgress( _boid, i, m_minNeighbourDistance * adjustedMinNeighbourDistance ) )
					{
						// Subtracting each offset pushes the boid away from the counted points.
						// The sum is not normalised, so more counted points or larger offsets push
						// harder.
						m_force -= m_flock.GetOffset( _boid, i );
						++neighbours;
					}
				}

				// Dividing by one would change nothing, so only counts above one are averaged.
				if( neighbours > 1 )
				{
					m_force /= neighbours;
				}
			}
		}

        //-------------------------------------------------------------------------
        [RequiresBoidInRangeCheck]
        [RequiresMultipleBoids]
        public class BehaviourCoheseWithFlock : BaseBehaviour
		{
			[SerializeField]
			private float m_maxAttentionDistance;
            [SerializeField]
            [Range(0, 0.5f)]
            private float m_maxAttentionDistanceVariance;

			//-------------------------------------------------------------------------
			protected override void ApplyForce( int _boid )
			{
				Vector3 positionSum = new Vector3();
				int othersCount = 0;

                float adjustedMaxAttentionDistance = 1 + UnityEngine.Random.Range(-m_maxAttentionDistanceVariance, m_maxAttentionDistanceVariance);
                for (int i = 0; i < m_flock.PointCount; ++i)
				{
					if( m_flock.ContainsProgress( _boid, i, m_maxAttentionDistance * adjustedMaxAttentionDistance) )
					{
						positionSum += m_flock.GetPoint( i );
						++othersCount;
					}
				}

				if( othersCount > 0 )
				{
					positionSum /= othersCount;
					// Steers toward the mean position of the counted points, with a strength equal
					// to the distance to that mean.
					m_force = positionSum - m_flock.GetPoint( _boid );
				}
				else
				{
					m_force = Vector3.zero;
				}
			}
		}

        //-------------------------------------------------------------------------
        [RequiresBoidInRangeCheck]
        [RequiresMultipleBoids]
        public class BehaviourAlignWithFlock : BaseBehaviour
		{
			[SerializeField]
			private float m_maxAttentionDistance;
            [SerializeField]
            [Range(0, 0.5f)]
            private float m_maxAttentionDistanceVariance;

            //-------------------------------------------------------------------------
            protected override void ApplyForce( int _boid )
			{
				Vector3 headingSum = new Vector3();
				int othersCount = 0;

                float adjustedMaxAttentionDistance = 1 + UnityEngine.Random.Range(-m_maxAttentionDistanceVariance, m_maxAttentionDistanceVariance);
                for (int i = 0; i < m_flock.PointCount; ++i)
				{
					if( m_flock.ContainsProgress( _boid, i, m_maxAttentionDistance * adjustedMaxAttentionDistance) )
					{
						headingSum += m_flock.GetNormal( i );
						++othersCount;
					}
				}

				if( othersCount > 0 )
				{
					headingSum /= (float)othersCount;

					// The average heading minus the boid's own normal turns the boid toward the
					// group's heading, and it is zero when the two already match.
					m_force = headingSum - m_flock.GetNormal( _boid );

				}
				else
				{
					m_force = Vector3.zero;
				}
			}
		}

		public class BehaviourAvoidObjects : BaseBehaviour
		{
			protected override void ApplyForce( int _boid )
			{
				// Always contributes zero force.
				m_force = Vector3.zero;
			}
		}

		//-------------------------------------------------------------------------
		public class BehaviourKeepDistanceFromGround : BaseBehaviour
		{
			[SerializeField]
			float m_minGroundDistance;

            [SerializeField] private LayerMask m_layerMask;

			//-------------------------------------------------------------------------
			protected override void ApplyForce( int _boid )
			{
				RaycastHit hit;
				float offset = 10;
				// The ray starts 10 units above the boid and is m_minGroundDistance + 10 long, so
				// it hits only ground that lies less than m_minGroundDistance below the boid.
				if ( Physics.Raycast( m_flock.GetPoint( _boid ) + new Vector3(0, offset,0), -Vector3.up, out hit, m_minGroundDistance + offset, m_layerMask ) )
				{
					// hit.distance minus 10 is how far the ground lies below the boid, so the
					// upward push is the shortfall. With a minimum of 3 and ground 1 unit below,
					// hit.distance is 11 and the force is 2 upward.
					m_force = new Vector3(0,m_minGroundDistance - hit.distance + offset,0);
				}
				else
				{
					m_force = Vector3.zero;
				}
			}
		}

		public class BehaviourEvadeObjectsInFront : BaseBehaviour
		{
			[SerializeField]
			LayerMask m_evasionLayerMask;

			RaycastHit m_forwardhit;
			[SerializeField]
			float m_lookAheadDistance;
			float m_evadeDirection = 1;

			protected override void ApplyForce( int _boid )
			{
				Vector3 rayOrigin = m_flock.GetPoint( _boid );
				Vector3 rayDirection = m_flock.GetNormal( _boid );
				if( Evade( rayOrigin, rayDirection ) )
				{
					// The cross product with up gives a horizontal sideways vector, for example -x
					// for a heading along +z. It is zero when the heading points straight up or
					// down, and m_evadeDirection only picks its side.
					m_force = Vector3.Cross( rayDirection, Vector3.up ) * m_evadeDirection;
				}
				else
				{
					m_force = Vector3.zero;
				}
			}

			private bool Evade( in Vector3 _position, in Vector3 _forward )
			{
				return Physics.Raycast( _position, _forward, out m_forwardhit, m_lookAheadDistance, m_evasionLayerMask );
			}
		}

		public class BehaviourGoToFlockTarget : BaseBehaviour
		{
			protected override void ApplyForce( int _boid )
			{
				if( m_flock.IsClosed )
				{
					// Pulls toward the flock centre only while m_flock reports IsClosed, with a
					// strength that grows linearly with distance.
					Vector3 target = m_flock.CenterPoint - m_flock.GetPoint( _boid );
					m_force = target;
				}
				else
				{
					m_force = Vector3.zero;
				}
			}
		}
	}
}
