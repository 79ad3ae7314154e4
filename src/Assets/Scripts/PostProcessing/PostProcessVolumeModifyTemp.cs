/*
 * Blends the sun light's intensity, colour and shadow strength from the SunParameter components on
 * post-process volumes that are active for the main camera, weighted by where the main character
 * stands. Each Update refreshes a cached list of volume–weight pairs and recomputes each weight
 * through SunParameter.GetInfluence. It then sorts the pairs by priority and lerps from the
 * default values through them, lowest priority first, before writing the result to the light.
 * SunParameter turns the distance to its volume's collider into a 0..1 influence.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

//-------------------------------------------------------------------------
public class SunLightSync : MonoBehaviour
{
    [SerializeField]
	private SunParameter.SunParams m_defaultSunParams;

	private Light m_sun;
    private PostProcessLayer m_postProcessLayerMainCamera;
    private List<PostProcessVolume> m_activePostProcessVolumes;
	private List<VolumeInfluence> m_activePostProcessWeigthPairs;

	//-------------------------------------------------------------------------
	void Start()
	{
        m_activePostProcessVolumes = new List<PostProcessVolume>();
		m_activePostProcessWeigthPairs = new List<VolumeInfluence>();
		m_sun = GetComponent<Light>();
	}

	//-------------------------------------------------------------------------
	void Update()
	{
		// A frame without a usable camera layer only looks one up, so the light keeps its previous
		// values for that frame.
		if( m_postProcessLayerMainCamera == null || !m_postProcessLayerMainCamera.gameObject.activeInHierarchy )
		{
			m_postProcessLayerMainCamera = ScreenManager.CurrentScreen.ActiveCamera.GetComponent<PostProcessLayer>();
			return;
		}

        m_activePostProcessVolumes.Clear();
		// The two flags skip disabled volumes and volumes with zero weight.
		PostProcessManager.instance.GetActiveVolumes( m_postProcessLayerMainCamera, m_activePostProcessVolumes, true, true );

        //Remove Inactive
		m_activePostProcessWeigthPairs.RemoveAll( (p) => !m_activePostProcessVolumes.Exists( (v) => v == p.volume ) );

        //Add Active
		for( int i = 0; i < m_activePostProcessVolumes.Count; ++i )
		{
            if( !m_activePostProcessWeigthPairs.Exists( (p) => p.volume == m_activePostProcessVolumes[i] ) )
			{
				// The SunParameter may be absent. Such pairs stay in the list but are skipped when
				// weighting and blending.
				var volumeSunParameter = m_activePostProcessVolumes[i].GetComponent<SunParameter>();

				var pair = new VolumeInfluence {
					volume = m_activePostProcessVolumes[i],
					sunParameter = volumeSunParameter
				};
				m_activePostProcessWeigthPairs.Add( pair );
			}
		}

        //CalculateWeight
		var characterPosition = ScreenManager.CurrentScreen.MainCharacterTransform.position;
		for( int i = 0; i < m_activePostProcessWeigthPairs.Count; ++i )
		{
			if( m_activePostProcessWeigthPairs[i].sunParameter != null )
			{
				var pair = m_activePostProcessWeigthPairs[i];
				pair.weight = m_activePostProcessWeigthPairs[i].sunParameter.GetInfluence( characterPosition );
				// VolumeInfluence is a struct, so the list holds copies and the changed copy must
				// be stored back.
				m_activePostProcessWeigthPairs[i] = pair;
			}
		}

        //Sort Pair
        m_activePostProcessWeigthPairs.Sort( ( a, b ) => b.volume.priority.CompareTo( a.volume.priority ) );


        //Blend
        SunParameter.SunParams sunParameter = m_defaultSunParams;

        // The highest priority among fully weighted volumes becomes a floor, and volumes below it
        // are left out of the blend. Starting the floor at 0 also leaves out volumes with negative
        // priority.
        var overrideHighestPriority = 0f;
		for( int i = 0; i < m_activePostProcessWeigthPairs.Count; ++i )
		{
            if( m_activePostProcessWeigthPairs[i].sunParameter == null ) continue;
            if( m_activePostProcessWeigthPairs[i].weight > 0.999f )
            {
                overrideHighestPriority = Mathf.Max( overrideHighestPriority, m_activePostProcessWeigthPairs[i].volume.priority );
            }
        }

        // Walking backward applies the lowest priority first, so higher priorities lerp last and
        // dominate. Take a default intensity of 1 and a priority-1 volume at weight 0.5 with
        // intensity 2: the result is 1.5. Adding a priority-2 volume at weight 1 with intensity
        // 0.5 raises the floor to 2, skips the first volume, and gives 0.5.
        for( int i = m_activePostProcessWeigthPairs.Count - 1; i > -1; --i) 
        {
			if( m_activePostProcessWeigthPairs[i].sunParameter == null ) continue;
			if( m_activePostProcessWeigthPairs[i].volume.priority < overrideHighestPriority ) continue;

            sunParameter.m_intensity	    = Mathf.Lerp( sunParameter.m_intensity,     m_activePostProcessWeigthPairs[i].sunParameter.m_params.m_intensity,		m_activePostProcessWeigthPairs[i].weight );
            sunParameter.m_shadowStrength   = Mathf.Lerp( sunParameter.m_shadowStrength,m_activePostProcessWeigthPairs[i].sunParameter.m_params.m_shadowStrength,	m_activePostProcessWeigthPairs[i].weight );
            sunParameter.m_color		    = Color.Lerp( sunParameter.m_color,         m_activePostProcessWeigthPairs[i].sunParameter.m_params.m_color,			m_activePostProcessWeigthPairs[i].weight );

        }

        //ApplyLight
        m_sun.intensity     = sunParameter.m_intensity;
        m_sun.color         = sunParameter.m_color;
        m_sun.shadowStrength= sunParameter.m_shadowStrength;

    }

	//-------------------------------------------------------------------------
	private struct VolumeInfluence
	{
		public PostProcessVolume volume;
		public SunParameter sunParameter;
		public float weight;
	}
}

//-------------------------------------------------------------------------
namespace UnityEngine.Rendering.PostProcessing
{
	public class SunParameter : MonoBehaviour
	{
		[System.Serializable]
		public struct SunParams
		{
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

            // The component disables itself unless it has both a volume and a collider.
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

            // A global volume counts fully, whatever its own weight.
            if (m_volume.isGlobal)
                return 1f; // Totally Influencing
            
            float closestDistanceSqr = float.PositiveInfinity;
            if (m_collider.enabled == false)
                return 0;

            // ClosestPoint returns the position itself when it lies inside the collider, which
            // gives distance zero and full influence.
            var closest = m_collider.ClosestPoint(triggerPos);

            // The offset is halved before squaring, so the squared distance compared below is a
            // quarter of the true one.
            var d = ((closest - triggerPos) / 2f).sqrMagnitude;
            if (d < closestDistanceSqr)
                closestDistanceSqr = d;

            // The point is external - compare the distance with the fadeRadius to know if still have an influence
            float fadeDistance = m_volume.blendDistance * m_volume.blendDistance;
            if (closestDistanceSqr > fadeDistance)
                return 0f; // Not influencing because is too far away

            // Otherwise evaluate the interpolation value based on the distance
            float interpFactor = 1f;
            if (fadeDistance > 0f)
                interpFactor = 1f - (closestDistanceSqr / fadeDistance);

            return interpFactor * Mathf.Clamp01(m_volume.weight);
        }
    }
}
