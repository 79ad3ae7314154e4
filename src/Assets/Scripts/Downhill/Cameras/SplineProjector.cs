/*
 * Computes a push-back offset that keeps a position from crossing to one side of a spline, working
 * in the flat plane. OnEnable flattens the spline's points. ProjectOntoSpline finds the nearest
 * point and measures signed distances to the segments on either side of it. It then returns an
 * offset toward the segment when the position lies on the negative side. Penetration carries over
 * between calls so the push ramps in. The projector adds itself to the game panel on RESET_COUNTER
 * and removes itself when disabled.
 */
using UnityEngine;
using UnityEngine.Events;
using Pelnevia.Framework.Graphics;
using System.Collections.Generic;

public partial class SplineProjector : MonoBehaviour
{
    private void OnEnable()
    {
        EventBus.AddListener(GameEvent.RESET_COUNTER, new UnityAction(OnResetCounter));
        this.RebuildPoints();
    }

    private void OnDisable()
    {
        EventBus.RemoveListener(GameEvent.RESET_COUNTER, new UnityAction(OnResetCounter));
        ScreenManager.GamePanel.UnregisterSpline(this);
    }

    private void OnResetCounter()
    {
        ScreenManager.GamePanel.RegisterSpline(this);
    }

    private void RebuildPoints()
    {
        // Points are flattened only here, so later edits to the spline take effect on the next
        // enable.
        this.splinePoints = new List<PlanarVector>();
        List<SplinePoint> list = this.m_spline.GetPoints();
        for (int i = 0; i < list.Count; i++)
        {
            this.splinePoints.Add(PlanarVector.From(list[i].position));
        }
    }

    public Vector3 ProjectOntoSpline(Vector3 position)
    {
        this.localPoint = PlanarVector.From(position);
        float depth;
        PlanarVector offset;
        this.FindClosestOffset(PlanarVector.From(position), out depth, out offset);
        if (depth > 0f)
        {
            // Growing depth is followed gradually through m_softness, so the push eases in;
            // shrinking depth is followed at once.
            if (depth > this.penetration)
            {
                this.penetration = AngleMath.Damp(this.penetration, depth, this.m_softness, Scheduler.GetDeltaTime());
            }
            else
            {
                this.penetration = depth;
            }
            // Scales the full offset to the damped depth; for example, depth 2 with penetration
            // 0.5 returns a quarter of the offset.
            return PlanarVector.Convert(PlanarVector.Scale(offset, this.penetration / depth));
        }
        // Outside the region, penetration restarts at zero, so the next entry ramps up again.
        this.penetration = 0f;
        return Vector3.zero;
    }

    private void FindClosestOffset(PlanarVector point, out float depth, out PlanarVector offset)
    {
        depth = 0f;
        offset = PlanarVector.Zero();
        int index;
        if (this.TryFindClosestPoint(point, out index))
        {
            // At the first or last point only one segment exists, and the other side keeps 100000,
            // which never wins. With one point or none, the depth ends at zero.
            float nextDistance = 100000f;
            float previousDistance = 100000f;
            PlanarVector nextOffset = offset;
            PlanarVector previousOffset = offset;
            if (index < this.splinePoints.Count - 1)
            {
                this.MeasureSegment(point, index, index + 1, out nextDistance, out nextOffset);
            }
            if (index > 0)
            {
                this.MeasureSegment(point, index - 1, index, out previousDistance, out previousOffset);
            }
            bool useNext = true;
            // When the point is inside both segments, the shallower one is used: next -1 and
            // previous -3 picks next with depth 1. With opposite signs the one nearer the line
            // wins; otherwise the smaller distance wins.
            if (nextDistance < 0f && previousDistance < 0f)
            {
                useNext = (nextDistance > previousDistance);
            }
            else if (nextDistance * previousDistance < 0f)
            {
                useNext = (Mathf.Abs(nextDistance) < Mathf.Abs(previousDistance));
            }
            else
            {
                useNext = (nextDistance < previousDistance);
            }
            offset = (useNext ? nextOffset : previousOffset);
            // Only a negative distance gives a positive depth.
            depth = Mathf.Max(0f, -(useNext ? nextDistance : previousDistance));
        }
    }

