/*
 * Describes a package body with leads on all four sides and builds it as a STEP assembly.
 * ModelDefinition_PQFP reads the dimensions from a parameter string and derives the body section
 * heights, the lead reach and the pin-1 mark size from them. PQFPModeler owns one such definition.
 * CreateStepModel loads the parameters and sets a transform that centers the body on the origin.
 * It then builds the molded body and the four lead rows in body-local coordinates, where the body
 * spans 0..BodyWidth in x and 0..BodyLength in y, and exports the document. Each shape is added to
 * the document once and then placed into the assembly as often as needed.
 */
using System;
using System.IO;
using ADOCCWrapper;

namespace AldaVo
{
    class ModelDefinition_PQFP : ModelDefinition_Base, IModelDefinition
    {
        /// <summary>
        /// Lead tip-to-tip spans; LeadSpanD is exposed as Length (y) and LeadSpanE as Width (x).
        /// </summary>
        private double m_leadSpanD;
        private double m_leadSpanE;
        private double m_height;//height
        private double m_standoffHeight;
        private double m_bodyWidth;
        private double m_bodyLength;
        private int m_pinCountD;
        private int m_pinCountE;
        private double m_leadWidth;
        private double m_leadLength;
        private double m_leadThickness;
        /// <summary>
        /// Passed to CreatePin as both of its angle arguments.
        /// </summary>
        private double m_alphaAngle;
        private double m_pitch;
        private MarkLocation m_pinMarkLocation;
        private double m_chamfer;

        #region fillet and draft angle for bml style
        /// <summary>
        /// draft angle
        /// </summary>
        public double DraftAngle { get => m_draftAngle; set => m_draftAngle = value; }

        /// <summary>
        /// Stored in radians, about 0.1047, and used as the taper of the drafted top and bottom
        /// body sections.
        /// </summary>
        private double m_draftAngle = 6 / 180.0 * Math.PI;//6 degree

        /// <summary>
        /// chamfer value of bml body. not support now
        /// </summary>
        public double Chamfer { get => m_chamfer; set => m_chamfer = value; }

        /// <summary>
        /// Applied in CreateBody only when it is positive and no larger than the mid-section
        /// thickness.
        /// </summary>
        private double m_fillet = 0.1;

        /// <summary>
        /// fillet value of bml body
        /// </summary>
        public double Fillet { get => m_fillet; set => m_fillet = value; }
        #endregion

        #region interface implement
        /// <summary>
        /// in 3d coordinate system
        /// </summary>
        public double Width { get => m_leadSpanE; }

        /// <summary>
        /// in 3d coordinate system
        /// </summary>
        public double Length { get => m_leadSpanD; }

        /// <summary>
        /// in 3d coordinate system
        /// </summary>
        public double Height { get => m_height; }

        public double StandoffHeight
        {
            get
            {
                return this.m_standoffHeight;
            }
        }

        public double BodyWidth
        {
            get
            {
                return this.m_bodyWidth;
            }
        }

        public double BodyLength
        {
            get
            {
                return this.m_bodyLength;
            }
        }

        public int PinCountD
        {
            get
            {
                return this.m_pinCountD;
            }
        }

        public int PinCountE
        {
            get
            {
                return this.m_pinCountE;
            }
        }

        public double LeadWidth
        {
            get
            {
                return this.m_leadWidth;
            }
        }

        public double LeadLength
        {
            get
            {
                return this.m_leadLength;
            }
        }

        public double LeadThickness
        {
            get
            {
                return this.m_leadThickness;
            }
        }

        public double AlphaAngle
        {
            get
            {
                return this.m_alphaAngle;
            }
        }

        public double Pitch
        {
            get
            {
                return this.m_pitch;
            }
        }
        #endregion

        public double GetPinLengthD()
        {
            // Lead reach past each x side of the body, for example LeadSpanE 12 and BodyWidth 10
            // give (12 - 10) / 2 = 1.0; CreateLeaders uses it for the leads on the left and right
            // edges.
            return (Width - BodyWidth) / 2.0;
        }

        public double GetPinLengthE()
        {
            // Lead reach past each y side of the body, for example LeadSpanD 12 and BodyLength 8
            // give 2.0; CreateLeaders uses it for the bottom and top leads.
            return (Length - BodyLength) / 2.0;
        }

        public double GetBodyHeight()
        {
            // Molded body height above the standoff gap, split into bottom, mid and top sections
            // by the methods below.
            return m_height - m_standoffHeight;
        }

        public double GetTopBodyHeight()
        {
            // The top and bottom sections share what the mid section leaves, for example Height
            // 2.0, standoff 0.2 and lead thickness 0.2 give body 1.8 and top (1.8 - 0.2) / 2 =
            // 0.8.
            return (GetBodyHeight() - GetMidBodyHeight()) / 2;
        }

