//-------------------------------------------------------------------------
namespace UnityEngine.Rendering.PostProcessing
{
	public class SunParameter : MonoBehaviour
	{
		[System.Serializable]
		public struct SunParams
		{
			/// <summary>
			/// Inspector sliders hold intensity in 0 to 2 and shadow strength in 0 to 1.
			/// </summary>
			[Range(0f,2f)]
			public float m_intensity;
			public Color m_color;
            [Range(0f,1f)]
            public float m_shadowStrength;
        }

        public SunParams m_params;

		PostProcessVolume m_volume;
		Collider m_collider;

		//-------------------------------------------------------------------------
		void Start()
		{
			m_volume = GetComponent<PostProcessVolume>();
			m_collider = GetComponent<Collider>();

            // Uses Unity's object truthiness; without both a volume and a collider the component
            // disables itself.
            if ((bool)!m_volume || (bool)!m_collider)
            {
                this.enabled = false;
            }
        }
        
		//-------------------------------------------------------------------------
        public float GetInfluence(Vector3 triggerPos)
        {
            if (!m_volume.enabled || m_volume.weight <= 0)
                return 0f; // Not Influencing

            // A global volume counts as full influence, whatever its weight.
            if (m_volume.isGlobal)
                return 1f; // Totally Influencing
            
            float closestDistanceSqr = float.PositiveInfinity;
            if (m_collider.enabled == false)
                return 0;

            var closest = m_collider.ClosestPoint(triggerPos);

            // Halving the offset before squaring makes influence fade to zero at twice
            // blendDistance. With blendDistance 4, a point 4 units away gives d = 4 and a factor
            // of 1 − 4/16 = 0.75; at 8 units the factor is 0. A point inside the collider gives d
            // = 0 and a factor of 1.
            var d = ((closest - triggerPos) / 2f).sqrMagnitude;
            if (d < closestDistanceSqr)
                closestDistanceSqr = d;

            // The point is external - compare the distance with the fadeRadius to know if still have an influence
            float fadeDistance = m_volume.blendDistance * m_volume.blendDistance;
            if (closestDistanceSqr > fadeDistance)
                return 0f; // Not influencing because is too far away

            // Otherwise evaluate the interpolation value based on the distance
            float interpFactor = 1f;
            // A blendDistance of 0 gives full influence only when the distance is 0, and avoids
            // dividing by zero.
            if (fadeDistance > 0f)
                interpFactor = 1f - (closestDistanceSqr / fadeDistance);

            return interpFactor * Mathf.Clamp01(m_volume.weight);
        }
    }
}
