/*
 * Pushes a boid sideways when a raycast along its heading hits the evasion layers within the
 * look-ahead distance; otherwise the force is zero.
 */
using UnityEngine;

//-------------------------------------------------------------------------
namespace Pelnevia.Downhill.Environment.Animals.Flocking
{
	namespace Behaviour
	{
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
					// Cross with up gives a horizontal side vector, e.g. a heading of (0,0,1)
					// yields (-1,0,0); m_evadeDirection stays 1 in this class.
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
	}
}
