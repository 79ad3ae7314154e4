/*
 * Applies the user's graphics settings to this camera's post-processing layer and volume and to
 * its volumetric light renderer. OnEnable subscribes to graphics-config changes, caches the
 * components and config once, and applies the current settings straight away. Each quality slot in
 * the user settings selects a level in the loaded GraphicsConfig, and anti-aliasing,
 * depth-of-field, ambient-occlusion and volumetric-light values are copied from that level. The
 * volume's sharedProfile is edited directly, both here and by SetDOFFocalDistance.
 */
using UnityEngine;

using Pelnevia.Framework.Audio;
using UnityEngine.Rendering.PostProcessing;

using GraphicsSettings = UserSettings.GraphicSettings;

using Pelnevia.Downhill.Config;

public class PostProcessingSettings : MonoBehaviour, Pelnevia.CommonInterfaces.IDepthOfField
{
	private PostProcessLayer m_myPostLayer;
	private PostProcessVolume m_myPostVolume;
	private VolumetricLightRenderer m_volumetricLightRenderer;
	private GraphicsConfig m_localGraphicsConfig;
    private bool m_isSetup;

	private void OnEnable ()
	{
        EventBus.AddListener(GameEvent.GRAPHICS_CONFIG_CHANGED, GraphicsConfigChangedHandler);
        // Setup must run before the handler, which uses the cached references.
        Setup ();
		GraphicsConfigChangedHandler ();
	}

	private void OnDisable()
    {
        EventBus.RemoveListener(GameEvent.GRAPHICS_CONFIG_CHANGED, GraphicsConfigChangedHandler);
    }

	private void Setup()
	{
        if (!m_isSetup)
        {
            m_localGraphicsConfig = Resources.Load<GraphicsConfig>(ConfigPaths.GraphicsConfigPath);
            m_myPostLayer = GetComponent<PostProcessLayer>();
            m_myPostVolume = GetComponentInChildren<PostProcessVolume>();
            m_volumetricLightRenderer = GetComponent<VolumetricLightRenderer>();

            m_isSetup = true;
        }
	}

	// The camera's focus distance, on the depth of field of this camera's volume.
	public void SetDOFFocalDistance(float distance)
	{
		DepthOfField dof;
		// sharedProfile is the profile asset itself, so this change affects every volume that uses
		// the profile.
		if (m_myPostVolume.sharedProfile.TryGetSettings<DepthOfField>(out dof))
		{
			dof.focusDistance.value = distance;
		}
	}

	private void GraphicsConfigChangedHandler()
	{
		GraphicsSettings currentSettings = SettingsManager.UserSettingsStore.Data.Graphics;

		// The layer and the volumetric renderer are null-checked, but the volume is not.
		if (m_myPostLayer != null)
		{
			var levelCollection = m_localGraphicsConfig.GetQualityLevel(currentSettings.AntiAliasing);
			m_myPostLayer.antialiasingMode = levelCollection.antialiasing.mode;
		}

		// Off disables the effect; any other slot value selects its quality level.
		bool isDofEnabled = !currentSettings.DepthOfField.Equals(SlotKind.Off);
		DepthOfField dof;
		if (m_myPostVolume.sharedProfile.TryGetSettings<DepthOfField>(out dof))
		{
			dof.enabled.value = isDofEnabled;
			if (isDofEnabled)
			{
				var currentLevel = m_localGraphicsConfig.GetQualityLevel(currentSettings.DepthOfField);
				var dofSettings = currentLevel.dof;
				
				dof.aperture.value = dofSettings.aperture;
				// Focal length is cut to 66% while SceneFlow is Pending; it is only recomputed
				// when this handler runs again.
				dof.focalLength.value = dofSettings.focalLength * (SceneFlow.State == SceneFlow.SceneFlowState.Pending ? 0.66f : 1);
                dof.kernelSize.value = dofSettings.maxBlurSize;
			}

		}

		bool isAOEnabled = !currentSettings.AmbientOcclusion.Equals(SlotKind.Off);
		AmbientOcclusion ao;
		if (m_myPostVolume.sharedProfile.TryGetSettings<AmbientOcclusion>(out ao))
		{
			ao.enabled.value = isAOEnabled;
			if (isAOEnabled)
			{
				var currentLevel = m_localGraphicsConfig.GetQualityLevel(currentSettings.AmbientOcclusion);
				var aoSettings = currentLevel.ao;
				ao.mode.value = aoSettings.mode;
				ao.intensity.value = aoSettings.intensity;
				ao.radius.value = aoSettings.radius;
				ao.quality.value = aoSettings.quality;
			}
		}
		
		//volumetric light
		if (m_volumetricLightRenderer != null)
		{
			var volumetricLight = m_localGraphicsConfig.GetQualityLevel(currentSettings.VolumetricLight).volumetricLight;
			m_volumetricLightRenderer.UpdateSettings(volumetricLight.enabled, volumetricLight.resolution, volumetricLight.sampleCount);
		}
	}
}
