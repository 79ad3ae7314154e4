/*
 * Plays a rate-limited impact sound when any ragdoll body collides. Start hooks a collision
 * listener onto every child Rigidbody. Every collision passes through one shared cooldown, and
 * then its volume is derived from the relative speed.
 */
using Pelnevia.Framework.Audio;
using UnityEngine;

public class RagdollImpactSounds : MonoBehaviour
{
    [SerializeField]
    private AudioClipGroup m_ragdollSounds;
    [SerializeField]
    private float m_minTimeBetweenSounds;
    [SerializeField]
    private float m_minVelocity;
    [SerializeField]
    private float m_volume;
    [SerializeField]
    private Transform m_audioPosition;

    private float m_nextAllowedAudioTime;

    public RagdollImpactSounds()
    {
        m_minTimeBetweenSounds = 1;
        m_minVelocity = 1;
        m_volume = 1;
    }

    private void OnEnable()
    {
        // Collisions during the first 0.2 s after enabling make no sound.
        m_nextAllowedAudioTime = Scheduler.GetTime() + 0.2f;
    }

    private void Start()
    {
        var rigidbodies = GetComponentsInChildren<Rigidbody>();
        for (int i = 0; i < rigidbodies.Length; i++)
        {
            var collisionListener = rigidbodies[i].gameObject.GetComponent<CollisionListener>(true);
            collisionListener.OnCollisionEnterHandler += OnRagdollCollision;
        }
    }

    void OnRagdollCollision(Collision collision)
    {
        if (m_nextAllowedAudioTime < Scheduler.GetTime())
        {
            // The cooldown restarts even when a hit is too soft to play, so a soft contact still
            // blocks sounds for the interval.
            m_nextAllowedAudioTime = Scheduler.GetTime() + m_minTimeBetweenSounds;
            // Example with minimum velocity 1: a speed of 6 gives 0.5, and a speed of 11 or more
            // reaches full volume after Clamp01.
            float vol = (collision.relativeVelocity.magnitude - m_minVelocity)*0.1f;
            if (vol > 0)
            {
                AudioPlayer.Play(m_ragdollSounds, m_volume * Mathf.Clamp01(vol), m_audioPosition);
            }
        }
    }
}
