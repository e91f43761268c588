/*
 * ModelDefinition_SOTFL keeps flat-lead package dimensions and a pin-mark location as public
 * fields, filled by LoadModelParameters. SOTFLModeler turns them into a drafted single-layer body
 * with a round pin-1 mark, plus flat box leads in three slots per side, then exports a STEP file.
 * CreateStepModel must load parameters before it creates the global transform and assembly that
 * both build steps use. Only pin counts of 3, 5 and 6 produce leads.
 */
using System.IO;
using ADOCCWrapper;

namespace AldaVo.Modeler
{
    class ModelDefinition_SOTFL : ModelDefinition_Base, IModelDefinition
    {
        public double Height;
        public double StandoffHeight;
        public double BodyWidth;
        public double BodyLength;
        public double LeadSpan;
        public double LeadWidth;
        public double LeadLength;
        public double LeadThickness;
        public double Pitch;
        public int PinCount;
        public MarkLocation PinMarkLocation;

        public double GetHoleHeight()
        {
            // Mark depth is a twentieth of the body height above the standoff; for example, height
            // 0.8 and standoff 0.05 give 0.0375.
            return (Height - StandoffHeight) / 20;
        }

        public double GetHoleRadius()
        {
            return BodyWidth / 16;
        }

        #region IModelDefinition implementation

        public bool LoadModelParameters(string parameter)
        {
            bool rtn = true;
            // The parameter string must become the shared list's state before any named value is
            // read.
            IXTEVIO.CParameterList.SetState(parameter);

            // Reads stop at the first one that returns false, leaving later fields unchanged and
            // returning false.
            rtn = rtn && GetParameterAsDouble("Height", out Height);
            rtn = rtn && GetParameterAsDouble("StandoffHeight", out StandoffHeight);
            rtn = rtn && GetParameterAsDouble("BodyWidth", out BodyWidth);
            rtn = rtn && GetParameterAsDouble("bodyLength", out BodyLength);
            rtn = rtn && GetParameterAsDouble("LeadSpan", out LeadSpan);
            rtn = rtn && GetParameterAsDouble("LeadWidth", out LeadWidth);
            rtn = rtn && GetParameterAsDouble("LeadLength", out LeadLength);
            rtn = rtn && GetParameterAsDouble("LeadThickness", out LeadThickness);
            rtn = rtn && GetParameterAsDouble("Pitch", out Pitch);
            rtn = rtn && GetParameterAsInt("PinCount", out PinCount);

            // markLoc starts at 0, so a skipped read leaves PinMarkLocation as enum value 0.
            int markLoc = 0;
            rtn = rtn && GetParameterAsInt("MarkLocation", out markLoc);
            PinMarkLocation = (MarkLocation)markLoc;

            return rtn;
        }

        #endregion
    }

    class SOTFLModeler : ModelerBase, IModeler
    {
        private Transform globalTrsf;
        private OCCShape assembly;
        private ModelDefinition_SOTFL m_modelDefinition;

        public SOTFLModeler()
        {
            m_modelDefinition = new ModelDefinition_SOTFL();
        }

        #region IModeler interface implementation

        public bool CreateStepModel(string parameter, string fileName)
        {
            /// Load model parameter
            if (!m_modelDefinition.LoadModelParameters(parameter))
                return false;

            globalTrsf = new Transform();
            globalTrsf.SetTranslate(new Vec3D(-m_modelDefinition.BodyWidth / 2, -m_modelDefinition.BodyLength / 2, 0.0));
            assembly = m_document.CreateAssembly(Path.GetFileName(fileName));

            CreateBody();
            CreatePins();

            return m_document.ExportToStep(fileName);
        }

        #endregion

