/*
 * Shared geometry helpers for the package modelers, all building shapes through m_shapeManager.
 * CreatePin and CreateJPin make leads by sweeping a rectangular cross-section along a profile wire
 * drawn in the XZ plane. CreateSOBaseBody builds bodies with drafted top and bottom parts.
 * ChamferRectangeShape and AddHoleToShape cut solids by boolean subtraction and write the result
 * back through ref. The CalculateMark helpers place a marking from a location enum. Every instance
 * gets its own document and shape manager from field initializers.
 */
using System;
using System.Drawing;
using ADOCCWrapper;

namespace AldaVo
{
    class ModelerBase
    {
        protected const double MathPi = Math.PI;

        protected Color bodyColor = ModelerBase.BlackColor;
        protected Color markColor = ModelerBase.WhiteColor;
        protected Color pinColor = ModelerBase.WhiteColor;

        /// <summary>
        /// Gray tones with equal channels, used by the instance colour fields above. Static
        /// initializers run before instance ones, so those fields see the set values.
        /// </summary>
        static protected Color BlackColor = Color.FromArgb(0x29, 0x29, 0x29);
        static protected Color WhiteColor = Color.FromArgb(0xCC, 0xCC, 0xCC);

        protected ShapeManager m_shapeManager = new ShapeManager();
        protected OCCDocument m_document = new OCCDocument();

        protected OCCShape CreatePin(double LL, double L1, double angle1, double angle2, double thickness, double width, double height)
        {
            // Derived sizes: L is where the foot starts, t1 is the upper bend radius, rw = 2 ×
            // thickness is the lower bend radius, and H is the height of the lead's lower face at
            // the root.
            double L = LL - L1; //Cal L
            double t1 = thickness; //Cal t1
            double rw = t1 + thickness; //Cal rw
            double H = height - thickness; //Cal H
            //1
            Point3D P1 = new Point3D(0, 0, H);
            //2
            double L2 = L + rw * Math.Cos(angle2) - rw * Math.Sin(angle1);
            // H2 is 0 when angle1 is 0, so the foot stays on z = 0. Example with LL 1, L1 0.5,
            // thickness 0.1, height 2 and both angles 0: L is 0.5, rw is 0.2 and H is 1.9. That
            // gives P2 (0.7, 0), P3 (0.5, 0.2), P4 (1, 0), P5 (0.5, 1.8) and P6 (0.4, 1.9),
            // written as (x, z) at y = 0.
            double H2 = (LL - L2) * Math.Tan(angle1);
            Point3D P2 = new Point3D(L2, 0, H2);
            //3
            double H3 = H2 + rw * Math.Cos(angle1) - rw * Math.Sin(angle2);
            Point3D P3 = new Point3D(L, 0, H3);
            //4
            Point3D P4 = new Point3D(LL, 0, 0);
            //5
            double H5 = H - t1 * (1 - Math.Sin(angle2));
            double L5 = L - (H5 - H3) * Math.Tan(angle2);
            Point3D P5 = new Point3D(L5, 0, H5);
            //6
            double L6 = L5 - t1 * Math.Cos(angle2);
            Point3D P6 = new Point3D(L6, 0, H);

            PointList ptList = new PointList();
            ptList.Add(P1);
            ptList.Add(P6);
            ptList.Add(P5);
            ptList.Add(P3);
            ptList.Add(P2);
            ptList.Add(P4);

            var ED_12 = m_shapeManager.CreateEdgeLine(P1, P6);
            var ED_56 = m_shapeManager.CreateEdgeLine(P5, P3);
            var ED_24 = m_shapeManager.CreateEdgeLine(P2, P4);

            // The upper bend centre sits t1 below P6, so the arc joins P6 to P5. In the example
            // the centre (0.4, 1.8) is 0.1 from both (0.4, 1.9) and (0.5, 1.8).
            Point3D PL = new Point3D(L6, 0, H - t1);
            var ARC_67 = m_shapeManager.CreateEdgeArc(PL, t1, Math.PI / 2 + angle2, Math.PI, new Vec3D(0, -1, 0));

            // The lower bend centre P7 is rw from both P3 and P2. In the example it is (0.7, 0.2),
            // which is 0.2 right of P3 and 0.2 above P2.
            double L7 = L + rw * Math.Cos(angle2);
            double H7 = H3 + rw * Math.Sin(angle2);
            Point3D P7 = new Point3D(L7, 0, H7);
            m_shapeManager.CreateVertex(L7, 0.0, H7);
            var ARC_73 = m_shapeManager.CreateEdgeArc(P7, rw, 3 * Math.PI / 2 + angle2, 2 * Math.PI - angle1, new Vec3D(0, -1, 0));

            ShapeList edgeList = new ShapeList();
            // The top segment is left out when P6 lies within tolerance of P1, which keeps a
            // zero-length edge out of the wire.
            if (P6.X() - P1.X() > Precision.Confusion)
            {
                edgeList.Add(ED_12);
            }
            edgeList.Add(ARC_67);
            edgeList.Add(ED_56);
            edgeList.Add(ARC_73);
            edgeList.Add(ED_24);

            var wire = m_shapeManager.CreateWire(edgeList);
            // The cross-section is a rectangle in the x = 0 plane, centred on y and one thickness
            // tall from H to height. CreatePipe sweeps it along the wire.
            Point3D PL1 = new Point3D(0, -width / 2, H);
            Point3D PL2 = new Point3D(0, width / 2, H);
            Point3D PL3 = new Point3D(0, width / 2, height);
            Point3D PL4 = new Point3D(0, -width / 2, height);
            PointList ptList1 = new PointList();
            ptList1.Add(PL1);
            ptList1.Add(PL2);
            ptList1.Add(PL3);
            ptList1.Add(PL4);
            var face = m_shapeManager.CreateFace(ptList1);

            OCCShape pinShape = m_shapeManager.CreatePipe(face, wire);

            return pinShape;
        }

