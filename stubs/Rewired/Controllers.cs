// Stand-in for Rewired's controllers, maps and actions (Rewired is not on these machines): a keyboard and a mouse that report no activity of their own; no joystick is attached.
using System;
using UnityEngine;

namespace Rewired
{
	public enum ControllerType
	{
		Keyboard = 0,
		Mouse = 1,
		Joystick = 2,
		Custom = 20
	}

	public enum AxisRange
	{
		Full = 0,
		Positive = 1,
		Negative = 2
	}

	public enum KeyboardKeyCode
	{
		None = 0
	}

	public abstract class Controller
	{
		internal Controller(ControllerType type)
		{
			this.type = type;
		}

		public ControllerType type { get; }

		public float GetLastTimeActive()
		{
			return 0f;
		}
	}

	public sealed class Keyboard : Controller
	{
		internal Keyboard() : base(ControllerType.Keyboard)
		{
		}
	}

	public sealed class Mouse : Controller
	{
		internal Mouse() : base(ControllerType.Mouse)
		{
		}

		public Vector2 screenPosition
		{
			get { return Input.mousePosition; }
		}

		public bool GetButtonDownById(int elementIdentifierId)
		{
			return false;
		}
	}

	public sealed class Joystick : Controller
	{
		Joystick() : base(ControllerType.Joystick)
		{
		}

		public bool supportsVibration { get; }
		public int vibrationMotorCount { get; }
		public Guid hardwareTypeGuid { get; }

		public void SetVibration(float leftMotorValue, float rightMotorValue)
		{
		}

		public void StopVibration()
		{
		}
	}

	public sealed class ControllerMap
	{
		ControllerMap()
		{
		}

		public bool enabled { get; set; }
		public int layoutId { get; }
	}

	public sealed class ActionElementMap
	{
		ActionElementMap()
		{
		}

		public int elementIdentifierId { get; }
		public AxisRange axisRange { get; }
		public KeyboardKeyCode keyboardKeyCode { get; }
	}

	public sealed class InputAction
	{
		internal InputAction(int id)
		{
			this.id = id;
		}

		public int id { get; }
	}
}