    private bool TryFindClosestPoint(PlanarVector point, out int index)
    {
        // Always reports success; an empty list leaves index at 0.
        float closest = 100000f;
        index = 0;
        {
            for (int i = 0; i < this.splinePoints.Count; i++)
            {
                float distance = PlanarVector.Distance(this.splinePoints[i], point);
                if (distance < closest)
                {
                    index = i;
                    closest = distance;
                }
            }
        }
        return true;
    }

    private void MeasureSegment(PlanarVector point, int startIndex, int endIndex, out float distance, out PlanarVector offset)
    {
        PlanarVector closest = this.ClosestPointOnSegment(point, startIndex, endIndex);
        PlanarVector value = PlanarVector.Subtract(this.splinePoints[endIndex], this.splinePoints[startIndex]);
        PlanarVector value2 = PlanarVector.Subtract(point, this.splinePoints[startIndex]);
        float num = value.y;
        value.y = value.x;
        value.x = -num;
        // The rotated direction (-y, x) is the segment's normal, and Mathf.Sign gives 1 at zero,
        // so a point on the line counts as the positive side. For a segment from (0,0) to (1,0)
        // and the point (0.5,-2), the sign is -1, the offset is (0,2) and the distance is -2.
        float side = Mathf.Sign(PlanarVector.Dot(value, value2));
        offset = PlanarVector.Subtract(closest, point);
        distance = side * offset.Magnitude();
    }

    private PlanarVector ClosestPointOnSegment(PlanarVector point, int startIndex, int endIndex)
    {
        PlanarVector value = PlanarVector.Subtract(this.splinePoints[endIndex], this.splinePoints[startIndex]);
        float length = value.Magnitude();
        value.Normalize();
        PlanarVector value2 = PlanarVector.Subtract(point, this.splinePoints[startIndex]);
        float projected = PlanarVector.Dot(value2, value);
        // Clamping to the segment's length makes points beyond an end measure to that end point.
        projected = Mathf.Clamp(projected, 0f, length);
        return PlanarVector.Add(this.splinePoints[startIndex], PlanarVector.Scale(value, projected));
    }

    /// <summary>
    /// Draws a translucent 10-unit-wide slab beside each segment and a sphere at each point. The
    /// slab's side normal is the reverse of MeasureSegment's, so it covers the side that yields
    /// depth.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        // Points exist only after OnEnable, and a slab needs two of them.
        if (this.splinePoints == null || this.splinePoints.Count < 2)
        {
            return;
        }
        Gizmos.color = new Color(1f, 0.25f, 0f, 0.5f);
        float x = 10f;
        for (int i = 0; i < this.splinePoints.Count - 1; i++)
        {
            PlanarVector value = PlanarVector.Subtract(this.splinePoints[i], this.splinePoints[i + 1]);
            PlanarVector value2 = new PlanarVector(-value.y, value.x).Normalized();
            Gizmos.matrix = Matrix4x4.TRS(PlanarVector.Convert(PlanarVector.Add(PlanarVector.Scale(PlanarVector.Add(this.splinePoints[i], this.splinePoints[i + 1]), 0.5f), PlanarVector.Scale(PlanarVector.Scale(value2, x), 0.5f))), Quaternion.LookRotation(PlanarVector.Convert(value), Vector3.up), new Vector3(x, 0.1f, value.Magnitude()));
            Gizmos.DrawCube(Vector3.zero, Vector3.one);
            Gizmos.matrix = Matrix4x4.identity;
        }
        Gizmos.color = new Color(1f, 0.25f, 0f, 1f);
        for (int j = 0; j < this.splinePoints.Count; j++)
        {
            Gizmos.DrawSphere(PlanarVector.Convert(this.splinePoints[j]), 0.1f);
        }
    }

    [SerializeField]
    private Spline m_spline;

    /// <summary>
    /// Carried across calls, so each result depends on earlier projections.
    /// </summary>
    private float penetration;

    private List<PlanarVector> splinePoints;

    private PlanarVector localPoint;

    [SerializeField]
    private float m_softness = 2f;
}