        public double GetMidBodyHeight()
        {
            // The mid section is exactly one lead thick, which is the band the leads leave the
            // body through.
            return m_leadThickness;
        }

        public double GetBotBodyHeight()
        {
            // The bottom section mirrors the top, so the three sections add up to GetBodyHeight.
            return GetTopBodyHeight();
        }

        public double GetHoleHeight()
        {
            // Fixed depth of the pin-1 mark cut into the top face.
            return 0.1;
        }

        public double GetHoleRadius()
        {
            // Mark radius scales with the body, for example BodyWidth 8 gives 0.5.
            return BodyWidth / 16;
        }

        public MarkLocation PinMarkLocation
        {
            get { return m_pinMarkLocation; }
            set { m_pinMarkLocation = value; }
        }

        /// <summary>
        /// Fills every field from the parameter string and returns false if any lookup fails.
        /// </summary>
        public bool LoadModelParameters(string parameter)
        {
            bool success = true;
            // The lookups below take no parameter string, so the state is set first.
            IXTEVIO.CParameterList.SetState(parameter);
            // Because of &&, the first failed lookup skips all later ones, and those fields keep
            // whatever values they held before.
            success = success && GetParameterAsDouble("Height", out m_height);

            success = success && GetParameterAsDouble("LeadSpanD", out m_leadSpanD);
            success = success && GetParameterAsDouble("LeadSpanE", out m_leadSpanE);
            success = success && GetParameterAsDouble("StandoffHeight", out m_standoffHeight);
            success = success && GetParameterAsDouble("BodyWidth", out m_bodyWidth);
            success = success && GetParameterAsDouble("bodyLength", out m_bodyLength);
            success = success && GetParameterAsInt("PinCountD", out m_pinCountD);
            success = success && GetParameterAsInt("PinCountE", out m_pinCountE);
            success = success && GetParameterAsDouble("LeadLength", out m_leadLength);
            success = success && GetParameterAsDouble("LeadWidth", out m_leadWidth);
            success = success && GetParameterAsDouble("LeadThickness", out m_leadThickness);
            success = success && GetParameterAsDouble("AlpahAngle", out m_alphaAngle);

            success = success && GetParameterAsDouble("Pitch", out m_pitch);
            int enumValue = 0;
            success = success && GetParameterAsInt("MarkLocation", out enumValue);
            // Runs even after a failure, in which case enumValue is still 0 and the mark location
            // becomes (MarkLocation)0.
            PinMarkLocation = (MarkLocation)enumValue;
            return success;
        }
    }

    class PQFPModeler : ModelerBase, IModeler
    {
        /// <summary>
        /// Set on every CreateStepModel call and read by CreateBody and CreateLeaders, so those
        /// must run after it is set.
        /// </summary>
        private Transform globalTrsf;
        private OCCShape assembly;
        private ModelDefinition_PQFP m_modelDefinition;

        public PQFPModeler()
        {
            m_document = new OCCDocument();
            m_shapeManager = new ShapeManager();
            // The single definition is refilled by each CreateStepModel call.
            m_modelDefinition = new ModelDefinition_PQFP();
        }

        public bool CreateStepModel(string parameter, string fileName)
        {
            // A failed parameter load returns before any shape or assembly is created.
            if (!m_modelDefinition.LoadModelParameters(parameter))
            {
                return false;
            }

            globalTrsf = new Transform();
            // Moves body-local geometry so the body is centered, for example BodyWidth 10 and
            // BodyLength 8 move the corner (0,0) to (-5,-4).
            globalTrsf.SetTranslate(new Vec3D(-m_modelDefinition.BodyWidth / 2, -m_modelDefinition.BodyLength / 2, 0));

            // The assembly is named after the file name without its directory.
            assembly = m_document.CreateAssembly(Path.GetFileName(fileName));

            // The body is built before the leads, and both are placed into the assembly created
            // above.
            this.CreateBody();
            this.CreateLeaders();

            // Returns the export result once the model is built.
            return m_document.ExportToStep(fileName);
        }

