// Stand-in for ADOCCWrapper, the maker's .NET wrapper over the OpenCASCADE CAD kernel.
// A CAD kernel is not rebuilt here: each shape keeps only the axis-aligned box around it,
// worked out from the inputs of the call that made it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ADOCCWrapper
{
    public enum BooleanOperation
    {
        eUnion,
        eCut
    }

    public enum BoxFace
    {
        eTop,
        eBottom
    }

    public class OCCShape
    {
        // null while the shape is empty
        internal double[] m_min;
        internal double[] m_max;
        // the ends of an edge, the start of a wire: where a face swept along it stands
        internal double[] m_start;
        internal double[] m_end;

        internal bool IsEmpty
        {
            get { return m_min == null; }
        }

        internal static OCCShape Around(IEnumerable<double[]> points)
        {
            OCCShape shape = new OCCShape();
            foreach (double[] p in points)
            {
                shape.Include(p);
            }
            return shape;
        }

        internal void Include(double[] p)
        {
            if (IsEmpty)
            {
                m_min = (double[])p.Clone();
                m_max = (double[])p.Clone();
                return;
            }
            for (int i = 0; i < 3; i++)
            {
                m_min[i] = Math.Min(m_min[i], p[i]);
                m_max[i] = Math.Max(m_max[i], p[i]);
            }
        }

        internal void Include(OCCShape other)
        {
            if (!other.IsEmpty)
            {
                Include(other.m_min);
                Include(other.m_max);
            }
        }

        internal IEnumerable<double[]> Corners()
        {
            if (IsEmpty)
            {
                yield break;
            }
            for (int i = 0; i < 8; i++)
            {
                yield return new[] { (i & 1) == 0 ? m_min[0] : m_max[0], (i & 2) == 0 ? m_min[1] : m_max[1], (i & 4) == 0 ? m_min[2] : m_max[2] };
            }
        }

        internal OCCShape Copy()
        {
            OCCShape copy = Around(Corners());
            copy.m_start = m_start;
            copy.m_end = m_end;
            return copy;
        }
    }

    public class ShapeManager
    {
        private static double[] Coords(Point3D p)
        {
            return new[] { p.m_x, p.m_y, p.m_z };
        }

        private static double[] Coords(Vec3D v)
        {
            return new[] { v.m_x, v.m_y, v.m_z };
        }

        private static double[] Add(double[] a, double[] b, double factor = 1.0)
        {
            return new[] { a[0] + factor * b[0], a[1] + factor * b[1], a[2] + factor * b[2] };
        }

        private static double Distance(double[] a, double[] b)
        {
            return Math.Sqrt((a[0] - b[0]) * (a[0] - b[0]) + (a[1] - b[1]) * (a[1] - b[1]) + (a[2] - b[2]) * (a[2] - b[2]));
        }

        private static double[] Unit(double[] v)
        {
            double length = Math.Sqrt(v[0] * v[0] + v[1] * v[1] + v[2] * v[2]);
            return new[] { v[0] / length, v[1] / length, v[2] / length };
        }

        private static double[] Cross(double[] a, double[] b)
        {
            return new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
        }

        // the box of a disc of radius r about center, in the plane normal to axis
        private static OCCShape Disc(double[] center, double radius, double[] axis)
        {
            double[] n = Unit(axis);
            double[] reach = new double[3];
            for (int i = 0; i < 3; i++)
            {
                reach[i] = radius * Math.Sqrt(Math.Max(0.0, 1 - n[i] * n[i]));
            }
            return OCCShape.Around(new[] { Add(center, reach, -1), Add(center, reach) });
        }

        // the box of a shape moved along every point of the segment 0..v
        private static OCCShape Sweep(OCCShape shape, double[] v)
        {
            OCCShape swept = shape.Copy();
            swept.Include(OCCShape.Around(shape.Corners().Select(c => Add(c, v))));
            return swept;
        }

        public OCCShape CreateBox(double dx, double dy, double dz)
        {
            return OCCShape.Around(new[] { new[] { 0.0, 0.0, 0.0 }, new[] { dx, dy, dz } });
        }

        public OCCShape CreateCylinder(double radius, double height)
        {
            return CreateCylinder(new Point3D(), radius, new Vec3D(0, 0, height));
        }

        public OCCShape CreateCylinder(Point3D baseCenter, double radius, Vec3D axis)
        {
            double[] axisVec = Coords(axis);
            return Sweep(Disc(Coords(baseCenter), radius, axisVec), axisVec);
        }

        public OCCShape CreateSphere(double radius)
        {
            return OCCShape.Around(new[] { new[] { -radius, -radius, -radius }, new[] { radius, radius, radius } });
        }

        public OCCShape CreateCircle(Point3D center, double radius, Vec3D normal)
        {
            return Disc(Coords(center), radius, Coords(normal));
        }

        public OCCShape CreateFace(OCCShape boundary)
        {
            return boundary.Copy();
        }

        public OCCShape CreateFace(PointList points)
        {
            return OCCShape.Around(points.Select(Coords));
        }

        public OCCShape CreateVertex(double x, double y, double z)
        {
            return OCCShape.Around(new[] { new[] { x, y, z } });
        }

        public OCCShape CreateEdgeLine(Point3D p1, Point3D p2)
        {
            OCCShape edge = OCCShape.Around(new[] { Coords(p1), Coords(p2) });
            edge.m_start = Coords(p1);
            edge.m_end = Coords(p2);
            return edge;
        }

        /// <summary>
        /// Arc from angle a0 to a1 about the normal. The angles are measured from the
        /// direction (1,0,0) x normal (or (0,1,0) x normal when the normal lies along x).
        /// </summary>
        public OCCShape CreateEdgeArc(Point3D center, double radius, double a0, double a1, Vec3D normal)
        {
            double[] n = Unit(Coords(normal));
            double[] xDir = Unit(Math.Abs(n[0]) > 0.9 ? Cross(new[] { 0.0, 1.0, 0.0 }, n) : Cross(new[] { 1.0, 0.0, 0.0 }, n));
            double[] yDir = Cross(n, xDir);
            double[] c = Coords(center);
            Func<double, double[]> at = a => Add(Add(c, xDir, radius * Math.Cos(a)), yDir, radius * Math.Sin(a));

            // the ends and every quarter turn between them bound the arc
            List<double[]> points = new List<double[]> { at(a0), at(a1) };
            for (double a = Math.Ceiling(a0 / (Math.PI / 2)) * (Math.PI / 2); a < a1; a += Math.PI / 2)
            {
                points.Add(at(a));
            }
            OCCShape edge = OCCShape.Around(points);
            edge.m_start = at(a0);
            edge.m_end = at(a1);
            return edge;
        }

        public OCCShape CreateEdgeArc(Point3D p1, Point3D p2, Point3D p3)
        {
            OCCShape edge = OCCShape.Around(new[] { Coords(p1), Coords(p2), Coords(p3) });
            edge.m_start = Coords(p1);
            edge.m_end = Coords(p3);
            return edge;
        }

        public OCCShape CreateWire(ShapeList edges)
        {
            List<OCCShape> list = edges.m_shapes;
            OCCShape wire = new OCCShape();
            list.ForEach(wire.Include);
            if (list.Count > 0)
            {
                // the wire starts at the end of its first edge that the second edge does not touch
                OCCShape first = list[0];
                wire.m_start = first.m_start;
                if (list.Count > 1)
                {
                    Func<double[], double> gap = p => Math.Min(Distance(p, list[1].m_start), Distance(p, list[1].m_end));
                    if (gap(first.m_start) < gap(first.m_end))
                    {
                        wire.m_start = first.m_end;
                    }
                }
            }
            return wire;
        }

        public OCCShape CreatePrism(OCCShape face, Vec3D vector)
        {
            return Sweep(face, Coords(vector));
        }

        public OCCShape CreateDraftShape(OCCShape face, Vec3D vector, double angle)
        {
            // the taper is left out: the face is swept straight
            return Sweep(face, Coords(vector));
        }

        /// <summary>
        /// The face swept along the wire, the face standing at the wire's start.
        /// </summary>
        public OCCShape CreatePipe(OCCShape face, OCCShape wire)
        {
            if (face.IsEmpty || wire.IsEmpty)
            {
                return new OCCShape();
            }
            return OCCShape.Around(new[] { Add(face.m_min, Add(wire.m_min, wire.m_start, -1)), Add(face.m_max, Add(wire.m_max, wire.m_start, -1)) });
        }

        /// <summary>
        /// The face turned a full turn about the axis through the origin.
        /// </summary>
        public OCCShape CreateRevolution(OCCShape face, Vec3D axis)
        {
            double[] n = Unit(Coords(axis));
            OCCShape solid = new OCCShape();
            foreach (double[] corner in face.Corners())
            {
                double along = corner[0] * n[0] + corner[1] * n[1] + corner[2] * n[2];
                double[] center = { along * n[0], along * n[1], along * n[2] };
                solid.Include(Disc(center, Distance(corner, center), n));
            }
            return solid;
        }

        public OCCShape CreateBoolShape(OCCShape shape, OCCShape tool, BooleanOperation operation)
        {
            OCCShape result = shape.Copy();
            if (operation == BooleanOperation.eUnion)
            {
                result.Include(tool);
            }
            return result;
        }

        public OCCShape CreateCompound()
        {
            return new OCCShape();
        }

        public void AddToMainShape(OCCShape compound, OCCShape shape)
        {
            compound.Include(shape);
        }

        public OCCShape CreateCopy(OCCShape shape)
        {
            return shape.Copy();
        }

        public void TransformShape(OCCShape shape, Transform transform)
        {
            OCCShape moved = OCCShape.Around(shape.Corners().Select(c => transform.Apply(c[0], c[1], c[2])));
            shape.m_min = moved.m_min;
            shape.m_max = moved.m_max;
        }

        public void FilletShape(OCCShape shape, double radius)
        {
        }

        /// <summary>
        /// The flat box at the shape's top (largest z) or bottom (smallest z).
        /// </summary>
        public OCCShape GetFaceFromBox(OCCShape shape, BoxFace face)
        {
            double z = face == BoxFace.eTop ? shape.m_max[2] : shape.m_min[2];
            return OCCShape.Around(new[] { new[] { shape.m_min[0], shape.m_min[1], z }, new[] { shape.m_max[0], shape.m_max[1], z } });
        }

        public bool IsValid(OCCShape shape)
        {
            return shape != null && !shape.IsEmpty;
        }
    }
}
