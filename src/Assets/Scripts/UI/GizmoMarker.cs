/*
 * Draws a red sphere of radius 0.1 in the Scene view at this object's position.
 */
using System;
using UnityEngine;

[Obsolete("From first main menu, not used anymore")]
public class GizmoMarker : MonoBehaviour
{
	public int Index;

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(base.transform.position, 0.1f);
	}
}