        private void CreateBody()
        {
            //get parameters
            double height = m_modelDefinition.Height;
            double standoffHeight = m_modelDefinition.StandoffHeight;
            double bodyWidth = m_modelDefinition.BodyWidth;//x
            double bodyLength = m_modelDefinition.BodyLength;//y
            double bodyHeight = m_modelDefinition.GetBodyHeight();
            double topBodyHeight = m_modelDefinition.GetTopBodyHeight();
            double midBodyHeight = m_modelDefinition.GetMidBodyHeight();
            double botBodyHeight = m_modelDefinition.GetBotBodyHeight();
            double draftAngle = m_modelDefinition.DraftAngle;
            double chamfer = m_modelDefinition.Chamfer;
            double fillet = m_modelDefinition.Fillet;
            double holeHeight = m_modelDefinition.GetHoleHeight();
            double holeRadius = m_modelDefinition.GetHoleRadius();
            // The same base offset from the corner is used for both the left and the top distance,
            // adjusted for PinMarkLocation by the two Calculate calls.
            double holeToLeft = bodyWidth / 6;
            double realHoleToLeft = CalculateMarkToLeft(bodyWidth, holeToLeft, m_modelDefinition.PinMarkLocation);
            double realholeToTop = CalculateMarkToTop(bodyLength, holeToLeft, m_modelDefinition.PinMarkLocation);

            //midbody
            OCCShape shape = m_shapeManager.CreateBox(bodyWidth, bodyLength, midBodyHeight);
            // The mid slab sits above the standoff and bottom section, for example standoff 0.2
            // and bottom 0.8 put it from z 1.0 to 1.2.
            Transform transform = new Transform();
            transform.SetTranslate(new Vec3D(0, 0, standoffHeight + botBodyHeight));
            m_shapeManager.TransformShape(shape, transform);

            // botface holds the slab's eTop face, which seeds the upper section grown by
            // topBodyHeight, and topface holds the eBottom face, which seeds the lower section
            // grown down by botBodyHeight; both taper by draftAngle.
            OCCShape botface = m_shapeManager.GetFaceFromBox(shape, BoxFace.eTop);
            OCCShape topface = m_shapeManager.GetFaceFromBox(shape, BoxFace.eBottom);

            OCCShape topShape = m_shapeManager.CreateDraftShape(botface, new Vec3D(0, 0, topBodyHeight), draftAngle);//first argument will modify input shape.but bool operation which create a new shape
            OCCShape botShape = m_shapeManager.CreateDraftShape(topface, new Vec3D(0, 0, -botBodyHeight), draftAngle);

            // Unions the three sections into one solid.
            OCCShape resultShape = m_shapeManager.CreateBoolShape(topShape, shape, BooleanOperation.eUnion);
            resultShape = m_shapeManager.CreateBoolShape(resultShape, botShape, BooleanOperation.eUnion);

            //fillet?
            if (fillet > 0 && fillet <= midBodyHeight)
            {
                // Skipped when fillet is zero or negative, or thicker than the mid section.
                m_shapeManager.FilletShape(resultShape, fillet);
            }

            //pin1Mark
            if (holeHeight > 0 && holeRadius > 0)
            {
                // The mark cylinder runs from height - holeHeight up to the full height, centered
                // realHoleToLeft in from the left edge and realholeToTop down from the top edge.
                Point3D holePos = new Point3D(realHoleToLeft, bodyLength - realholeToTop, height - holeHeight);
                OCCShape pin1Area = m_shapeManager.CreateCylinder(holePos, holeRadius, new Vec3D(0, 0, holeHeight));
                // The mark is cut only if the cylinder is valid, but the face below is still added
                // either way.
                if (m_shapeManager.IsValid(pin1Area))
                {
                    resultShape = m_shapeManager.CreateBoolShape(resultShape, pin1Area, BooleanOperation.eCut);
                }
                //one more shape for face
                OCCShape circle = m_shapeManager.CreateCircle(holePos, holeRadius, new Vec3D(0, 0, 1));
                OCCShape faceWire = m_shapeManager.CreateFace(circle);
                // A white disc is raised 0.001 above the floor of the cut and placed with the same
                // global transform as the body.
                if (m_document.AddShape(faceWire))
                {
                    m_document.SetShapeColor(faceWire, 1, 1, 1);
                    Transform tr = new Transform();
                    tr.SetTranslate(new Vec3D(0, 0, 0.001));
                    tr.Multiply(globalTrsf);
                    m_document.AddShape(assembly, faceWire, tr);
                }
            }

            //create whole body
            m_document.AddShape(resultShape);
            // The body is dark grey and named Body, then placed centered through globalTrsf.
            m_document.SetShapeColor(resultShape, 0.2, 0.2, 0.2);
            m_document.SetShapeName(resultShape, "Body");

            m_document.AddShape(assembly, resultShape, globalTrsf);
        }

