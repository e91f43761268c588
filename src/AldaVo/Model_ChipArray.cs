/*
 * Builds a STEP model of a chip array, a rectangular body with leads on its two long sides, from a
 * parameter string. ModelDefinition_ChipArray parses the parameters.
 * ChipArrayModeler.CreateStepModel validates HullSideType, sets the shared centering transform and
 * assembly, and then runs one of three builders (flat, concave or convex). The concave and convex
 * builders cut notches into the body between or under the lead positions, add a top slab and place
 * lead instances on both sides by a half-turn about Z. Every builder writes into m_document, and
 * CreateStepModel finally exports that document to the file.
 */
using ADOCCWrapper;

using IXTEVIO;

using System;
using System.IO;



namespace AldaVo
{
    class ModelDefinition_ChipArray : ModelDefinition_Base, IModelDefinition
    {
        public double Height;
        public double BodyWidth;
        public double BodyLength;
        /// <summary>
        /// Selects the body style. ChipArrayModeler accepts only 0 to 3 and rejects any other
        /// value.
        /// </summary>
        public int HullSideType;
        public double LeadWidth;
        /// <summary>
        /// Width of the corner (end) leads. It is used only by the convex style that has separate
        /// end pins.
        /// </summary>
        public double LeadWidth1;
        public double LeadLength;
        public double LeadThickness;
        public double Pitch;
        public int PinCount;


        /// <summary>
        /// Parameters are read in order, and the chain stops at the first missing one. Fields after
        /// that point keep their previous values, and false is returned.
        /// </summary>
        public bool LoadModelParameters(string parameter)
        {
            bool bSuccess = true;

            CParameterList.SetState(parameter);
            bSuccess = bSuccess && GetParameterAsDouble("Height", out Height);
            bSuccess = bSuccess && GetParameterAsDouble("BodyWidth", out BodyWidth);
            bSuccess = bSuccess && GetParameterAsDouble("bodyLength", out BodyLength);
            bSuccess = bSuccess && GetParameterAsInt("HullSideType", out HullSideType);
            bSuccess = bSuccess && GetParameterAsDouble("LeadWidth", out LeadWidth);
            bSuccess = bSuccess && GetParameterAsDouble("LeadWidth1", out LeadWidth1);
            bSuccess = bSuccess && GetParameterAsDouble("LeadLength", out LeadLength);
            bSuccess = bSuccess && GetParameterAsDouble("LeadThickness", out LeadThickness);
            bSuccess = bSuccess && GetParameterAsDouble("Pitch", out Pitch);
            bSuccess = bSuccess && GetParameterAsInt("PinCount", out PinCount);

            return bSuccess;
        }
    }





    /// <summary>
    /// Holds state between calls: globalTrsf and assembly are set in CreateStepModel, and every
    /// Create* helper reads them. Those helpers therefore rely on CreateStepModel having run first.
    /// </summary>
    class ChipArrayModeler : ModelerBase, IModeler
    {

        /// <summary>
        /// Shifts geometry built from the origin corner so that the body is centered on the XY
        /// origin. Every placement in the assembly is composed with it.
        /// </summary>
        Transform globalTrsf;
        OCCShape assembly;

        ModelDefinition_ChipArray m_modelDefinition;


        public ChipArrayModeler()
        {
            m_modelDefinition = new ModelDefinition_ChipArray();
        }

        /// <summary>
        /// Returns false if the parameters fail to load or HullSideType is out of range. Otherwise
        /// it returns the result of the STEP export.
        /// </summary>
        public bool CreateStepModel(string parameter, string fileName)
        {
            if (!m_modelDefinition.LoadModelParameters(parameter))
            {
                return false;
            }


            if (m_modelDefinition.HullSideType < 0 || m_modelDefinition.HullSideType > 3)
            {
                return false;
            }

            // Example: BodyWidth 3.2 and BodyLength 1.6 give a shift of (-1.6, -0.8, 0), so the
            // body spans -1.6..1.6 by -0.8..0.8.
            globalTrsf = new Transform();
            globalTrsf.SetTranslate(new Vec3D(-m_modelDefinition.BodyWidth / 2, -m_modelDefinition.BodyLength / 2, 0.0));
            // The assembly is named after the file name without its directory.
            assembly = m_document.CreateAssembly(Path.GetFileName(fileName));


            if (m_modelDefinition.HullSideType == 0)
            {
                CreateFlat();
            }

            if (m_modelDefinition.HullSideType == 1)
            {
                CreateConcave();
            }

            // Type 2 is the convex style without separate end pins. Type 3 (below) uses the
            // default true, which adds corner end pins of width LeadWidth1.
            if (m_modelDefinition.HullSideType == 2)
            {
                CreateConvex(false);
            }

            if (m_modelDefinition.HullSideType == 3)
            {
                CreateConvex();
            }

            return m_document.ExportToStep(fileName);

        }

#region convex


