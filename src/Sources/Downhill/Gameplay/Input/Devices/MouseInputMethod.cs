using System;
using Pelnevia.Downhill.Input.Devices;
using Rewired;
using UnityEngine;

/// <summary>
/// Return the input from Mouse depending on the current active layout.
/// </summary>
public class MouseInputMethod : IPlayerInput
{
    private Player player;
    private Mouse mouse;
    /// <summary>
    /// Function referencing a the car front.
    /// </summary>
    private Func<Transform> carFrontSupplier;
    /// <summary>
    /// Function referencing a camera.
    /// </summary>
    private Func<Transform> cameraSupplier;
    /// <summary>
    /// Reference for the car front.
    /// </summary>
    private Transform carTransform;
    /// <summary>
    /// Reference for the camera.
    /// </summary>
    private Transform cameraTransform;
    /// <summary>
    /// Reference for the camera.
    /// </summary>
    private Camera cameraCamera;
    /// <summary>
    /// Mouse reference when the sticky mouse is active.
    /// </summary>
    private Vector2 mouseReferencePoint;
    /// <summary>
    /// If buttons null zone is delimited with the mouse are toggled on.
    /// </summary>
    private bool buttonHoldLockedMode = false;
    /// <summary>
    /// If the joystick-like virtual device was toggled on, this is true.
    /// </summary>
    private bool joystickActive = false;
    /// <summary>
    /// maxBoundAngle equals m_PI_2 plus incRad (90° + 80° = 170°), where the throttle blend in
    /// ComputeDistanceThrottle ends.
    /// </summary>
    private const float m_PI_2 = 1.5707964f;
    private const float maxBoundAngle = 2.9670599f;

