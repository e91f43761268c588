/*
 * Builds a STEP model of a PQFN package. ModelDefinition_PQFN parses the package dimensions from a
 * parameter string, and PQFNModeler turns them into three parts: a body with an optional corner
 * chamfer and a pin-1 mark pocket, an optional chamfered thermal pad, and flat leads on four
 * sides. CreateStepModel loads the parameters first and returns false before any geometry is made
 * if the load fails. It then sets the centering transform and the assembly, which CreateBody and
 * CreatePins both use, and finally exports the document.
 */
using System;

using ADOCCWrapper;
using System.IO;

namespace AldaVo.Modeler
{
    /// <summary>
    /// The fields get their values only from LoadModelParameters. A zero or too-small
    /// ChamferCorner, thermal size or pin count switches off the matching part of the geometry.
    /// </summary>
    class ModelDefinition_PQFN : ModelDefinition_Base, IModelDefinition
    {
        public double Height;
        public double StandoffHeight;
        public double BodyWidth;
        public double BodyLength;
        public double ChamferCorner;
        public double ThermalWidth;
        public double ThermalLength;
        public double LeadWidth;
        public double LeadLength;
        public double LeadPullBack;

        public double PitchE;
        public double PitchD;

        public int PinCountE;
        public int PinCountD;
        public MarkLocation PinMarkLocation;

        public double GetHoleHeight()
        {
            return 0.10;
        }
        public double GetHoleRadius()
        {
            // Because the hole height is a fixed 0.10, whether a mark hole is made depends only on
            // this radius being positive, that is, on BodyWidth being positive.
            return BodyWidth / 16;
        }

        public bool LoadModelParameters(string parameter)
        {
            bool bResult = true;
            // The parameter string is handed to the shared parameter list before any value is read
            // from it. The && chain then stops reading at the first missing or invalid value.
            IXTEVIO.CParameterList.SetState(parameter);
            bResult = bResult && GetParameterAsDouble("Height", out Height);
            bResult = bResult && GetParameterAsDouble("StandoffHeight", out StandoffHeight);
            bResult = bResult && GetParameterAsDouble("BodyWidth", out BodyWidth);
            bResult = bResult && GetParameterAsDouble("bodyLength", out BodyLength);
            bResult = bResult && GetParameterAsDouble("ChamferCorner", out ChamferCorner);
            bResult = bResult && GetParameterAsDouble("ThermalWidth", out ThermalWidth);
            bResult = bResult && GetParameterAsDouble("ThermalLength", out ThermalLength);
            bResult = bResult && GetParameterAsDouble("LeadWidth", out LeadWidth);
            bResult = bResult && GetParameterAsDouble("LeadLength", out LeadLength);
            bResult = bResult && GetParameterAsDouble("LeadPullBack", out LeadPullBack);
            bResult = bResult && GetParameterAsDouble("PitchE", out PitchE);
            bResult = bResult && GetParameterAsDouble("PitchD", out PitchD);
            bResult = bResult && GetParameterAsInt("PinCountE", out PinCountE);
            bResult = bResult && GetParameterAsInt("PinCountD", out PinCountD);
            // The variable must be initialized because the short-circuited read may not run. If an
            // earlier read failed, PinMarkLocation ends up as (MarkLocation)0.
            int iPinMarkLocation = 0;
            bResult = bResult && GetParameterAsInt("MarkLocation", out iPinMarkLocation);
            PinMarkLocation = (MarkLocation)iPinMarkLocation;

            return bResult;
        }
    }

    class PQFNModeler : ModelerBase, IModeler
    {
        /// <summary>
        /// The body is built from the origin corner. This transform shifts it by half the body
        /// width and half the body length so that it is centred on the origin. It is applied to the
        /// body, the mark legend and every lead, but not to the thermal pad.
        /// </summary>
        private Transform globalTrsf;
        /// <summary>
        /// Assembly node named after the output file. Every placed shape is added under it.
        /// </summary>
        private OCCShape assembly;

