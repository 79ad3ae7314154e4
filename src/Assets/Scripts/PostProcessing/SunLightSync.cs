/*
 * Each frame, sets the sun light's intensity, colour and shadow strength by blending default
 * parameters with the SunParameter settings of the post-processing volumes active for the main
 * camera. A list of per-volume entries is kept between frames: it drops volumes that are no longer
 * active, adds new ones, and recomputes each entry's weight from the character's position. Entries
 * are sorted by volume priority, and a fully weighted volume shuts out every volume of lower
 * priority. The blend then applies the remaining entries from lowest to highest priority, so
 * higher priorities land last.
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
	/// <summary>
	/// One entry per active volume, kept in step with m_activePostProcessVolumes; sunParameter may
	/// be null for volumes without a SunParameter.
	/// </summary>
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
		// The camera's layer is looked up again whenever it is missing or inactive, and that frame
		// skips the blend, so the light keeps its last values.
		if( m_postProcessLayerMainCamera == null || !m_postProcessLayerMainCamera.gameObject.activeInHierarchy )
		{
			m_postProcessLayerMainCamera = ScreenManager.CurrentScreen.ActiveCamera.GetComponent<PostProcessLayer>();
			return;
		}

        m_activePostProcessVolumes.Clear();
		// Passing true for both flags asks Unity to skip disabled and zero-weight volumes.
		PostProcessManager.instance.GetActiveVolumes( m_postProcessLayerMainCamera, m_activePostProcessVolumes, true, true );

        //Remove Inactive
		m_activePostProcessWeigthPairs.RemoveAll( (p) => !m_activePostProcessVolumes.Exists( (v) => v == p.volume ) );

        //Add Active
		for( int i = 0; i < m_activePostProcessVolumes.Count; ++i )
		{
            if( !m_activePostProcessWeigthPairs.Exists( (p) => p.volume == m_activePostProcessVolumes[i] ) )
			{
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
				// VolumeInfluence is a struct, so the list indexer returns a copy; the copy is
				// changed and written back, or the new weight would be lost.
				var pair = m_activePostProcessWeigthPairs[i];
				pair.weight = m_activePostProcessWeigthPairs[i].sunParameter.GetInfluence( characterPosition );
				m_activePostProcessWeigthPairs[i] = pair;
			}
		}

        //Sort Pair
        m_activePostProcessWeigthPairs.Sort( ( a, b ) => b.volume.priority.CompareTo( a.volume.priority ) );


        //Blend
        SunParameter.SunParams sunParameter = m_defaultSunParams;

        // Starts at 0, so a volume with negative priority is skipped in the blend even when no
        // volume is fully weighted.
        var overrideHighestPriority = 0f;
		for( int i = 0; i < m_activePostProcessWeigthPairs.Count; ++i )
		{
            if( m_activePostProcessWeigthPairs[i].sunParameter == null ) continue;
            // Weights above 0.999 count as fully inside; the highest priority among them becomes
            // the floor for the blend.
            if( m_activePostProcessWeigthPairs[i].weight > 0.999f )
            {
                overrideHighestPriority = Mathf.Max( overrideHighestPriority, m_activePostProcessWeigthPairs[i].volume.priority );
            }
        }

        // Walking backwards over the descending sort blends lowest priority first. Example:
        // default intensity 1, A (priority 1, weight 1, intensity 0.5), B (priority 2, weight 0.5,
        // intensity 1.5). The floor is 1, so A gives 0.5 and B then gives 1.0.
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
