/*
 * Sets the bar's right anchor to the given fraction, so 0.5 reaches the parent's horizontal
 * middle.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
    [SerializeField]
    private RectTransform m_bar;

    public void SetProgress(float progress)
    {
        m_bar.anchorMax = new Vector2(progress, 1);
    }
}
