/*
 * Scales this quad, a child of the camera, so it covers the camera's view, and recomputes the
 * scale whenever the screen resolution changes.
 */
using UnityEngine;

public class ScreenFitter : MonoBehaviour
{
    private Camera m_camera;
    private Transform m_transform;
    private Renderer m_filterRenderer;

    public void SetVisible(bool enabled)
    {
        // The renderer is fetched lazily so SetVisible works even before Start.
        if (m_filterRenderer == null)
            m_filterRenderer = GetComponent<Renderer>();

        m_filterRenderer.enabled = enabled;
    }

    void Start()
    {
        m_camera = transform.parent.GetComponent<Camera>();
        m_transform = m_camera.transform;

        EventBus.AddListener(GameEvent.SCREEN_RESOLUTION_CHANGED, StencilMaskAwake);
        StencilMaskAwake();
        
    }

    private void StencilMaskAwake()
    {   
        float vFov = m_camera.fieldOfView * 0.5f * Mathf.Deg2Rad;
        // This is half the frustum height at the quad's local z distance.
        float h = Mathf.Tan(vFov) * transform.localPosition.z;

        float ratio = h;

        float max, min;

        if (Screen.width > Screen.height)
        {
            max = Screen.width;
            min = Screen.height;
        }
        else
        {
            max = Screen.height;
            min = Screen.width;
        }

        // The width always uses the larger screen side over the smaller, whatever the orientation.
        ratio *= max/min;

        // The factor 2.1 instead of 2 adds a 5% margin: FOV 60, z 1 and a 16:9 screen give about
        // 2.16 by 1.21.
        transform.localScale = new Vector3(ratio * 2.1f, h * 2.1f, 1);
    }
}