        /// <summary>
        /// Returns the distance from a row end to its outermost pin centre when count pins at the
        /// given pitch are centred on length. Length 10, pitch 1 and 4 pins give 5 - (0.5 + 1) =
        /// 3.5. With 5 pins, integer count / 2 gives 5 - 2 × 1 = 3.
        /// </summary>
        protected double getEndOverhang(double length, double pitch, double pinWidth, int count)
        {
            double overhang = 0;
            if (count % 2 == 0)
            {
                overhang = (length / 2 - (pitch / 2 + (count / 2 - 1) * pitch));
            }
            else
            {
                overhang = length / 2 - count / 2 * pitch;
            }
            return overhang;
        }

        protected OCCShape CreateRetangleFace(double xSize, double ySize)
        {
            // Non-positive sizes return an empty shape instead of a face.
            if(xSize <= 0.0 || ySize <= 0.0)
            {
                return new OCCShape();
            }
            PointList facePts = new PointList
            {
                new Point3D(0.0, 0.0, 0.0),
                new Point3D(xSize, 0.0, 0.0),
                new Point3D(xSize, ySize, 0.0),
                new Point3D(0.0, ySize, 0.0)
            };
            return m_shapeManager.CreateFace(facePts);
        }

        protected void ChamferRectangeShape(ref OCCShape shape, double xSize, double ySize, double zSize, double chamferSize, ChamferCorner corner)
        {
            // Nothing is cut unless the chamfer is smaller than both sides.
            if(xSize <= chamferSize || ySize <= chamferSize)
            {
                return;
            }
            // A right triangle with legs of chamferSize at the origin corner, extruded by zSize
            // into a wedge.
            PointList facePts = new PointList
            {
                new Point3D(0.0, 0.0, 0.0),
                new Point3D(chamferSize, 0.0, 0.0),
                new Point3D(0.0, chamferSize, 0.0)
            };
            OCCShape chamferShape = m_shapeManager.CreateFace(facePts);
            OCCShape tetraShape = m_shapeManager.CreatePrism(chamferShape, new Vec3D(0.0, 0.0, zSize));
            Transform transform = new Transform();
            // Moves the wedge to the chosen corner by a mirror or by a half-turn about the
            // rectangle centre. Any other corner value leaves it at the origin corner.
            switch (corner)
            {
                case ChamferCorner.eTopLeft:
                    transform.SetMirrorByPlane(new Point3D(0.0, ySize / 2.0, 0.0), new Vec3D(0.0, 1.0, 0.0));
                    break;
                case ChamferCorner.eTopRight:
                    transform.SetRotate(new Point3D(xSize / 2.0, ySize / 2.0, 0.0), new Vec3D(0.0, 0.0, 1.0), Math.PI);
                    break;
                case ChamferCorner.eBottomRight:
                    transform.SetMirrorByPlane(new Point3D(xSize / 2.0, 0.0, 0.0), new Vec3D(1.0, 0.0, 0.0));
                    break;
            }
            m_shapeManager.TransformShape(tetraShape, transform);
            shape = m_shapeManager.CreateBoolShape(shape, tetraShape, BooleanOperation.eCut);
        }

