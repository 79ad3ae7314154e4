using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spatial lookup of a path's volume triangles, used to sample the
/// interpolated height and blend value at a world position
/// </summary>
public class PathInfluenceMap
{

    private List<int> candidates;                 // used to hold intermediary list
    private Transform lookupSpace;                // transform of the path volume
    private List<Vector3> vertices = new List<Vector3>();
    private List<int> triangles = new List<int>();
    private List<Vector2> uvs = new List<Vector2>();
    private List<Color32> colors = new List<Color32>();
    public SpatialGrid<int> Grid { get; private set; }   // volume triangles by area
    public int                              BestTriangle { get; private set; }

    public void Build(Rect bounds, TerrainPathModifier trail)
    {
        // Sample depends on Build having run, because candidates is only allocated here.
        this.candidates = new List<int>(32);
        Rebuild(bounds, trail);
    }

    private void Rebuild(Rect bounds, TerrainPathModifier trail)
    {
        // init vars
        lookupSpace = trail.transform; // lookup space

        // get volume mesh and bounds
        Mesh volmesh = trail.CachedRenderer.VolumeMesh;
        if (Grid == null)
        {
            // The grid is created once with the first bounds passed in. Later rebuilds keep those
            // bounds and only clear the stored triangles.
            Grid = new SpatialGrid<int>(bounds, 6, 2, true);
        }
        else Grid.Clear();

        // These calls refill the reused lists with the current volume mesh data.
        volmesh.GetVertices(this.vertices);       // get points
        volmesh.GetTriangles(this.triangles, 0);       // get points indexes
        volmesh.GetUVs(0, this.uvs);       // blendfactors
        volmesh.GetColors(this.colors);       // material ids

        // project data points to world space for lookups
        for (int i = 0; i < vertices.Count; i++)
        {
            // Vertices are converted to world space in place. Sample therefore takes world
            // positions, and GetTriangle returns world points.
            vertices[i] = lookupSpace.TransformPoint(vertices[i]);
        }

        // store bounds for each volume triangle
        int trails = triangles.Count / 3;
        Rect r;
        for (int t = 0; t < trails; t++)
        {
            int i0 = triangles[t * 3];
            int i1 = triangles[t * 3 + 1];
            int i2 = triangles[t * 3 + 2];

            // Each triangle's rect lies in the XZ plane, with world z stored as rect y. It starts
            // as a zero-size rect at the first corner and grows to cover the other two. Corners at
            // xz (0,0), (4,1) and (2,3) give x 0..4, y 0..3.
            r = new Rect(vertices[i0].x, vertices[i0].z, 0, 0);
            r = r.encapsulated(new Vector2(vertices[i1].x, vertices[i1].z));
            r = r.encapsulated(new Vector2(vertices[i2].x, vertices[i2].z));

            Grid.Insert(r, t);
        }
    }

    public bool Sample(Vector3 vp, ref List<PathInfluence> results)
    {
        // get local triangles
        candidates.Clear();
        // The grid returns triangles by area only, so candidates can include triangles that do not
        // contain the point. The hit test below filters them out.
        Grid.Query(vp.x, vp.z, ref this.candidates);

        // walk list and sample the interpolated blend for each triangle
        Vector3 v1, v2, v3;
        int tri;
        int count = 0;
        results.Clear();
        for (int i = 0; i < candidates.Count; i++)
        {
            // get triangle indicies, points, calculate barycentric coord
            tri = candidates[i];

            int i0 = triangles[tri * 3];
            int i1 = triangles[tri * 3 + 1];
            int i2 = triangles[tri * 3 + 2];

            v1 = vertices[i0];
            v2 = vertices[i1];
            v3 = vertices[i2];
            TriangleHitTest bc = new TriangleHitTest(PlanarVector.From(v1), PlanarVector.From(v2), PlanarVector.From(v3), PlanarVector.From(vp));
            // Only triangles whose XZ footprint contains the point contribute.
            if (bc.Valid())
            {
                // interpolate height and pass the result to caller
                PathInfluence r = new PathInfluence()
                {
                    height = v1.y * bc.x + v2.y * bc.y + v3.y * bc.z,
                    blend = CosineBlend(uvs[i0].x * bc.x + uvs[i1].x * bc.y + uvs[i2].x * bc.z),
                };

                // Where triangles overlap, several results are returned for one point.
                results.Add(r);

                count++;
            }
        }

        // Returns true when at least one triangle covers the point.
        return count > 0;
    }

    // cosine blender, good for all other than just two flat levels (like barrier)
    private float CosineBlend(float factor)
    {
        // Maps 0 to 0, 0.5 to 0.5 and 1 to 1, with zero slope at both ends. For example, 0.25
        // gives 0.146.
        return Mathf.Cos(factor * Mathf.PI + Mathf.PI) * 0.5f + 0.5f;
    }

    /// <summary>
    /// world space points of volume geometry triangle #
    /// </summary>
    public void GetTriangle(int tri, out Vector3 v1, out Vector3 v2, out Vector3 v3)
    {
        int i0 = triangles[tri * 3];
        int i1 = triangles[tri * 3 + 1];
        int i2 = triangles[tri * 3 + 2];

        v1 = vertices[i0];
        v2 = vertices[i1];
        v3 = vertices[i2];
    }
}      // of class
