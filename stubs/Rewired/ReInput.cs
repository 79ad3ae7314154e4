// Stand-in for Rewired's ReInput (Rewired is not on these machines): ready while a Rewired InputManager lives;
// players by id, the keyboard, the mouse and the gamepad, the last active controller, the actions by id or name.
using System;
using System.Collections.Generic;

namespace Rewired
{
	public static class ReInput
	{
		internal static InputManager s_Manager;
		internal static readonly Dictionary<int, Player> s_Players = new Dictionary<int, Player>();
		internal static readonly Keyboard s_Keyboard = new Keyboard();
		internal static Mouse s_Mouse = new Mouse();
		internal static Joystick s_Joystick;
		internal static Controller s_LastActive;
		internal static Action<Controller> s_LastActiveChanged;

		public static bool isReady
		{
			get { return s_Manager != null; }
		}

		public static PlayerHelper players { get; } = new PlayerHelper();
		public static ControllerHelper controllers { get; } = new ControllerHelper();
		public static MappingHelper mapping { get; } = new MappingHelper();
		public static TimeHelper time { get; } = new TimeHelper();

		internal static Controller ControllerOf(ControllerType type)
		{
			switch (type)
			{
				case ControllerType.Keyboard: return s_Keyboard;
				case ControllerType.Mouse: return s_Mouse;
				case ControllerType.Joystick: return s_Joystick;
				default: return null;
			}
		}

		// The controller used most recently becomes the last active one: of those in use this frame, the one that
		// started latest; the change delegates hear of it.
		internal static void UpdateLastActive(int frame)
		{
			Controller latest = s_LastActive;
			foreach (Controller controller in new Controller[] { s_Joystick, s_Keyboard, s_Mouse })
			{
				if (controller == null)
					continue;
				if (!controller.IsActive(frame))
				{
					controller.m_ActiveSince = -1;
					continue;
				}
				controller.MarkActive();
				if (controller.m_ActiveSince < 0)
					controller.m_ActiveSince = frame;
				if (latest == null || latest.m_ActiveSince < 0 || controller.m_ActiveSince > latest.m_ActiveSince)
					latest = controller;
			}
			if (latest == s_LastActive)
				return;
			s_LastActive = latest;
			s_LastActiveChanged?.Invoke(latest);
		}

		public sealed class PlayerHelper
		{
			internal PlayerHelper()
			{
			}

			public Player GetPlayer(int playerId)
			{
				// Any id gets a player here, made on first ask and then kept. Rewired returns null
				// for an id its input manager does not define.
				if (!s_Players.TryGetValue(playerId, out Player player))
					s_Players[playerId] = player = new Player(playerId);
				return player;
			}
		}

		public sealed class ControllerHelper
		{
			internal ControllerHelper()
			{
			}

			public void AddLastActiveControllerChangedDelegate(Action<Controller> callback)
			{
				s_LastActiveChanged += callback;
			}

			public void RemoveLastActiveControllerChangedDelegate(Action<Controller> callback)
			{
				s_LastActiveChanged -= callback;
			}
		}

		public sealed class MappingHelper
		{
			internal MappingHelper()
			{
			}

			public InputAction GetAction(int actionId)
			{
				return s_Manager == null ? null : s_Manager.actions.Find(a => a.id == actionId);
			}

			public InputAction GetAction(string actionName)
			{
				return s_Manager == null ? null : s_Manager.actions.Find(a => a.name == actionName);
			}
		}

		public sealed class TimeHelper
		{
			internal TimeHelper()
			{
			}

			public float unscaledTime
			{
				get { return UnityEngine.Time.unscaledTime; }
			}
		}
	}
}
