/*
 * Builds a STEP model of an SON package. ModelDefinition_SON reads the dimensions from a parameter
 * string and supplies the size and position of the pin-1 mark. SONModeler builds a body with a
 * mark pocket and legend disc, an optional chamfered thermal pad, and two rows of leads. Each lead
 * is a flat strip joined to an upright strip. CreateStepModel loads the parameters first, sets the
 * centering transform and the assembly that CreateBody and CreatePins attach shapes to, and then
 * exports the document. A failed load returns false before any geometry is made.
 */
using System;

using ADOCCWrapper;
using System.IO;

namespace AldaVo.Modeler
{
    class ModelDefinition_SON : ModelDefinition_Base, IModelDefinition
    {
        public double Height;
        public double StandoffHeight;
        public double BodyWidth;
        public double BodyLength;
        public double ThermalWidth;
        public double ThermalLength;
        public double LeadWidth;
        public double LeadLength;
        public double PinHeight;
        public double Pitch;
        public int PinCount;

        public double GetHoleHeight()
        {
            return 0.10;
        }
        public double GetHoleRadius()
        {
            // For example, a BodyWidth of 3.0 gives a radius of 0.1875.
            return BodyWidth / 16;
        }
        public double GetHoleToLeft()
        {
            // For example, a BodyWidth of 3.0 gives a 0.5 inset.
            return BodyWidth / 6;
        }
        public double GetHoleToTop()
        {
            // The top inset equals the left inset, so the mark sits the same distance from both
            // edges of its corner.
            return GetHoleToLeft();
        }

        public bool LoadModelParameters(string parameter)
        {
            bool bResult = true;
            // The parameter string is handed to the shared parameter list before any value is read
            // from it. Each later read runs only while every earlier read succeeded.
            IXTEVIO.CParameterList.SetState(parameter);
            bResult = bResult && GetParameterAsDouble("Height", out Height);
            bResult = bResult && GetParameterAsDouble("StandoffHeight", out StandoffHeight);
            bResult = bResult && GetParameterAsDouble("BodyWidth", out BodyWidth);
            // The key is read as "bodyLength", with a lowercase first letter.
            bResult = bResult && GetParameterAsDouble("bodyLength", out BodyLength);
            bResult = bResult && GetParameterAsDouble("ThermalWidth", out ThermalWidth);
            bResult = bResult && GetParameterAsDouble("ThermalLength", out ThermalLength);
            bResult = bResult && GetParameterAsDouble("LeadWidth", out LeadWidth);
            bResult = bResult && GetParameterAsDouble("LeadLength", out LeadLength);
            bResult = bResult && GetParameterAsDouble("PinHeight", out PinHeight);
            bResult = bResult && GetParameterAsDouble("Pitch", out Pitch);
            bResult = bResult && GetParameterAsInt("PinCount", out PinCount);

            return bResult;
        }
    }

    class SONModeler : ModelerBase, IModeler
    {
        /// <summary>
        /// This moves the body, built from the origin corner, so that it is centred on the origin.
        /// It is used for the body, the legend and the leads, but not for the thermal pad.
        /// </summary>
        private Transform globalTrsf;
        private OCCShape assembly;

        private ModelDefinition_SON m_modelDefinition;

        public SONModeler() : base()
        {
            // The modeler creates its own document and shape manager, so consecutive
            // CreateStepModel calls on one modeler share a document.
            m_document = new OCCDocument();
            m_shapeManager = new ShapeManager();
            m_modelDefinition = new ModelDefinition_SON();
        }

        public bool CreateStepModel(string parameter, string fileName)
        {
            if (!m_modelDefinition.LoadModelParameters(parameter))
            {
                return false;
            }

            globalTrsf = new Transform();
            globalTrsf.SetTranslate(new Vec3D(-m_modelDefinition.BodyWidth / 2, -m_modelDefinition.BodyLength / 2, 0));

            assembly = m_document.CreateAssembly(Path.GetFileName(fileName));

            CreateBody();

            CreatePins();

            return m_document.ExportToStep(fileName);
        }

