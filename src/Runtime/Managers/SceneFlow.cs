/*
 * Tracks load progress as Idle, Pending or Complete and turns each transition into bus events.
 * BeginLoad enters the menu, CompleteLoad enters the game, and idle resets or the end of gameplay
 * return to the main menu. It also intercepts application quit so that both settings stores are
 * saved before the process exits.
 */
using System;
using Pelnevia.Framework.EventSystem;
using UnityEngine;

/// <summary>
/// Responsible for global logic and notifications related to overall Game State Changes
/// </summary>
public class SceneFlow : Singleton<SceneFlow>
{
	public static SceneFlow.SceneFlowState State {
		get {
			return SceneFlow.Instance.m_state;
		}
	}

	public static void BeginLoad() {
		// Captured before SetPending. Only a call from Idle shows the main menu; a call from
		// Pending or Complete shows the in-game menu.
		bool flag = SceneFlow.Instance.m_state == SceneFlowState.Idle;
		if(SceneFlow.Instance.m_state == SceneFlowState.Complete) {
			EventBus.Publish(CheatEventId.GameLeft);
		}
		SceneFlow.Instance.SetPending();
		EventBus.Publish(CheatEventId.MenuEntered);
		if(flag) {
			EventBus.Publish(EventType_ScreenState.MainMenuScreen);
			return;
		}
		EventBus.Publish(EventType_ScreenState.GameMenuScreen);
	}

	public static void CompleteLoad() {
		if(SceneFlow.Instance.m_state == SceneFlowState.Pending) {
			EventBus.Publish(CheatEventId.MenuLeft);
		}
		SceneFlow.Instance.SetComplete();
		EventBus.Publish(CheatEventId.GameEntered);
	}

	protected override void Initialize() {
		Application.wantsToQuit += new Func<bool>(this.OnWantsToQuit);
		this.m_state = SceneFlowState.Idle;
		EventBus.AddListener(GameEvent.Boot, new UnityEngine.Events.UnityAction(this.ResetState));
		EventBus.AddListener(AppEvent.QuitRequested, new UnityEngine.Events.UnityAction(this.OnQuitRequested));
		EventBus.AddListener(PauseMenuEvent.ResettingFromIdle, new UnityEngine.Events.UnityAction(this.ReturnToStart));
		EventBus.AddListener(GameEvent.GAMEPLAY_ENDED, new UnityEngine.Events.UnityAction(this.ReturnToStart));
	}

	private void SetPending() {
		this.m_state = SceneFlowState.Pending;
	}

	private void SetComplete() {
		this.m_state = SceneFlowState.Complete;
	}

	/// <summary>
	/// This path ignores the return value and runs the same save-then-quit sequence.
	/// </summary>
	private void OnQuitRequested() {
		this.OnWantsToQuit();
	}

	/// <summary>
	/// On the first quit attempt this saves, schedules QuitApplication and returns false, which
	/// cancels that quit. QuitApplication then sets m_confirmedQuit and calls Application.Quit,
	/// which re-enters here, skips saving and returns true.
	/// </summary>
	private bool OnWantsToQuit() {
		if(!this.m_confirmedQuit) {
			this.SaveBeforeQuit(new Action(this.QuitApplication));
		}
		return !this.m_quitting;
	}

	private void SaveBeforeQuit(Action a) {
		this.m_quitting = true;
		SettingsManager.ProfileStore.Save(true);
		SettingsManager.UserSettingsStore.Save(true);
		Scheduler.DoActionNextFrame(a, 1);
	}

	private void QuitApplication() {
		this.m_confirmedQuit = true;
		this.m_quitting = false;
		Application.Quit();
	}

	// An idle reset or the demo's end starts over: the run (if any) is left, then the main menu shows.
	private void ReturnToStart() {
		if(this.m_state == SceneFlowState.Complete) {
			EventBus.Publish(CheatEventId.GameLeft);
		}
		this.ResetState();
		// ResetState must come first so that BeginLoad sees Idle, shows MainMenuScreen and does
		// not publish GameLeft a second time.
		BeginLoad();
	}

	private void ResetState() {
		this.m_state = SceneFlowState.Idle;
	}

	private SceneFlowState m_state;
	private bool m_quitting;
	private bool m_confirmedQuit;

	public enum SceneFlowState
	{
		Idle = 0,
		Pending = 10,
		Complete = 100
	}
}
