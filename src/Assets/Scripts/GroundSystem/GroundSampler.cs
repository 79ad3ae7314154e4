/*
 * Blends ground properties from up to eight splat-map weights at a UV point. BindMaterial takes
 * the two splat textures of a terrain material. SetGrounds supplies the Ground list, where ground
 * i is weighted by channel i. SetUv moves the sample point. Each property getter calls
 * UpdateSample, which recomputes at most once per frame unless the UV has moved. It sums weight ×
 * property over the assigned grounds and takes audio from the dominant channel. Until SetGrounds
 * runs, getters return default values.
 */
using System.Collections.Generic;
using Pelnevia.Downhill.Tracks.Grounds;
using UnityEngine;

public class GroundSampler
{
    private static readonly int SplatTex0Id = Shader.PropertyToID( "_SplatTex0" );
    private static readonly int SplatTex1Id = Shader.PropertyToID( "_SplatTex1" );

    private Texture2D    m_splatMap0;
    private Texture2D    m_splatMap1;
    private List<Ground> m_grounds;
    private Vector2      m_uv;
    private int          m_lastSampleFrame;
    private int          m_dominantIndex;
    private Color        m_blendedColor;
    private float        m_grip;
    private float        m_drag;
    private float        m_particleCount;
    private float        m_dustParticleCount;
    private float        m_particleWeight;
    private float        m_particleSize;
    private GroundAudioGroup m_groundAudio;
    private bool[]       m_groundAssigned;
    private bool         m_hasSplatMap0;
    private bool         m_hasSplatMap1;
    private bool         m_isReady = false;
    /// <summary>
    /// Eight weights are the RGBA channels of the two splat maps. The blend loop indexes this array
    /// by ground, so the ground list must hold at most eight entries.
    /// </summary>
    private float[]      m_weights = new float[ 8 ];
    /// <summary>
    /// Starts dirty so the first read after SetGrounds samples.
    /// </summary>
    private bool         m_isDirty = true;

    public bool IsReady => m_isReady;

    public GroundAudioGroup GroundAudio
    {
        get
        {
            UpdateSample();
            return m_groundAudio;
        }
    }

    public float Grip
    {
        get
        {
            UpdateSample();
            return m_grip;
        }
    }

    public float Drag
    {
        get
        {
            UpdateSample();
            return m_drag;
        }
    }

    public Color BlendedColor
    {
        get
        {
            UpdateSample();
            return m_blendedColor;
        }
    }

    public float ParticleCount
    {
        get
        {
            UpdateSample();
            return m_particleCount;
        }
    }

    public float DustParticleCount
    {
        get
        {
            UpdateSample();
            return m_dustParticleCount;
        }
    }

    public float ParticleWeight
    {
        get
        {
            UpdateSample();
            return m_particleWeight;
        }
    }

    public float ParticleSize
    {
        get
        {
            UpdateSample();
            return m_particleSize;
        }
    }

    public void SetUv( Vector2 uv )
    {
        // Compares with the sum of the absolute UV differences. Moving from (0.5, 0.5) to (0.502,
        // 0.501) totals 0.003, so the stored UV stays put. Small steps therefore build up until
        // they pass 0.004 from the last stored point.
        float distance = Mathf.Abs( m_uv.x - uv.x ) + Mathf.Abs( m_uv.y - uv.y );
        m_isDirty = distance > 0.004f;

        if ( m_isDirty )
        {
            m_uv = uv;
            UpdateSample();
        }
    }

    public void BindMaterial( Material material )
    {
        // The textures are cast to Texture2D because GetPixel needs one; GetPixel also needs the
        // texture to be readable.
        m_splatMap0 = (Texture2D) material.GetTexture( SplatTex0Id );
        m_splatMap1 = (Texture2D) material.GetTexture( SplatTex1Id );

        m_hasSplatMap0 = m_splatMap0 != null;
        m_hasSplatMap1 = m_splatMap1 != null;
    }

