/*
 * Jitters the object every frame by a random offset of up to _speed per second on each axis. It
 * also nudges the y component of its rotation quaternion by up to _rotation per second. There is
 * no target or bound, so the object drifts as a random walk.
 */
using UnityEngine;

//-------------------------------------------------------------------------
public class ButterflyMovement : MonoBehaviour
{
    [SerializeField]
    private float _speed;

    [SerializeField]
    private float _rotation;

    private Transform m_transform;

    //-------------------------------------------------------------------------
    void Start()
    {
        m_transform = transform;
    }

    //-------------------------------------------------------------------------
    void Update()
    {
        m_transform.SetPositionAndRotation(
            new Vector3(
                m_transform.position.x + Random.Range(-_speed, _speed) * Time.deltaTime,
                m_transform.position.y + Random.Range(-_speed, _speed) * Scheduler.GetDeltaTime(),
                m_transform.position.z + Random.Range(-_speed, _speed) * Scheduler.GetDeltaTime()),
            new Quaternion(
                transform.rotation.x,
                transform.rotation.y + Random.Range(-_rotation, _rotation) * Scheduler.GetDeltaTime(),
                m_transform.rotation.z,
                m_transform.rotation.w)
        );
    }
}
