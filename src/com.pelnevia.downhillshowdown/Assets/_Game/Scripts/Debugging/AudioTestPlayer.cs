/*
 * Debug component that plays audio on key presses. A plays the AudioClipGroup on the same
 * GameObject through AudioPlayer. L plays the next clip from the serialized loop list through the
 * shared AudioLoopSFX instance, cycling through the list.
 */
using UnityEngine;

using ComLog = Log;
using Pelnevia.Framework.Audio;

public class AudioTestPlayer : MonoBehaviour
{
    [SerializeField]
    private AudioClip[] m_loopSources;

    private int m_clip = 0;

    AudioClipGroup group;

    // Use this for initialization
    void Start()
    {
        group = GetComponent<AudioClipGroup>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            ComLog.Write("Play random audio..");
            AudioPlayer.Play(group, 1f);
        }
        if (Input.GetKeyDown(KeyCode.L))
        {
            ComLog.Write("Play loop audio " + m_clip + ": " + m_loopSources[m_clip].name);

            AudioLoopSFX.Instance.Play(m_loopSources[m_clip]);

            // The index advances after each play and wraps at the end, so with three clips the
            // sequence is 0, 1, 2, 0.
            ++m_clip;
            if (m_clip >= m_loopSources.Length)
            {
                m_clip = 0;
            }
        }

    }
}