        /// <summary>
        /// Returns null unless all three sizes exceed Precision.Confusion. The profile is a D
        /// shape: a chord on x = 0 from y = -ySize/2 to ySize/2, closed by an arc through (xSize,
        /// 0), then extruded along +Z. When xSize equals ySize/2 the arc is a semicircle.
        /// </summary>
        OCCShape CreateArcPrism(double xSize, double ySize, double zSize)
        {
            if (!(xSize > Precision.Confusion && ySize > Precision.Confusion && zSize > Precision.Confusion))
                return null;


            

            Point3D p1 = new Point3D(0.0, ySize / 2, 0.0);
            Point3D p2 = new Point3D(0.0, -ySize / 2, 0.0);
            Point3D p3 = new Point3D(xSize, 0.0, 0.0);

            OCCShape arc = m_shapeManager.CreateEdgeArc(p1, p3, p2);
            OCCShape l1 = m_shapeManager.CreateEdgeLine(p2, p1);

            ShapeList wireElements = new ShapeList();
            wireElements.Add(arc);
            wireElements.Add(l1);
            OCCShape wire = m_shapeManager.CreateWire(wireElements);
            OCCShape face = m_shapeManager.CreateFace(wire);
            OCCShape prism = m_shapeManager.CreatePrism(face, new Vec3D(0, 0, zSize));

            return prism;



        }

