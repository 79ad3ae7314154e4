/*
 * Turns collisions of child rigidbodies into impact reports to an ImpactReporter once Activate is
 * called. Optionally each report weakens later ones by a fixed factor, and that weakening is reset
 * whenever the component is enabled.
 */
using UnityEngine;

public class ImpactDecayController : MonoBehaviour
{
    [SerializeField]
    private float m_impactScale;

    [SerializeField]
    private bool m_decreaseOverLifeTime;

    [Range(0, 1)]
    [SerializeField]
    private float m_decreasePerImpact;

    private ImpactReporter m_particleController;
    private bool m_isEnabled;
    private float m_perImpactVel;

    /// <summary>
    /// Unity deserialization runs after this constructor, so inspector values replace these
    /// defaults for serialized fields.
    /// </summary>
    public ImpactDecayController()
    {
        m_impactScale = 1;
        m_decreasePerImpact = 0.9f;
        m_perImpactVel = 1;
    }

    /// <summary>
    /// Starts reporting the collisions of all child rigidbodies to the given reporter.
    /// </summary>
    /// <param name="controller"></param>
    public void Activate(ImpactReporter controller)
    {
        m_particleController = controller;
        m_isEnabled = true;

        CollisionListener rbody;
        Rigidbody[] rbodys = GetComponentsInChildren<Rigidbody>();

        for (int i = 0; i < rbodys.Length; ++i)
        {
            // Every child rigidbody's GameObject needs a CollisionListener; only enter events are
            // subscribed.
            rbody = rbodys[i].gameObject.GetComponent<CollisionListener>();

            rbody.OnCollisionEnterHandler += ColHandler;
        }
    }

    void OnEnable()
    {
        m_perImpactVel = 1;
    }

    private void ColHandler(Collision coll)
    {
        if (m_isEnabled)
        {
            float magnitude = coll.relativeVelocity.magnitude * m_impactScale;

            if (magnitude > 1)
            {
                // Speed 10 with scale 1 and factor 1 reports min(1, 0.5) = 0.5 and clamp(0.2, 0.1,
                // 0.5) = 0.2.
                m_particleController.Report(Mathf.Min(1, m_perImpactVel * magnitude * 0.05f), Mathf.Clamp(magnitude * 0.02f, 0.1f, 0.5f));

                if (m_decreaseOverLifeTime)
                {
                    // With decrease 0.9, successive reports scale by 1, 0.9, 0.81 and so on.
                    m_perImpactVel = Mathf.Max(0, m_perImpactVel * m_decreasePerImpact);
                }
            }
        }
    }
}
