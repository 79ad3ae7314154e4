/*
 * Changes the game panel's camera when the trigger fires, over m_blendTime. It can blend to
 * serialized override parameters, blend to a replacement camera transform capped at
 * m_maxInfluence, or reset the blend on the chosen axes. In play mode, OnEnable first upgrades old
 * serialized parameters once.
 */
using Pelnevia.Downhill.Cameras.Modifier;

using UnityEngine;

public class CameraOverrideTrigger : ImpactTriggerBase
{
	[SerializeField]
	private OverrideMode m_mode = OverrideMode.ParameterOverride;
	[SerializeField]
	private ResetAxes m_resetFlags = ResetAxes.All;
	[SerializeField]
	private float m_blendTime = 2f;
	[SerializeField]
	private CameraModifierParameters m_overrideParameter;
	[SerializeField]
	private Transform m_replacementCamera = null;
	[SerializeField]
	private float m_maxInfluence = 1f;
	[SerializeField]
	private bool m_cinematicMode = false;

    [SerializeField]
    [HideInInspector]
    private int m_API_version;

    private enum OverrideMode
	{
		ParameterOverride,
		ReplacementCamera,
        ResetBlend,
	}

    void OnEnable()
    {
        if (Application.isPlaying)
            UpgradeData();
    }

    public override void OnTriggerFired(int iPlayer, bool toPreview)
	{
		switch (m_mode)
		{
			case OverrideMode.ParameterOverride:
                ScreenManager.GamePanel.BlendTo(m_overrideParameter, m_blendTime);
                break;
			case OverrideMode.ReplacementCamera:
				ScreenManager.GamePanel.BlendTo(m_replacementCamera, m_maxInfluence, m_blendTime);
                break;
            case OverrideMode.ResetBlend:
                // The reset axes enum is passed on as its integer value.
                ScreenManager.GamePanel.ResetBlend(m_blendTime, (int)m_resetFlags);
                break;
        }
	}

	/// <summary> Fixes the verticalShift defaults of old instances with absolute = false.</summary>
	private void UpgradeData()
	{
		bool changed = false;

		// Same one-time upgrade as the modifier volume: non-absolute overrides get a vertical
		// shift range of -0.15 to 0.15, then the version is set to 1.
		if (m_API_version < 1)
		{
			if (!m_overrideParameter.absolute)
			{
				m_overrideParameter.verticalShiftMin = -0.15f;
				m_overrideParameter.verticalShiftMax = 0.15f;
			}

			m_API_version = 1;
			changed = true;
		}
	}
}
