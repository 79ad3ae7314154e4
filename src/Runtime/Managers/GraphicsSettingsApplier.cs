/*
 * Applies stored display and graphics settings to Unity's Screen and QualitySettings and to a
 * global shader value. It does this once at start and again on each DisplaySettingsChanged or
 * GraphicsSettingsChanged event. Shadow, particle and water values are looked up per quality slot
 * in a GraphicsConfig asset loaded from Resources.
 */
using System;
using Pelnevia.Downhill.Config;
using UnityEngine;

/// <summary>
/// Applies the user's display and graphics settings to the screen and quality settings
/// </summary>
public class GraphicsSettingsApplier : Singleton<GraphicsSettingsApplier>{
    private GraphicsConfig m_graphicsConfig;

    protected override void Initialize() {
        // Loaded before the first apply, because each Apply helper for shadows, particles and
        // water reads m_graphicsConfig.
        this.m_graphicsConfig = global::UnityEngine.Resources.Load<GraphicsConfig>(ConfigPaths.GraphicsConfigPath);
        this.ApplyDisplaySettings();
        this.ApplyGraphicsSettings();
        EventBus.AddListener(GameEvent.GraphicsSettingsChanged, new UnityEngine.Events.UnityAction(this.ApplyGraphicsSettings));
        EventBus.AddListener(GameEvent.DisplaySettingsChanged, new UnityEngine.Events.UnityAction(this.ApplyDisplaySettings));
    }

    private void ApplyDisplaySettings() {
        UserSettings.DisplaySettings displaySettings = SettingsManager.UserSettingsStore.Data.Display;
        bool isFullScreen = displaySettings.FullScreen;
        global::UnityEngine.Resolution resolution = displaySettings.Resolution;
        // Calls SetResolution only when the resolution or the full-screen flag differs, so
        // applying unchanged settings again does not reset the display.
        if(!global::UnityEngine.Screen.currentResolution.Equals(resolution) || global::UnityEngine.Screen.fullScreen != isFullScreen) {
            global::UnityEngine.Screen.SetResolution(resolution.width, resolution.height, isFullScreen, resolution.refreshRate);
        }
        // With VSync on, each frame waits for one vertical blank; a value of 0 disables the wait.
        global::UnityEngine.QualitySettings.vSyncCount = ((!displaySettings.VSync) ? 0 : 1);
    }

    private void ApplyGraphicsSettings() {
        UserSettings.GraphicSettings graphicSettings = SettingsManager.UserSettingsStore.Data.Graphics;
        this.ApplyShadows(graphicSettings.ShadowQuality);
        global::UnityEngine.QualitySettings.anisotropicFiltering = ((!graphicSettings.AnisotropicFiltering) ? AnisotropicFiltering.Disable : AnisotropicFiltering.Enable);
        this.ApplyParticles(graphicSettings.Particles);
        this.ApplyWater(graphicSettings.Water);
    }

    private void ApplyShadows(SlotKind a) {
        GraphicsConfig.ShadowSettings shadows = this.m_graphicsConfig.GetQualityLevel(a).shadows;
        global::UnityEngine.QualitySettings.shadows = shadows.quality;
        QualitySettings.shadowDistance = shadows.distance;
        QualitySettings.shadowCascades = shadows.cascades;
        QualitySettings.shadowResolution = shadows.resolution;
        // The projection stays StableFit whatever slot is chosen.
        global::UnityEngine.QualitySettings.shadowProjection = ShadowProjection.StableFit;
    }

    private void ApplyParticles(SlotKind a) {
        GraphicsConfig.ParticleSettings particles = this.m_graphicsConfig.GetQualityLevel(a).particles;
        QualitySettings.particleRaycastBudget = particles.rayCastBudget;
        QualitySettings.softParticles = particles.softParticles;
    }

    private void ApplyWater(SlotKind a) {
        GraphicsConfig.WaterSettings water = this.m_graphicsConfig.GetQualityLevel(a).water;
        // Sets the value for every shader at once; the sample count is cast because SetGlobalFloat
        // takes a float.
        Shader.SetGlobalFloat("_VOLUME_SHADOW_STEPS", (float)water.shadowSamples);
    }
}
