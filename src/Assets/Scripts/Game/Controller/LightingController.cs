/*
 * Loads and unloads the menu scene additively, driven by cheat events. Loading applies environment
 * lighting and moves the first player to the scene's PlayerPosition object. Loading also registers
 * listeners so later visuals-loaded and dynamic player-load events reapply lighting and reset the
 * player; unloading removes them. The sceneLoaded flag keeps the scene from being loaded twice or
 * unloaded when absent. Loading is wrapped in start and end scene-load events and resumes the
 * Scheduler; unloading pauses it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneController : Singleton<SceneController> {

	private bool sceneLoaded;
	private Transform targetTransform;

	protected override void Initialize() {
		EventBus.AddListener(CheatEventId.LoadMenuScene, OnLoadMenuScene);
		EventBus.AddListener(CheatEventId.UnloadMenuScene, OnUnloadMenuScene);
	}

	private void OnLoadMenuScene() {
		EventBus.AddListener(WorldEvent.OnVisualsLoaded, ApplyEnvironmentLighting);
		EventBus.AddListener(WorldEvent.OnDynamicLoadPlayer, ResetPlayer);
		StartCoroutine(LoadMenuSceneRoutine());
	}

	private IEnumerator LoadMenuSceneRoutine() {
		EventBus.Publish(GameEvent.StartSceneLoad);

		if (!sceneLoaded) {
			// Background loading runs at high priority only for this scene load and returns to
			// normal afterwards.
			Application.backgroundLoadingPriority = ThreadPriority.High;
			yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(MenuScenePaths.MenuScenePath, UnityEngine.SceneManagement.LoadSceneMode.Additive);
			Application.backgroundLoadingPriority = ThreadPriority.Normal;
		}
		sceneLoaded = true;
		yield return null;

		ApplyEnvironmentLighting();
		yield return null;
		yield return FindPlayerPosition();

		EventBus.Publish(GameEvent.EndSceneLoad);
		Scheduler.Resume();
	}

	private void OnUnloadMenuScene() {
		EventBus.RemoveListener(WorldEvent.OnVisualsLoaded, ApplyEnvironmentLighting);
		EventBus.RemoveListener(WorldEvent.OnDynamicLoadPlayer, ResetPlayer);
		StartCoroutine(UnloadMenuSceneRoutine());
	}

	private IEnumerator UnloadMenuSceneRoutine() {
		Scheduler.Pause();

		if (sceneLoaded) {
			yield return UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(MenuScenePaths.MenuScenePath);
		}
		sceneLoaded = false;
	}

	private void ApplyEnvironmentLighting() {
		EnvironmentLighting lighting = GameObject.FindObjectOfType<EnvironmentLighting>();
		lighting.Apply();
		Log.Write(LogLevel.Warning, "ADD NIGHT MODE LIGHTSETTINGS HERE!");
	}

	/// <summary>
	/// Polls by object name once per frame until the scene provides the spawn marker, then resets
	/// the player to it.
	/// </summary>
	private IEnumerator FindPlayerPosition() {
		GameObject playerPosition = null;
		while (playerPosition == null){
			playerPosition = GameObject.Find("PlayerPosition");
			yield return null;		//Wait until the sceneloader has loaded the player position
		}
		targetTransform = playerPosition.transform;
		ResetPlayer();
	}

	/// <summary>
	/// Does nothing until FindPlayerPosition has stored a target. It then hides the first player,
	/// teleports it, resets its vehicle as an ILocomotionModel and calls Finish.
	/// </summary>
	private void ResetPlayer() {
		if (targetTransform == null) {
			return;
		}
		IRiderState player = PlayerManager.FirstPlayer;
		player.SetVisible(false);
		player.Controller.Teleport(targetTransform.position, targetTransform.rotation);
		(player.Controller.Vehicle as ILocomotionModel).Reset();
		player.Finish();
	}
}