        /// <summary>
        /// The full face and the two smaller rectangles get the same quarter turn about Y. Each
        /// small rectangle is first shifted in Y so its center sits half its own width in from one
        /// long edge (ySize/2 - y1/2 and -(ySize/2 - y2/2)). Both are then cut from the full face,
        /// leaving a notched outline whose notch widths are y1 and y2.
        /// </summary>
        OCCShape CreateConvexTopFace(double xSize, double ySize, double x1, double y1, double y2)
        {
            OCCShape body = CreateRectFace(ySize, 0.0, xSize);

            Transform trsf = new Transform();


            trsf.SetRotate(new Point3D(0.0, 0.0, 0.0), new Vec3D(0.0, 1.0, 0.0), Math.PI / 2);
            m_shapeManager.TransformShape(body, trsf);

            OCCShape sub1 = CreateRectFace(y1, x1, xSize);
            Transform trsf2 = new Transform();
            trsf2.SetTranslate(new Vec3D(0.0, ySize / 2 - y1 / 2, 0.0));
            trsf2.Multiply(trsf);
            m_shapeManager.TransformShape(sub1, trsf2);



            OCCShape sub2 = CreateRectFace(y2, x1, xSize);
            Transform trsf3 = new Transform();
            trsf3.SetTranslate(new Vec3D(0.0, -(ySize / 2 - y2 / 2), 0.0));
            trsf3.Multiply(trsf);
            m_shapeManager.TransformShape(sub2, trsf3);

            body = m_shapeManager.CreateBoolShape(body, sub1, BooleanOperation.eCut);
            body = m_shapeManager.CreateBoolShape(body, sub2, BooleanOperation.eCut);

            return body;
        }
        /// <summary>
        /// Builds a lead from three plates: bottom (w), side (w1) and top (up, a copy of w raised
        /// to zSize). With positive thickness, the top is extruded downward and the bottom upward,
        /// so the solid's height stays zSize. The side is extruded toward +X into the body, and the
        /// three pieces are unioned. Otherwise the three faces are returned as a zero-thickness
        /// compound.
        /// </summary>
        OCCShape CreateFlatPin(double xSize, double ySize, double zSize, double thickness)
        {
            OCCShape w1 = CreateRectFace(ySize, 0.0, zSize);
            OCCShape w = CreateRectFace(ySize, 0.0, xSize);
            Transform trsf = new Transform();
            trsf.SetRotate(new Point3D(0.0, 0.0, 0.0), new Vec3D(0.0, 1.0, 0.0), Math.PI / 2);

            m_shapeManager.TransformShape(w, trsf);

            OCCShape up = m_shapeManager.CreateCopy(w);
            Transform trsfUp = new Transform();
            trsfUp.SetTranslate(new Vec3D(0.0, 0.0, zSize));
            m_shapeManager.TransformShape(up, trsfUp);


            OCCShape s = null;

            if (thickness > Precision.Confusion)
            {
                OCCShape p1 = m_shapeManager.CreatePrism(up, new Vec3D(0.0, 0.0, -thickness));
                OCCShape p2 = m_shapeManager.CreatePrism(w1, new Vec3D(thickness, 0.0, 0.0));
                OCCShape p3 = m_shapeManager.CreatePrism(w, new Vec3D(0.0, 0.0, thickness));

                s = m_shapeManager.CreateBoolShape(p1, p2, BooleanOperation.eUnion);
                s = m_shapeManager.CreateBoolShape(s, p3, BooleanOperation.eUnion);
            }
            else
            {
                s = m_shapeManager.CreateCompound();
                m_shapeManager.AddToMainShape(s, up);
                m_shapeManager.AddToMainShape(s, w1);
                m_shapeManager.AddToMainShape(s, w);
            }
            return s;



        }
        /// <summary>
        /// Same construction as CreateFlatPin, except that the top plate is the notched face from
        /// CreateConvexTopFace raised to zSize.
        /// </summary>
        OCCShape CreateConvexPin(double xSize, double ySize, double zSize, double thickness, double x1, double y1, double y2)
        {
            OCCShape top = CreateConvexTopFace(xSize, ySize, x1, y1, y2);
            Transform trsf = new Transform();
            trsf.SetTranslate(new Vec3D(0.0, 0.0, zSize));

            m_shapeManager.TransformShape(top, trsf);

            OCCShape w1 = CreateRectFace(ySize, 0.0, zSize);
            OCCShape w = CreateRectFace(ySize, 0.0, xSize);
            Transform trsf2 = new Transform();
            trsf2.SetRotate(new Point3D(0.0, 0.0, 0.0), new Vec3D(0.0, 1.0, 0.0), Math.PI / 2);

            m_shapeManager.TransformShape(w, trsf2);

            OCCShape s = null;

            if (thickness > Precision.Confusion)
            {
                OCCShape p1 = m_shapeManager.CreatePrism(top, new Vec3D(0.0, 0.0, -thickness));
                OCCShape p2 = m_shapeManager.CreatePrism(w1, new Vec3D(thickness, 0.0, 0.0));
                OCCShape p3 = m_shapeManager.CreatePrism(w, new Vec3D(0.0, 0.0, thickness));

                s = m_shapeManager.CreateBoolShape(p1, p2, BooleanOperation.eUnion);

                s = m_shapeManager.CreateBoolShape(s, p3, BooleanOperation.eUnion);

            }
            else
            {
                s = m_shapeManager.CreateCompound();
                m_shapeManager.AddToMainShape(s, top);
                m_shapeManager.AddToMainShape(s, w1);
                m_shapeManager.AddToMainShape(s, w);

            }
            return s;


        }

