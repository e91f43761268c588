/*
 * Builds a STEP model of an SOJ package from a ModelDefinition_SOJ parameter set. The model has a
 * body lifted by the standoff, a pin-1 mark pocket with a legend disc, and two rows of leads made
 * by CreateJPin along the X = 0 and X = BodyWidth edges. CreateStepModel loads the parameters,
 * sets the centering transform and the assembly that CreateBody and CreatePins share, and then
 * exports the document. A failed load returns false before any geometry is made.
 */
using System;

using ADOCCWrapper;
using System.IO;

namespace AldaVo.Modeler
{
    class SOJModeler : ModelerBase, IModeler
    {
        private Transform globalTrsf;
        private OCCShape assembly;

        private ModelDefinition_SOJ m_modelDefinition;

        public SOJModeler() : base()
        {
            m_modelDefinition = new ModelDefinition_SOJ();
        }

        public bool CreateStepModel(string parameter, string fileName)
        {
            if (!m_modelDefinition.LoadModelParameters(parameter))
            {
                return false;
            }

            globalTrsf = new Transform();
            // This centres the body on the origin. For example, a 7.5 × 17 body is shifted by
            // (−3.75, −8.5, 0).
            globalTrsf.SetTranslate(new Vec3D(-m_modelDefinition.BodyWidth / 2, -m_modelDefinition.BodyLength / 2, 0));

            assembly = m_document.CreateAssembly(Path.GetFileName(fileName));

            CreateBody();

            CreatePins();

            return m_document.ExportToStep(fileName);
        }

        private void CreateBody()
        {
            // The box height excludes the standoff. The translation below lifts the box so that
            // its top reaches Height.
            double height = m_modelDefinition.Height - m_modelDefinition.StandoffHeight;
            OCCShape body = m_shapeManager.CreateBox(m_modelDefinition.BodyWidth, m_modelDefinition.BodyLength, height);
            Transform trsf = new Transform();
            trsf.SetTranslate(new Vec3D(0, 0, m_modelDefinition.StandoffHeight));
            m_shapeManager.TransformShape(body, trsf);

            if (m_modelDefinition.GetHoleHeight() > 0 && m_modelDefinition.GetHoleRadius() > 0)
            {
                // The mark is placed using the definition's hole helpers. The Y inset is measured
                // back from the far Y edge, and the pocket is GetHoleHeight deep from the top.
                Point3D holeCenter = new Point3D(m_modelDefinition.GetHoleToLeft(), m_modelDefinition.BodyLength - m_modelDefinition.GetHoleToTop(), m_modelDefinition.Height - m_modelDefinition.GetHoleHeight());
                Vec3D vector = new Vec3D(0, 0, m_modelDefinition.GetHoleHeight());
                OCCShape hole = m_shapeManager.CreateCylinder(holeCenter, m_modelDefinition.GetHoleRadius(), vector);
                if (m_shapeManager.IsValid(hole))
                {
                    body = m_shapeManager.CreateBoolShape(body, hole, BooleanOperation.eCut);
                }

                // legend
                {
                    // The white legend disc sits 0.001 above the pocket floor so that it does not
                    // coincide with the cut face.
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
            //Input 2D Dimensions
            double bodyOverhang = (m_modelDefinition.LeadSpan - m_modelDefinition.BodyWidth) / 2;
            double height = m_modelDefinition.Height - m_modelDefinition.StandoffHeight;
            // The value is the mid-height of the body plus half a lead thickness. For example,
            // Height 3.5, StandoffHeight 0.7 and LeadThickness 0.2 give 3.5 − 1.4 + 0.1 = 2.2.
            double z_pin = m_modelDefinition.Height - height / 2 + m_modelDefinition.LeadThickness / 2;
            // This is half of the lead length left after two thicknesses. For example, LeadLength
            // 1.0 and LeadThickness 0.2 give 0.3.
            double maxLegInnerFootLength = (m_modelDefinition.LeadLength - m_modelDefinition.LeadThickness * 2) / 2;
            // If any of these sizes is not positive, no leads are made and the model keeps only
            // the body.
            if (maxLegInnerFootLength <= 0 || z_pin <= 0 || m_modelDefinition.LeadThickness <= 0 || m_modelDefinition.LeadWidth <= 0 || bodyOverhang <= 0)
            {
                return;
            }

            OCCShape mcOCCShape_SinglePin = CreateJPin(bodyOverhang, m_modelDefinition.LeadLength, m_modelDefinition.LeadThickness, m_modelDefinition.LeadWidth, 0, z_pin, maxLegInnerFootLength);
            m_document.AddShape(mcOCCShape_SinglePin);
            m_document.SetShapeName(mcOCCShape_SinglePin, "Lead");
            m_document.SetShapeColor(mcOCCShape_SinglePin, 0.8, 0.8, 0.8);

            // Integer halving puts an odd extra lead on the X = 0 row. For example, 27 leads give
            // 14 there and 13 at X = BodyWidth.
            int right = m_modelDefinition.PinCount / 2;
            int left = m_modelDefinition.PinCount - right;
            {
                // Each row computes its own overhang because the two counts can differ by one.
                double endOverhang = getEndOverhang(m_modelDefinition.BodyLength, m_modelDefinition.Pitch, m_modelDefinition.LeadWidth, left);
                for (int i = 0; i < left; i++)
                {
                    Transform transform = new Transform();
                    transform.Multiply(globalTrsf);
                    Transform pinTrsf = new Transform();
                    // y steps by Pitch from endOverhang, with no half-width offset. For example,
                    // endOverhang 0.5 and Pitch 1.27 give 0.5, 1.77 and 3.04.
                    double y = endOverhang + m_modelDefinition.Pitch * i;
                    pinTrsf.SetTranslate(new Vec3D(0, y, 0));
                    transform.Multiply(pinTrsf);
                    m_document.AddShape(assembly, mcOCCShape_SinglePin, transform);
                }
            }
            {
                double endOverhang = getEndOverhang(m_modelDefinition.BodyLength, m_modelDefinition.Pitch, m_modelDefinition.LeadWidth, right);
                for (int i = 0; i < right; i++)
                {
                    Transform transformOne1 = new Transform();
                    transformOne1.Multiply(globalTrsf);
                    Transform pinTrsf = new Transform();
                    double y = endOverhang + m_modelDefinition.Pitch * i;
                    pinTrsf.SetTranslate(new Vec3D(m_modelDefinition.BodyWidth, y, 0));
                    transformOne1.Multiply(pinTrsf);

                    Transform pinTrsf1 = new Transform();
                    // The 180° turn is the innermost step, so each lead is flipped about its own
                    // origin before it is moved to X = BodyWidth.
                    pinTrsf1.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), Math.PI);
                    transformOne1.Multiply(pinTrsf1);

                    m_document.AddShape(assembly, mcOCCShape_SinglePin, transformOne1);
                }
            }

        }


    }
}
