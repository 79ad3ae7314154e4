/*
 * Turns on-screen touch controls into steering and throttle, using the mode in m_controlMode,
 * which is loaded from and saved to the user's touch settings. Each GetSteeringAndThrottle call
 * runs that mode's update, which eases m_lastSteering and m_lastAcceleration toward new targets
 * with a lerp scaled by frame time. It then returns both values clamped to -1..1 and mirrors the
 * touch onto the TouchJoystick indicator if one exists. Joystick modes read the steer field's
 * horizontal axis and the two buttons, while pointer modes steer by the angle between the rider's
 * heading and the finger's offset.
 */
using System;
using UnityEngine;

public partial class TouchInput : PlayerInputBehaviour
{
	public override Pelnevia.Downhill.Input.InputDevice InputDevice
	{
		get
		{
			return Pelnevia.Downhill.Input.InputDevice.Mouse;
		}
	}

	public override string DeviceName
	{
		get
		{
			return "InputMethod_Touch";
		}
	}

	public bool UseAccelerateButton
	{
		get
		{
			return this.m_useAccelerateButton;
		}
		set
		{
			this.m_useAccelerateButton = value;
			this.UpdateAccelerationButton();
		}
	}

	public bool UseBrakeButton
	{
		get
		{
			return this.m_useBrakeButton;
		}
		set
		{
			this.m_useBrakeButton = value;
			this.UpdateAccelerationButton();
		}
	}

	public override bool IsAvailable
	{
		get
		{
			// True only while the right mouse button was held at the last Upkeep outside menu
			// mode; every menu mode change clears it.
			return this.m_prevFrameMButton1;
		}
	}

	public TouchInput.TouchControlMode ControlMode {
		get
		{
			return this.m_controlMode;
		}
		set
		{
			// Unlike the O key in Upkeep, this path refreshes the buttons and also writes the mode
			// to the user settings.
			this.m_controlMode = value;
			this.UpdateAccelerationButton();
			SettingsManager.UserSettingsStore.Data.Input.Touch_UIMode = this.m_controlMode;
		}
	}

	protected override void OnInitialize(int a) {
		base.transform.SetParent(OverlayManager.MasterCanvas.transform, false);
		base.transform.SetSiblingIndex(2);
		this.m_steerField = this.m_steerInputField.GetComponent<TouchField>();
		this.m_gameIndicator = global::UnityEngine.Object.FindObjectOfType<TouchJoystick>();
		this.m_lastAcceleration = 0f;
		this.m_lastSteering = 0f;
		this.m_controlMode = SettingsManager.UserSettingsStore.Data.Input.Touch_UIMode;
		this.UpdateAccelerationButton();
	}

	protected override void OnMenuModeChanged() {
		if(!this.IsMenuMode) {
			this.m_car = (RaceState.Current.Controller.Vehicle as IVehicleMotion);
		}
		this.m_prevFrameMButton1 = false;
	}

	protected override void OnCheatMenuStateChanged() {
	}

	public override void OnDestroy() {
		global::UnityEngine.Object.Destroy(base.gameObject);
	}

	public override bool IsReady {
		
		get {
			return this.m_steerInputField.IsTouched() || (this.m_useAccelerateButton && this.m_accelerationButton.IsPressed()) || (this.m_useBrakeButton && this.m_decelerationButton.IsPressed());
		}
	}

	public override void GetSteeringAndThrottle(out float steering, out float throttle) {
		// Adaptive has no case here, so in that mode the last filtered values are returned
		// unchanged.
		switch(this.m_controlMode) {
			case TouchInput.TouchControlMode.Joystick:
			case TouchInput.TouchControlMode.InvertedJoystick:
				this.UpdateInput_LeftRight();
				break;
			case TouchInput.TouchControlMode.ScreenPointer:
				this.UpdateInput_Steer(true);
				break;
			case TouchInput.TouchControlMode.WorldPointer:
				this.UpdateInput_Steer(false);
				break;
		}
		steering = global::UnityEngine.Mathf.Clamp(this.m_lastSteering, -1f, 1f);
		throttle = global::UnityEngine.Mathf.Clamp(this.m_lastAcceleration, -1f, 1f);
		if(this.m_gameIndicator != null) {
			this.m_gameIndicator.SetTouch(this.m_steerInputField.IsTouched(), this.m_steerInputField.GetPosition(), this.m_controlMode != TouchInput.TouchControlMode.WorldPointer, true, this.m_controlMode == TouchInput.TouchControlMode.ScreenPointer || this.m_controlMode == TouchInput.TouchControlMode.WorldPointer);
		}
	}