        private void CreateBody()
        {
            // For example, Height 0.8 with StandoffHeight 0.05 gives a 0.75-tall box. The
            // translation below lifts the box so that its top reaches Height.
            double height = m_modelDefinition.Height - m_modelDefinition.StandoffHeight;
            OCCShape body = m_shapeManager.CreateBox(m_modelDefinition.BodyWidth, m_modelDefinition.BodyLength, height);
            Transform trsf = new Transform();
            trsf.SetTranslate(new Vec3D(0, 0, m_modelDefinition.StandoffHeight));
            m_shapeManager.TransformShape(body, trsf);

            if (m_modelDefinition.GetHoleHeight() > 0 && m_modelDefinition.GetHoleRadius() > 0)
            {
                // The pocket centre is inset from the left edge and from the far Y edge, and the
                // pocket reaches GetHoleHeight down from the top.
                Point3D holeCenter = new Point3D(m_modelDefinition.GetHoleToLeft(), m_modelDefinition.BodyLength - m_modelDefinition.GetHoleToTop(), m_modelDefinition.Height - m_modelDefinition.GetHoleHeight());
                Vec3D vector = new Vec3D(0, 0, m_modelDefinition.GetHoleHeight());
                OCCShape hole = m_shapeManager.CreateCylinder(holeCenter, m_modelDefinition.GetHoleRadius(), vector);
                if (m_shapeManager.IsValid(hole))
                {
                    // If the cylinder is invalid, the body stays uncut.
                    body = m_shapeManager.CreateBoolShape(body, hole, BooleanOperation.eCut);
                }

                // legend
                {
                    // The disc sits 0.001 above the pocket floor so that it does not coincide with
                    // the cut face.
                    Point3D holeCenter2 = new Point3D(m_modelDefinition.GetHoleToLeft(), m_modelDefinition.BodyLength - m_modelDefinition.GetHoleToTop(), m_modelDefinition.Height - m_modelDefinition.GetHoleHeight() + 0.001);
                    OCCShape holeLegend1 = m_shapeManager.CreateCircle(holeCenter2, m_modelDefinition.GetHoleRadius(), new Vec3D(0, 0, 1));
                    OCCShape holeLegend = m_shapeManager.CreateFace(holeLegend1);
                    if (m_document.AddShape(holeLegend))
                    {
                        m_document.SetShapeColor(holeLegend, 1, 1, 1);
                        m_document.AddShape(assembly, holeLegend, globalTrsf);
                    }
                }
            }

            // The body is added after the cut because the cut replaces body with a new shape.
            m_document.AddShape(body, "Body", 0.2, 0.2, 0.2);
            m_document.AddShape(assembly, body, globalTrsf);
        }
        private void CreatePins()
        {
            //set LeadStandOffZ
            double LeadStandOffZ = 0.001;
            if (m_modelDefinition.StandoffHeight > 0)
            {
                LeadStandOffZ = m_modelDefinition.StandoffHeight;
            }

            // create thermal
            double chamfer = 0.35;
            // The pad is made only when both of its sides exceed the 0.35 corner chamfer. The five
            // points replace the corner at (0, ThermalLength) with that diagonal.
            if (m_modelDefinition.ThermalLength > chamfer && m_modelDefinition.ThermalWidth > chamfer)
            {
                PointList thermalPointList1 = new PointList();
                thermalPointList1.Add(new Point3D(0, 0, 0));
                thermalPointList1.Add(new Point3D(m_modelDefinition.ThermalWidth, 0, 0));
                thermalPointList1.Add(new Point3D(m_modelDefinition.ThermalWidth, m_modelDefinition.ThermalLength, 0));
                thermalPointList1.Add(new Point3D(chamfer, m_modelDefinition.ThermalLength, 0));
                thermalPointList1.Add(new Point3D(0, m_modelDefinition.ThermalLength - chamfer, 0));
                //Create thermal chamfered rectangle shape
                OCCShape thermalShape = m_shapeManager.CreateFace(thermalPointList1);
                thermalShape = m_shapeManager.CreatePrism(thermalShape, new Vec3D(0, 0, LeadStandOffZ));
                m_document.AddShape(thermalShape, "Thermal Shape", 0.8, 0.8, 0.8);
                // The pad is centred by its own half sizes, and with no standoff it is lowered to
                // sit just under Z = 0.
                Transform trsf = new Transform();
                if (m_modelDefinition.StandoffHeight > 0)
                {
                    trsf.SetTranslate(new Vec3D(-m_modelDefinition.ThermalWidth / 2, -m_modelDefinition.ThermalLength / 2, 0));
                }
                else
                {
                    trsf.SetTranslate(new Vec3D(-m_modelDefinition.ThermalWidth / 2, -m_modelDefinition.ThermalLength / 2, -LeadStandOffZ));
                }
                m_document.AddShape(assembly, thermalShape, trsf);
            }


            //create pin
            if (m_modelDefinition.PinCount == 0)
            {
                return;
            }

            // The flat strip is lengthened by LeadStandOffZ and then shifted that far toward −X.
            // The extra length thus lies where the upright strip is extruded.
            OCCShape pinBottomBox = CreateRetangleFace(m_modelDefinition.LeadLength + LeadStandOffZ, m_modelDefinition.LeadWidth);

            if (m_shapeManager.IsValid(pinBottomBox))
            {
                Transform pinTrsf = new Transform();
                pinTrsf.SetTranslate(new Vec3D(-LeadStandOffZ, 0, 0));
                m_shapeManager.TransformShape(pinBottomBox, pinTrsf);
                pinBottomBox = m_shapeManager.CreatePrism(pinBottomBox, new Vec3D(0, 0, LeadStandOffZ));
            }

            OCCShape pinUpperBox = CreateRetangleFace(m_modelDefinition.PinHeight, m_modelDefinition.LeadWidth);
            if (m_shapeManager.IsValid(pinUpperBox))
            {
                Transform pinTrsf = new Transform();
                // A 270° turn about Y stands the face upright, with its normal along −X. Extruding
                // it by −LeadStandOffZ gives it the same thickness as the flat strip.
                pinTrsf.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 1, 0), Math.PI * 1.5);
                m_shapeManager.TransformShape(pinUpperBox, pinTrsf);
                pinUpperBox = m_shapeManager.CreatePrism(pinUpperBox, new Vec3D(-LeadStandOffZ, 0, 0));
            }

