using System;
using UnityEngine;
using Rewired;
using Pelnevia.Downhill.Input.Devices;

/// <summary>
/// Return the input from Gamepad depending on the current active layout.
/// </summary>
public partial class GamepadInputMethod : IPlayerInput
{
    private Player player;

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
    /// Joystick angle reading.
    /// </summary>
    private float gamepadJoystickX;
    /// <summary>
    /// Counts Vibrate calls whose scheduled EndVibration has not run yet.
    /// </summary>
    private int vibrationRequested;
    private PlanarVector stick;
    private PlanarVector horizontalInputTmp;
    
    private Pelnevia.Downhill.Input.Devices.GamepadConfigurations _gamepadConfiguration;

    public GamepadInputMethod()
    {
        stick = PlanarVector.Zero();
    }

    public Pelnevia.Downhill.Input.Devices.GamepadConfigurations GamepadConfiguration
    {
        get
        {
            return _gamepadConfiguration;
        }
        set
        {
            // Only stores the value; the matching joystick map is enabled by the next SetInvert
            // call.
            if (_gamepadConfiguration != value)
            {
                _gamepadConfiguration = value;
            }
        }
    }

    public bool GetButton(int action)
    {
        return player.GetButton(action);
    }

    /// <summary>
    /// Initializes the gamepad. Expect referent objects to be active.
    /// </summary>
    /// <param name="carFrontSup">Used for calculating relative input. Pass null if unused.</param>
    public void BindPlayer(Player player, Func<Transform> carFrontSup, Func<Transform> cameraSup)
    {
        stick = default(PlanarVector);
        cameraSupplier = cameraSup;
        carFrontSupplier = carFrontSup;
        this.player = player;
    }

