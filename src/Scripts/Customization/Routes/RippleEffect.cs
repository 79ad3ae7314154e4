/*
 * Tracks this object's movement and turns it into ripple data for shaders. Each Update stores the
 * current position and a smoothed velocity in a 256-slot ring buffer. It then walks backward
 * through the buffer to find m_rippleCount samples spaced m_delayPerRipple seconds apart, and
 * publishes their positions, strengths, velocities and radii through global shader properties. A
 * jump of more than about 3.87 units in one frame refills the buffer, so no trail is drawn across
 * the gap. Disabling the component sets the global ripple count to zero.
 */
using UnityEngine;

public class RippleEffect : MonoBehaviour
{
    [SerializeField]
    private float m_positionDamping;

    [SerializeField]
    private float m_speedDamping;

    [SerializeField]
    private int m_rippleCount;

    [SerializeField]
    private float m_delayPerRipple;

    [SerializeField]
    private float m_minRadius;


    private Transform cachedPlayerPos;
    private Vector3 playerLastPos;

    private RippleSample[] ripples;
    private int newRipple;

    private int[] outRippleIndices;

    private Vector4 smoothPlayerSpeed;

    private int matKey1;
    private int matKey2;
    private int matKey3;

    /// <summary>
    /// Default inspector values; Unity replaces them with any serialized values after construction.
    /// </summary>
    public RippleEffect ()
    {
        m_positionDamping = 1.0f;
        m_speedDamping = 1.0f;
        m_rippleCount = 3;
        m_delayPerRipple = 0.5f;
        m_minRadius = 1.0f;
    }

    void Start ()
    {
        cachedPlayerPos = this.transform;
        playerLastPos = cachedPlayerPos.position;
        smoothPlayerSpeed = Vector4.zero;
        matKey1 = Shader.PropertyToID("_ColliderPosition");
        matKey2 = Shader.PropertyToID("_ColliderSpeed");
        matKey3 = Shader.PropertyToID("_ColliderCount");

        // The buffer size is fixed here. SetupRipples must run after cachedPlayerPos is assigned,
        // because it fills every slot with the current position.
        ripples = new RippleSample[256];
        // Sized once from m_rippleCount, so changing that field after Start does not change how
        // many ripples are sent.
        outRippleIndices = new int[m_rippleCount];
        SetupRipples();
    }

    void OnDisable ()
    {
        // Zeroing the count tells shaders to read no ripples while this component is off.
        Shader.SetGlobalInt(matKey3, 0);
    }

    void Update ()
    {
        var deltaTime = Time.deltaTime;

        // Skipping near-zero or NaN frame times keeps the division in the speed calculation from
        // producing huge or invalid values.
        if (float.IsNaN(deltaTime) || deltaTime < 0.0001f)
        {
            return;
        }

        // Calculate new player speed
        Vector3 deltaPosition = cachedPlayerPos.position - playerLastPos;
        // A squared distance over 15 (about 3.87 units in one frame) is treated as a teleport:
        // velocity is zeroed and the whole history is reset to the new position.
        if (deltaPosition.sqrMagnitude > 15.0f)
        {
            deltaPosition = Vector3.zero;
            SetupRipples();
        }

        playerLastPos = cachedPlayerPos.position;
        var playerSpeed = deltaPosition * (1.0f / Time.deltaTime);
        // Vector4 converts implicitly to Vector3 here, so only xyz are blended. With deltaTime
        // 1/60 s and m_speedDamping 1, each frame moves about 1.7% of the way toward the new
        // speed.
        smoothPlayerSpeed = Vector3.Lerp(smoothPlayerSpeed, playerSpeed, Time.deltaTime * m_speedDamping);
        // w is cleared first so the magnitude below covers only the xyz velocity; w then carries
        // the scalar speed.
        smoothPlayerSpeed.w = 0.0f;
        smoothPlayerSpeed.w = smoothPlayerSpeed.magnitude;


        // Add current position and speed into list
        ripples[newRipple].Position = cachedPlayerPos.position;
        ripples[newRipple].Velocity = smoothPlayerSpeed;
        ripples[newRipple].StartTime = Time.time;


        // Find the indices of all recent ripples
        int nxtIndex = newRipple;
        // The newest ripple looks back only a tenth of m_delayPerRipple, and each later one is a
        // full delay older. With a delay of 0.5 that gives 0.05 s, 0.55 s and 1.05 s.
        float rippleTime = Time.time - m_delayPerRipple * 0.1f;
        bool earlyOut = true;

        for (int i = 0; i < m_rippleCount; ++i)
        {
            // Steps backward, wrapping from slot 0 to the last slot, until it reaches a sample at
            // or before the target time. Coming back round to newRipple means the buffer holds
            // nothing that old, so this frame's shader update is skipped.
            while (ripples[nxtIndex].StartTime > rippleTime)
            {
                nxtIndex--;
                if (nxtIndex < 0)
                {
                    nxtIndex = ripples.Length - 1;
                }

                if (nxtIndex == newRipple)
                {
                    earlyOut = false;
                    break;
                }
            }

            rippleTime -= m_delayPerRipple;
            outRippleIndices[i] = nxtIndex;
        }

        if (earlyOut)
        {
            SetMaterial();
        }

        

        // The next one gets overwritten
        newRipple++;

        if (newRipple >= ripples.Length)
        {
            newRipple = 0;
        }

    }

