/*
 * Pulls a boid toward the flock's CenterPoint while the flock is closed, otherwise zero.
 */
using UnityEngine;

//-------------------------------------------------------------------------
namespace Pelnevia.Downhill.Environment.Animals.Flocking
{
	namespace Behaviour
	{
		public class BehaviourGoToFlockTarget : BaseBehaviour
		{
			protected override void ApplyForce( int _boid )
			{
				if( m_flock.IsClosed )
				{
					// Not normalised, so the pull grows with distance from the center.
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