        /// <summary>
        /// Builds the convex body as a box with D-shaped notches cut from both long faces. The
        /// notches sit between lead positions. Pins per side are PinCount / 2 rounded up (8 gives
        /// 4, 7 gives 4). In the S variant the two corner positions are removed and handled by the
        /// end-notch block below.
        /// </summary>
        OCCShape CreateConvexBody(double xSize, double ySize, double zSize, double pitch, double leadWidth, double leadWidth1, double leadLength, int pinCount, bool isConvexS = true)
        {
            OCCShape bodyLead = m_shapeManager.CreateCompound();

            int pinCountOneSide = pinCount / 2 + pinCount % 2;

            if (isConvexS)
            {
                pinCountOneSide -= 2;
            }

            if (pinCountOneSide > 0)
            {

                double endOverhang = getEndOverhang(ySize, pitch, leadWidth, pinCountOneSide);
                double length = leadLength;
                double width = pitch - leadWidth;
                // Limits the notch depth to half the gap width, so the arc never bulges past a
                // semicircle. Example: pitch 0.8 and leadWidth 0.4 give width 0.4, so a LeadLength
                // of 0.3 is cut to 0.2.
                if (width / 2 < length)
                    length = width / 2;


                OCCShape lead = CreateArcPrism(length, width, zSize);
                if (lead != null)
                {
                    for (int i = 0; i < pinCountOneSide; i++)
                    {

                        // Notches are centered at endOverhang + pitch*i + pitch/2, halfway between
                        // neighboring pins. The S variant skips the one after the last mid pin,
                        // because an end pin takes that gap.
                        if (i < pinCountOneSide-1 || isConvexS==false)
                        {
                            Transform trsf = new Transform();
                            trsf.SetTranslate(new Vec3D(0, endOverhang + pitch * i + pitch / 2, 0));
                            OCCShape lead1 = m_shapeManager.CreateCopy(lead);
                            m_shapeManager.TransformShape(lead1, trsf);
                            m_shapeManager.AddToMainShape(bodyLead, lead1);
                        }
                    }

                }

                // The non-S variant adds one more notch half a pitch before the first pin, giving
                // pinCountOneSide + 1 notches per side.
                if (isConvexS == false)
                {
                    Transform trsfBig = new Transform();
                    trsfBig.SetTranslate(new Vec3D(0.0, endOverhang - pitch / 2, 0.0));
                    OCCShape lead2 = m_shapeManager.CreateCopy(lead);
                    m_shapeManager.TransformShape(lead2, trsfBig);
                    m_shapeManager.AddToMainShape(bodyLead, lead2);
                }


                // Between each end pin and the first mid pin the gap is endOverhang - leadWidth1 -
                // leadWidth/2 wide. A notch of that width is centered at leadWidth1 + width1/2 and
                // mirrored across y = ySize/2 for the far end. The block is skipped when the gap
                // is not positive.
                if (isConvexS && endOverhang > leadWidth1 + leadWidth / 2)
                {
                    double width1 = endOverhang - leadWidth1 - leadWidth / 2;
                    OCCShape lead1 = CreateArcPrism(length, width1, zSize);
                    if (lead1 != null)
                    {
                        Transform trsf1 = new Transform();
                        trsf1.SetTranslate(new Vec3D(0.0, width1 / 2 + leadWidth1, 0.0));
                        m_shapeManager.TransformShape(lead1, trsf1);
                        m_shapeManager.AddToMainShape(bodyLead, lead1);

                        Transform trsf2 = new Transform();
                        trsf2.SetMirrorByPlane(new Point3D(0.0, ySize / 2, zSize / 2), new Vec3D(0.0, 1.0, 0.0));
                        OCCShape lead2 = m_shapeManager.CreateCopy(lead1);
                        m_shapeManager.TransformShape(lead2, trsf2);

                        m_shapeManager.AddToMainShape(bodyLead, lead2);
                    }

                }
                // Mirrors all notch cutters across x = xSize/2, so the opposite long face receives
                // the same notches, now bulging inward from x = xSize.
                Transform mirror = new Transform();
                mirror.SetMirrorByPlane(new Point3D(xSize / 2, 0.0, 0.0), new Vec3D(1.0, 0.0, 0.0));
                OCCShape bodyLead2 = m_shapeManager.CreateCopy(bodyLead);
                m_shapeManager.TransformShape(bodyLead2, mirror);
                m_shapeManager.AddToMainShape(bodyLead, bodyLead2);


            }


            OCCShape bodyN = m_shapeManager.CreateBox(xSize, ySize, zSize);



            OCCShape result = m_shapeManager.CreateBoolShape(bodyN, bodyLead, BooleanOperation.eCut);

            return result;
        }