	public override void SetButtonAction(Action a) {
		this.m_steerField.AddListener(a, false, true);
	}

	protected override void Upkeep() {
		this.m_prevFrameMButton1 = !this.IsMenuMode && global::UnityEngine.Input.GetMouseButton(1);
		if(global::UnityEngine.Input.GetKeyDown(KeyCode.Escape)) {
			EventBus.Publish(ButtonMessage.Cancel);
		}
		if(global::UnityEngine.Input.GetKeyDown(KeyCode.KeypadEnter) || global::UnityEngine.Input.GetKeyDown(KeyCode.Return)) {
			EventBus.Publish(ButtonMessage.Submit);
		}
		if(global::UnityEngine.Input.GetKeyDown(KeyCode.O)) {
			// Toggles between the two pointer modes, and from either joystick mode it switches to
			// WorldPointer. It assigns the field directly, so no button refresh or settings write
			// happens.
			if(this.m_controlMode == TouchInput.TouchControlMode.WorldPointer) {
				this.m_controlMode = TouchInput.TouchControlMode.ScreenPointer;
			} else {
				this.m_controlMode = TouchInput.TouchControlMode.WorldPointer;
			}
		}
	}

	private void UpdateAccelerationButton() {
		// In pointer modes each button is shown only when its Use flag is set. Adaptive matches no
		// case and changes nothing.
		switch(this.m_controlMode) {
			case TouchInput.TouchControlMode.Joystick:
			case TouchInput.TouchControlMode.InvertedJoystick:
				this.m_accelerationButton.gameObject.SetActive(true);
				this.m_decelerationButton.gameObject.SetActive(true);
				this.m_steerInputField.gameObject.SetActive(true);
				break;
			case TouchInput.TouchControlMode.ScreenPointer:
			case TouchInput.TouchControlMode.WorldPointer:
				this.m_accelerationButton.gameObject.SetActive(this.m_useAccelerateButton);
				this.m_decelerationButton.gameObject.SetActive(this.m_useBrakeButton);
				this.m_steerInputField.gameObject.SetActive(true);
				break;
		}
	}

	private void UpdateInput_LeftRight() {
		// The horizontal axis is negated, and negated again in InvertedJoystick. Mathf.Lerp clamps
		// the factor filterStrength*deltaTime to 1, so with a strength of 1 at 60 fps the value
		// moves about 1/60 of the way to its target each frame.
		this.m_lastSteering = global::UnityEngine.Mathf.Lerp(this.m_lastSteering, -this.m_steerInputField.GetHorizontal() * this.m_steerInputScale * ((this.m_controlMode == TouchInput.TouchControlMode.InvertedJoystick) ? -1f : 1f), this.m_filterStrength * global::UnityEngine.Time.deltaTime);
		float num = this.m_accelerationButton.GetValue();
		float num2 = this.m_decelerationButton.GetValue();
		float num3 = num - num2;
		// The 0.01 bias gives a small forward throttle when no button is held. Once the net value
		// is zero or below, braking is deepened by half the squared steering: full brake with full
		// steer gives 0 - 1 + 0.01 - 0.5 = -1.49, which is clamped to -1 later.
		num3 += 0.01f;
		if(num3 <= 0f) {
			num3 -= this.m_lastSteering * this.m_lastSteering * 0.5f;
		}
		this.m_lastAcceleration = global::UnityEngine.Mathf.Lerp(this.m_lastAcceleration, num3, this.m_filterStrength * global::UnityEngine.Time.deltaTime);
	}

