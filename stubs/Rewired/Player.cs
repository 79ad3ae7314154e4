// Stand-in for Rewired's Player (Rewired is not on these machines): an action's value is what the player's
// enabled controller maps make of their controllers' elements (the largest in size). The stand-in-only feed
// (SetAxis/SetButton, used by the player program and tests) works the gamepad: it moves the stick, trigger or
// button that the player's maps bind to the action; an action that no gamepad map binds is set directly.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public class Player
	{
		readonly Dictionary<int, FedValue> m_Direct = new Dictionary<int, FedValue>();
		readonly Dictionary<int, int> m_FedElements = new Dictionary<int, int>();
		List<ControllerMap> m_Maps;

		internal Player(int id)
		{
			this.id = id;
			controllers = new ControllerHelper(this);
		}

		public int id { get; }
		public ControllerHelper controllers { get; }

		// The player's own copies of the maps in the game's Rewired data.
		internal List<ControllerMap> Maps
		{
			get
			{
				if (m_Maps == null && ReInput.s_Manager != null)
					m_Maps = ReInput.s_Manager.maps.ConvertAll(m => m.Copy());
				return m_Maps ?? new List<ControllerMap>();
			}
		}

		// Stand-in only: press or release an action's gamepad button.
		public void SetButton(int actionId, bool pressed)
		{
			SetAxis(actionId, pressed ? 1f : 0f);
		}

		// Stand-in only: move the gamepad element bound to an action so that it gives value (-1..1), enabled maps
		// first; the element moved before for this action goes back to rest.
		public void SetAxis(int actionId, float value)
		{
			Joystick pad = ReInput.s_Joystick;
			if (m_FedElements.TryGetValue(actionId, out int previous))
			{
				pad?.SetElement(previous, 0f);
				m_FedElements.Remove(actionId);
			}
			SetDirect(actionId, 0f);
			if (value == 0f)
				return;
			foreach (bool enabledOnly in new[] { true, false })
				foreach (ControllerMap map in Maps)
				{
					if (pad == null || map.controllerType != ControllerType.Joystick || (enabledOnly && !map.enabled))
						continue;
					foreach (ActionElementMap binding in map.actionElementMaps)
					{
						float element = binding.actionId == actionId ? binding.ElementFor(value) : float.NaN;
						if (float.IsNaN(element))
							continue;
						pad.SetElement(binding.elementIdentifierId, element);
						m_FedElements[actionId] = binding.elementIdentifierId;
						return;
					}
				}
			SetDirect(actionId, value);
		}

		void SetDirect(int actionId, float value)
		{
			FedValue.Set(m_Direct, actionId, value);
		}

		float Value(int actionId, int frame)
		{
			float best = 0f;
			if (m_Direct.TryGetValue(actionId, out FedValue fed))
				best = fed.At(frame);
			foreach (ControllerMap map in Maps)
			{
				Controller controller = map.enabled ? ReInput.ControllerOf(map.controllerType) : null;
				if (controller == null)
					continue;
				foreach (ActionElementMap binding in map.actionElementMaps)
				{
					if (binding.actionId != actionId)
						continue;
					float value = binding.Contribution(controller.ElementValue(binding.elementIdentifierId, frame));
					if (Mathf.Abs(value) > Mathf.Abs(best))
						best = value;
				}
			}
			return Mathf.Clamp(best, -1f, 1f);
		}

		static int Id(string actionName)
		{
			InputAction action = ReInput.mapping.GetAction(actionName);
			return action != null ? action.id : -1;
		}

		public float GetAxis(int actionId)
		{
			return Value(actionId, Time.frameCount);
		}

		public float GetAxis(string actionName)
		{
			return GetAxis(Id(actionName));
		}

		public bool GetButton(int actionId)
		{
			return Value(actionId, Time.frameCount) != 0f;
		}

		public bool GetButtonDown(int actionId)
		{
			return Value(actionId, Time.frameCount) != 0f && Value(actionId, Time.frameCount - 1) == 0f;
		}

		public bool GetButtonDown(string actionName)
		{
			return GetButtonDown(Id(actionName));
		}

		public bool GetAnyButton()
		{
			foreach (int actionId in m_Direct.Keys)
				if (GetButton(actionId))
					return true;
			foreach (ControllerMap map in Maps)
				foreach (ActionElementMap binding in map.actionElementMaps)
					if (GetButton(binding.actionId))
						return true;
			return false;
		}

		public sealed class ControllerHelper
		{
			internal ControllerHelper(Player player)
			{
				maps = new MapHelper(player);
			}

			public MapHelper maps { get; }
			public Keyboard Keyboard { get { return ReInput.s_Keyboard; } }
			public Mouse Mouse { get { return ReInput.s_Mouse; } }
			public bool hasKeyboard { get { return true; } }
			public bool hasMouse { get { return true; } }
			public IList<Joystick> Joysticks { get { return ReInput.s_Joystick != null ? new[] { ReInput.s_Joystick } : new Joystick[0]; } }
			public int joystickCount { get { return Joysticks.Count; } }

			public Controller GetLastActiveController()
			{
				return ReInput.s_LastActive;
			}

			public sealed class MapHelper
			{
				readonly Player m_Player;

				internal MapHelper(Player player)
				{
					m_Player = player;
				}

				public IEnumerable<ControllerMap> GetAllMapsInCategory(int categoryId, ControllerType controllerType)
				{
					return m_Player.Maps.FindAll(m => m.categoryId == categoryId && m.controllerType == controllerType);
				}

				public ActionElementMap GetFirstElementMapWithAction(Controller controller, int actionId, bool skipDisabledMaps)
				{
					foreach (ControllerMap map in m_Player.Maps)
					{
						if (controller == null || map.controllerType != controller.type || (skipDisabledMaps && !map.enabled))
							continue;
						ActionElementMap binding = map.actionElementMaps.Find(b => b.actionId == actionId);
						if (binding != null)
							return binding;
					}
					return null;
				}
			}
		}
	}
}
