/*
 * Holds a single GameObject reference that can be swapped in place.
 */
using UnityEngine;

public class TargetHolder
{
	public GameObject Target;

	public TargetHolder(GameObject target)
	{
		Target = target;
	}
}
