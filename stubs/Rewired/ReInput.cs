// Stand-in for Rewired's ReInput (Rewired is not on these machines): ready while a Rewired InputManager lives; players by id, one keyboard and mouse, no joysticks.
using System;
using System.Collections.Generic;

namespace Rewired
{
	public static class ReInput
	{
		internal static InputManager s_Manager;
		internal static readonly Dictionary<int, Player> s_Players = new Dictionary<int, Player>();
		internal static readonly Keyboard s_Keyboard = new Keyboard();
		internal static readonly Mouse s_Mouse = new Mouse();

		public static bool isReady
		{
			get { return s_Manager != null; }
		}

		public static PlayerHelper players { get; } = new PlayerHelper();
		public static ControllerHelper controllers { get; } = new ControllerHelper();
		public static MappingHelper mapping { get; } = new MappingHelper();
		public static TimeHelper time { get; } = new TimeHelper();

		public sealed class PlayerHelper
		{
			internal PlayerHelper()
			{
			}

			public Player GetPlayer(int playerId)
			{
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

			// The feed is per action, not per device, so no controller ever becomes the last active one.
			public void AddLastActiveControllerChangedDelegate(Action<Controller> callback)
			{
			}
		}

		public sealed class MappingHelper
		{
			internal MappingHelper()
			{
			}

			public InputAction GetAction(int actionId)
			{
				return new InputAction(actionId);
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
