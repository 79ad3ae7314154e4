using System;
using UnityEngine;

/// <summary>
/// Raises OnPostRenderEvent after the camera on this object has rendered
/// </summary>
public class PostRenderHook : MonoBehaviour
{
    /// <summary>
    /// Raised once per rendered frame of the camera on this object, after that camera has finished
    /// rendering.
    /// </summary>
    public event Action OnPostRenderEvent;

    private void OnPostRender()
    {
        // Skips the call when nothing has subscribed, since invoking a null delegate throws.
        if (OnPostRenderEvent != null)
        {
            OnPostRenderEvent();
        }
    }
}
