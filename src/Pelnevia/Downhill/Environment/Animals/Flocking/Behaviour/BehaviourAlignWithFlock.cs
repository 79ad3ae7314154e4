/*
 * Steers a boid toward the mean heading of the boids within a randomly varied attention distance.
 * ApplyForce sums the normals of boids in range, averages them and stores the difference from the
 * boid's own normal in m_force. With no boid in range the force is zero.
 */
using UnityEngine;

//-------------------------------------------------------------------------
namespace Pelnevia.Downhill.Environment.Animals.Flocking
{
	namespace Behaviour
	{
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

                // The scale factor is re-rolled on every call within 1 ± variance; e.g. distance
                // 10 with variance 0.2 gives a radius between 8 and 12.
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

					// E.g. a mean heading of (0,0,1) against an own heading of (1,0,0) gives a
					// force of (-1,0,1).
					m_force = headingSum - m_flock.GetNormal( _boid );

				}
				else
				{
					m_force = Vector3.zero;
				}
			}
		}
	}
}