        private ModelDefinition_PQFN m_modelDefinition;

        public PQFNModeler() : base()
        {
            // The modeler creates its own document and shape manager, and keeps the same document
            // across calls to CreateStepModel.
            m_document = new OCCDocument();
            m_shapeManager = new ShapeManager();
            m_modelDefinition = new ModelDefinition_PQFN();
        }

        public bool CreateStepModel(string parameter, string fileName)
        {
            if (!m_modelDefinition.LoadModelParameters(parameter))
            {
                return false;
            }

            globalTrsf = new Transform();
            // For example, a 5 × 6 body gives a shift of (−2.5, −3, 0).
            globalTrsf.SetTranslate(new Vec3D(-m_modelDefinition.BodyWidth / 2, -m_modelDefinition.BodyLength / 2, 0));

            assembly = m_document.CreateAssembly(Path.GetFileName(fileName));

            CreateBody();

            CreatePins();

            // The result of the export is returned. False here means the shapes were built but the
            // file was not written.
            return m_document.ExportToStep(fileName);
        }

        private void CreateBody()
        {
            // The box covers only the part above the standoff. For example, Height 0.9 with
            // StandoffHeight 0.05 gives 0.85, and the translation below lifts the box so that its
            // top sits at Height.
            double height = m_modelDefinition.Height - m_modelDefinition.StandoffHeight;
            OCCShape body = m_shapeManager.CreateBox(m_modelDefinition.BodyWidth, m_modelDefinition.BodyLength, height);

            // The corners are cut only when the chamfer is positive and smaller than both body
            // sides. Otherwise the box keeps square corners.
            if (m_modelDefinition.ChamferCorner > 0)
            {
                if (m_modelDefinition.ChamferCorner < m_modelDefinition.BodyWidth && m_modelDefinition.ChamferCorner < m_modelDefinition.BodyLength)
                {
                    ChamferRectangeShape(ref body, m_modelDefinition.BodyWidth, m_modelDefinition.BodyLength, height, m_modelDefinition.ChamferCorner, ChamferCorner.eTopLeft);
                    ChamferRectangeShape(ref body, m_modelDefinition.BodyWidth, m_modelDefinition.BodyLength, height, m_modelDefinition.ChamferCorner, ChamferCorner.eBottomLeft);
                    ChamferRectangeShape(ref body, m_modelDefinition.BodyWidth, m_modelDefinition.BodyLength, height, m_modelDefinition.ChamferCorner, ChamferCorner.eTopRight);
                    ChamferRectangeShape(ref body, m_modelDefinition.BodyWidth, m_modelDefinition.BodyLength, height, m_modelDefinition.ChamferCorner, ChamferCorner.eBottomRight);
                }
            }

            Transform trsf = new Transform();
            trsf.SetTranslate(new Vec3D(0, 0, m_modelDefinition.StandoffHeight));
            // The box is lifted before the hole is cut because the hole's Z is measured from the
            // full Height.
            m_shapeManager.TransformShape(body, trsf);

            if (m_modelDefinition.GetHoleHeight() > 0 && m_modelDefinition.GetHoleRadius() > 0)
            {
                // One sixth of the width is passed as the inset for both mark coordinates.
                double distanceToLeft = m_modelDefinition.BodyWidth / 6;
                double markX = CalculateMarkToLeft(m_modelDefinition.BodyWidth, distanceToLeft, m_modelDefinition.PinMarkLocation);
                double markY = CalculateMarkToTop(m_modelDefinition.BodyLength, distanceToLeft, m_modelDefinition.PinMarkLocation);

                // markY is subtracted from BodyLength, so it is measured back from the far Y edge.
                // The cylinder starts GetHoleHeight below the top and reaches the top, so it cuts
                // a 0.10-deep pocket.
                Point3D holeCenter = new Point3D(markX, m_modelDefinition.BodyLength - markY, m_modelDefinition.Height - m_modelDefinition.GetHoleHeight());
                Vec3D vector = new Vec3D(0, 0, m_modelDefinition.GetHoleHeight());
                OCCShape hole = m_shapeManager.CreateCylinder(holeCenter, m_modelDefinition.GetHoleRadius(), vector);
                // If the cylinder is invalid, the body stays uncut, but the legend disc below is
                // still made.
                if (m_shapeManager.IsValid(hole))
                {
                    body = m_shapeManager.CreateBoolShape(body, hole, BooleanOperation.eCut);
                }

                // The disc sits 0.001 above the pocket floor so that it does not coincide with the
                // cut face.
                Point3D holeCenter2 = new Point3D(markX, m_modelDefinition.BodyLength - markY, m_modelDefinition.Height - m_modelDefinition.GetHoleHeight() + 0.001);
                OCCShape holeLegend1 = m_shapeManager.CreateCircle(holeCenter2, m_modelDefinition.GetHoleRadius(), new Vec3D(0, 0, 1));
                OCCShape holeLegend = m_shapeManager.CreateFace(holeLegend1);
                // The white legend joins the assembly only if the document accepts it.
                if (m_document.AddShape(holeLegend))
                {
                    m_document.SetShapeColor(holeLegend, 1, 1, 1);
                    m_document.AddShape(assembly, holeLegend, globalTrsf);
                }
            }
            // The body is added only here, after the cut, because the cut replaces body with a new
            // shape.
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
            if (m_modelDefinition.ThermalLength > chamfer && m_modelDefinition.ThermalWidth > chamfer)
            {
                PointList thermalPointList1 = new PointList();
                thermalPointList1.Add(new Point3D(0, 0, 0));
                thermalPointList1.Add(new Point3D(m_modelDefinition.ThermalWidth, 0, 0));
                thermalPointList1.Add(new Point3D(m_modelDefinition.ThermalWidth, m_modelDefinition.ThermalLength, 0));
                thermalPointList1.Add(new Point3D(chamfer, m_modelDefinition.ThermalLength, 0));
                // The five points trace the rectangle with the corner at (0, ThermalLength)
                // replaced by a 0.35 diagonal.
                thermalPointList1.Add(new Point3D(0, m_modelDefinition.ThermalLength - chamfer, 0));
                //Create thermal chamfered rectangle shape
                OCCShape thermalShape = m_shapeManager.CreateFace(thermalPointList1);
                thermalShape = m_shapeManager.CreatePrism(thermalShape, new Vec3D(0, 0, LeadStandOffZ));
                m_document.AddShape(thermalShape, "Thermal Shape", 0.8, 0.8, 0.8);
                // The pad is centred by its own half sizes rather than by globalTrsf. This already
                // places it under the body centre at the origin.
                Transform trsf = new Transform();
                if (m_modelDefinition.StandoffHeight > 0)
                {
                    trsf.SetTranslate(new Vec3D(-m_modelDefinition.ThermalWidth / 2, -m_modelDefinition.ThermalLength / 2, 0));
                }
                else
                {
                    // With no standoff, the 0.001-thick pad is lowered to sit just under Z = 0.
                    trsf.SetTranslate(new Vec3D(-m_modelDefinition.ThermalWidth / 2, -m_modelDefinition.ThermalLength / 2, -LeadStandOffZ));
                }
                m_document.AddShape(assembly, thermalShape, trsf);
            }

            // If both counts are zero, the model has a body and a pad only. The pad added above is
            // kept.
            if (m_modelDefinition.PinCountE == 0 && m_modelDefinition.PinCountD == 0)
            {
                return;
            }

            // pin

            // create pin single
            OCCShape pin = CreateRetangleFace(m_modelDefinition.LeadLength, m_modelDefinition.LeadWidth);
            if (m_shapeManager.IsValid(pin))
            {
                pin = m_shapeManager.CreatePrism(pin, new Vec3D(0, 0, LeadStandOffZ));
                // A standoff below the modelling tolerance counts as zero here, and the lead is
                // lowered by its own 0.001 thickness.
                if (m_modelDefinition.StandoffHeight < Precision.Confusion)
                {
                    Transform trsf = new Transform();
                    trsf.SetTranslate(new Vec3D(0, 0, -LeadStandOffZ));
                    m_shapeManager.TransformShape(pin, trsf);
                }
            }

            // If the lead shape is invalid, no leads are placed.
            if (m_shapeManager.IsValid(pin))
            {
                m_document.AddShape(pin);
                m_document.SetShapeName(pin, "Pin Shape");
                m_document.SetShapeColor(pin, 0.8, 0.8, 0.8);

                // Let D direction
                {
                    // The overhang is computed once per row from the body length, the pitch, the
                    // lead width and the count.
                    double endOverhang = getEndOverhang(m_modelDefinition.BodyLength, m_modelDefinition.PitchD, m_modelDefinition.LeadWidth, m_modelDefinition.PinCountD);
                    for (int i = 0; i < m_modelDefinition.PinCountD; i++)
                    {
                        Transform transform = new Transform();
                        transform.Multiply(globalTrsf);
                        Transform pinTrsf = new Transform();
                        // For example, endOverhang 0.5, PitchD 0.65 and LeadWidth 0.3 place lead 2
                        // at y = 0.5 + 1.3 − 0.15 = 1.65, offset along X by LeadPullBack.
                        double y = endOverhang + m_modelDefinition.PitchD * i - (m_modelDefinition.LeadWidth) / 2;
                        pinTrsf.SetTranslate(new Vec3D(m_modelDefinition.LeadPullBack, y, 0));
                        transform.Multiply(pinTrsf);
                        m_document.AddShape(assembly, pin, transform);

                        // two
                        Transform transform1 = new Transform();
                        // The copy is turned 180° about Z through the origin, which is the body
                        // centre after the centering shift. It therefore lands on the opposite
                        // side, point-symmetric to the first lead.
                        transform1.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), Math.PI);
                        transform1.Multiply(globalTrsf);
                        transform1.Multiply(pinTrsf);
                        m_document.AddShape(assembly, pin, transform1);
                    }
                }

