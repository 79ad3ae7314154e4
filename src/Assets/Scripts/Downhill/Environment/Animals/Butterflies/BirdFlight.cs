/*
 * Moves an object around its starting local position by alternating between hovering in place and
 * flying to random nearby targets. Update runs a two-state machine, Waiting and Flying, on
 * Scheduler time. DecideNextMovement chooses the next state when a wait expires or a target is
 * reached, and BeginWait or BeginFlying sets up that state. m_targetPosition and m_adjustForHeight
 * carry over between flights, so each new target is an offset from the previous one.
 */
using UnityEngine;

//-------------------------------------------------------------------------
public class BirdFlight : MonoBehaviour
{
    [SerializeField]
    private float m_maxFlyDistance;

    [SerializeField]
    private float m_minWaitTime;

    [SerializeField]
    private float m_maxWaitTime;

    [SerializeField]
    [Range(0f, 1f)]
    private float m_waitChance = 0.8f;

    [SerializeField]
    private float m_forwardSpeed = 1f;

    [SerializeField]
    private float m_driftSpeed = 1f; 

    [SerializeField]
    private float m_maxRange;

    [SerializeField]
    private LayerMask m_collisionLayerMask;

    [SerializeField]
    private float m_randomHoverSpeed;

    private FlightState m_movementState;
    private float m_waitEndTime;
    /// <summary>
    /// Local position captured in Start; targets are kept within m_maxRange of it.
    /// </summary>
    private Vector3 m_origin;
    private Vector3 m_targetPosition;

    private Transform m_transform;

    /// <summary>
    /// Set when the last target was raised to sit just above the raycast hit; while set, the hover
    /// jitter is skipped during waits.
    /// </summary>
    private bool m_adjustForHeight;

    //-------------------------------------------------------------------------
    private enum FlightState
    {
        Waiting,
        Flying
    }

    //-------------------------------------------------------------------------
    void Start()
    {
        m_transform = this.transform;
        m_origin = m_transform.localPosition;
    }

    //-------------------------------------------------------------------------
    void Update()
    {
        switch(m_movementState)
        {
            case FlightState.Waiting:                
                // The state starts as Waiting with an end time of 0, so the first Update begins a
                // flight at once.
                if (!m_adjustForHeight)
                {
                    m_transform.localPosition += UnityEngine.Random.insideUnitSphere * Scheduler.GetDeltaTime() * m_randomHoverSpeed;
                }

                if (m_waitEndTime < Scheduler.GetTime())
                {
                    DecideNextMovement();
                }
                break;
            case FlightState.Flying:
                m_transform.localPosition += UnityEngine.Random.insideUnitSphere * Scheduler.GetDeltaTime() * m_randomHoverSpeed;

                var direction = m_targetPosition - m_transform.localPosition;
                var sqrMag = direction.sqrMagnitude;
                direction.Normalize();
                 
                float alignment = Vector3.Dot(direction, m_transform.forward);
                // An odd power keeps the sign and sharpens the falloff, so forward thrust is only
                // strong when the object nearly faces the target. For example, a dot of 0.9 gives
                // 0.59, but 0.5 gives about 0.03.
                alignment = alignment * alignment * alignment * alignment * alignment;



                // Vector3.Lerp clamps t to 0..1. From a squared distance of 10 (about 3.2 units)
                // the motion is pure forward flight, and closer in it blends toward a direct drift
                // to the target. At squared distance 2.5, t is 0.25.
                m_transform.localPosition +=
                    Vector3.Lerp(m_driftSpeed * direction * Scheduler.GetDeltaTime(), m_forwardSpeed * m_transform.forward * alignment * Scheduler.GetDeltaTime(), sqrMag * 0.1f);

                var levelDirection = direction;
                levelDirection.y *= 0.1f;
                // Turning runs at up to 420 degrees per second but slows once the squared distance
                // falls below 0.01. Flattening the y component keeps the heading mostly level.
                m_transform.rotation = Quaternion.RotateTowards(m_transform.rotation, Quaternion.LookRotation(levelDirection), Scheduler.GetDeltaTime() * 420 * Mathf.Min(1,sqrMag * 100));

                // Arrival means within about 0.45 units, since 0.45² ≈ 0.2.
                if (sqrMag < 0.2f)
                {
                    DecideNextMovement();
                }

                break;
        }
    }

    //-------------------------------------------------------------------------
    private void DecideNextMovement()
    {
        switch (m_movementState)
        {
            case FlightState.Waiting:
                BeginFlying();
                break;
            case FlightState.Flying:
                if (UnityEngine.Random.Range(0f, 1f) < m_waitChance)
                {
                    BeginWait();
                }
                else 
                {
                    BeginFlying();
                }
            break;
        }
    }

    //-------------------------------------------------------------------------
    private void BeginWait()
    {
        m_movementState = FlightState.Waiting;
        m_waitEndTime = Scheduler.GetTime() + UnityEngine.Random.Range(m_minWaitTime, m_maxWaitTime);
    }

    //-------------------------------------------------------------------------
    private void BeginFlying()
    {
        m_movementState = FlightState.Flying;

        // Resets to the origin once the target has wandered outside the range sphere, before the
        // next random offset is added.
        if ((m_origin - m_targetPosition).sqrMagnitude > m_maxRange * m_maxRange)
        {
            m_targetPosition = m_origin;
        }

        var dist = UnityEngine.Random.insideUnitSphere;
        // The vertical spread is a fifth of the horizontal spread.
        dist.Scale(new Vector3(m_maxRange, m_maxRange * 0.2f, m_maxRange));
        m_targetPosition += dist;

        RaycastHit hit;
        // Casts down from 10 units above the target over 20 units, triggers included. If nothing
        // is hit, the target height and m_adjustForHeight are left as they were.
        if (Physics.Raycast(
            m_targetPosition + Vector3.up * 10,
            Vector3.down,
            out hit,
            20,
            m_collisionLayerMask,
            QueryTriggerInteraction.Collide
        ))
        {
            float minimumHeight = hit.point.y;

            if (m_targetPosition.y < minimumHeight + 0.05f)
            {
                m_targetPosition.y = minimumHeight + 0.05f;
                m_adjustForHeight = true;
            }
            else
            {
                m_adjustForHeight = false;
            }
        }

    }

    //-------------------------------------------------------------------------
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(1f,1f,0f, 0.25f);
        Gizmos.DrawSphere(m_origin, m_maxRange);
        Gizmos.color = new Color(1f, 0f, 0f, 0.25f);
        Gizmos.DrawSphere(m_targetPosition, 1);
    }
}
