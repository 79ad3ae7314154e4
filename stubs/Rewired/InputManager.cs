// Stand-in for Rewired's InputManager component (Rewired is not on these machines): it holds the game's Rewired
// data (the actions, the controller maps by category and layout, the gamepad's hardware type); while it lives
// ReInput is ready and a gamepad and a mouse are attached; each frame it finds the last active controller. When
// it goes, every player, the gamepad and the change delegates go with it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public class InputManager : MonoBehaviour
	{
		[SerializeField] List<InputAction> m_Actions = new List<InputAction>();
		[SerializeField] List<ControllerMap> m_Maps = new List<ControllerMap>();
		[SerializeField] string m_JoystickHardwareGuid;

		internal List<InputAction> actions { get { return m_Actions; } }
		internal List<ControllerMap> maps { get { return m_Maps; } }

		void Awake()
		{
			ReInput.s_Manager = this;
			ReInput.s_Joystick = new Joystick(Guid.TryParse(m_JoystickHardwareGuid, out Guid guid) ? guid : Guid.Empty);
			ReInput.s_Mouse = new Mouse();
		}

		void Update()
		{
			ReInput.UpdateLastActive(Time.frameCount);
		}

		void OnDestroy()
		{
			if (ReInput.s_Manager != this)
				return;
			ReInput.s_Manager = null;
			ReInput.s_Joystick = null;
			ReInput.s_LastActive = null;
			ReInput.s_Players.Clear();
			ReInput.s_LastActiveChanged = null;
		}
	}
}
