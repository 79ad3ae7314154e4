using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneController : Singleton<SceneController> {

	private bool sceneLoaded;
	private Transform targetTransform;

	protected override void Initialize() {
		EventBus.AddListener(CheatEventId.LoadMenuScene, DelegateCanvasLightingActionUp);
		EventBus.AddListener(CheatEventId.UnloadMenuScene, DelegateCanvasLightingActionDown);
	}

	private void DelegateCanvasLightingActionUp() {
		EventBus.AddListener(WorldEvent.OnVisualsLoaded, NightModeLoadLightSettings);
		EventBus.AddListener(WorldEvent.OnDynamicLoadPlayer, ResetPlayer);
		StartCoroutine(StartLoadScene_NightLight());
	}

	private IEnumerator StartLoadScene_NightLight() {
		EventBus.Publish(GameEvent.StartSceneLoad);

		if (!sceneLoaded) {
			Application.backgroundLoadingPriority = ThreadPriority.High;
			yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(MenuScenePaths.MenuScenePath, UnityEngine.SceneManagement.LoadSceneMode.Additive);
			Application.backgroundLoadingPriority = ThreadPriority.Normal;
		}
		sceneLoaded = true;
		yield return null;

		NightModeLoadLightSettings();
		yield return null;
		yield return Get_StickmanTransform();

		EventBus.Publish(GameEvent.EndSceneLoad);
		Scheduler.Resume();
	}

	private void DelegateCanvasLightingActionDown() {
		EventBus.RemoveListener(WorldEvent.OnVisualsLoaded, NightModeLoadLightSettings);
		EventBus.RemoveListener(WorldEvent.OnDynamicLoadPlayer, ResetPlayer);
		StartCoroutine(UnloadScene_NightLight());
	}

	private IEnumerator UnloadScene_NightLight() {
		Scheduler.Pause();

		if (sceneLoaded) {
			yield return UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(MenuScenePaths.MenuScenePath);
		}
		sceneLoaded = false;
	}

	private void NightModeLoadLightSettings() {
		EnvironmentLighting lighting = GameObject.FindObjectOfType<EnvironmentLighting>();
		lighting.Apply();
		Log.Write(LogLevel.Warning, "ADD NIGHT MODE LIGHTSETTINGS HERE!");
	}

	private IEnumerator Get_StickmanTransform() {
		GameObject playerPosition = null;
		while (playerPosition == null){
			playerPosition = GameObject.Find("PlayerPosition");
			yield return null;		//Wait until the sceneloader has loaded the player position
		}
		targetTransform = playerPosition.transform;
		ResetPlayer();
	}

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
