// Stand-in for ADOCCWrapper, the maker's .NET wrapper over the OpenCASCADE CAD kernel:
// points, vectors, lists and the rigid transforms that the modelers place their parts with.
using System;
using System.Collections;
using System.Collections.Generic;

namespace ADOCCWrapper
{
    public class Point3D
    {
        internal readonly double m_x;
        internal readonly double m_y;
        internal readonly double m_z;

        public Point3D() : this(0.0, 0.0, 0.0)
        {
        }

        public Point3D(double x, double y, double z)
        {
            m_x = x;
            m_y = y;
            m_z = z;
        }

        public double X()
        {
            return m_x;
        }
    }

    public class Vec3D
    {
        internal readonly double m_x;
        internal readonly double m_y;
        internal readonly double m_z;

        public Vec3D(double x, double y, double z)
        {
            m_x = x;
            m_y = y;
            m_z = z;
        }

        internal double Length()
        {
            return Math.Sqrt(m_x * m_x + m_y * m_y + m_z * m_z);
        }
    }

    public class PointList : IEnumerable<Point3D>
    {
        internal readonly List<Point3D> m_points = new List<Point3D>();

        public void Add(Point3D point)
        {
            m_points.Add(point);
        }

        public IEnumerator<Point3D> GetEnumerator()
        {
            return m_points.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ShapeList
    {
        internal readonly List<OCCShape> m_shapes = new List<OCCShape>();

        public void Add(OCCShape shape)
        {
            m_shapes.Add(shape);
        }
    }

    /// <summary>
    /// Rigid transform p' = R p + t. Each Set replaces the whole transform;
    /// a.Multiply(b) makes a = a * b, so that b is applied first.
    /// </summary>
    public class Transform
    {
        // row-major 3x3 matrix, then the translation
        internal double[] m_matrix = { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
        internal double[] m_translation = { 0, 0, 0 };

        internal double[] Apply(double x, double y, double z)
        {
            double[] m = m_matrix;
            return new[]
            {
                m[0] * x + m[1] * y + m[2] * z + m_translation[0],
                m[3] * x + m[4] * y + m[5] * z + m_translation[1],
                m[6] * x + m[7] * y + m[8] * z + m_translation[2]
            };
        }

        public void SetTranslate(Vec3D vector)
        {
            m_matrix = new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
            m_translation = new[] { vector.m_x, vector.m_y, vector.m_z };
        }

        public void SetTranslate(Point3D from, Point3D to)
        {
            SetTranslate(new Vec3D(to.m_x - from.m_x, to.m_y - from.m_y, to.m_z - from.m_z));
        }

        public void SetRotate(Point3D center, Vec3D axis, double angle)
        {
            double length = axis.Length();
            double x = axis.m_x / length, y = axis.m_y / length, z = axis.m_z / length;
            double c = Math.Cos(angle), s = Math.Sin(angle), k = 1 - c;
            SetAboutPoint(center, new[]
            {
                c + x * x * k, x * y * k - z * s, x * z * k + y * s,
                y * x * k + z * s, c + y * y * k, y * z * k - x * s,
                z * x * k - y * s, z * y * k + x * s, c + z * z * k
            });
        }

        public void SetMirrorByPlane(Point3D point, Vec3D normal)
        {
            double length = normal.Length();
            double[] n = { normal.m_x / length, normal.m_y / length, normal.m_z / length };
            double[] matrix = new double[9];
            for (int row = 0; row < 3; row++)
            {
                for (int col = 0; col < 3; col++)
                {
                    matrix[row * 3 + col] = (row == col ? 1 : 0) - 2 * n[row] * n[col];
                }
            }
            SetAboutPoint(point, matrix);
        }

        public void Multiply(Transform other)
        {
            double[] a = m_matrix, b = other.m_matrix;
            double[] product = new double[9];
            for (int row = 0; row < 3; row++)
            {
                for (int col = 0; col < 3; col++)
                {
                    product[row * 3 + col] = a[row * 3] * b[col] + a[row * 3 + 1] * b[3 + col] + a[row * 3 + 2] * b[6 + col];
                }
            }
            m_translation = Apply(other.m_translation[0], other.m_translation[1], other.m_translation[2]);
            m_matrix = product;
        }

        // the matrix acting about a fixed point: p' = M (p - c) + c
        private void SetAboutPoint(Point3D center, double[] matrix)
        {
            m_matrix = matrix;
            m_translation = new double[] { 0, 0, 0 };
            double[] moved = Apply(center.m_x, center.m_y, center.m_z);
            m_translation = new[] { center.m_x - moved[0], center.m_y - moved[1], center.m_z - moved[2] };
        }
    }
}
