// A 2-D vector on the ground plane: x is world X, y is world Z.
using UnityEngine;

public struct PlanarVector
{
	public float x;
	public float y;

	public PlanarVector(float x, float y)
	{
		this.x = x;
		this.y = y;
	}

	/// <summary>
	/// Drops the height: (1, 5, 2) becomes (1, 2).
	/// </summary>
	public PlanarVector(Vector3 v) : this(v.x, v.z)
	{
	}

	public static explicit operator PlanarVector(Vector2 v)
	{
		return new PlanarVector(v.x, v.y);
	}

	public static PlanarVector Zero()
	{
		return new PlanarVector(0f, 0f);
	}

	public static PlanarVector From(Vector3 v)
	{
		return new PlanarVector(v);
	}

	public static Vector3 Convert(PlanarVector v)
	{
		return new Vector3(v.x, 0f, v.y);
	}

	public static PlanarVector Add(PlanarVector a, PlanarVector b)
	{
		return new PlanarVector(a.x + b.x, a.y + b.y);
	}

	public static PlanarVector Subtract(PlanarVector a, PlanarVector b)
	{
		return new PlanarVector(a.x - b.x, a.y - b.y);
	}

	public static PlanarVector Scale(PlanarVector v, float s)
	{
		return new PlanarVector(v.x * s, v.y * s);
	}

	public static PlanarVector Scale(float s, PlanarVector v)
	{
		return Scale(v, s);
	}

	public static float Dot(PlanarVector a, PlanarVector b)
	{
		return a.x * b.x + a.y * b.y;
	}

	public static float Distance(PlanarVector a, PlanarVector b)
	{
		return Subtract(a, b).Magnitude();
	}

	// How far a and b point the same way, -1..1 as the callers use it (1 - s*s, s^10, sign, 80 * s degrees):
	// the cosine of the angle between them, 1 alike, 0 square, -1 opposite.
	public static float SignedAngle(PlanarVector a, PlanarVector b)
	{
		float m = a.Magnitude() * b.Magnitude();
		// Clamped because rounding can push the quotient just past ±1; a near-zero vector gives 0,
		// read as square.
		return m > 1e-5f ? Mathf.Clamp(Dot(a, b) / m, -1f, 1f) : 0f;
	}

	public float Magnitude()
	{
		return Mathf.Sqrt(x * x + y * y);
	}

	public PlanarVector Normalized()
	{
		float m = Magnitude();
		// A vector shorter than 1e-5 gives zero instead of a direction.
		return m > 1e-5f ? Scale(this, 1f / m) : Zero();
	}

	public void Normalize()
	{
		// This replaces the whole struct, so calling it on a copy, such as a property's value,
		// leaves the original unchanged.
		this = Normalized();
	}

	// Turns the direction towards target's direction by at most maxDelta (unit-vector distance), keeping the length.
	public void MoveTowards(PlanarVector target, float maxDelta)
	{
		PlanarVector from = Normalized();
		PlanarVector to = target.Normalized();
		PlanarVector step = Subtract(to, from);
		float length = step.Magnitude();
		if (length > maxDelta)
		{
			// Steps maxDelta along the chord, then renormalizes. From (1, 0) towards (0, 1) with
			// maxDelta 0.1, the result is about (0.997, 0.076).
			to = Add(from, Scale(step, maxDelta / length)).Normalized();
		}
		// Only the direction turns. A zero vector stays zero, and a zero target leaves the
		// direction unchanged when it is within maxDelta.
		this = Scale(to, Magnitude());
	}
}
