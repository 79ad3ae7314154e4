/*
 * Drives a run's lifecycle through EventBus events. StartRun enables the joined controllers'
 * riders, checks that the trail is active, and loads the route. OnRouteLoaded then places the
 * riders at the spawn point, and OnRouteReady starts the score and stats sessions, subscribes the
 * run handlers and calls SetupRun. Handlers add and remove their own listeners so that each event
 * only acts in the right phase. Pause and Resume swap with each other, RunStarted is armed once
 * per setup, and StartRun stays unsubscribed until the scene is unloaded. CleanupTrail tears the
 * run down and unloads the scene, and the joined controller list carries over to the next run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pelnevia.Framework.EventSystem;

public class RunController : Singleton<RunController>
{
	/// <summary>
	/// Set true on RunStarted, cleared when a section finishes or the run is cleaned up.
	/// </summary>
	private bool isRunning;
	/// <summary>
	/// Set when a trail completion submits a time and cleared at start and restart. Together with
	/// the config flag, it gates the delayed Logout during cleanup.
	/// </summary>
	private bool highScorePostSend;

	/// <summary>
	/// Holds no duplicates, because HandleControllers checks Contains before adding.
	/// </summary>
	private List<int> _controllerIndicies;
	private SceneLoader sceneLoader;
	private TrackRoute currentTrail;
	/// <summary>
	/// Records the Scheduler state when feedback opens, so closing feedback only resumes a clock
	/// that was running.
	/// </summary>
	private bool wasRunning;

	public static TrackRoute CurrentRace => Instance.currentTrail;

	public static void Join(int controllerIndex)
	{
		Instance.HandleControllers(controllerIndex, true);
	}

	public static void Disjoin(int controllerIndex)
	{
		Instance.HandleControllers(controllerIndex, false);
	}

	public static bool IsRunning => Instance.isRunning;

	// Submit pressed while a menu is up: the selected button does what it names (Continue's own prompt resumes the run), nothing more.
	public static void OnPauseButton(IRiderState player)
	{
	}

	/// <summary>
	/// Joining an index that is already present, or leaving an absent one, does nothing and logs
	/// nothing.
	/// </summary>
	private void HandleControllers(int controllerIndex, bool addToList)
	{
		if(addToList)
		{
			if(!_controllerIndicies.Contains(controllerIndex))
			{
				Log.Write("Player " + controllerIndex + " joined!");
				_controllerIndicies.Add(controllerIndex);
			}
		}
		else
		{
			if(_controllerIndicies.Contains(controllerIndex))
			{
				Log.Write("Player " + controllerIndex + " left!");
				_controllerIndicies.Remove(controllerIndex);
			}
		}
	}

	protected override void Initialize()
	{
		_controllerIndicies = new List<int>();
		EventBus.AddListener(CheatEventId.StartRun, StartRun);

		isRunning = false;

		// Controller 0 is always joined at startup.
		Join(0);

		sceneLoader = this.GetComponent<SceneLoader>(true);

		if(Pelnevia.Downhill.Config.GameConfig.ActiveConfig.socialAPICreateNewPlayerOnReset)
		{
			Scheduler.DelayedCall(CreateNewPlayerOnStart, 2);
		}
	}

	private void CleanupTrail()
	{
		isRunning = false;

		if(Pelnevia.Downhill.Config.GameConfig.ActiveConfig.socialAPICreateNewPlayerOnReset
		&& highScorePostSend)
		{
			Scheduler.DelayedCall(CreateNewPlayerOnReset, 2);
		}

		EventBus.RemoveListener(CheatEventId.EndRun, CleanupTrail);
		currentTrail.Stop();
		EventBus.RemoveListener(CheatEventId.EndRun, CleanupTrail);

		EventBus.RemoveListener(GameEvent.SectionEnded, OnSectionFinished);
		EventBus.RemoveListener(GameEvent.TrailCompleted, OnTrailCompleted);
		EventBus.RemoveListener(PauseMenuEvent.Restart, OnRestartTrail);
		EventBus.RemoveListener(PauseMenuEvent.NextSection, OnNextSection);
		EventBus.RemoveListener(FeedbackEvent.Opened, OnFeedbackOpened);
		EventBus.RemoveListener(PauseMenuEvent.Open, OnPause);
		EventBus.RemoveListener(PauseMenuEvent.Resume, OnResume);
		EventBus.RemoveListener(GameEvent.RunStarted, OnRunStarted);
		EventBus.RemoveListener(FeedbackEvent.Closed, OnFeedbackClosed);

		// Riders are hidden and disabled before RunStopped is published. StartRun is re-armed only
		// in the unload callback, so no run can start while the scene unloads.
		Scheduler.Pause();
		PlayerManager.Inactivate();
		EventBus.Publish(GameEvent.RunStopped);
		sceneLoader.UnloadScene(OnSceneUnloaded);
	}

	private void OnSceneUnloaded()
	{
		EventBus.AddListener(CheatEventId.StartRun, StartRun);
	}

	private void StartRun()
	{
		// Unsubscribing first keeps a second StartRun from starting another load while this one is
		// in progress.
		EventBus.RemoveListener(CheatEventId.StartRun, StartRun);
		EventBus.Publish(GameEvent.LevelLoading);

		PlayerManager.Activate(_controllerIndicies);
		// Activate shows and finishes the joined riders, and they then stay deactivated while the
		// route loads.
		PlayerManager.DeactivateAll();

		Pelnevia.Downhill.Mountain mountain = TrackSelector.GetCurrentMountain();
		Trail trail = TrackSelector.GetCurrentRouteInfo();
		if(!trail.IsActive(TrackSelector.CurrentGameMode.ID, TrackSelector.TimeOfDay))
		{
			throw new InvalidOperationException("Trying to start trail/mode/tod combination which is not unlocked yet!");
		}
		string mountainName = mountain.ShortName;
		string trailName = trail.Name;
		highScorePostSend = false;
		// OnRouteReady reads currentTrail, so it depends on OnRouteLoaded having run first.
		sceneLoader.LoadRoute(mountainName, trailName, TrackSelector.TimeOfDay, OnRouteLoaded, OnRouteReady);
	}

	private void OnRouteLoaded(TrackRoute newTrail)
	{
		currentTrail = newTrail;
		currentTrail.Begin();

		PlayerManager.FinishAll();
		PlayerManager.TeleportTo(currentTrail.GetCurrentSection().SpawnPoint);

		ScreenManager.GamePanel.ResetBlend(0f, -1);
		ScreenManager.GamePanel.ResetView();
		ScreenManager.GamePanel.SetRotation(TrackSelector.GetCurrentMountain().Rotation);
		EventBus.Publish(GameEvent.LevelLoaded);
	}

	private void OnRouteReady()
	{
		sceneLoader.ActivateScene();
		ScoreSubmitter.StartSession(TrackSelector.CurrentGameMode);
		// Seat count and wheels are taken from the first list entry's rider, whose vehicle must be
		// an ILocomotionModel.
		StatsTracker.BeginSession(TrackSelector.GetCurrentMountain().Name, PlayerManager.FirstPlayer.SeatCount, (PlayerManager.FirstPlayer.Controller.Vehicle as ILocomotionModel).Wheels);

		// These listeners are removed in CleanupTrail.
		EventBus.AddListener(CheatEventId.EndRun, CleanupTrail);
		EventBus.AddListener(GameEvent.SectionEnded, OnSectionFinished);
		EventBus.AddListener(GameEvent.TrailCompleted, OnTrailCompleted);
		EventBus.AddListener(PauseMenuEvent.NextSection, OnNextSection);
		EventBus.AddListener(FeedbackEvent.Opened, OnFeedbackOpened);
		EventBus.AddListener(PauseMenuEvent.Restart, OnRestartTrail);

		Resources.UnloadUnusedAssets();

		SetupRun(false);

		// Scheduler.Reset follows SetupRun, which has already resumed the Scheduler.
		Scheduler.Reset();
	}

	/// <summary>
	/// soft is true when advancing to a new section, giving a blend of 3f instead of 0f. This runs
	/// for every section and restart, so OnPause is removed before it is added again.
	/// </summary>
	private void SetupRun(bool soft)
	{
		PlayerManager.FinishAll();
		PlayerManager.TeleportTo(currentTrail.GetCurrentSection().SpawnPoint);
		PlayerManager.RefreshLocomotion();
		Scheduler.Resume();

		ScreenManager.GamePanel.ResetBlend(soft ? 3f : 0f, -1);
		EventBus.Publish(EventType_ScreenState.PlayScreen);
		EventBus.Publish(GameEvent.RunReady);
		EventBus.AddListener(GameEvent.RunStarted, OnRunStarted);
		EventBus.Publish(GameEvent.InGameUIInitialize);
		EventBus.RemoveListener(PauseMenuEvent.Open, OnPause);
		EventBus.AddListener(PauseMenuEvent.Open, OnPause);
	}

	/// <summary>
	/// Removes itself so that only the first RunStarted after a setup starts the Scheduler.
	/// OnTrailCompleted also calls it directly.
	/// </summary>
	private void OnRunStarted()
	{
		EventBus.RemoveListener(GameEvent.RunStarted, OnRunStarted);
		isRunning = true;
		Scheduler.Start();
	}

	private void OnNextSection()
	{
		StatsTracker.StartGameplay();
		ContinueRun();
	}

	/// <summary>
	/// Replays both load callbacks on the already loaded route without reloading the scene. This
	/// calls Begin again and starts new score and stats sessions.
	/// </summary>
	private void OnRestartTrail()
	{
		highScorePostSend = false;
		OnRouteLoaded(currentTrail);
		OnRouteReady();
	}

	private void ContinueRun()
	{
		// Armed by OnSectionFinished. Removing it here means each SectionContinue advances exactly
		// one section.
		EventBus.RemoveListener(GameEvent.SectionContinue, ContinueRun);
		if(TrackSelector.CurrentGameMode.resetTimeEachTry)
		{
			Scheduler.Reset();
		}
		currentTrail.AdvanceSection();
		SetupRun(true);
	}

	private void StopRun()
	{
		isRunning = false;
		Scheduler.Stop();
		EventBus.Publish(GameEvent.RunStopped);
	}

	private void OnSectionFinished()
	{
		StatsTracker.FinishGameplay();
		ScoreSubmitter.Warmup();
		EventBus.Publish(GameEvent.SectionFinished);
		// SectionContinue is armed before StopRun publishes RunStopped.
		EventBus.AddListener(GameEvent.SectionContinue, ContinueRun);
		StopRun();
	}

	/// <summary>
	/// Swapping Open for Resume means a second Open while paused is ignored.
	/// </summary>
	private void OnPause()
	{
		EventBus.RemoveListener(PauseMenuEvent.Open, OnPause);
		EventBus.RemoveListener(PauseMenuEvent.ShowResults, OnShowResults);
		EventBus.AddListener(PauseMenuEvent.Resume, OnResume);
		Scheduler.Pause();
		EventBus.Publish(GameEvent.GamePaused);
		EventBus.Publish(EventType_ScreenState.PauseScreen);
	}

	private void OnShowResults()
	{
		EventBus.RemoveListener(PauseMenuEvent.Open, OnPause);
		EventBus.RemoveListener(PauseMenuEvent.ShowResults, OnShowResults);
		EventBus.AddListener(PauseMenuEvent.Resume, OnResume);
		EventBus.Publish(GameEvent.ResultsShown);
		Scheduler.Pause();

		// The config flag picks the highscore screen over the result screen.
		if(Pelnevia.Downhill.Config.GameConfig.ActiveConfig.highscoreScreenShowcaseMode)
		{
			EventBus.Publish(EventType_ScreenState.HighscoreScreen);
		}
		else
		{
			EventBus.Publish(EventType_ScreenState.ResultScreen);
		}
	}

	private void OnResume()
	{
		EventBus.RemoveListener(PauseMenuEvent.Resume, OnResume);
		EventBus.AddListener(PauseMenuEvent.Open, OnPause);
		// ShowResults is listened for only while currentTrail.IsFinished is true.
		UpdateResultsListener();
		Scheduler.Resume();
		EventBus.Publish(EventType_ScreenState.PlayScreen);
		EventBus.Publish(GameEvent.Resumed);
		EventBus.Publish(GameEvent.MenuClosed);
	}

	private void UpdateResultsListener()
	{
		if(currentTrail.IsFinished)
		{
			EventBus.AddListener(PauseMenuEvent.ShowResults, OnShowResults);
		}
		else
		{
			EventBus.RemoveListener(PauseMenuEvent.ShowResults, OnShowResults);
		}
	}

	private void OnFeedbackOpened()
	{
		EventBus.AddListener(FeedbackEvent.Closed, OnFeedbackClosed);
		wasRunning = Scheduler.IsRunning();
		Scheduler.Pause();
	}

	private void OnFeedbackClosed()
	{
		EventBus.RemoveListener(FeedbackEvent.Closed, OnFeedbackClosed);
		if(wasRunning)
		{
			Scheduler.Resume();
			EventBus.Publish(GameEvent.Resumed);
		}
	}

	private void OnTrailCompleted()
	{
		bool finished = currentTrail.IsFinished;
		// For example, a CurrentSection of 3 submits the elapsed time under index 2.
		int index = currentTrail.CurrentSection - 1;

		highScorePostSend = true;
		ScoreSubmitter.CurrentSession.SubmitSectionTime(index, Scheduler.GetElapsed());
		StatsTracker.RestartLevel();
		AnalyticsTracker.TrackFinish();
		if(finished)
		{
			StatsTracker.RecordCheckpoint();
			UpdateResultsListener();
			ScoreSubmitter.EndSession();
		}
		Scheduler.Reset();
		StatsTracker.ResetLevelStats();
		// Calling OnRunStarted directly sets isRunning and restarts the Scheduler after the Reset
		// above.
		OnRunStarted();
	}

	/// <summary>
	/// Both delayed calls run Logout with a callback that only logs success or failure.
	/// </summary>
	private static void CreateNewPlayerOnStart()
	{
		SocialManager socialManager = SocialManager.Instance2;
		socialManager.Logout(OnNewPlayerCreated);
	}

	private static void CreateNewPlayerOnReset()
	{
		SocialManager socialManager = SocialManager.Instance2;
		socialManager.Logout(OnNewPlayerCreatedOnReset);
	}

	private static void OnNewPlayerCreated(bool success)
	{
		Log.Write(success ? "Created new player!" : "Failed to create new player!");
	}

	private static void OnNewPlayerCreatedOnReset(bool success)
	{
		Log.Write(success ? "Created new player!" : "Failed to create new player!");
	}
}