	private void UpdateInput_Steer(bool fromPressPosition) {
		// Needs the seat transform from the race controller. While it is null the method returns
		// early and both filtered values keep last frame's values.
		if(this.m_bikeMovement == null) {
			this.m_bikeMovement = RaceState.Current.Controller.SeatTransform;
			if(this.m_bikeMovement == null) {
				return;
			}
		}
		float throttle = 0f;
		if(this.m_useBrakeButton) {
			throttle -= this.m_decelerationButton.GetValue();
		}
		if(this.m_useAccelerateButton) {
			throttle += this.m_accelerationButton.GetValue();
		}
		float steering = 0f;
		if(this.m_steerInputField.IsTouched()) {
			Vector2 vector = Vector2.zero;
			if(fromPressPosition) {
				vector = this.GetCamera().ScreenToViewportPoint(this.m_steerInputField.GetPressPosition());
			} else {
				vector = this.GetCamera().WorldToViewportPoint(this.m_bikeMovement.position);
			}
			Vector2 vector2 = this.GetCamera().ScreenToViewportPoint(this.m_steerInputField.GetPosition());
			Vector2 pointerOffset = vector2 - vector;
			// The rider's heading is taken in camera space, and Atan2(x, z) gives its angle around
			// the camera's up axis. The pointer angle uses Atan2(x, y), so 0 means straight up the
			// screen.
			Vector3 bikeForward = this.GetCameraTransform().InverseTransformDirection(this.m_bikeMovement.forward);
			float bikeAngle = global::UnityEngine.Mathf.Atan2(bikeForward.x, bikeForward.z);
			float pointerAngle = global::UnityEngine.Mathf.Atan2(pointerOffset.x, pointerOffset.y);
			float angle = AngleMath.removeAngleRedundancy(bikeAngle, pointerAngle);
			steering = this.AngleToSteering(angle);
			float pointerThrottle = this.EvaluateAccelerationMapping(pointerOffset.magnitude, global::UnityEngine.Mathf.Abs(angle));
			// The pointer adds throttle only when the accelerate button is not in use. When the
			// brake button is in use, the pointer's negative part is dropped, so braking comes
			// only from the button.
			if(!this.m_useAccelerateButton) {
				if(!this.m_useBrakeButton) {
					throttle += pointerThrottle;
				} else {
					throttle += global::UnityEngine.Mathf.Max(0f, pointerThrottle);
				}
			}
		}
		this.m_lastSteering = global::UnityEngine.Mathf.Lerp(this.m_lastSteering, steering, this.m_filterStrength * global::UnityEngine.Time.deltaTime);
		this.m_lastAcceleration = global::UnityEngine.Mathf.Lerp(this.m_lastAcceleration, throttle, this.m_filterStrength * global::UnityEngine.Time.deltaTime);
	}

	/// <summary>
	/// Scales y so that an angle of mpi2 becomes a magnitude of 1, then shapes it, with the
	/// result's sign opposite to y. For example, y = -mpi2 gives 1, y = -mpi2/2 gives (1 - 0.25²)²
	/// ≈ 0.88, and y = 0 gives 0. Past mpi2 the extra squaring holds the output near full until it
	/// drops to 0 at ±π.
	/// </summary>
	private float AngleToSteering(float y) {
		float num = -y * 0.63661975f;
		float num2 = global::UnityEngine.Mathf.Sign(num);
		float num3 = num - num2;
		num3 *= num3;
		if(global::UnityEngine.Mathf.Abs(y) > mpi2) {
			num3 *= num3;
		}
		float num4 = 1f - num3 * num3;
		return num4 * num4 * num2;
	}

	/// <summary>
	/// Below mpi2 the curve value is returned as is. Between mpi2 and m170deg the weight num2 falls
	/// from 1 to 0 across their 1.3962635 gap, blending toward -1, so at about 130 degrees the
	/// result is 0.5*curve - 0.5. Beyond m170deg the result is a full -1.
	/// </summary>
	public float EvaluateAccelerationMapping(float distance, float rad) {
		float num = this.m_accelerationMapping.Evaluate(distance);
		if(rad < mpi2) {
			return num;
		}
		if(rad < m170deg) {
			float num2 = 1f - (rad - mpi2) / 1.3962635f;
			return num2 * num + (num2 - 1f);
		}
		return -1f;
	}

	[SerializeField] private TouchInput.TouchControlMode m_controlMode;
	[SerializeField] private bool m_useBrakeButton = true;
	[SerializeField] private bool m_useAccelerateButton = true;
	[SerializeField] private float m_steerInputScale = 1f;
	[SerializeField] private float m_filterStrength = 1f;
	[SerializeField] private AnimationCurve m_accelerationMapping;
	private float m_lastSteering;
	private float m_lastAcceleration;
	private bool m_prevFrameMButton1;
	private Transform m_bikeMovement;
	private TouchJoystick m_gameIndicator;
	private IVehicleMotion m_car;
	[SerializeField] private TouchField m_steerInputField;
	[SerializeField] private TouchButton m_accelerationButton;
	[SerializeField] private TouchButton m_decelerationButton;
	private TouchField m_steerField;
	private const float mpi2 = 1.5707964f;
	private const float m170deg = 2.9670599f;

	public enum TouchControlMode
	{
		Joystick,
		InvertedJoystick,
		ScreenPointer,
		WorldPointer,
		Adaptive
	}
}