        protected void AddHoleToShape(ref OCCShape shape, double holeRadius, double holeHeight, Transform holeTrsf)
        {
            // Non-positive sizes skip the hole. The cut only happens when the transformed cylinder
            // is valid; otherwise shape is left as it was.
            if (holeHeight <= 0.0 || holeRadius <= 0.0)
            {
                return;
            }
            var holdShape = m_shapeManager.CreateCylinder(holeRadius, holeHeight);
            m_shapeManager.TransformShape(holdShape, holeTrsf);
            if (m_shapeManager.IsValid(holdShape))
            {
                shape = m_shapeManager.CreateBoolShape(shape, holdShape, BooleanOperation.eCut);
            }
        }

        /// <summary>
        /// Three edges of the given length along +X, +Y and +Z from the origin, grouped in one
        /// compound.
        /// </summary>
        protected OCCShape CreateCoordSystem(double length)
        {
            double axisZLength = length * 1;
            double axisYLength = length * 1;
            double axisXLength = length * 1;

            Point3D p0 = new Point3D(0.0, 0.0, 0.0);
            Point3D px = new Point3D(axisXLength - 0.0, 0, 0);
            Point3D py = new Point3D(0, axisYLength - 0.0, 0);
            Point3D pz = new Point3D(0, 0, axisZLength - 0.0);

            var edgeX = m_shapeManager.CreateEdgeLine(p0, px);
            var edgeY = m_shapeManager.CreateEdgeLine(p0, py);
            var edgeZ = m_shapeManager.CreateEdgeLine(p0, pz);
            var cooridShape = m_shapeManager.CreateCompound();
            m_shapeManager.AddToMainShape(cooridShape, edgeX);
            m_shapeManager.AddToMainShape(cooridShape, edgeY);
            m_shapeManager.AddToMainShape(cooridShape, edgeZ);
            return cooridShape;
        }

