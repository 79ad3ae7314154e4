/*
 * Draws an editor-only marker at this object's position: green lines two units each way along
 * right and up, and along forward, plus a translucent sphere while selected.
 */
using UnityEngine;

public class AnchorGizmo : MonoBehaviour
{
    #region Drawing Gizmos

        void OnDrawGizmos()
        {
            Gizmos.color = UnityEngine.Color.green;
            Gizmos.DrawLine(transform.position - transform.right * 2f, transform.position + transform.right * 2f);
            Gizmos.DrawLine(transform.position - transform.up * 2f, transform.position + transform.up * 2f);
            // Only the backward half is green; the forward half is red, so the marker shows which
            // way the object faces.
            Gizmos.DrawLine(transform.position - transform.forward * 2f, transform.position);
            Gizmos.color = UnityEngine.Color.red;
            Gizmos.DrawLine(transform.position + transform.forward * 2, transform.position);
        }

        void OnDrawGizmosSelected()
        {
            // Alpha 0.45 lets the sphere stay see-through.
            Gizmos.color = new Color(1f, 1f, 1f, 0.45f);
            Gizmos.DrawSphere(transform.position, 0.5f);
        }

    #endregion
}
