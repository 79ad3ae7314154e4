// Stand-in for Rewired's RewiredStandaloneInputModule (Rewired is not on these machines): keeps the axis names and repeat delay the game sets; the game's own code turns Rewired actions into UI events.
using UnityEngine;

namespace Rewired.Integration.UnityUI
{
	public class RewiredStandaloneInputModule : MonoBehaviour
	{
		public string horizontalAxis;
		public string verticalAxis;
		public float repeatDelay;
	}
}
