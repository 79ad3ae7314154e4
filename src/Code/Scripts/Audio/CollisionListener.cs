using System;
using UnityEngine;

// Passes a rigidbody's collisions on to whoever listens (ragdoll sounds and impact particles).
public class CollisionListener : MonoBehaviour
{
	public event Action<Collision> OnCollisionEnterHandler;

	public event Action<Collision> OnCollisionStayHandler;

	private void OnCollisionEnter(Collision collision)
	{
		if (OnCollisionEnterHandler != null)
		{
			OnCollisionEnterHandler(collision);
		}
	}

	private void OnCollisionStay(Collision collision)
	{
		if (OnCollisionStayHandler != null)
		{
			OnCollisionStayHandler(collision);
		}
	}
}
