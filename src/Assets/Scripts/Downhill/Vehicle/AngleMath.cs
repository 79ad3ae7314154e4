// Frame-rate independent damping and angle helpers.
using UnityEngine;

public static class AngleMath
{
	// Retention factors are given per frame at this rate.
	private const float ReferenceFrameRate = 60f;

	// Moves current towards target exponentially at rate (per second).
	public static float Damp(float current, float target, float rate, float dt)
	{
		// For example, rate 5 over 0.1 s moves 1 - e^-0.5 ≈ 39% of the way.
		return Mathf.Lerp(current, target, 1f - Mathf.Exp(-rate * dt));
	}

	// Keeps the fraction retention of value per reference frame.
	public static float Damp(float value, float retention, float dt)
	{
		// For example, retention 0.9 over 1/30 s keeps 0.9² = 0.81 of value.
		return value * Mathf.Pow(retention, dt * ReferenceFrameRate);
	}

	public static PlanarVector Damp(PlanarVector value, float retention, float dt)
	{
		return PlanarVector.Scale(value, Damp(1f, retention, dt));
	}

	public static Vector3 Damp(Vector3 value, float retention, float dt)
	{
		return value * Damp(1f, retention, dt);
	}

	// Moves current towards target, keeping the fraction retention of the gap per reference frame.
	public static float Smooth(float current, float target, float retention, float dt)
	{
		return target + Damp(current - target, retention, dt);
	}

	// Rotates v counter-clockwise by degrees.
	public static PlanarVector Rotate(PlanarVector v, float degrees)
	{
		float c = Mathf.Cos(degrees * Mathf.Deg2Rad);
		float s = Mathf.Sin(degrees * Mathf.Deg2Rad);
		return new PlanarVector(v.x * c - v.y * s, v.x * s + v.y * c);
	}

	// a - b in radians, wrapped into [-PI, PI).
	public static float removeAngleRedundancy(float a, float b)
	{
		// For example, a = 3 and b = -3 give 6, which wraps to 6 - 2PI ≈ -0.28.
		return Mathf.Repeat(a - b + Mathf.PI, 2f * Mathf.PI) - Mathf.PI;
	}
}
