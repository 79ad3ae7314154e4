/*
 * Emits particles at the collision points of child rigidbodies, more for faster impacts above a
 * speed threshold. Emission happens only when both the game config and the user's blood setting
 * allow it.
 */
using Pelnevia.Downhill.Config;
using UnityEngine;

public class CollisionParticleEmitter : MonoBehaviour
{

    [SerializeField]
    private ParticleSystem m_particleSystem;

    private Transform m_transform;
    
    [SerializeField]
    private float m_amount = 2f;

    [SerializeField]
    private float m_mindVelocity = 2f;

    bool m_allowBlood = true;

	// Use this for initialization
	void Start ()
    {
        // Every child rigidbody's GameObject must have a CollisionListener; both enter and stay
        // events route to ColHandler, so sustained contact keeps emitting.
        CollisionListener rbody;
        Rigidbody[] rbodys = GetComponentsInChildren<Rigidbody>();

        for ( int i = 0; i < rbodys.Length; ++i )
        {
            rbody = rbodys[i].gameObject.GetComponent<CollisionListener>();

            //Detect collision and add new particles WHOOSPH!
            rbody.OnCollisionEnterHandler += ColHandler;
            rbody.OnCollisionStayHandler += ColHandler;
        }

        // Automatic emission is zeroed so particles appear only through the explicit Emit calls in
        // ColHandler.
        ParticleSystem.EmissionModule emission = m_particleSystem.emission;

        emission.rateOverTime = 0;
        emission.rateOverDistance = 0;

        m_transform = m_particleSystem.transform;

        // Read once here, so a later change to the setting does not reach this instance.
        m_allowBlood = GameConfig.ActiveConfig.allowBlood && SettingsManager.UserSettingsStore.Data.Game.Blood;
        
	}

    private void ColHandler(Collision coll)
    {
        if (coll.contacts.Length > 0)
        {
            if(!m_allowBlood) return;
            // Only speed above m_mindVelocity counts; relative speed 5 with both defaults at 2
            // emits round((5 - 2) * 2) = 6 particles.
            float magnitude = coll.relativeVelocity.magnitude - m_mindVelocity;

            if (magnitude > 0)
            {
                // The particle system itself moves to the first contact so the burst spawns there.
                m_transform.position = coll.contacts[0].point;
                m_particleSystem.Emit(Mathf.RoundToInt(magnitude * m_amount));
            }
        }
    }
}
