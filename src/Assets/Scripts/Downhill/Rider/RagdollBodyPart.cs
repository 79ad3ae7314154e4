using UnityEngine;

// A bone of the crash ragdoll. At rest it holds its pose; after a crash it flies off with the bike's speed and falls until it lies on the ground
// (a bone under another part moves with that part).
public class RagdollBodyPart : MonoBehaviour
{
    private const float Gravity = -9.81f;

    private Rigidbody body;
    private Vector3 restPosition;
    private Quaternion restRotation;
    private bool isActive;
    private bool isReleased;
    private bool isCarried;

    private void Awake()
    {
        body = GetComponent<Rigidbody>();
        restPosition = transform.localPosition;
        restRotation = transform.localRotation;
        // A RagdollBodyPart on the parent or any ancestor marks this part as carried, and Tick
        // then never moves it.
        isCarried = transform.parent != null && transform.parent.GetComponentInParent<RagdollBodyPart>() != null;
    }

    public void ResetPose()
    {
        isActive = false;
        isReleased = false;
        transform.localPosition = restPosition;
        transform.localRotation = restRotation;
        body.isKinematic = true;
        body.velocity = Vector3.zero;
        body.angularVelocity = Vector3.zero;
    }

    public void Activate()
    {
        isActive = true;
        // Activating does not release the part: gravity is added only after Release, and until
        // then the set velocity is kept.
        body.isKinematic = false;
    }

    public void SetVelocity(Vector3 velocity, Vector3 angularVelocity)
    {
        body.velocity = velocity;
        body.angularVelocity = angularVelocity;
    }

    // Lets go of the bike: from now on the part falls freely.
    public void Release()
    {
        isReleased = true;
    }

    public void Tick(float deltaTime)
    {
        if (!isActive || isCarried)
        {
            return;
        }
        Vector3 velocity = body.velocity;
        if (isReleased)
        {
            velocity.y += Gravity * deltaTime;
        }
        Vector3 step = velocity * deltaTime;
        RaycastHit hit;
        // The ray spans only this step's drop, so landing is checked just while moving down. On a
        // hit the part snaps to the ground, stops, and stays inactive until Activate.
        if (step.y < 0f && Physics.Raycast(transform.position, Vector3.down, out hit, -step.y, LayerMask.GetMask(LayerNames.GroundLayerName), QueryTriggerInteraction.Ignore))
        {
            transform.position = hit.point;
            body.velocity = Vector3.zero;
            isActive = false;
            return;
        }
        transform.position += step;
        body.velocity = velocity;
    }
}
