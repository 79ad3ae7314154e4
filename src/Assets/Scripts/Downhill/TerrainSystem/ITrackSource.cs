using UnityEngine;

/// <summary>
/// Indexed track geometry with positions, normals, tangents and side offsets for each point, plus a
/// center point and whether the track is closed.
/// </summary>
public interface ITrackSource
{
    int PointCount { get; }
    bool IsClosed { get; }
    Vector3 CenterPoint { get; }
    Vector3 GetPoint(int index);
    Vector3 GetNormal(int index);
    Vector3 GetOffset(int index, int side);
    bool ContainsProgress(int from, int to, float progress);
    Vector3 GetTangent(int index);
}