    /// <summary>
    /// Assures both references are not null, i.e. they have been either initialized or updated.
    /// </summary>
    private bool fetchReferences()
    {
        // Cached once both exist; Unity's == reports destroyed transforms as null, which triggers
        // a refetch.
        if (carTransform != null && cameraTransform != null)
        {
            return true;
        }

        carTransform = carFrontSupplier != null ? carFrontSupplier() : null;
        cameraTransform = cameraSupplier != null ? cameraSupplier() : null;

        return carTransform != null && cameraTransform != null;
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

    /// <value>"True" if the gamepad is being used.</value>
    public bool IsActive
    {
        get
        {
            // Squared compare: active when either magnitude exceeds 0.1; Steering 0.05 squares to
            // 0.0025 and counts as idle.
            return Throttle * Throttle > 0.01f ||
                Steering * Steering > 0.01f;
        }
    }

    /// <summary>
    /// Updates the device context, including its Steering or Throttle readings.
    /// </summary>
    public void PollInput()
    {
        Throttle = player.GetAxis(RewiredConsts.Action.ACCELERATION_AXIS);
        // Throttle is read in every mode; other configuration values leave Steering unchanged.
        switch (GamepadConfiguration)
        {
            case GamepadConfigurations.Absolute:
                stick.x = player.GetAxis(RewiredConsts.Action.STEER_ABSOLUTE_HORIZONTAL_AXIS);
                stick.y = player.GetAxis(RewiredConsts.Action.STEER_ABSOLUTE_VERTICAL_AXIS);
                Steering = AbsoluteSteeringTransformation(stick);
                break;
            // Both relative modes read the same axis; inversion comes from the layout chosen in
            // gamepadLayoutMap.
            case GamepadConfigurations.Relative:
            case GamepadConfigurations.RelativeInverted:
                gamepadJoystickX = player.GetAxis(RewiredConsts.Action.STEER_RELATIVE_AXIS);
                Steering = RelativeSteeringTransformation(gamepadJoystickX);
                break;
        }
    }

    private float AbsoluteSteeringTransformation(PlanarVector joystickAxis)
    {
        // Without car and camera there is no reference direction, so steering is 0.
        if (!fetchReferences())
        {
            return 0;
        }

        float steering = 0f; // Final result

        float joystickAngle = joystickAxis.Magnitude();
        // Stick magnitudes up to 0.01 are a dead zone and give 0.
        if (joystickAngle > 0.01f)
        {
            // Get target direction in camera space
            Vector3 targetDirectionCar = Vector3.ProjectOnPlane(carTransform.forward, Vector3.up);
            // The car forward is already flattened onto the horizontal plane, so car pitch does
            // not alter this direction.
            Vector3 targetDirectionCam = cameraTransform.InverseTransformDirection(targetDirectionCar);
            horizontalInputTmp.x = targetDirectionCam.x;

            // Convert to angle from camera
            float angle = targetDirectionCam.y == 0 ? 0 : Mathf.Atan(targetDirectionCam.y / targetDirectionCam.z);
            horizontalInputTmp.y = targetDirectionCam.z / Mathf.Cos(angle);

            // Rotate input to adjust
            joystickAxis.Normalize();
            horizontalInputTmp.Normalize();
            steering = PlanarVector.SignedAngle(joystickAxis, horizontalInputTmp);

            // Create perpendicular joystick input vector
            PlanarVector targetPerpendicular = new PlanarVector(-joystickAxis.y, joystickAxis.x);
            // Mathf.Sign returns 1 for 0, so a zero angle counts as positive.
            float directionSign = Mathf.Sign(PlanarVector.SignedAngle(horizontalInputTmp, targetPerpendicular));

            if (steering < 0)
            {
                steering = Mathf.Pow(steering, 10.0f);
            }

            // Scaling by the stick magnitude makes steering grow with deflection; the sign comes
            // from directionSign.
            steering = (1f - steering * steering) * joystickAngle * directionSign;
        }

        return steering;
    }
    private float RelativeSteeringTransformation(float joystickAxis)
    {
        return joystickAxis;
    }

    /// <summary>
    /// Used to update layout controls when the target changes.
    /// </summary>
    public void SetInvert(bool menuMode, bool textInputMode)
    {
        // textInputMode is ignored for joysticks; default-category maps are on only in menu mode.
        foreach (ControllerMap map in player.controllers.maps.GetAllMapsInCategory(RewiredConsts.Category.DEFAULT, ControllerType.Joystick))
        {
            map.enabled = menuMode;
        }

        foreach (ControllerMap map in player.controllers.maps.GetAllMapsInCategory(RewiredConsts.Category.GAMEPLAY, ControllerType.Joystick))
        {
            // Only the gameplay map whose layout matches the configuration is enabled, and none in
            // menu mode.
            bool enabled = !menuMode && gamepadLayoutMap(GamepadConfiguration) == map.layoutId;
            map.enabled = enabled;
        }
    }

    private int gamepadLayoutMap(GamepadConfigurations configuration)
    {
        switch (configuration)
        {
            case GamepadConfigurations.Absolute:
                return RewiredConsts.Layout.Joystick.STEERINGABSOLUTE;
            case GamepadConfigurations.Relative:
                return RewiredConsts.Layout.Joystick.STEERINGRELATIVE;
            case GamepadConfigurations.RelativeInverted:
                return RewiredConsts.Layout.Joystick.STEERINGRELATIVEINVERTED;
            default:
                // -1 enables no gameplay map unless a layout uses that id.
                return -1;
        }
    }

    /// <summary>
    /// Vibrates the joysticks.
    /// </summary>
    /// <param name="strength">Target vibration (0 to 1).</param>
    /// <param name="duration">Duration of the vibration (>= 0).</param>
    public void Vibrate(float strength, float duration)
    {
        foreach (Rewired.Joystick j in player.controllers.Joysticks)
        {
            if (j.supportsVibration && j.vibrationMotorCount > 0)
            {
                j.SetVibration(strength, strength);
            }
        }
        vibrationRequested++;
        // Each call schedules its own EndVibration after duration seconds.
        Scheduler.DelayedCall(new Action(EndVibration), duration);
    }

    public void EndVibration()
    {
        // Stops only for the last pending request. Vibrate 1 s at t=0, then 2 s at t=0.5: at t=1
        // the count is 2 and nothing stops; at t=2.5 it is 1 and the motors stop.
        if (vibrationRequested < 2)
        {
            foreach (Rewired.Joystick j in player.controllers.Joysticks)
            {
                if (j.supportsVibration && j.vibrationMotorCount > 0)
                {
                    j.StopVibration();
                }
            }
        }
        vibrationRequested--;
    }
}
