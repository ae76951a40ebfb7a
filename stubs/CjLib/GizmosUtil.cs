// Stand-in for a gizmo-drawing library (CjLib): nothing is drawn; each draw is kept with its
// arguments and the Gizmos.matrix of the moment, for a host or test to read.
using System.Collections.Generic;
using UnityEngine;

namespace CjLib
{
    public static class GizmosUtil
    {
        public enum Style
        {
            Wireframe,
            SmoothShaded
        }

        public struct Draw
        {
            public string shape;
            public Vector3 center;
            public Quaternion rotation;
            public Vector3 dimensions;
            public float radius;
            public Color color;
            public Style style;
            public Matrix4x4 matrix;
        }

        public static List<Draw> draws = new List<Draw>();

        public static void DrawBox(Vector3 center, Quaternion rotation, Vector3 dimensions, Color color, Style style)
        {
            draws.Add(new Draw { shape = "Box", center = center, rotation = rotation, dimensions = dimensions, color = color, style = style, matrix = Gizmos.matrix });
        }

        public static void DrawSphere(Vector3 center, float radius, int latSegments, int longSegments, Color color, Style style)
        {
            draws.Add(new Draw { shape = "Sphere", center = center, radius = radius, color = color, style = style, matrix = Gizmos.matrix });
        }
    }
}
