/*
 * A wind zone that registers itself with GlobalWind while enabled and unregisters when disabled.
 * GlobalWind reads its Parameters each frame, and its gizmos show the wind direction.
 */
using UnityEngine;
using Pelnevia.Downhill.Environment.Weather;

public class WindArea : MonoBehaviour
{
    public WindParameter Parameters;

    private void OnEnable()
    {
        GlobalWind.RegisterWindArea(this);
    }

    private void OnDisable()
    {
        GlobalWind.UnregisterWindArea(this);

    }

    protected void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "windArea");
    }
    protected void OnDrawGizmosSelected()
    {
        // Yaw is the wind direction plus 180 degrees.
        Quaternion originalWindOrientation = Quaternion.Euler(0, 180 + Parameters.windDirection, 0);

        // The frustum sits 4 units out along (sin, 0, cos) of the direction, so 0 degrees places
        // it on +Z.
        Gizmos.matrix = Matrix4x4.TRS(transform.position + new Vector3(4 * Mathf.Sin(Parameters.windDirection * Mathf.Deg2Rad), 0.0f, 4 * Mathf.Cos(Parameters.windDirection * Mathf.Deg2Rad)), originalWindOrientation, new Vector3(.4f, .4f, .4f));
        Gizmos.DrawFrustum(transform.position, 40, 5, .001f, 1);

        Gizmos.matrix = Matrix4x4.TRS(transform.position, originalWindOrientation, new Vector3(.4f, .4f, 4));
        Gizmos.DrawWireCube(Vector3.zero, Vector3.one);

    }
}
