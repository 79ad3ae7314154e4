// The race as input sees it: running while a route is loaded for the players (RunController.CurrentRace), ridden by the first player.
public static class RaceState
{
	/// <summary>
	/// True once a route is loaded, earlier than RunController.IsRunning, which waits for
	/// RunStarted.
	/// </summary>
	public static bool IsRunning => RunController.CurrentRace != null;

	public static IRiderState Current => PlayerManager.FirstPlayer;
}
