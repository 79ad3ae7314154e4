/*
 * On wake, casts down up to 5 units against the ground layer and places this object 0.1 units
 * above the hit point.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GroundSnapper : MonoBehaviour
{
	private int groundMask;

	private void Awake()
	{
		groundMask = LayerMask.GetMask(LayerNames.GroundLayerName);
		if (Physics.Raycast(base.transform.position, Vector3.down, out var hitInfo, 5f, groundMask, QueryTriggerInteraction.Ignore))
		{
			base.transform.position = hitInfo.point + Vector3.up * 0.1f;
		}
	}
}
