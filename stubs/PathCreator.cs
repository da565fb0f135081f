// Replacement for the Path Creator asset (PathCreation): a path of straight segments between the
// points it holds.
using System;
using UnityEngine;

namespace PathCreation
{
    public class PathCreator : MonoBehaviour
    {
        /// <summary>The path's points, relative to this object.</summary>
        public Vector3[] points = new Vector3[0];

        public VertexPath path => new VertexPath(Array.ConvertAll(points, p => transform.position + p));
    }

    public class VertexPath
    {
        private readonly Vector3[] points;

        public float length { get; }

        internal VertexPath(Vector3[] points)
        {
            this.points = points;
            for (int i = 1; i < points.Length; i++)
                length += segment(i);
        }

        /// <summary>Clamped to the path's ends.</summary>
        public Vector3 GetPointAtDistance(float distance)
        {
            for (int i = 1; i < points.Length; i++)
            {
                if (distance <= segment(i))
                    return points[i - 1] + (points[i] - points[i - 1]) * (Math.Max(distance, 0) / segment(i));
                distance -= segment(i);
            }
            return points.Length == 0 ? Vector3.zero : points[points.Length - 1];
        }

        private float segment(int i)
        {
            Vector3 d = points[i] - points[i - 1];
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }
    }
}
