/*
 * Drives the audio mixer from user settings. At start it loads the mixer group asset, fades the
 * SFX mixer to its off snapshot and pushes the four stored volumes as decibels. It subscribes so
 * that SFX enable and disable events switch snapshots and audio setting changes push the volumes
 * again. The volume properties mirror the last applied settings and have private setters.
 */
using Pelnevia.Framework.Audio;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Manages audio mixer volumes and snapshot transitions
/// </summary>
public class AudioMixerManager : Singleton<AudioMixerManager> {
    /// <summary>
    /// Contains references to various mixer group assets (loaded from Resources)
    /// </summary>
    private MixerGroups m_mixerGroups;

    private int m_masterVolume;
    private int m_uiVolume;
    private int m_musicVolume;
    private int m_fxVolume;

    public int FxVolume {
        get {
            return this.m_fxVolume;
        }
        private set {
            this.m_fxVolume = value;
        }
    }

    public int MasterVolume {
        get {
            return this.m_masterVolume;
        }
        private set {
            this.m_masterVolume = value;
        }
    }

    public int MusicVolume {
        get {
            return this.m_musicVolume;
        }
        private set {
            this.m_musicVolume = value;
        }
    }

    public int UiVolume {
        get {
            return this.m_uiVolume;
        }
        private set {
            this.m_uiVolume = value;
        }
    }

    protected override void Initialize() {
        // Must run first, because every later step reads m_mixerGroups.
        this.LoadMixerGroups();
        this.TransitionToSnapshot(this.m_mixerGroups.SFX, this.m_mixerGroups.SFX_Off, 0.25f);
        this.ApplyVolumes();
        EventBus.AddListener(GameEvent.SfxEnabled, new UnityEngine.Events.UnityAction(this.EnableFx));
        EventBus.AddListener(GameEvent.SfxDisabled, new UnityEngine.Events.UnityAction(this.DisableFx));
        EventBus.AddListener(GameEvent.AudioSettingsChanged, new UnityEngine.Events.UnityAction(this.ApplyVolumes));
    }

    private void ApplyVolumes() {
        UserSettings.AudioSettings audioSettings = SettingsManager.UserSettingsStore.Data.Audio;
        this.m_masterVolume = audioSettings.MasterVolume;
        this.m_uiVolume = audioSettings.UIVolume;
        this.m_fxVolume = audioSettings.FXVolume;
        this.m_musicVolume = audioSettings.MusicVolume;
        // All four parameters are set on the Master mixer, so these names must match the
        // parameters that mixer exposes.
        this.m_mixerGroups.Master.SetFloat("VolMaster", this.ToDecibels(this.m_masterVolume));
        this.m_mixerGroups.Master.SetFloat("VolUI", this.ToDecibels(this.m_uiVolume));
        this.m_mixerGroups.Master.SetFloat("VolMusic", this.ToDecibels(this.m_musicVolume));
        this.m_mixerGroups.Master.SetFloat("VolSFX", this.ToDecibels(this.m_fxVolume));
    }

    /// <summary>
    /// Treats 100 as unity. 100 gives log10(1)·20 = 0 dB and 50 gives about -6 dB. 0 is floored to
    /// 0.0001 and yields -80 dB instead of negative infinity. Values above 100 boost the level, so
    /// 200 gives about +6 dB.
    /// </summary>
    private float ToDecibels(int a) {
        return global::UnityEngine.Mathf.Log10(global::UnityEngine.Mathf.Max(0.0001f, (float)a * 0.01f)) * 20f;
    }

    private void LoadMixerGroups() {
        this.m_mixerGroups = global::UnityEngine.Resources.Load<MixerGroups>(ConfigPaths.AudioMixerGroupsPath);
    }

    /// <summary>
    /// Blends mixer a fully, with weight 1, into snapshot b over c seconds.
    /// </summary>
    private void TransitionToSnapshot(AudioMixer a, AudioMixerSnapshot b, float c) {
        a.TransitionToSnapshots(new global::UnityEngine.Audio.AudioMixerSnapshot[]
        {
            b
        }, new float[]
        {
            1f
        }, c);
    }

    private void EnableFx() {
        this.TransitionToSnapshot(this.m_mixerGroups.SFX, this.m_mixerGroups.SFX_On, 0.25f);
    }

    private void DisableFx() {
        this.TransitionToSnapshot(this.m_mixerGroups.SFX, this.m_mixerGroups.SFX_Off, 0.25f);
    }
}