        protected OCCShape CreateSOBaseBody(double xSize, double ySize, double topZSize, double midZSize,
            double bottomZSise, double draftAngle, double fillet)
        {
            double zHeight = topZSize + midZSize + bottomZSise;
            var mainBoxShape = m_shapeManager.CreateBox(xSize, ySize, zHeight);
            // With no draft angle, or with no top or bottom part to draft, a plain box of the full
            // height is returned.
            if (draftAngle == 0.0 || (topZSize == 0 && bottomZSise == 0))
            {
                // Fillets only when the radius is under half of every box dimension: for a 2 × 4 ×
                // 1 box it must be below 0.5.
                if (fillet > 0.0 && fillet < xSize / 2.0 && fillet < ySize / 2.0 && fillet < zHeight / 2.0)
                    m_shapeManager.FilletShape(mainBoxShape, fillet);
                return mainBoxShape;
            }
            
            var baseShape = m_shapeManager.CreateCompound();
            if (midZSize > 0)
            {
                // The middle section box runs from z = 0 to midZSize. Without a middle section,
                // mainBoxShape stays the full-height box made above.
                mainBoxShape = m_shapeManager.CreateBox(xSize, ySize, midZSize);
                m_shapeManager.AddToMainShape(baseShape, mainBoxShape);
            }

            // topMidFace is the bottom face at z = 0 and midBottomFace is the top face. With no
            // middle section, both use the bottom face.
            var topMidFace = m_shapeManager.GetFaceFromBox(mainBoxShape, BoxFace.eBottom);
            var midBottomFace = m_shapeManager.GetFaceFromBox(mainBoxShape, BoxFace.eTop);
            if (midZSize == 0)
            {
                midBottomFace = topMidFace;
            }
            
            if (topZSize > 0)
            {
                // The top part grows upward from midBottomFace, tapered by draftAngle.
                var topBoxShape = m_shapeManager.CreateDraftShape(midBottomFace,
                    new Vec3D(0.0, 0.0, topZSize), draftAngle);
                baseShape = m_shapeManager.CreateBoolShape(baseShape, topBoxShape, BooleanOperation.eUnion);
            }
            if (bottomZSise > 0)
            {
                // The bottom part grows downward from topMidFace into negative z.
                var bottomBoxShape = m_shapeManager.CreateDraftShape(topMidFace,
                    new Vec3D(0.0, 0.0, -bottomZSise), draftAngle);
                baseShape = m_shapeManager.CreateBoolShape(baseShape, bottomBoxShape, BooleanOperation.eUnion);
            }

            // This path applies the fillet without the size check used for the plain box.
            if (fillet > 0.0)
                m_shapeManager.FilletShape(baseShape, fillet);

            // Lifts the union so the bottom part starts at z = 0. With sections of 0.5, 1 and 0.5
            // the solid first spans -0.5 to 1.5 and ends up spanning 0 to 2.
            if (bottomZSise > 0)
            {
                Transform trsf = new Transform();
                trsf.SetTranslate(new Vec3D(0.0, 0.0, bottomZSise));
                m_shapeManager.TransformShape(baseShape, trsf);
            }

            return baseShape;
        }

        /// <summary>
        /// A rectangle in the x = 0 plane, centred on y and spanning zMin to zMax. It serves as a
        /// sweep cross-section.
        /// </summary>
        protected OCCShape CreateRectFace(double width, double zMin, double zMax)
        {
            Point3D p1 = new Point3D(0, -width / 2, zMin);
            Point3D p2 = new Point3D(0, width / 2, zMin);
            Point3D p3 = new Point3D(0, width / 2, zMax);
            Point3D p4 = new Point3D(0, -width / 2, zMax);
            PointList ptList1 = new PointList();
            ptList1.Add(p1);
            ptList1.Add(p2);
            ptList1.Add(p3);
            ptList1.Add(p4);
            return m_shapeManager.CreateFace(ptList1);
        }