        /// <summary>
        /// The body is Height - 2*LeadThickness tall and is lifted by LeadThickness, leaving room
        /// for the bottom and top lead plates. Example: Height 0.6 and LeadThickness 0.05 give a
        /// body from z 0.05 to 0.55.
        /// </summary>
        void CreateConvex(bool IsConvexS = true)
        {
            OCCShape body = CreateConvexBody(m_modelDefinition.BodyWidth,
                m_modelDefinition.BodyLength, 
                m_modelDefinition.Height - 2 * m_modelDefinition.LeadThickness, 
                m_modelDefinition.Pitch,
            m_modelDefinition.LeadWidth, 
            m_modelDefinition.LeadWidth1, 
            m_modelDefinition.LeadLength,
            m_modelDefinition.PinCount,
                IsConvexS);
            Transform trsf = new Transform();
            trsf.SetTranslate(new Vec3D(0.0, 0.0, m_modelDefinition.LeadThickness));
            m_shapeManager.TransformShape(body, trsf);
            m_document.AddShape(body, "body", 0.8, 0.8, 0.8);
            m_document.AddShape(assembly, body, globalTrsf);

            CreateTopMark();
            CreateConvexPins(IsConvexS);
        }

#endregion




#region concave

        /// <summary>
        /// Adds a slab LeadThickness thick that spans the full body length. It is centered in X
        /// between the leads and its top is at Height. Example: BodyWidth 3.2 and LeadLength 0.4
        /// give a 2.4-wide slab starting at x 0.4. The convex style uses it too.
        /// </summary>
        void CreateTopMark()
        {
            double markWidth = m_modelDefinition.BodyWidth - m_modelDefinition.LeadLength * 2;
            OCCShape mark = m_shapeManager.CreateBox(markWidth, m_modelDefinition.BodyLength, m_modelDefinition.LeadThickness);
            Transform trsf2 = new Transform();
            trsf2.SetTranslate(new Vec3D(m_modelDefinition.BodyWidth / 2 - markWidth / 2, 0.0, m_modelDefinition.Height - m_modelDefinition.LeadThickness));

            m_shapeManager.TransformShape(mark, trsf2);


            m_document.AddShape(mark, "mark", 0.0, 0.0, 0.0);
            m_document.AddShape(assembly, mark, globalTrsf);
        }

