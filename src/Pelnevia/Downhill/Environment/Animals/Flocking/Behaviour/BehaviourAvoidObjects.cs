/*
 * Behaviour whose force is always zero.
 */
using UnityEngine;

//-------------------------------------------------------------------------
namespace Pelnevia.Downhill.Environment.Animals.Flocking
{
	namespace Behaviour
	{
		public class BehaviourAvoidObjects : BaseBehaviour
		{
			protected override void ApplyForce( int _boid )
			{
				m_force = Vector3.zero;
			}
		}
	}
}
