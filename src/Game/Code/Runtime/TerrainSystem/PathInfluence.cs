/// <summary>
/// Height of a path volume at a sampled position and how strongly it replaces the terrain height there [0:1]
/// </summary>
public struct PathInfluence
{
	public float height;
	public float blend;
}

/// <summary>
/// Barycentric coordinates (x, y, z) of point p in triangle a, b, c on the ground plane
/// </summary>
public struct TriangleHitTest
{
	public float x;
	public float y;
	public float z;

	public TriangleHitTest(PlanarVector a, PlanarVector b, PlanarVector c, PlanarVector p)
	{
		float det = (b.y - c.y) * (a.x - c.x) + (c.x - b.x) * (a.y - c.y);
		if (det == 0f)
		{
			x = y = z = -1f;
			return;
		}
		x = ((b.y - c.y) * (p.x - c.x) + (c.x - b.x) * (p.y - c.y)) / det;
		y = ((c.y - a.y) * (p.x - c.x) + (a.x - c.x) * (p.y - c.y)) / det;
		z = 1f - x - y;
	}

	// true when p lies inside the triangle or on its edge
	public bool Valid()
	{
		return x >= 0f && y >= 0f && z >= 0f;
	}
}