        /// <summary>
        /// Notch sizes for the mid pin top: p1 is a fifth of the lead length, and p2 and p3 are
        /// each a quarter of the lead width, leaving a tab LeadWidth/2 wide.
        /// </summary>
        void CreateConvexPins(bool IsConvexS = true)
        {

            double p1 = m_modelDefinition.LeadLength / 5;
            double p2 = m_modelDefinition.LeadWidth / 4;

            double p3 = p2;
            OCCShape convexLead = CreateConvexPin(m_modelDefinition.LeadLength, m_modelDefinition.LeadWidth,
                m_modelDefinition.Height, m_modelDefinition.LeadThickness, p1, p2, p3);

            // The mid pin is registered only when mid pins exist. The S variant needs more than 4
            // pins, because the four corners take end pins.
            if ((IsConvexS && m_modelDefinition.PinCount - 4 > 0) || (!IsConvexS && m_modelDefinition.PinCount > 0))
            {
                Transform trsfM = new Transform();
                // The side plate starts at x = 0 and extends +X by LeadThickness. Moving it back
                // by LeadThickness puts it flush against the body's outer face.
                trsfM.SetTranslate(new Vec3D(-m_modelDefinition.LeadThickness, 0.0, 0.0));
                m_shapeManager.TransformShape(convexLead, trsfM);
                m_document.AddShape(convexLead, "Mid Pin", 0.6, 0.6, 0.6);
            }




            if (IsConvexS)
            {
                // Chosen so that the end pin's uncut tab matches the mid pin's. Example: LeadWidth
                // 0.4 and LeadWidth1 0.5 give p2 = p3 = 0.1 and p31 = 0.5 - 0.1 - 0.2 = 0.2. The
                // tab is 0.5 - 0.1 - 0.2 = 0.2, the same as 0.4 - 2*0.1.
                double p31 = m_modelDefinition.LeadWidth1 - p3  - (m_modelDefinition.LeadWidth - 2 * p2);

                OCCShape convexLeadT1 = CreateConvexPin(m_modelDefinition.LeadLength, m_modelDefinition.LeadWidth1,
                m_modelDefinition.Height, m_modelDefinition.LeadThickness, p1, p2, p31);
                if (convexLeadT1 != null)
                {
                    Transform trsf2 = new Transform();
                    trsf2.SetTranslate(new Vec3D(-m_modelDefinition.LeadThickness, 0.0, 0.0));
                    m_shapeManager.TransformShape(convexLeadT1, trsf2);

                    m_document.AddShape(convexLeadT1, "End Pin", 0.6, 0.6, 0.6);

                    // Raises the end pin by half its width before centering, placing it at the y =
                    // 0 end of the body. The half-turn about Z in trsf3_1 then sends a copy to the
                    // diagonally opposite corner.
                    Transform trsf3 = new Transform();
                    trsf3.SetTranslate(new Vec3D(0.0, m_modelDefinition.LeadWidth1 / 2, 0.0));
                    trsf3.Multiply(globalTrsf);
                    m_document.AddShape(assembly, convexLeadT1, trsf3);

                    Transform trsf3_1 = new Transform();
                    trsf3_1.SetRotate(new Point3D(0.0, 0.0, 0.0), new Vec3D(0.0, 0.0, 1.0), Math.PI);
                    trsf3_1.Multiply(trsf3);
                    m_document.AddShape(assembly, convexLeadT1, trsf3_1);

                    // The end pin's notches differ on its two edges (p2 and p31), so the far end
                    // uses a copy mirrored across y = 0 instead of a shifted one.
                    OCCShape convexLeadT11 = m_shapeManager.CreateCopy(convexLeadT1);
                    Transform trsf4 = new Transform();
                    trsf4.SetMirrorByPlane(new Point3D(0.0, 0.0, 0.0), new Vec3D(0.0, 1.0, 0.0));
                    m_shapeManager.TransformShape(convexLeadT11, trsf4);
                    m_document.AddShape(convexLeadT11, "End Pin", 0.6, 0.6, 0.6);



                    // Adds BodyLength - LeadWidth1 to the earlier LeadWidth1/2 shift. Example:
                    // BodyLength 2.0 and LeadWidth1 0.5 put the pin center at 1.75, half its width
                    // from the far end.
                    Transform trsf5 = new Transform();
                    trsf5.SetTranslate(new Vec3D(0.0, m_modelDefinition.BodyLength - m_modelDefinition.LeadWidth1, 0.0));
                    trsf5.Multiply(trsf3);
                    m_document.AddShape(assembly, convexLeadT11, trsf5);

                    Transform trsf5_1 = new Transform();
                    trsf5_1.SetTranslate(new Vec3D(0.0, -(m_modelDefinition.BodyLength - m_modelDefinition.LeadWidth1), 0.0));
                    trsf5_1.Multiply(trsf3_1);
                    m_document.AddShape(assembly, convexLeadT11, trsf5_1);


                }




            }


            // Uses the same per-side count as CreateConvexBody, so pins line up with the solid
            // material between its notches.
            int pinCountOneSide = m_modelDefinition.PinCount / 2 + m_modelDefinition.PinCount % 2;

            if (IsConvexS)
            {
                pinCountOneSide -= 2;
            
            }
            if (pinCountOneSide <=  0)
            {
                return;
            }
            double endOverhang = getEndOverhang(m_modelDefinition.BodyLength, m_modelDefinition.Pitch, m_modelDefinition.LeadWidth, pinCountOneSide);
            for (int i = 0; i < pinCountOneSide; i++)
            {

                Transform convPin1Trsf = new Transform();
                // The pin is placed at endOverhang + Pitch*i before centering. The half-turn about
                // Z below maps it to the opposite long side at the mirrored Y position.
                convPin1Trsf.SetTranslate(new Vec3D(0.0, endOverhang + m_modelDefinition.Pitch * i, 0.0));
                convPin1Trsf.Multiply(globalTrsf);
                m_document.AddShape(assembly, convexLead, convPin1Trsf);

                Transform convPin2Trsf = new Transform();

                convPin2Trsf.SetRotate(new Point3D(0.0, 0.0, 0.0), new Vec3D(0, 0, 1.0), Math.PI);
                convPin2Trsf.Multiply(convPin1Trsf);


                m_document.AddShape(assembly, convexLead, convPin2Trsf);
            }


        }