                // Let E direction
                {
                    double endOverhang = getEndOverhang(m_modelDefinition.BodyWidth, m_modelDefinition.PitchE, m_modelDefinition.LeadWidth, m_modelDefinition.PinCountE);
                    for (int i = 0; i < m_modelDefinition.PinCountE; i++)
                    {
                        Transform transform = new Transform();
                        transform.Multiply(globalTrsf);
                        Transform pinTrsf = new Transform();
                        // Here half the width is added instead of subtracted because this lead is
                        // also turned 90°. For example, endOverhang 0.5, PitchE 0.65 and LeadWidth
                        // 0.3 give x = 1.95 for lead 2.
                        double x = endOverhang + m_modelDefinition.PitchE * i + (m_modelDefinition.LeadWidth) / 2;
                        pinTrsf.SetTranslate(new Vec3D(x, m_modelDefinition.LeadPullBack, 0));
                        transform.Multiply(pinTrsf);

                        Transform pinTrsfRotate = new Transform();
                        // The quarter turn is the innermost step, so the lead rotates about its
                        // own origin before it is moved into place.
                        pinTrsfRotate.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), Math.PI / 2);
                        transform.Multiply(pinTrsfRotate);
                        m_document.AddShape(assembly, pin, transform);

                        Transform transform1 = new Transform();
                        // This is the same 180° turn about the body centre as in the D rows, and
                        // it gives the opposite E side.
                        transform1.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), Math.PI);
                        transform1.Multiply(globalTrsf);
                        transform1.Multiply(pinTrsf);
                        transform1.Multiply(pinTrsfRotate);
                        m_document.AddShape(assembly, pin, transform1);
                    }
                }
            }
        }

    }
}
