/*
 * Builds and drives a kinematic trigger sphere that collects the IInfluenceSource components it
 * overlaps. Create sets up the object under a parent, and SetTargetPosition chooses where
 * FixedUpdate moves it. The trigger callbacks add and remove sources in the list that GetTargets
 * hands out.
 */
using System.Collections.Generic;
using UnityEngine;

public class FollowCameraTrigger : MonoBehaviour
{
    public static FollowCameraTrigger Create(Transform parent)
    {
        GameObject gameObject = new GameObject("FollowCamera_TriggerCollider");
        FollowCameraTrigger trigger = gameObject.AddComponent<FollowCameraTrigger>();
        trigger.triggerTransform = gameObject.transform;
        trigger.triggerTransform.parent = parent;
        SphereCollider sphereCollider = gameObject.AddComponent<SphereCollider>();
        sphereCollider.radius = 1f;
        sphereCollider.isTrigger = true;
        // A kinematic rigidbody lets the trigger report contacts while it is moved only by
        // MovePosition, not by gravity or collisions.
        Rigidbody rigidbody = gameObject.AddComponent<Rigidbody>();
        rigidbody.isKinematic = true;
        rigidbody.useGravity = false;
        rigidbody.freezeRotation = true;
        trigger.body = rigidbody;
        gameObject.layer = LayerNames.CameraModifierLayer;
        return trigger;
    }

    public void SetTargetPosition(Vector3 position)
    {
        this.targetPosition = position;
    }

    public void ClearTargets()
    {
        this.influences.Clear();
    }

    private void FixedUpdate()
    {
        // Moves to targetPosition every physics step; until SetTargetPosition is called, that is
        // the world origin.
        this.body.MovePosition(this.targetPosition);
    }

    public List<IInfluenceSource> GetTargets()
    {
        // Returns the live list itself, so callers see later enters and exits.
        return this.influences;
    }

    private void OnTriggerEnter(Collider other)
    {
        IInfluenceSource component = other.GetComponent<IInfluenceSource>();
        if (component != null)
        {
            // There is no duplicate check: a source entered through two colliders is listed twice,
            // and each exit removes one entry.
            this.influences.Add(component);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        IInfluenceSource component = other.GetComponent<IInfluenceSource>();
        if (component != null && this.influences.Contains(component))
        {
            this.influences.Remove(component);
        }
    }

    private Transform triggerTransform;

    private Rigidbody body;

    private Vector3 targetPosition;

    private List<IInfluenceSource> influences = new List<IInfluenceSource>(4);
}
