// Stand-in for the Path Creator asset's VertexPath (PathCreation API): straight segments between points; no asset code.
using System;
using UnityEngine;

namespace PathCreation
{
    public class VertexPath
    {
        private readonly Vector3[] sourcePoints;
        private readonly Vector3[] localPoints;
        private readonly Transform transform;
        private readonly bool isClosedLoop;

        /// <summary>
        /// Built from raw points here, whereas the asset's VertexPath is built from a BezierPath
        /// and the transform, subdividing the curve into vertices.
        /// </summary>
        public VertexPath(Vector3[] points, Transform transform, bool isClosedLoop = false)
        {
            sourcePoints = points;
            localPoints = points == null ? new Vector3[0] : (Vector3[])points.Clone();
            this.transform = transform;
            this.isClosedLoop = isClosedLoop;
        }

        internal bool IsBuiltFrom(Vector3[] points, Transform t, bool closed)
        {
            return ReferenceEquals(points, sourcePoints) && ReferenceEquals(t, transform) && closed == isClosedLoop;
        }

        // Sum of the segment lengths in world space (with the closing segment when closed).
        public float length
        {
            get
            {
                Vector3[] world = WorldPoints();
                float total = 0f;
                for (int i = 0; i < SegmentCount(); i++)
                {
                    total += Vector3.Distance(world[i], world[(i + 1) % world.Length]);
                }
                return total;
            }
        }

        public Vector3 GetPointAtDistance(float dst, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop)
        {
            Vector3[] world = WorldPoints();
            if (world.Length == 0)
            {
                return transform != null ? transform.position : Vector3.zero;
            }
            if (!FindSegment(world, dst, endOfPathInstruction, out int segment, out float t))
            {
                return world[0];
            }
            return Vector3.Lerp(world[segment], world[(segment + 1) % world.Length], t);
        }

        /// <summary>
        /// Here up is always world up and the tangent stays fixed over a segment. The asset's
        /// version blends the stored tangents and normals of the vertices around the distance.
        /// </summary>
        public Quaternion GetRotationAtDistance(float dst, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop)
        {
            Vector3[] world = WorldPoints();
            if (!FindSegment(world, dst, endOfPathInstruction, out int segment, out float t))
            {
                return Quaternion.identity;
            }
            Vector3 tangent = world[(segment + 1) % world.Length] - world[segment];
            return Quaternion.LookRotation(tangent, Vector3.up);
        }

        public float GetClosestDistanceAlongPath(Vector3 worldPoint)
        {
            Vector3[] world = WorldPoints();
            float best = 0f;
            float bestSqr = float.PositiveInfinity;
            float travelled = 0f;
            for (int i = 0; i < SegmentCount(); i++)
            {
                Vector3 a = world[i];
                Vector3 b = world[(i + 1) % world.Length];
                Vector3 ab = b - a;
                float segLength = ab.magnitude;
                float t = segLength > 0f ? Mathf.Clamp01(Vector3.Dot(worldPoint - a, ab) / (segLength * segLength)) : 0f;
                float sqr = (a + ab * t - worldPoint).sqrMagnitude;
                if (sqr < bestSqr)
                {
                    bestSqr = sqr;
                    best = travelled + segLength * t;
                }
                travelled += segLength;
            }
            return best;
        }

        private int SegmentCount()
        {
            if (localPoints.Length < 2)
            {
                return 0;
            }
            return isClosedLoop ? localPoints.Length : localPoints.Length - 1;
        }

        // The points where the transform has them now, so the path moves with its object.
        private Vector3[] WorldPoints()
        {
            Vector3[] world = new Vector3[localPoints.Length];
            for (int i = 0; i < localPoints.Length; i++)
            {
                world[i] = transform != null ? transform.TransformPoint(localPoints[i]) : localPoints[i];
            }
            return world;
        }

        // Maps a travelled distance onto the path and finds the segment and the fraction along it.
        private bool FindSegment(Vector3[] world, float dst, EndOfPathInstruction end, out int segment, out float t)
        {
            segment = 0;
            t = 0f;
            int count = SegmentCount();
            if (count == 0)
            {
                return false;
            }
            float[] lengths = new float[count];
            float total = 0f;
            for (int i = 0; i < count; i++)
            {
                lengths[i] = Vector3.Distance(world[i], world[(i + 1) % world.Length]);
                total += lengths[i];
            }
            if (total <= 0f)
            {
                return true;
            }
            switch (end)
            {
                case EndOfPathInstruction.Loop:
                    dst = Mathf.Repeat(dst, total);
                    break;
                case EndOfPathInstruction.Reverse:
                    dst = Mathf.PingPong(dst, total);
                    break;
                default:
                    dst = Mathf.Clamp(dst, 0f, total);
                    break;
            }
            for (int i = 0; i < count; i++)
            {
                if (dst < lengths[i] || i == count - 1)
                {
                    segment = i;
                    t = lengths[i] > 0f ? Mathf.Clamp01(dst / lengths[i]) : 0f;
                    return true;
                }
                dst -= lengths[i];
            }
            return true;
        }
    }
}
