/*
 * Keeps one rider per controller slot and runs group actions on whichever riders are enabled.
 * Initialize asks RiderServiceLocator for a rider for each index from 0 up to the configured
 * maxPlayer, activates it, and records where it sits in the list. The static members are the
 * public entry points, and each one forwards to the singleton instance. A rider's IsEnabled flag
 * decides whether it takes part in those actions. Activate and Inactivate set that flag from a
 * list of controller slots.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PlayerManager : Singleton<PlayerManager>
{
	private List<IRiderState> _players;
	/// <summary>
	/// Maps a controller index to its position in _players. Initialize creates riders in order, so
	/// key i maps to value i.
	/// </summary>
	private Dictionary<int, int> _playerDictionary;

	[Obsolete("Returns always player 1 - implement better system here!")]
	public static IRiderState FirstPlayer
	{
		get
		{
			return Instance._players[0];
		}
	}

	public static Transform[] PlayerTransforms
	{
		get
		{
			return Instance.CollectTransforms(false);
		}
	}

	/// <summary>
	/// Returns null for an index with no rider, for example an index at or above maxPlayer.
	/// </summary>
	public static IRiderState Get(int index)
	{
		var i = -1;

		if (Instance._playerDictionary.TryGetValue(index, out i))
		{
			return Instance._players[i];
		}

		return null;
	}

	/// <summary>
	/// A rider is enabled when its ActiveSlot is in controllers, not when its list position is.
	/// With {0, 2}, riders in slots 0 and 2 are shown and finished, and the rest stay hidden.
	/// </summary>
	public static void Activate(List<int> controllers)
	{
		Instance.SetActive(controllers);
		Instance.ForEachPlayer(player => player.SetVisible(true), false);

		FinishAll();
	}

	public static void Inactivate()
	{
		Instance.ForEachPlayer(player => player.SetVisible(false), false);

		DeactivateAll();
		// This runs last because the empty list disables every rider. If it ran earlier, the hide
		// and deactivate passes above would skip every rider.
		Instance.SetActive(new List<int>());
	}

	public static void FinishAll()
	{
		Instance.ForEachPlayer(player => player.Finish(), false);
	}

	public static void DeactivateAll()
	{
		Instance.ForEachPlayer(player => player.Deactivate(), false);
	}

	public static void ApplyOffset(Vector3 offset)
	{
		Instance.ForEachPlayer(player =>
		{
			(player.Controller.Vehicle as IVehicleMotion).SetPosition(offset);
			// The seat transform is moved by offset separately from the vehicle's SetPosition
			// call.
			player.Controller.SeatTransform.position += offset;
		}, false);
	}

	public static void TeleportTo(Transform source)
	{
		Instance.ForEachPlayer(player =>
		{
			player.Controller.Teleport(source.position, source.rotation);
		}, false);
	}
	
	public static void RefreshLocomotion()
	{
		Instance.ForEachPlayer(p => (p.Controller.Vehicle as ILocomotionModel).Refresh(), false);
	}

	protected override void Initialize()
	{
		_players = new List<IRiderState>();
		_playerDictionary = new Dictionary<int, int>();

		// With maxPlayer at 0 both collections stay empty, and FirstPlayer's index 0 would throw.
		for (int i = 0; i < Pelnevia.Downhill.Config.GameConfig.ActiveConfig.maxPlayer; i++)
		{
			CreateNewPlayer(i);
		}
	}

	private void CreateNewPlayer(int controllerIndex)
	{
		IRiderState newPlayer = RiderServiceLocator.GetRiderController(controllerIndex);
		_players.Add(newPlayer);
		// Dictionary.Add throws if the same controller index is added twice.
		_playerDictionary.Add(controllerIndex, _players.Count - 1);
		newPlayer.Activate();
	}

	private void SetActive(List<int> controllers)
	{
		for (int i = _players.Count, n = 0; n < i; n++)
		{
			_players[n].IsEnabled = controllers.Contains(_players[n].ActiveSlot);
		}
	}

	/// <summary>
	/// Every caller in this class passes false, so only enabled riders are visited.
	/// </summary>
	private void ForEachPlayer(Action<IRiderState> func, bool forceRun)
	{
		for (int j = _players.Count, n = 0; n < j; n++)
		{
			if (forceRun || _players[n].IsEnabled)
			{
				func(_players[n]);
			}
		}
	}

	/// <summary>
	/// Seat transforms come back in _players order, filtered like ForEachPlayer.
	/// </summary>
	private Transform[] CollectTransforms(bool forceCollect)
	{
		List<Transform> collectedTransforms = new List<Transform>();

		for (int i = Instance._players.Count, n = 0; n < i; n++)
		{
			if (forceCollect || _players[n].IsEnabled)
			{
				collectedTransforms.Add(_players[n].Controller.SeatTransform);
			}
		}

		return collectedTransforms.ToArray();
	}
}
