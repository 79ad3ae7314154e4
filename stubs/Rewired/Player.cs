// Stand-in for Rewired's Player (Rewired is not on these machines): action values by RewiredConsts action id, set through the stand-in-only SetButton/SetAxis feed.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public class Player
	{
		// A value set while Time.frameCount is n is seen from frame n + 1 on; before is what frames up to n see.
		struct Entry
		{
			public float before, value;
			public int frame;
		}

		readonly Dictionary<int, Entry> m_Actions = new Dictionary<int, Entry>();

		internal Player(int id)
		{
			this.id = id;
			controllers = new ControllerHelper();
		}

		public int id { get; }
		public ControllerHelper controllers { get; }

		// Stand-in only: the player program and tests press or release an action.
		public void SetButton(int actionId, bool pressed)
		{
			SetAxis(actionId, pressed ? 1f : 0f);
		}

		// Stand-in only: the player program and tests set an action's axis value (-1..1).
		public void SetAxis(int actionId, float value)
		{
			Entry entry;
			m_Actions.TryGetValue(actionId, out entry);
			if (entry.frame != Time.frameCount)
			{
				entry.before = ValueAt(entry, Time.frameCount);
				entry.frame = Time.frameCount;
			}
			entry.value = value;
			m_Actions[actionId] = entry;
		}

		static float ValueAt(Entry entry, int frame)
		{
			return frame > entry.frame ? entry.value : entry.before;
		}

		float Value(int actionId, int frame)
		{
			Entry entry;
			return m_Actions.TryGetValue(actionId, out entry) ? ValueAt(entry, frame) : 0f;
		}

		public float GetAxis(int actionId)
		{
			return Value(actionId, Time.frameCount);
		}

		public bool GetButton(int actionId)
		{
			return Value(actionId, Time.frameCount) != 0f;
		}

		public bool GetButtonDown(int actionId)
		{
			return Value(actionId, Time.frameCount) != 0f && Value(actionId, Time.frameCount - 1) == 0f;
		}

		public bool GetAnyButton()
		{
			foreach (int actionId in m_Actions.Keys)
				if (GetButton(actionId))
					return true;
			return false;
		}

		public sealed class ControllerHelper
		{
			internal ControllerHelper()
			{
			}

			public MapHelper maps { get; } = new MapHelper();
			public Keyboard Keyboard { get { return ReInput.s_Keyboard; } }
			public Mouse Mouse { get { return ReInput.s_Mouse; } }
			public bool hasKeyboard { get { return true; } }
			public bool hasMouse { get { return true; } }
			public IList<Joystick> Joysticks { get; } = new Joystick[0];
			public int joystickCount { get { return Joysticks.Count; } }

			public Controller GetLastActiveController()
			{
				return null;
			}

			// No controller maps: the feed sets actions directly, without devices or bindings.
			public sealed class MapHelper
			{
				internal MapHelper()
				{
				}

				public IEnumerable<ControllerMap> GetAllMapsInCategory(int categoryId, ControllerType controllerType)
				{
					return new ControllerMap[0];
				}

				public ActionElementMap GetFirstElementMapWithAction(Controller controller, int actionId, bool skipDisabledMaps)
				{
					return null;
				}
			}
		}
	}
}