    private Pelnevia.Downhill.Input.Devices.MouseConfigurations _mouseConfiguration;
    public Pelnevia.Downhill.Input.Devices.MouseConfigurations MouseConfiguration
    {
        get
        {
            return _mouseConfiguration;
        }
        set
        {
            if (_mouseConfiguration != value)
            {
                _mouseConfiguration = value;
            }
        }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private float steeringValue;

    /// <value>The current steering, from -1.0f to 1.0f.</value>
    public float Steering
    {
        get
        {
            return steeringValue;
        }
        private set
        {
            steeringValue = value;
        }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private float throttleValue;

    /// <value>The current throttle, from -1.0f to 1.0f.</value>
    public float Throttle
    {
        get
        {
            return throttleValue;
        }
        private set
        {
            throttleValue = value;
        }
    }

    /// <value>"True" if the mouse is being used.</value>
    public bool IsActive
    {
        get
        {
            switch (_mouseConfiguration)
            {
                case MouseConfigurations.ButtonBased:
                    return Steering * Steering > 0.01f;
                case MouseConfigurations.WithKeyboard:
                    return ReInput.time.unscaledTime - mouse.GetLastTimeActive() < 0.1f;
                case MouseConfigurations.DistanceBased:
                    return joystickActive;
                default:
                    return true;
            }
        }
    }

    public bool GetButton(int action)
    {
        // Outside WithKeyboard, action 15 is answered from the lock state set in UpdateContext,
        // not from Rewired.
        if (action == 15 && _mouseConfiguration != MouseConfigurations.WithKeyboard)
        {
            return buttonHoldLockedMode;
        }

        return player.GetButton(action);
    }

    /// <summary>
    /// Initializes the mouse. Expect referent objects to be active.
    /// </summary>
    /// <param name="carFrontSup">Used for calculating relative input. Pass null if unused.</param>
    /// <param name="cameraSup">Used for calculating absolute input. Pass null if unused.</param>
    public void BindPlayer(Player player, Func<Transform> carFrontSup, Func<Transform> cameraSup)
    {
        cameraSupplier = cameraSup;
        carFrontSupplier = carFrontSup;
        this.player = player;
        mouse = player.controllers.Mouse;
        Log.Write(LogLevel.Debug, "Initialized MouseDevice for player {0}.", this.player.id);
    }

    /// <summary>
    /// Assures all references are not null, i.e. they have been either initialized or updated.
    /// </summary>
    private bool fetchReferences()
    {
        if (carTransform != null && cameraTransform != null && cameraCamera != null)
        {
            return true;
        }

        carTransform = carFrontSupplier != null ? carFrontSupplier() : null;
        cameraTransform = cameraSupplier != null ? cameraSupplier() : null;
        if (cameraTransform != null)
        {
            cameraCamera = cameraTransform.GetComponent<Camera>();
        }

        return carTransform != null && cameraTransform != null && cameraCamera != null;
    }

    public void PollInput()
    {
        mouse = player.controllers.Mouse;
        // Always false here, so the car's screen position is the reference and mouseReferencePoint
        // is not updated.
        UpdateContext(false);
    }

    /// <summary>
    /// Updates the device context, including its Steering or Throttle readings.
    /// </summary>
    private void UpdateContext(bool userStickyReference)
    {
        // Cleared first so the early return leaves DistanceBased reported idle.
        joystickActive = false;
        float steering = 0;
        float throttle = 0;

        if (!fetchReferences())
        {
            Throttle = throttle;
            Steering = steering;
            return;
        }

        // Mouse Buttons
        bool leftBtn = player.GetButton(RewiredConsts.Action.MOUSE_ACCELERATE);
        bool rightBtn = player.GetButton(RewiredConsts.Action.MOUSE_BRAKE);

        bool leftBtnPressed = mouse.GetButtonDownById(29);
        bool rightBtnPressed = mouse.GetButtonDownById(30);

        // Update mouse reference point (if mode)
        if (userStickyReference)
        {
            // Taken on the frame one button goes down while the other is not held.
            if (leftBtnPressed && !rightBtn || rightBtnPressed && !leftBtn)
            {
                mouseReferencePoint = mouse.screenPosition;
            }
        }

        // DistanceBased works only while a button is held, else both outputs stay 0; WithKeyboard
        // sets steering only.
        if (_mouseConfiguration != MouseConfigurations.DistanceBased || leftBtn || rightBtn)
        {
            // Decode camera direction
            Vector2 referenceVector = Vector3.zero;
            if (userStickyReference)
            {
                referenceVector = cameraCamera.ScreenToViewportPoint(mouseReferencePoint);
            } 
            else
            {
                // Both points are in viewport space and the Vector2 cast drops depth, so the
                // difference is an on-screen offset.
                referenceVector = cameraCamera.WorldToViewportPoint(carTransform.position);
            }

            // Calculate target angle...
            Vector2 vectorTarget = (Vector2)cameraCamera.ScreenToViewportPoint(mouse.screenPosition) - referenceVector; // Mouse joystick

            // Convert to local space
            Vector3 bound = cameraTransform.InverseTransformDirection(carTransform.forward); // Camera front

            // Calculate local angle
            float angle = Mathf.Atan2(bound.x, bound.z);
            // angle is measured from camera forward, angleTarget from screen up; 0 means straight
            // ahead for both.
            float angleTarget = Mathf.Atan2(vectorTarget.x, vectorTarget.y);
            float angleBound = AngleMath.removeAngleRedundancy(angle, angleTarget);

            // Apply formula
            steering = AngleToSteering(angleBound);

            if (_mouseConfiguration == MouseConfigurations.DistanceBased)
            {
                float magnitude = vectorTarget.magnitude;

                // Apply formula
                float targetValue = ComputeDistanceThrottle(magnitude, Mathf.Abs(angleBound));
                throttle += targetValue;

                // The lock state follows the right button and is written only while a button is
                // held.
                buttonHoldLockedMode = rightBtn;
            }
            else if (_mouseConfiguration == MouseConfigurations.ButtonBased)
            {
                // Apply formula
                throttle = Mathf.Lerp(Throttle, leftBtn ? 1f : rightBtn ? -1f : 0f, Scheduler.GetDeltaTime() * 10);
                // Above, throttle eases toward 1, -1 or 0, left winning when both are held;
                // Mathf.Lerp clamps t, which is about 0.17 per frame at 60 fps.
                buttonHoldLockedMode = leftBtn && rightBtn;
            }
        }

        joystickActive = leftBtn || rightBtn;

        Throttle = throttle;
        Steering = steering;
    }

    private float AngleToSteering(float angleBound)
    {
        // Scaled so |angleBound| of m_PI_2 gives |angleF| of 1 (1.5707964 × 0.63661975 ≈ 1);
        // negative angles steer positive.
        float angleF = -angleBound * 0.63661975f;
        float angleF_floored = Mathf.Sign(angleF);
        float anglemodf = angleF - angleF_floored;
        anglemodf *= anglemodf; // Try to avoid using pow
        if (Mathf.Abs(angleBound) > m_PI_2)
        {
            anglemodf *= anglemodf;
        }
        // angleBound -π/4 gives angleF 0.5, anglemodf 0.25, target 0.9375 and a result near 0.88;
        // 0 gives 0 and -π/2 gives 1.
        float target = (1.0f - anglemodf * anglemodf) * angleF_floored;
        return target * target * angleF_floored;
    }

    public float ComputeDistanceThrottle(float dist, float vangle)
    {
        const float incRad = 1.3962635f; // 80 * (Mathf.PI/180)
        // Not clamped: distance 0 gives about -4.11, 0.1 gives -1.05 and 0.5 gives 1.62.
        float formula1 = 109.755f * dist * dist * dist - 113.869f * dist * dist + 40.9715f * dist - 4.1135f;
        if (vangle < m_PI_2)
        {
            return formula1;
        }
        else if (vangle < maxBoundAngle)
        {
            // lerp falls from 1 at m_PI_2 to 0 at maxBoundAngle, so the result moves from formula1
            // to -1; lerp 0.5 gives 0.5·formula1 - 0.5.
            float lerp = 1 - ((vangle - m_PI_2) / incRad);
            return lerp * formula1 + (lerp - 1f);
        }
        return -1;
    }

    /// <summary>
    /// Used to update layout controls when the target changes.
    /// </summary>
    public void SetInvert(bool menuMode, bool textInputMode)
    {
        joystickActive = false;
        foreach (ControllerMap map in player.controllers.maps.GetAllMapsInCategory(RewiredConsts.Category.DEFAULT, ControllerType.Mouse))
        {
            map.enabled = menuMode;
        }

        foreach (ControllerMap map in player.controllers.maps.GetAllMapsInCategory(RewiredConsts.Category.GAMEPLAY, ControllerType.Mouse))
        {
            bool enabled = !menuMode && mouseLayoutMap(MouseConfiguration) == map.layoutId;
            map.enabled = enabled;
        }
    }

    private int mouseLayoutMap(MouseConfigurations configuration)
    {
        // Every configuration maps to layout id 0, so SetInvert enables only gameplay mouse maps
        // with that id.
        return 0;
    }
}