    public void SetGrounds( List<Ground> grounds )
    {
        m_grounds = grounds;
        // Null entries are flagged once here and skipped later in both blending and audio.
        m_groundAssigned = new bool[ m_grounds.Count ];

        for ( int i = 0; i < m_grounds.Count; i++ )
        {
            m_groundAssigned[ i ] = m_grounds[ i ] != null;
        }

        m_isReady = true;
    }

    private void UpdateSample()
    {
        if ( !m_isReady )
        {
            return;
        }

        // Resamples once per frame, or again within the same frame if SetUv marked the sample
        // dirty.
        if ( m_isDirty || Time.frameCount > m_lastSampleFrame )
        {
            SampleWeights( m_uv );

            m_grip              = 0f;
            m_drag              = 0f;
            m_particleCount     = 0f;
            m_dustParticleCount = 0f;
            m_particleWeight    = 0f;
            m_particleSize      = 0f;
            m_blendedColor      = Color.black;

            // The weights are not normalized. With channels summing to 1 the result is a weighted
            // average: r = 0.25 on grip 1 and g = 0.75 on grip 0.5 gives 0.625. Colour blending
            // starts from black.
            for ( int i = 0; i < m_grounds.Count; i++ )
            {
                if ( m_groundAssigned[ i ] && m_weights[ i ] > 0f )
                {
                    float weight = m_weights[ i ];
                    Ground ground = m_grounds[ i ];

                    m_grip              += weight * ground.Grip;
                    m_drag              += weight * ground.Drag;
                    m_particleCount     += weight * ground.ParticleCount;
                    m_dustParticleCount += weight * ground.DustParticleCount;
                    m_particleWeight    += weight * ground.ParticleWeight;
                    m_particleSize      += weight * ground.ParticleSize;
                    m_blendedColor      += weight * ground.Color;
                }
            }

            // The dominant index keeps its previous value, 0 at first, when no sampled weight is
            // above zero.
            m_groundAudio     = m_groundAssigned[ m_dominantIndex ] ? m_grounds[ m_dominantIndex ].GroundAudio : null;
            m_lastSampleFrame = Time.frameCount;
            m_isDirty         = false;
        }
    }

    private void SampleWeights( Vector2 uv )
    {
        int sampledCount = 0;

        if ( m_hasSplatMap0 )
        {
            // The UV is scaled to pixels and rounded: 0.5 on a 256-pixel map reads pixel 128. A UV
            // of 1 lands one past the edge, which GetPixel resolves through the texture's wrap
            // mode.
            Color first = m_splatMap0.GetPixel( Mathf.RoundToInt( uv.x * m_splatMap0.width ), Mathf.RoundToInt( uv.y * m_splatMap0.height ) );
            m_weights[ 0 ] = first.r;
            m_weights[ 1 ] = first.g;
            m_weights[ 2 ] = first.b;
            m_weights[ 3 ] = first.a;
            sampledCount = 4;

            // The second map is read only when the first exists.
            if ( m_hasSplatMap1 )
            {
                Color second = m_splatMap1.GetPixel( Mathf.RoundToInt( uv.x * m_splatMap1.width ), Mathf.RoundToInt( uv.y * m_splatMap1.height ) );
                m_weights[ 4 ] = second.r;
                m_weights[ 5 ] = second.g;
                m_weights[ 6 ] = second.b;
                m_weights[ 7 ] = second.a;
                sampledCount = 8;
            }
            else
            {
                m_weights[ 4 ] = 0f;
                m_weights[ 5 ] = 0f;
                m_weights[ 6 ] = 0f;
                m_weights[ 7 ] = 0f;
            }
        }
        else
        {
            m_weights[ 0 ] = 0f;
            m_weights[ 1 ] = 0f;
            m_weights[ 2 ] = 0f;
            m_weights[ 3 ] = 0f;
        }

        // Only strictly higher weights replace the dominant channel, so a tie goes to the earlier
        // channel.
        float highest = 0f;
        for ( int i = 0; i < sampledCount; i++ )
        {
            if ( highest < m_weights[ i ] )
            {
                highest = m_weights[ i ];
                m_dominantIndex = i;
            }
        }
    }
}
