// Replacement for the Path Creator package: a path is the polyline through its waypoints, in the
// space of its PathCreator's transform.
using System;
using System.Linq;
using UnityEngine;

namespace PathCreation
{
    /// <summary>
    /// Only xyz exists here; the package also has xy and xz.
    /// </summary>
    public enum PathSpace { xyz }

    public enum EndOfPathInstruction { Loop, Reverse, Stop }

    public class BezierPath
    {
        public Vector3[] waypoints { get; }
        public bool IsClosed { get; }

        public BezierPath(Transform[] transforms, bool isClosed = false, PathSpace space = PathSpace.xyz)
        {
            waypoints = transforms.Select(t => t.position).ToArray();
            IsClosed = isClosed;
        }
    }

    public class VertexPath
    {
        readonly Vector3[] localPoints;
        readonly Transform transform;

        public VertexPath(BezierPath bezierPath, Transform transform)
        {
            localPoints = bezierPath.IsClosed && bezierPath.waypoints.Length > 1
                ? bezierPath.waypoints.Append(bezierPath.waypoints[0]).ToArray()
                : bezierPath.waypoints;
            this.transform = transform;
        }

        Vector3[] points => localPoints.Select(transform.TransformPoint).ToArray();

        /// <summary>
        /// The length is measured again on every read, whereas the package's VertexPath stores it
        /// once when the path is built.
        /// </summary>
        public float length => Length(points);

        static float Length(Vector3[] p) => Enumerable.Range(1, Math.Max(p.Length - 1, 0)).Sum(i => Vector3.Distance(p[i - 1], p[i]));

        public Vector3 GetPointAtDistance(float dst, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop)
        {
            var (start, end, t) = Segment(dst, endOfPathInstruction);
            return Vector3.Lerp(start, end, t);
        }

        /// <summary>Faces along the path, with up as near to world up as it can.</summary>
        public Quaternion GetRotationAtDistance(float dst, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop)
        {
            var (start, end, _) = Segment(dst, endOfPathInstruction);
            return Quaternion.LookRotation(end - start, Vector3.up);
        }

        public float GetClosestDistanceAlongPath(Vector3 worldPoint)
        {
            var p = points;
            float best = float.MaxValue, bestDistance = 0, travelled = 0;
            for (int i = 1; i < p.Length; i++)
            {
                Vector3 direction = p[i] - p[i - 1];
                float segment = direction.magnitude;
                float along = segment == 0 ? 0 : Math.Clamp(Vector3.Dot(worldPoint - p[i - 1], direction) / segment, 0, segment);
                float away = Vector3.Distance(worldPoint, p[i - 1] + direction.normalized * along);
                if (away < best)
                {
                    best = away;
                    bestDistance = travelled + along;
                }
                travelled += segment;
            }
            return bestDistance;
        }

        /// <summary>The segment at a distance, mapped onto the path by the instruction, and how far along it is.</summary>
        (Vector3, Vector3, float) Segment(float dst, EndOfPathInstruction endOfPathInstruction)
        {
            var p = points;
            float total = Length(p);
            if (p.Length < 2 || total == 0) return (p.FirstOrDefault(), p.FirstOrDefault() + Vector3.forward, 0);
            switch (endOfPathInstruction)
            {
                case EndOfPathInstruction.Loop:
                    dst = (dst % total + total) % total;
                    break;
                case EndOfPathInstruction.Reverse:
                    dst = (dst % (2 * total) + 2 * total) % (2 * total);
                    if (dst > total) dst = 2 * total - dst;
                    break;
                default:
                    dst = Math.Clamp(dst, 0, total);
                    break;
            }
            for (int i = 1; i < p.Length; i++)
            {
                float segment = Vector3.Distance(p[i - 1], p[i]);
                if (dst <= segment || i == p.Length - 1) return (p[i - 1], p[i], segment == 0 ? 0 : dst / segment);
                dst -= segment;
            }
            throw new InvalidOperationException();
        }
    }

    public class PathCreator : MonoBehaviour
    {
        BezierPath bezier;

        public event Action pathUpdated;
        public VertexPath path { get; private set; }

        /// <summary>Setting it rebuilds the path and raises pathUpdated.</summary>
        public BezierPath bezierPath
        {
            set
            {
                bezier = value;
                path = new VertexPath(value, transform);
                pathUpdated?.Invoke();
            }
        }

        /// <summary>A copy follows its own transform.</summary>
        void Awake()
        {
            if (bezier != null) path = new VertexPath(bezier, transform);
        }
    }
}