            // The union is the one lead shape placed on both rows. When it is not valid, no leads
            // are added.
            OCCShape SinglePin = m_shapeManager.CreateBoolShape(pinBottomBox, pinUpperBox, BooleanOperation.eUnion);
            if (m_shapeManager.IsValid(SinglePin))
            {
                m_document.AddShape(SinglePin);
                m_document.SetShapeName(SinglePin, "Pin Shape");
                m_document.SetShapeColor(SinglePin, 0.8, 0.8, 0.8);
                // Integer halving puts an odd extra lead on the X = 0 row. For example, 9 leads
                // give 5 there and 4 at X = BodyWidth.
                int right = m_modelDefinition.PinCount / 2;
                int left = m_modelDefinition.PinCount - right;
                {
                    double endOverhang = getEndOverhang(m_modelDefinition.BodyLength, m_modelDefinition.Pitch, m_modelDefinition.LeadWidth, left);
                    for (int i = 0; i < left; i++)
                    {
                        Transform transform = new Transform();
                        transform.Multiply(globalTrsf);
                        Transform pinTrsf = new Transform();
                        // This row subtracts half the lead width. For example, endOverhang 0.4,
                        // Pitch 0.5 and LeadWidth 0.25 give y = 0.4 + 1.0 − 0.125 = 1.275 for lead
                        // 2.
                        double y = endOverhang + m_modelDefinition.Pitch * i - (m_modelDefinition.LeadWidth) / 2;
                        pinTrsf.SetTranslate(new Vec3D(0, y, 0));
                        transform.Multiply(pinTrsf);
                        m_document.AddShape(assembly, SinglePin, transform);
                    }
                }
                {
                    double endOverhang = getEndOverhang(m_modelDefinition.BodyLength, m_modelDefinition.Pitch, m_modelDefinition.LeadWidth, right);
                    for (int i = 0; i < right; i++)
                    {
                        Transform transformOne1 = new Transform();
                        transformOne1.Multiply(globalTrsf);
                        Transform pinTrsf = new Transform();
                        // This row adds half the width instead because the 180° turn below mirrors
                        // the lead across its own origin, which flips the side of y its width lies
                        // on.
                        double y = endOverhang + m_modelDefinition.Pitch * i + (m_modelDefinition.LeadWidth) / 2;
                        pinTrsf.SetTranslate(new Vec3D(m_modelDefinition.BodyWidth, y, 0));
                        transformOne1.Multiply(pinTrsf);

                        Transform pinTrsf1 = new Transform();
                        // The turn is the innermost step, so the lead rotates about its own origin
                        // before it is moved to X = BodyWidth.
                        pinTrsf1.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), Math.PI);
                        transformOne1.Multiply(pinTrsf1);
                        m_document.AddShape(assembly, SinglePin, transformOne1);
                    }
                }
            }


        }

    }
}