        /// <summary>
        /// Plain box body, lifted by LeadThickness like the other styles, with flat leads and no
        /// top mark.
        /// </summary>
        void CreateFlat()
        {
            OCCShape bodyN = m_shapeManager.CreateBox(m_modelDefinition.BodyWidth, m_modelDefinition.BodyLength, m_modelDefinition.Height - m_modelDefinition.LeadThickness * 2);
            Transform trsf = new Transform();
            trsf.SetTranslate(new Vec3D(0.0, 0.0, m_modelDefinition.LeadThickness));
            m_shapeManager.TransformShape(bodyN, trsf);
            m_document.AddShape(bodyN, "body", 0.2, 0.2, 0.2);
            m_document.AddShape(assembly, bodyN, globalTrsf);

            CreateFlatPins();
        }



        void CreateFlatPins()
        {
            OCCShape lead = CreateFlatPin(m_modelDefinition.LeadLength, m_modelDefinition.LeadWidth, 
                m_modelDefinition.Height, 
                m_modelDefinition.LeadThickness);

            // The lead shape is shifted and registered only when PinCount is positive, and the
            // per-side check below returns before any instance is placed.
            if (m_modelDefinition.PinCount > 0)
            {
                Transform trsf2 = new Transform();
                trsf2.SetTranslate(new Vec3D(-m_modelDefinition.LeadThickness, 0.0, 0.0));

                m_shapeManager.TransformShape(lead, trsf2);
                m_document.AddShape(lead, "Lead", 0.8, 0.8, 0.8);
            }
            // Rounds up, so an odd PinCount such as 7 places 4 leads on each side.
            int pinCountOneSide = m_modelDefinition.PinCount / 2 + m_modelDefinition.PinCount % 2;
            if (pinCountOneSide <= 0)
            {
                return ;
            }
            double endOverhang = getEndOverhang(m_modelDefinition.BodyLength,
                m_modelDefinition.Pitch, m_modelDefinition.LeadWidth, pinCountOneSide);
            for (int i = 0; i < pinCountOneSide; i++)
            {

                Transform lead1Trsf = new Transform();
                lead1Trsf.SetTranslate(new Vec3D(0.0, endOverhang + m_modelDefinition.Pitch * i, 0.0));
                lead1Trsf.Multiply(globalTrsf);
                m_document.AddShape(assembly, lead, lead1Trsf);

                Transform lead2Trsf = new Transform();

                lead2Trsf.SetRotate(new Point3D(0.0, 0.0, 0.0), new Vec3D(0, 0, 1.0), Math.PI);
                lead2Trsf.Multiply(lead1Trsf);


                m_document.AddShape(assembly, lead, lead2Trsf);
            }


        }

        /// <summary>
        /// Concave style: rectangular recesses are cut into the body at each lead position, and the
        /// leads placed in them have a cylindrical cut.
        /// </summary>
        void CreateConcave()
        {
            OCCShape body = CreateConcaveBody(m_modelDefinition.BodyWidth, 
                m_modelDefinition.BodyLength, 
                m_modelDefinition.Height - 2 * m_modelDefinition.LeadThickness, 
                m_modelDefinition.Pitch,
                m_modelDefinition.LeadWidth, 
                m_modelDefinition.LeadLength,
                m_modelDefinition.LeadThickness,
                m_modelDefinition.PinCount);
            Transform trsf = new Transform();
            trsf.SetTranslate(new Vec3D(0.0, 0.0, m_modelDefinition.LeadThickness));
            m_shapeManager.TransformShape(body, trsf);
            m_document.AddShape(body, "body", 0.8, 0.8, 0.8);
            m_document.AddShape(assembly, body, globalTrsf);

            CreateTopMark();
            CreateConcavePins();
        }

