/*
 * Defines a spherical trigger volume that reports how strongly a camera modifier applies at a
 * world position. Influence is zero on or outside the sphere and rises along a shared curve to 1
 * at the center. Awake caches the center transform and the reciprocal radius that
 * EvaluateInfluence relies on, so it must run before any evaluation. When play starts, OnEnable
 * upgrades old serialized parameters once.
 */
using Pelnevia.Downhill.Cameras.Modifier;

using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
[ExecuteInEditMode]
public class CameraModifierVolume : MonoBehaviour, IInfluenceSource
{
    #region Private Static Fields
        /// <summary>
        /// Shared by every volume; the getter below rebuilds it when it is null or has fewer than
        /// two keys.
        /// </summary>
        private static AnimationCurve __animationCurve = null;

        /// <summary>
        /// Initializes the shared influence curve if not already done.
        /// </summary>
        private AnimationCurve __cinematicAnimationCurve
        {
            get
            {
                if (__animationCurve == null || __animationCurve.keys.Length < 2)
                {
                    // Keys run from (0,0) to (1,1); the small start tangent makes influence grow
                    // slowly near the rim and faster toward the center.
                    __animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0.09f, 0.09f), new Keyframe(1f, 1f, 1.26f, 1.26f));
                }
                return __animationCurve;
            }
        }
    #endregion
    #region Editor Serialized Fields
            
            [SerializeField]
            private CameraModifierParameters m_parameters;

    #endregion
    #region Private Fields

        private Transform m_center;
        private float m_InfluenceRangeRecip;

        [HideInInspector]
        [SerializeField]
        private int m_API_version;

        [SerializeField]
        private bool m_cinematicMode;

    #endregion
    #region Implementation of 'IInfluenceSource'

        public CameraModifierParameters Parameters { get => m_parameters; }
        /// <summary>
        /// Returns the amount of influence the camera modifier has on the given position. [0:1]
        /// </summary>
        /// <param name="aTargetPosition">Position to compute influence on.</param>
        /// <returns></returns>
        public float EvaluateInfluence(Vector3 aTargetPosition)
        {
            // Squared distance times the reciprocal radius twice gives (distance/radius)², clamped
            // to 1, with no square root. Example: radius 10 and a target 5 away give 25 × 0.1 ×
            // 0.1 = 0.25, so the curve is sampled at 0.75.
            float proj = Mathf.Min(1f, (Vector3.SqrMagnitude(aTargetPosition - m_center.position) * m_InfluenceRangeRecip) * m_InfluenceRangeRecip);
            if (proj >= 1f)
            {
                // The result is also written into the parameters, so Parameters carries the last
                // evaluated influence.
                m_parameters.influence = 0;
            }
            else
            {
                m_parameters.influence = __cinematicAnimationCurve.Evaluate(1f - proj);
            }

            return m_parameters.influence;
        }

    #endregion
    #region Private Custom Methods

        private void OnEnable()
        {
            if (Application.isPlaying)
                UpgradeData();
        }

    #endregion
    #region Unity Messages

        private void Awake()
        {
            m_center = transform;

            gameObject.layer = LayerNames.CameraModifierLayer;

            var c = GetComponent<Collider>();
            c.isTrigger = true;
            // Caching 1/radius lets EvaluateInfluence multiply instead of divide; the collider is
            // forced to be a trigger and must be a SphereCollider.
            m_InfluenceRangeRecip = 1f / (c as SphereCollider).radius;
        }

        private void OnDrawGizmos()
        {
            // Render a semi-transparent sphere representing the influence volume.
            Color col = Color.blue;
            col.a = 0.25f;

            Gizmos.color = col;
            Gizmos.DrawSphere(m_center.position, 1f / m_InfluenceRangeRecip);
        }

        private void OnDrawGizmosSelected()
        {
            Collider c = GetComponent<Collider>();
            // Recomputed here so the selected gizmo follows radius edits made in the editor.
            m_InfluenceRangeRecip = 1f / (c as SphereCollider).radius;

            // Render a semi-transparent sphere representing the selected influence volume.
            Color col = Color.blue;
            col.a = 0.5f;
            Gizmos.color = col;
            Gizmos.DrawSphere(m_center.position, 1f / m_InfluenceRangeRecip);
        }

    #endregion

    /// <summary> Fixes the verticalShift defaults of old instances with absolute = false.</summary>
    private void UpgradeData()
    {
		bool changed = false;

		// Only instances serialized before version 1 get the new vertical shift range, and only
		// when absolute is false; setting the version stops it from running twice.
		if (m_API_version < 1)
		{
			if (!m_parameters.absolute)
			{
				m_parameters.verticalShiftMin = -0.15f;
				m_parameters.verticalShiftMax = 0.15f;
			}

			m_API_version = 1;
			changed = true;
		}
    }
}
