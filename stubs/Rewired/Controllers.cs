// Stand-in for Rewired's controllers, maps and actions (Rewired is not on these machines): the keyboard and
// mouse read UnityEngine.Input (fed by the player program), one gamepad whose elements the stand-in-only feed
// moves (Player.SetAxis/SetButton); controller maps from the game's Rewired data turn element values into actions.
using System;
using System.Collections.Generic;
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

	public enum Pole
	{
		Positive = 0,
		Negative = 1
	}

	// Rewired's key codes, numbered as UnityEngine.KeyCode.
	public enum KeyboardKeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Comma = 44,
		Period = 46,
		A = 97,
		C = 99,
		D = 100,
		E = 101,
		Q = 113,
		R = 114,
		S = 115,
		W = 119,
		Z = 122,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		LeftShift = 304
	}

	public abstract class Controller
	{
		float m_LastTimeActive = -1f;
		internal int m_ActiveSince = -1;

		internal Controller(ControllerType type)
		{
			this.type = type;
		}

		public ControllerType type { get; }

		public float GetLastTimeActive()
		{
			return m_LastTimeActive;
		}

		// An element's value (-1..1; buttons 0 or 1) as seen in the given frame.
		internal abstract float ElementValue(int elementIdentifierId, int frame);

		internal abstract bool IsActive(int frame);

		internal void MarkActive()
		{
			m_LastTimeActive = Time.unscaledTime;
		}
	}

	public sealed class Keyboard : Controller
	{
		internal Keyboard() : base(ControllerType.Keyboard)
		{
		}

		// A keyboard element is its key; its id is the key code.
		internal override float ElementValue(int elementIdentifierId, int frame)
		{
			return Input.HeldAt(elementIdentifierId, frame) ? 1f : 0f;
		}

		internal override bool IsActive(int frame)
		{
			return Input.AnyHeldAt(frame, true);
		}
	}

	public sealed class Mouse : Controller
	{
		// Elements: 0 X axis, 1 Y axis (movement), 3 left, 4 right, 5 middle button.
		Vector3 m_LastPosition;
		int m_MovedFrame = -1;

		// A mouse starts where the pointer is: only a later move makes it active.
		internal Mouse() : base(ControllerType.Mouse)
		{
			m_LastPosition = Input.mousePosition;
		}

		public Vector2 screenPosition
		{
			get { return Input.mousePosition; }
		}

		public bool GetButtonDownById(int elementIdentifierId)
		{
			int frame = Time.frameCount;
			return ElementValue(elementIdentifierId, frame) != 0f && ElementValue(elementIdentifierId, frame - 1) == 0f;
		}

		internal override float ElementValue(int elementIdentifierId, int frame)
		{
			if (elementIdentifierId >= 3)
				return Input.HeldAt(-1 - (elementIdentifierId - 3), frame) ? 1f : 0f;
			return 0f;
		}

		internal override bool IsActive(int frame)
		{
			if (Input.mousePosition != m_LastPosition)
			{
				m_LastPosition = Input.mousePosition;
				m_MovedFrame = frame;
			}
			return m_MovedFrame == frame || Input.AnyHeldAt(frame, false);
		}
	}

	// A value fed while Time.frameCount is n is seen from frame n + 1 on; before is what frames up to n see.
	internal struct FedValue
	{
		float m_Before, m_Value;
		int m_Frame;

		internal float At(int frame)
		{
			return frame > m_Frame ? m_Value : m_Before;
		}

		internal static void Set(Dictionary<int, FedValue> values, int key, float value)
		{
			values.TryGetValue(key, out FedValue fed);
			if (fed.m_Frame != Time.frameCount)
			{
				fed.m_Before = fed.At(Time.frameCount);
				fed.m_Frame = Time.frameCount;
			}
			fed.m_Value = value;
			values[key] = fed;
		}
	}

	public sealed class Joystick : Controller
	{
		readonly Dictionary<int, FedValue> m_Elements = new Dictionary<int, FedValue>();

		internal Joystick(Guid hardwareTypeGuid) : base(ControllerType.Joystick)
		{
			this.hardwareTypeGuid = hardwareTypeGuid;
		}

		public bool supportsVibration { get { return true; } }
		public int vibrationMotorCount { get { return 2; } }
		public Guid hardwareTypeGuid { get; }

		public void SetVibration(float leftMotorValue, float rightMotorValue)
		{
		}

		public void StopVibration()
		{
		}

		internal void SetElement(int elementIdentifierId, float value)
		{
			FedValue.Set(m_Elements, elementIdentifierId, value);
		}

		internal override float ElementValue(int elementIdentifierId, int frame)
		{
			return m_Elements.TryGetValue(elementIdentifierId, out FedValue fed) ? fed.At(frame) : 0f;
		}

		internal override bool IsActive(int frame)
		{
			foreach (FedValue fed in m_Elements.Values)
				if (Mathf.Abs(fed.At(frame)) > 0.1f)
					return true;
			return false;
		}
	}

	// A controller map: the bindings of one controller type in one category and layout, switched on and off per player.
	[Serializable]
	public sealed class ControllerMap
	{
		[SerializeField] ControllerType m_ControllerType;
		[SerializeField] int m_CategoryId;
		[SerializeField] int m_LayoutId;
		[SerializeField] bool m_Enabled = true;
		[SerializeField] List<ActionElementMap> m_ActionElementMaps = new List<ActionElementMap>();

		ControllerMap()
		{
		}

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public int categoryId { get { return m_CategoryId; } }
		public int layoutId { get { return m_LayoutId; } }
		public ControllerType controllerType { get { return m_ControllerType; } }
		internal List<ActionElementMap> actionElementMaps { get { return m_ActionElementMaps; } }

		internal ControllerMap Copy()
		{
			return (ControllerMap)MemberwiseClone();
		}
	}

	// One binding: a controller element (a key, a button, an axis or its half) to an action, with its direction.
	[Serializable]
	public sealed class ActionElementMap
	{
		[SerializeField] int m_ActionId;
		[SerializeField] int m_ElementIdentifierId;
		[SerializeField] KeyboardKeyCode m_KeyCode;
		[SerializeField] AxisRange m_AxisRange;
		[SerializeField] Pole m_AxisContribution;
		[SerializeField] bool m_Invert;

		ActionElementMap()
		{
		}

		public int actionId { get { return m_ActionId; } }
		public int elementIdentifierId { get { return m_KeyCode != KeyboardKeyCode.None ? (int)m_KeyCode : m_ElementIdentifierId; } }
		public AxisRange axisRange { get { return m_AxisRange; } }
		public Pole axisContribution { get { return m_AxisContribution; } }
		public bool invert { get { return m_Invert; } }
		public KeyboardKeyCode keyboardKeyCode { get { return m_KeyCode; } }

		// What this binding gives its action for the element's value.
		internal float Contribution(float element)
		{
			if (m_AxisRange == AxisRange.Positive)
				element = Mathf.Max(element, 0f);
			else if (m_AxisRange == AxisRange.Negative)
				element = Mathf.Max(-element, 0f);
			if (m_Invert)
				element = -element;
			return m_AxisContribution == Pole.Negative ? -element : element;
		}

		// The element value that moves the action to value through this binding, before inversion (the
		// physical stick, trigger or button); NaN when this binding cannot give that direction.
		internal float ElementFor(float value)
		{
			float sign = m_AxisContribution == Pole.Negative ? -value : value;
			if (m_AxisRange == AxisRange.Full)
				return sign;
			if (sign < 0f)
				return float.NaN;
			return m_AxisRange == AxisRange.Negative ? -sign : sign;
		}
	}

	[Serializable]
	public sealed class InputAction
	{
		[SerializeField] int m_Id;
		[SerializeField] string m_Name;

		InputAction()
		{
		}

		public int id { get { return m_Id; } }
		public string name { get { return m_Name; } }
	}
}