        private void CreateLeaders()
        {
            // Nothing is added when both pin counts are zero, but a single nonzero count still
            // builds both lead shapes.
            if (m_modelDefinition.PinCountD == 0 && m_modelDefinition.PinCountE == 0)
            {
                return;
            }

            double leadSpanD = m_modelDefinition.GetPinLengthD();
            double leadSpanE = m_modelDefinition.GetPinLengthE();

            double leadLength = m_modelDefinition.LeadLength;
            double kneeAngle = m_modelDefinition.AlphaAngle;
            double pitch = m_modelDefinition.Pitch;
            double leadThickness = m_modelDefinition.LeadThickness;
            // Since the mid height equals the lead thickness, the last term is zero, so this is
            // the top of the mid section, for example 2.0 - 0.8 - 0 = 1.2.
            double height = m_modelDefinition.Height - m_modelDefinition.GetTopBodyHeight()
                - (m_modelDefinition.GetMidBodyHeight() - leadThickness) / 2;//由于一个边界是斜着的,高度理应取梯形达到标准高度位置的交线
            double leadWidth = m_modelDefinition.LeadWidth;

            //D pin
            {
                OCCShape pinShape = CreatePin(leadSpanD, leadLength, kneeAngle, kneeAngle, leadThickness, leadWidth, height);
                // The lead is added to the document once and each placement below refers to the
                // same shape.
                m_document.AddShape(pinShape);
                m_document.SetShapeName(pinShape, "Leader");
                m_document.SetShapeColor(pinShape, 0.8, 0.8, 0.8);

                //||left
                double offset = getEndOverhang(m_modelDefinition.BodyLength, pitch, leadWidth, m_modelDefinition.PinCountD);
                // Left leads: lead i sits at y = offset + pitch * i, for example offset 0.75 and
                // pitch 0.5 give 0.75, 1.25, 1.75.
                for (int i = 0; i < m_modelDefinition.PinCountD; ++i)
                {
                    Transform trsf = new Transform();
                    trsf.Multiply(globalTrsf);
                    Transform tempTrsf = new Transform();
                    double y = offset + pitch * i;
                    tempTrsf.SetTranslate(new Vec3D(0, y, 0));
                    trsf.Multiply(tempTrsf);
                    Transform rotateTrsf = new Transform();
                    // The left leads are the right-edge shape turned by π about z at x 0.
                    rotateTrsf.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), Math.PI);
                    trsf.Multiply(rotateTrsf);
                    m_document.AddShape(assembly, pinShape, trsf);
                }

                //||right
                for (int i = 0; i < m_modelDefinition.PinCountD; ++i)
                {
                    Transform trsf = new Transform();
                    double y = offset + pitch * i;
                    // Right leads take the same y positions at x = BodyWidth with no rotation.
                    trsf.SetTranslate(new Vec3D(m_modelDefinition.BodyWidth, y, 0));
                    trsf.Multiply(globalTrsf);
                    m_document.AddShape(assembly, pinShape, trsf);
                }

            }

            //E pin
            {
                // E leads use the y reach and are built as a separate shape.
                OCCShape pinShape = CreatePin(leadSpanE, leadLength, kneeAngle, kneeAngle, leadThickness, leadWidth, height);
                m_document.AddShape(pinShape);
                m_document.SetShapeName(pinShape, "Leader");
                m_document.SetShapeColor(pinShape, 0.8, 0.8, 0.8);

                //||bottom
                double offset = getEndOverhang(m_modelDefinition.BodyWidth, pitch, leadWidth, m_modelDefinition.PinCountE);
                for (int i = 0; i < m_modelDefinition.PinCountE; ++i)
                {
                    Transform trsf = new Transform();
                    trsf.Multiply(globalTrsf);
                    Transform tempTrsf = new Transform();
                    double x = offset + pitch * i;
                    tempTrsf.SetTranslate(new Vec3D(x, 0, 0));
                    trsf.Multiply(tempTrsf);
                    Transform rotateTrsf = new Transform();
                    // Bottom leads are turned by -π/2 about z at y 0.
                    rotateTrsf.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), -Math.PI / 2);
                    trsf.Multiply(rotateTrsf);
                    m_document.AddShape(assembly, pinShape, trsf);
                }

                //||top
                for (int i = 0; i < m_modelDefinition.PinCountE; ++i)
                {
                    Transform trsf = new Transform();
                    trsf.Multiply(globalTrsf);
                    double x = offset + pitch * i;
                    Transform tempTrsf = new Transform();
                    tempTrsf.SetTranslate(new Vec3D(x, m_modelDefinition.BodyLength, 0));
                    trsf.Multiply(tempTrsf);
                    Transform rotateTrsf = new Transform();
                    // Top leads are turned by π/2 about z at y = BodyLength.
                    rotateTrsf.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), Math.PI / 2);
                    trsf.Multiply(rotateTrsf);
                    m_document.AddShape(assembly, pinShape, trsf);
                }
            }

        }
    }
}
