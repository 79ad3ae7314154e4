// Stand-in for Rewired's InputManager component (Rewired is not on these machines): while it lives ReInput is ready; when it goes, every action is released.
using UnityEngine;

namespace Rewired
{
	public class InputManager : MonoBehaviour
	{
		void Awake()
		{
			ReInput.s_Manager = this;
		}

		void OnDestroy()
		{
			if (ReInput.s_Manager != this)
				return;
			ReInput.s_Manager = null;
			ReInput.s_Players.Clear();
		}
	}
}