    private void SetupRipples ()
    {
        for (int i = 0; i < ripples.Length; ++i)
        {
            ripples[i].Position = cachedPlayerPos.position;
            ripples[i].Velocity = Vector4.zero;
            // Start times are spaced 0.2 s apart and end at now, so slot 0 is 51 s old. The
            // backward search therefore finds old-enough samples right after a reset, as long as
            // the requested look-back stays under that.
            ripples[i].StartTime = Time.time - (ripples.Length - i - 1) * 0.2f;
        }

        smoothPlayerSpeed = Vector4.zero;
        // The next Update writes into this newest slot and then wraps newRipple to 0, the oldest
        // slot.
        newRipple = ripples.Length - 1;
    }

    private void SetMaterial ()
    {
        // One array is allocated per call and reused for both properties.
        Vector4[] outPosArr = new Vector4[outRippleIndices.Length];
        for (int i = 0; i < outPosArr.Length; ++i)
        {
            outPosArr[i] = ripples[outRippleIndices[i]].Position;
            // Strength is speed × 0.05, scaled down linearly with age and then squared. Speed 10
            // with three ripples gives 0.5² = 0.25 for the newest and (0.5 × 2/3)² ≈ 0.11 for the
            // next.
            outPosArr[i].w = ripples[outRippleIndices[i]].Velocity.w * 0.05f * (1.0f - (float)i / outPosArr.Length);
            outPosArr[i].w *= outPosArr[i].w;
        }

        Shader.SetGlobalVectorArray(matKey1, outPosArr);

        for (int i = 0; i < outPosArr.Length; ++i)
        {
            // Older ripples carry a weaker velocity. w becomes a radius that grows with speed and
            // age: with m_minRadius 1 and speed 10, the second of three ripples gets 1 + 2 × 4/3 ≈
            // 3.67.
            outPosArr[i] = ripples[outRippleIndices[i]].Velocity * (1.0f - (float)i / outPosArr.Length);
            outPosArr[i].w = m_minRadius + ripples[outRippleIndices[i]].Velocity.w * 0.2f * (1.0f + (float)i / outPosArr.Length);
        }

        Shader.SetGlobalVectorArray(matKey2, outPosArr);
        Shader.SetGlobalInt(matKey3, outPosArr.Length);
    }


    /// <summary>
    /// Draws each published ripple in the editor using the same radius and strength formulas as
    /// SetMaterial, with strength squared as the red sphere's alpha. The null check covers the time
    /// before Start has run.
    /// </summary>
    private void OnDrawGizmos ()
    {
        if (outRippleIndices == null)
            return;

        for (int i = 0; i < outRippleIndices.Length; ++i)
        {
            var rad = m_minRadius + ripples[outRippleIndices[i]].Velocity.w * 0.2f * (1.0f + (float)i / outRippleIndices.Length);
            var strength = ripples[outRippleIndices[i]].Velocity.w * 0.05f * (1.0f - (float)i / outRippleIndices.Length);

            var strengthSq = strength * strength;
            Gizmos.color = new Color(1.0f, 0.0f, 0.0f, strengthSq);
            Gizmos.DrawSphere(ripples[outRippleIndices[i]].Position, rad);
        }
    }

    /// <summary>
    /// One recorded frame: StartTime is Time.time at recording, and Velocity's w holds the smoothed
    /// speed.
    /// </summary>
    private struct RippleSample
    {
        public float StartTime;
        public Vector3 Position;
        public Vector4 Velocity;
    }

}
