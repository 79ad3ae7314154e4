/*
 * A reusable trigger sphere. InitializeTrigger prepares the SphereCollider and gives it to the
 * base class, Activate places, sizes and enables it with a callback, and a trigger event runs that
 * callback and disables the collider again.
 */
using UnityEngine;
using System;

public class SphereTrigger : ImpactTriggerBase
{
    private SphereCollider sphereCollider;
    private Action onEmergencyDeactivation;

    protected override void InitializeTrigger ()
    {   
        sphereCollider = gameObject.GetComponent<SphereCollider>(true);
        sphereCollider.isTrigger = true;

        m_collider = sphereCollider;
    }

    protected override void ResetTrigger ()
    {
        SetColliderEnabled(false);
    }

    public void Activate (Vector3 pos, float radius, Action onEmergencyDeactivation)
    {
        transform.position = pos;
        // Resetting the scale keeps the object's own scale from enlarging the radius set below.
        transform.localScale = Vector3.one;
        this.sphereCollider.radius = radius;
        this.onEmergencyDeactivation = onEmergencyDeactivation;

        SetColliderEnabled(true);
    }

    /// <summary>
    /// animalID and wasHit are ignored; any firing calls the stored callback.
    /// </summary>
    public override void OnTriggerFired(int animalID, bool wasHit)
    {
        onEmergencyDeactivation();        
        SetColliderEnabled(false);
    }
}
