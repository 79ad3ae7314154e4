using UnityEngine;

// The heights the camera sees, from the lowest to the highest sample.
public struct HeightRange
{
    private float m_min;
    private float m_max;

    /// <summary>
    /// Argument order does not matter.
    /// </summary>
    public HeightRange(float a, float b)
    {
        m_min = Mathf.Min(a, b);
        m_max = Mathf.Max(a, b);
    }

    public void AddSample(float height)
    {
        m_min = Mathf.Min(m_min, height);
        m_max = Mathf.Max(m_max, height);
    }

    public float Min()
    {
        return m_min;
    }

    public float Max()
    {
        return m_max;
    }

    /// <summary>
    /// No reordering is done. A min above the max makes Contains false for every height.
    /// </summary>
    public void SetMin(float min)
    {
        m_min = min;
    }

    public void SetMax(float max)
    {
        m_max = max;
    }

    public bool Contains(float height)
    {
        // Both ends are inclusive.
        return height >= m_min && height <= m_max;
    }
}

// The camera's view on the ground plane: the wedge behind the back point between the lines through the left and
// right points. Set a point, then ask whether it lies inside.
public class FrustumBounds
{
    private PlanarVector m_left;
    private PlanarVector m_right;
    private PlanarVector m_back;
    private PlanarVector m_point;

    public FrustumBounds(PlanarVector left, PlanarVector right, PlanarVector back)
    {
        ResetValues(left, right, back);
    }

    public void ResetValues(PlanarVector left, PlanarVector right, PlanarVector back)
    {
        m_left = left;
        m_right = right;
        m_back = back;
    }

    public void Set(PlanarVector point)
    {
        m_point = point;
    }

    public bool Contains()
    {
        // Inside means: on the right point's side of the back-left line and on the left point's
        // side of the back-right line. Points on either line, including the back point, count as
        // inside.
        return SameSide(m_left, m_right) && SameSide(m_right, m_left);
    }

    // Whether the set point lies on the same side of the line back->edge as the point other.
    private bool SameSide(PlanarVector edge, PlanarVector other)
    {
        PlanarVector line = PlanarVector.Subtract(edge, m_back);
        return Cross(line, PlanarVector.Subtract(m_point, m_back)) * Cross(line, PlanarVector.Subtract(other, m_back)) >= 0f;
    }

    private static float Cross(PlanarVector a, PlanarVector b)
    {
        // The z component of the 2D cross product. Its sign tells which side of a the vector b
        // lies on.
        return a.x * b.y - a.y * b.x;
    }
}