        /// <summary>
        /// Each cutter is a box leadLength - leadThickness deep, leadWidth wide and zSize tall. It
        /// is shifted by -leadWidth/2 so it is centered on the pin position endOverhang + pitch*i.
        /// The pins later sit LeadThickness outside x = 0, so a LeadLength-long pin ends exactly at
        /// the recess floor. Example: 0.4 - 0.05 gives a recess 0.35 deep.
        /// </summary>
        OCCShape CreateConcaveBody(double xSize, double ySize, double zSize, double pitch, double leadWidth, double leadLength, double leadThickness, int pinCount)
        {
            OCCShape bodyLead = m_shapeManager.CreateCompound();

            int pinCountOneSide = pinCount / 2 + pinCount % 2;

            if (pinCountOneSide > 0)
            {

                double endOverhang = getEndOverhang(ySize, pitch, leadWidth, pinCountOneSide);
                OCCShape lead = m_shapeManager.CreateBox(leadLength - leadThickness, leadWidth, zSize);

                if (lead != null)
                {
                    for (int i = 0; i < pinCountOneSide; i++)
                    {

                        Transform trsf = new Transform();
                        trsf.SetTranslate(new Vec3D(0, endOverhang + pitch * i - leadWidth / 2, 0));
                        OCCShape lead1 = m_shapeManager.CreateCopy(lead);
                        m_shapeManager.TransformShape(lead1, trsf);
                        m_shapeManager.AddToMainShape(bodyLead, lead1);
                    }
                }

                // Mirrors the recess cutters across x = xSize/2 for the opposite long side.
                Transform mirror = new Transform();
                mirror.SetMirrorByPlane(new Point3D(xSize / 2, 0.0, 0.0), new Vec3D(1.0, 0.0, 0.0));
                OCCShape bodyLead2 = m_shapeManager.CreateCopy(bodyLead);
                m_shapeManager.TransformShape(bodyLead2, mirror);
                m_shapeManager.AddToMainShape(bodyLead, bodyLead2);


            }


            OCCShape bodyN = m_shapeManager.CreateBox(xSize, ySize, zSize);

            OCCShape result = m_shapeManager.CreateBoolShape(bodyN, bodyLead, BooleanOperation.eCut);

            return result;
        }



        void CreateConcavePins()
        {
            // The lead box is shifted by -LeadWidth/2 so it is centered on y = 0, matching the
            // recess centers in CreateConcaveBody.
            OCCShape lead = m_shapeManager.CreateBox(m_modelDefinition.LeadLength, m_modelDefinition.LeadWidth, m_modelDefinition.Height);


            Transform mr = new Transform();
            mr.SetTranslate(new Vec3D(0.0, -m_modelDefinition.LeadWidth / 2, 0.0));
            m_shapeManager.TransformShape(lead, mr);
            // Example: LeadWidth 0.4 and LeadThickness 0.05 give radius 0.15. The cut is skipped
            // when the radius is not above Precision.Confusion.
            double cylinderR = (m_modelDefinition.LeadWidth - 2 * m_modelDefinition.LeadThickness) / 2;

            if (cylinderR > Precision.Confusion)
            {
                OCCShape cylinder = m_shapeManager.CreateCylinder(cylinderR, m_modelDefinition.Height);

                lead = m_shapeManager.CreateBoolShape(lead, cylinder, BooleanOperation.eCut);
            }


            if (m_modelDefinition.PinCount > 0)
            {
                Transform trsf2 = new Transform();
                trsf2.SetTranslate(new Vec3D(-m_modelDefinition.LeadThickness, 0.0, 0.0));

                m_shapeManager.TransformShape(lead, trsf2);
                m_document.AddShape(lead, "Lead", 0.6, 0.6, 0.6);


            }
            int pinCountOneSide = m_modelDefinition.PinCount / 2 + m_modelDefinition.PinCount % 2;
            if (pinCountOneSide <= 0)
            {
                return;
            }
            // Leads go at the same endOverhang + Pitch*i positions as the recesses, with a
            // half-turn copy on the opposite side.
            double endOverhang = getEndOverhang(m_modelDefinition.BodyLength, m_modelDefinition.Pitch, m_modelDefinition.LeadWidth, pinCountOneSide);
            for (int i = 0; i < pinCountOneSide; i++)
            {

                Transform lead1Trsf = new Transform();
                lead1Trsf.SetTranslate(new Vec3D(0.0, endOverhang + m_modelDefinition.Pitch * i, 0.0));
                lead1Trsf.Multiply(globalTrsf);
                m_document.AddShape(assembly, lead, lead1Trsf);

                Transform lead2Trsf = new Transform();

                lead2Trsf.SetRotate(new Point3D(0.0, 0.0, 0.0), new Vec3D(0, 0, 1.0), Math.PI);
                lead2Trsf.Multiply(lead1Trsf);


                m_document.AddShape(assembly, lead, lead2Trsf);
            }
        }



#endregion




    }
}
