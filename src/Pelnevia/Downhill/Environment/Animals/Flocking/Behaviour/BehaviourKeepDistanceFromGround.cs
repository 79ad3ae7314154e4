/*
 * Lifts a boid that flies lower than m_minGroundDistance above the layers in m_layerMask.
 */
using UnityEngine;

//-------------------------------------------------------------------------
namespace Pelnevia.Downhill.Environment.Animals.Flocking
{
	namespace Behaviour
	{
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
				// The ray starts 10 above the boid, so ground slightly above it is still found.
				if ( Physics.Raycast( m_flock.GetPoint( _boid ) + new Vector3(0, offset,0), -Vector3.up, out hit, m_minGroundDistance + offset, m_layerMask ) )
				{
					// hit.distance includes the offset, so the force is the missing height; e.g.
					// minimum 3 with the boid 1 above ground gives distance 11 and an upward force
					// of 2.
					m_force = new Vector3(0,m_minGroundDistance - hit.distance + offset,0);
				}
				else
				{
					m_force = Vector3.zero;
				}
			}
		}
	}
}
