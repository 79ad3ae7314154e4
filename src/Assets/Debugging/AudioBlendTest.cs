/*
 * Plays clip group A, swaps between groups B and A on each left click, and every frame maps mouse
 * x to volume and mouse y to pitch before ticking the blended source.
 */
using Pelnevia.Framework.Audio;
using UnityEngine;

public partial class AudioBlendTest : MonoBehaviour
{

    public AudioClipGroup m_clipGroupA;
    public AudioClipGroup m_clipGroupB;

    bool m_flipClipGroup = false;
    public float m_maxIntensity = 10;
    DualBlendedAudioSource m_dualBlendedAudioSource;

    void Start()
    {
        m_dualBlendedAudioSource = new DualBlendedAudioSource(transform);
        m_dualBlendedAudioSource.Play(m_clipGroupA);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // The flag starts false, so the first click plays B.
            m_dualBlendedAudioSource.Play(m_flipClipGroup ? m_clipGroupA : m_clipGroupB);
            m_flipClipGroup = !m_flipClipGroup;
        }
        // Half the screen width with m_maxIntensity 10 gives volume 5; pitch runs from 0 at the
        // bottom edge to 1 at the top.
        m_dualBlendedAudioSource.SetVolume(m_maxIntensity * (Input.mousePosition.x / Screen.width));
        m_dualBlendedAudioSource.SetPitch(Input.mousePosition.y / Screen.height);
        m_dualBlendedAudioSource.Update();
    }
}
