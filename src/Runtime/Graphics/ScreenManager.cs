/*
 * Keeps one menu camera rig and one gameplay rig. Each is instantiated from Resources the first
 * time SceneFlow's MenuEntered or GameEntered event asks for it, and is reused after that. Showing
 * one rig deactivates the other, makes the shown rig the static CurrentScreen, initializes it and
 * hands its active camera to GeoChunkManager. The post effects flag comes from graphics settings
 * and is pushed to the ScreenFitters collected from both rigs on each settings change and rig
 * activation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Switches between the menu and in-game camera rigs and applies the post effects setting to them
/// </summary>
public class ScreenManager : Singleton<ScreenManager> {
    public static IEaseAnimator MenuPanel {
        get {
            return ScreenManager.Instance.m_menuBackdropInstance;
        }
    }

    public static CameraHolder GamePanel {
        get {
            return ScreenManager.Instance.m_inGameBackdropInstance;
        }
    }

    public static IAnimatable CurrentScreen {
        get {
            return ScreenManager.m_currentHandler;
        }
        private set {
            ScreenManager.m_currentHandler = value;
        }
    }

    protected override void Initialize() {
        EventBus.AddListener(CheatEventId.MenuEntered, new UnityEngine.Events.UnityAction(this.ShowMenuRig));
        EventBus.AddListener(CheatEventId.GameEntered, new UnityEngine.Events.UnityAction(this.ShowGameRig));
        EventBus.AddListener(GameEvent.GraphicsSettingsChanged, new UnityEngine.Events.UnityAction(this.ApplyPostEffectsSetting));
        // This runs before any rig exists, so here it only records the flag, and fitters receive
        // it when their rig is activated.
        this.ApplyPostEffectsSetting();
    }

    private void ApplyPostEffectsSetting() {
        this.m_enablePostEffects = SettingsManager.UserSettingsStore.Data.Graphics.PostEffects;
        this.UpdatePostEffects();
    }

    private void ShowMenuRig() {
        if(this.m_inGameBackdropInstance != null) {
            this.m_inGameBackdropInstance.gameObject.SetActive(false);
        }
        if(this.m_menuBackdropInstance == null) {
            this.m_menuBackdropInstance = this.LoadPrefab<CameraMoveController>(CameraPaths.MenuCameraPath);
            // Collecting with includeInactive set to true also catches fitters on disabled
            // children. This runs once per rig, because each prefab is loaded only once.
            this.m_postEffectSupportingStuffs.AddRange(this.m_menuBackdropInstance.GetComponentsInChildren<ScreenFitter>(true));
        }
        this.ActivateRig(this.m_menuBackdropInstance);
    }

    private void ShowGameRig() {
        if(this.m_menuBackdropInstance != null) {
            this.m_menuBackdropInstance.gameObject.SetActive(false);
        }
        if(this.m_inGameBackdropInstance == null) {
            this.m_inGameBackdropInstance = this.LoadPrefab<CameraRigController>(CameraPaths.PlayCameraPath);
            this.m_postEffectSupportingStuffs.AddRange(this.m_inGameBackdropInstance.GetComponentsInChildren<ScreenFitter>(true));
        }
        this.ActivateRig(this.m_inGameBackdropInstance);
    }

    /// <summary>
    /// CurrentScreen is set before Initialize is called through it, and the camera handed to
    /// GeoChunkManager is read after Initialize has run.
    /// </summary>
    private void ActivateRig(CameraRigBase a) {
        a.gameObject.SetActive(true);
        ScreenManager.CurrentScreen = a;
        ScreenManager.CurrentScreen.Initialize();
        this.UpdatePostEffects();
        GeoChunkManager.SetCamera(ScreenManager.CurrentScreen.ActiveCamera);
    }

    // Loads a prefab from Resources, instantiates it and returns its component of type T
    private T LoadPrefab<T>(string a) where T : Component {
        GameObject original = global::UnityEngine.Resources.Load<GameObject>(a);
        GameObject gameObject = global::UnityEngine.Object.Instantiate<global::UnityEngine.GameObject>(original);
        // GetComponent returns null when the instantiated root has no T component.
        return gameObject.GetComponent<T>();
    }

    private void UpdatePostEffects() {
        for(int i = 0; i < this.m_postEffectSupportingStuffs.Count; i++) {
            this.m_postEffectSupportingStuffs[i].SetVisible(this.m_enablePostEffects);
            if(this.m_menuBackdropInstance != null) {
                this.m_menuBackdropInstance.SetPostEffectsEnabled(this.m_enablePostEffects);
            }
            if(this.m_inGameBackdropInstance != null) {
                this.m_inGameBackdropInstance.SetPostEffectsEnabled(this.m_enablePostEffects);
            }
        }
    }

    private bool m_enablePostEffects = true;
    private CameraMoveController m_menuBackdropInstance;
    private CameraRigController m_inGameBackdropInstance;
    private List<ScreenFitter> m_postEffectSupportingStuffs = new List<ScreenFitter>();
    /// <summary>
    /// Static, so CurrentScreen is shared by all ScreenManager instances and outlives any one of
    /// them.
    /// </summary>
    private static IAnimatable m_currentHandler;
}
