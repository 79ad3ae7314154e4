/*
 * Keeps this transform on the parent's local z axis at the orbit camera's current distance minus a
 * fixed gap, updated every frame; for example, distance 12 with the default gap of 5 gives z = 7.
 */
using UnityEngine;

public class CameraOffset : MonoBehaviour
{
    [SerializeField]
    private float m_distanceToCharacter;

    private DynamicOrbitCamera m_orbitCamera;
    private Transform m_transform;

    public CameraOffset()
    {
        m_distanceToCharacter = 5;
    }

    private void Start ()
    {
        m_transform = transform;
        m_orbitCamera = GetComponentInParent<DynamicOrbitCamera>();
	}

    private void Update ()
    {
        m_transform.localPosition = new Vector3(0f, 0f, m_orbitCamera.Distance - m_distanceToCharacter);
    }
}