        protected OCCShape CreateJPin(double pinLengh, double LeadLength, double thickness, double width,
            double smallWidth, double height, double radius)
        {
            // The profile runs in the XZ plane, going back from the root at x = 0. It has a top
            // segment, a bend of radius thickness, a drop to radius + thickness above the base,
            // then a curl of the given radius.
            double H = height - thickness;
            double t1 = thickness;

            Point3D P1 = new Point3D(0, 0, H);
            Point3D P2 = new Point3D(-pinLengh + t1, 0, H);
            Point3D P3 = new Point3D(-pinLengh, 0, H - t1);
            Point3D P4 = new Point3D(-pinLengh, 0, radius + thickness);
            var edge1 = m_shapeManager.CreateEdgeLine(P1, P2);
            var edge2 = m_shapeManager.CreateEdgeLine(P3, P4);

            Point3D arcCenter = new Point3D(-pinLengh + t1, 0, H - t1);
            var arc1 = m_shapeManager.CreateEdgeArc(arcCenter, t1, Math.PI, 3 * Math.PI / 2, new Vec3D(0, -1, 0));
            Point3D arcCenter2 = new Point3D(-pinLengh + radius, 0, radius + thickness);
            double angle1 = 0;
            // The curl is cut short when LeadLength lies between r + t and 2(r + t), where r + t =
            // radius + thickness. With r + t of 0.5 and LeadLength 0.75, acos(0.5) = π/3, so the
            // arc ends at π/6 instead of π/2.
            if (LeadLength < 2 * (radius + thickness))
            {
                if (LeadLength > radius + thickness)
                {
                    var tempVar = (LeadLength - (radius + thickness)) / (radius + thickness);
                    angle1 = Math.Acos(tempVar);
                }

            }
            var arc2 = m_shapeManager.CreateEdgeArc(arcCenter2, radius, -Math.PI / 2, Math.PI / 2 - angle1, new Vec3D(0, -1, 0));

            ShapeList edgeList1 = new ShapeList();
            edgeList1.Add(edge1);
            edgeList1.Add(arc1);
            edgeList1.Add(edge2);

            // Without a narrower section, the curl joins the first wire and one sweep makes the
            // whole lead.
            if (smallWidth <= 0)
            {
                edgeList1.Add(arc2);
            }

            OCCShape wire1 = m_shapeManager.CreateWire(edgeList1);
            var LFace = CreateRectFace(width, H, height);
            var wireShape = m_shapeManager.CreatePipe(LFace, wire1);

            // Otherwise the full width covers only the straight parts and the bend. A second sweep
            // with smallWidth, along the path that includes the curl, is united with it.
            if (smallWidth > 0)
            {
                var smallFace = CreateRectFace(smallWidth, H, height);

                edgeList1.Add(arc2);
                OCCShape wire2 = m_shapeManager.CreateWire(edgeList1);
                var baseShape = m_shapeManager.CreatePipe(smallFace, wire2);

                wireShape = m_shapeManager.CreateBoolShape(wireShape, baseShape, BooleanOperation.eUnion);
            }
            return wireShape;
        }

        protected double CalculateMarkToLeft(double xSize, double offset, MarkLocation markLocation)
        {
            // Distance of the mark from the left edge. With xSize 10 and offset 1 it gives 1 for
            // left locations, 9 for right ones and 5 for middle ones. Unlisted values fall back to
            // offset.
            switch (markLocation)
            {
                case MarkLocation.eTopLeft:
                case MarkLocation.eBottomLeft:
                case MarkLocation.eLeftMiddle:
                    return offset;

                case MarkLocation.eTopRight:
                case MarkLocation.eBottomRight:
                case MarkLocation.eRightMiddle:
                    return xSize - offset;

                case MarkLocation.eTopMiddle:
                case MarkLocation.eBottomMiddle:
                case MarkLocation.eCenter:
                    return xSize/2.0;

                default:
                    return offset;
            }
        }

        protected double CalculateMarkToTop(double ySize, double offset, MarkLocation markLocation)
        {
            // The same scheme measured from the top edge, with top, bottom and middle groups.
            switch (markLocation)
            {
                case MarkLocation.eTopLeft:
                case MarkLocation.eTopRight:
                case MarkLocation.eTopMiddle:
                    return offset;

                case MarkLocation.eBottomLeft:
                case MarkLocation.eBottomRight:
                case MarkLocation.eBottomMiddle:
                    return ySize - offset;

                case MarkLocation.eLeftMiddle:
                case MarkLocation.eRightMiddle:
                case MarkLocation.eCenter:
                    return ySize / 2.0;

                default:
                    return offset;
            }
        }
    }
}