        private void CreateBody()
        {
            double pinTotalHeight = m_modelDefinition.Height - m_modelDefinition.StandoffHeight;      // pin's total height
            double bodyWidth = m_modelDefinition.BodyWidth;
            double bodyLength = m_modelDefinition.BodyLength;

            // The whole height above the standoff goes to the upper layer.
            double bodyHeight = pinTotalHeight - 0;                    // height of the upper body
            double bodyBottomHeight = 0;                                  // height of the bottom body

            const double draftAngle = MathPi / 30;
            const double fillet = 0.02;

            // Both the middle-layer and bottom-layer arguments are zero here.
            OCCShape baseBody = CreateSOBaseBody(bodyWidth, bodyLength, bodyHeight, bodyBottomHeight, bodyBottomHeight, draftAngle, fillet);

            Transform posture = new Transform();
            posture.SetTranslate(new Vec3D(0, 0, m_modelDefinition.StandoffHeight));
            // The standoff lift is applied to the shape itself, so the mark cut below works in
            // board coordinates; the global centring is added later as the instance transform.
            m_shapeManager.TransformShape(baseBody, posture);

            // The mark is built only when both its depth and its radius are positive.
            if ((m_modelDefinition.GetHoleHeight() > 0) && (m_modelDefinition.GetHoleRadius() > 0))
            {
                // A sixth of the body width is the inset base handed to both mark-position helpers
                // along with the mark location.
                double markToLeft2 = m_modelDefinition.BodyWidth / 6;
                double toLeft2 = CalculateMarkToLeft(m_modelDefinition.BodyWidth, markToLeft2, m_modelDefinition.PinMarkLocation);
                double toTop2 = CalculateMarkToTop(m_modelDefinition.BodyLength, markToLeft2, m_modelDefinition.PinMarkLocation);
                // The cylinder starts one mark depth below the top and extends up by that depth,
                // so the cut leaves a blind hole open at the top face; Y is measured back from the
                // far end of the body length.
                Point3D mid2 = new Point3D(toLeft2, m_modelDefinition.BodyLength - toTop2, m_modelDefinition.Height - m_modelDefinition.GetHoleHeight());

                OCCShape pinMark = m_shapeManager.CreateCylinder(mid2, m_modelDefinition.GetHoleRadius(), new Vec3D(0, 0, m_modelDefinition.GetHoleHeight()));
                // The body is cut only when the cylinder is valid; otherwise it is left whole.
                if (m_shapeManager.IsValid(pinMark))
                    baseBody = m_shapeManager.CreateBoolShape(baseBody, pinMark, BooleanOperation.eCut);

                // The white disc sits 0.001 above the hole floor so it does not coincide with the
                // cut surface.
                Point3D mid3 = new Point3D(toLeft2, m_modelDefinition.BodyLength - toTop2, m_modelDefinition.Height - m_modelDefinition.GetHoleHeight() + 0.001);
                OCCShape cirMarker = m_shapeManager.CreateCircle(mid3, m_modelDefinition.GetHoleRadius(), new Vec3D(0, 0, 1));
                OCCShape baseCir = m_shapeManager.CreateFace(cirMarker);
                
                // The disc is coloured and instanced only if the document accepts it.
                if (m_document.AddShape(baseCir))
                {
                    m_document.SetShapeColor(baseCir, 1, 1, 1);
                    m_document.AddShape(assembly, baseCir, globalTrsf);
                }
            }
 
            m_document.AddShape(baseBody, "Body", 0.2, 0.2, 0.2);
            m_document.AddShape(assembly, baseBody, globalTrsf);
        }
        private void CreatePins()
        {
            if (m_modelDefinition.PinCount != 3 && m_modelDefinition.PinCount != 5 && m_modelDefinition.PinCount != 6)
                return;

            // create a sample pin shape
            OCCShape pin = m_shapeManager.CreateBox(m_modelDefinition.LeadLength, m_modelDefinition.LeadWidth, m_modelDefinition.LeadThickness);
            m_document.AddShape(pin, "lead", 0.8, 0.8, 0.8);

            // The offset is always computed for three slots, whatever the pin count.
            double pinOffset = getEndOverhang(m_modelDefinition.BodyLength, m_modelDefinition.Pitch, m_modelDefinition.LeadWidth, 3);

            // create and position pins
            for (int n = 0; n < 3; n++)
            {
                Transform posture = new Transform();
                // x = (BodyWidth - LeadSpan) / 2 puts the lead start outside the body; for
                // example, body 1.6 and span 2.1 give -0.25. Y is lowered by half the lead width
                // so the box is centred on its slot.
                posture.SetTranslate(new Vec3D((m_modelDefinition.BodyWidth - m_modelDefinition.LeadSpan) / 2, pinOffset + m_modelDefinition.Pitch * n - m_modelDefinition.LeadWidth / 2, 0.0));
                posture.Multiply(globalTrsf);
                // With 3 pins, the middle slot on this side stays empty.
                if (m_modelDefinition.PinCount != 3 || n != 1)
                    m_document.AddShape(assembly, pin, posture);
                // The opposite side is filled in every slot for 6 pins, in the two outer slots for
                // 5, and only in the middle slot for 3.
                if (m_modelDefinition.PinCount == 6 || (m_modelDefinition.PinCount == 5 && n != 1) || (m_modelDefinition.PinCount == 3 && n == 1))
                {
                    Transform posture2 = new Transform();
                    // A half-turn about the origin combined with the slot posture moves the copy
                    // to the opposite side.
                    posture2.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), MathPi);
                    posture2.Multiply(posture);
                    m_document.AddShape(assembly, pin, posture2);
                }
            }
        }
    }
}
