/*
 * Builds a STEP model of a package with a three-layer body, a row of identical leads on one side
 * and a single lead of tab width on the other. CreateStepModel loads the dimensions into its
 * definition and sets a global translation from the body size. It then creates an assembly named
 * after the output file, adds the body and pins to it, and exports. CreateBody and CreatePins both
 * read the global transform and assembly set there, so they depend on that call order.
 */
using System.IO;
using ADOCCWrapper;

namespace AldaVo.Modeler
{
    internal class SOT223Modeler : ModelerBase, IModeler
    {
        private Transform globalTrsf;
        private OCCShape assembly;
        private ModelDefinition_SOT223 m_modelDefinition;

        public SOT223Modeler()
        {
            m_modelDefinition = new ModelDefinition_SOT223();
        }

        #region IModeler interface implementation

        public bool CreateStepModel(string parameter, string fileName)
        {
            /// Load model parameter
            if (!m_modelDefinition.LoadModelParameters(parameter))
                return false;

            globalTrsf = new Transform();
            // Shifts placed parts back by half the body width and length, so geometry laid out in
            // the body's 0..width by 0..length frame ends up centred on the origin.
            globalTrsf.SetTranslate(new Vec3D(-m_modelDefinition.BodyWidth / 2, -m_modelDefinition.BodyLength / 2, 0.0));
            // The assembly takes the file name without its directory.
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

            double bodyLeadThickness = m_modelDefinition.LeadThickness;
            // The height above the standoff is split into equal upper and lower parts around a
            // middle layer as thick as the leads; for example, height 1.8, standoff 0.1 and lead
            // thickness 0.3 give 0.7 each.
            double bodyHeight = (pinTotalHeight - bodyLeadThickness) / 2;                    // height of the upper body
            double bodyBottomHeight = bodyHeight;                                  // height of the bottom body

            const double draftAngle = MathPi / 30;
            const double fillet = 0.05;

            OCCShape baseBody = CreateSOBaseBody(bodyWidth, bodyLength, bodyHeight, bodyLeadThickness, bodyBottomHeight, draftAngle, fillet);

            Transform posture = new Transform();
            posture.SetTranslate(new Vec3D(0,0, m_modelDefinition.StandoffHeight));
            // The lift by the standoff is combined with the global centring into one instance
            // transform.
            posture.Multiply(globalTrsf);
            m_document.AddShape(baseBody, "Body", 0.2, 0.2, 0.2);
            m_document.AddShape(assembly, baseBody, posture);
        }
        private void CreatePins()
        {
            double pinTotalHeight = m_modelDefinition.Height - m_modelDefinition.StandoffHeight;      // pin's total height
            // For example, height 1.8 and standoff 0.1 give a total of 1.7, so pinHeight is 1.8 -
            // 0.85 + 0.15 = 1.1 with lead thickness 0.3.
            double pinHeight = m_modelDefinition.Height - pinTotalHeight / 2 + m_modelDefinition.LeadThickness / 2;
            // Each lead's reach is half of lead span minus body width; for example, span 7.0 and
            // body width 3.5 give 1.75.
            double pinLength = (m_modelDefinition.LeadSpan - m_modelDefinition.BodyWidth) / 2;

            // One pin is the tab, so the remaining PinCount - 1 form the row; 4 pins give three
            // leads.
            int leftCount = m_modelDefinition.PinCount - 1;

            // create left pins
            if (leftCount > 0)
            {
                // create a sample pin shape
                OCCShape pin = CreatePin(pinLength, m_modelDefinition.LeadLength, 0, 0, m_modelDefinition.LeadThickness, m_modelDefinition.LeadWidth, pinHeight);           
                m_document.AddShape(pin, "Lead", 0.8, 0.8, 0.8);

                // The first lead sits at pinOffset along the body length, and each following lead
                // is one pitch further.
                double pinOffset = getEndOverhang(m_modelDefinition.BodyLength, m_modelDefinition.Pitch, m_modelDefinition.LeadWidth, leftCount);

                // create and position pins
                for (int n = 0; n < leftCount; n++)
                {
                    Transform posture = new Transform();
                    posture.Multiply(globalTrsf);

                    Transform mov = new Transform();
                    double bias = pinOffset + m_modelDefinition.Pitch * n;
                    mov.SetTranslate(new Vec3D(0.0, bias, 0.0));
                    posture.Multiply(mov);

                    Transform rot3 = new Transform();
                    // The half-turn about Z makes the row's leads face the opposite way from the
                    // tab, which is placed unrotated.
                    rot3.SetRotate(new Point3D(0.0, 0.0, 0.0), new Vec3D(0.0, 0.0, 1.0), MathPi);
                    posture.Multiply(rot3);

                    m_document.AddShape(assembly, pin, posture);
                }
            }
            // create right pin
            OCCShape tabPin = CreatePin(pinLength, m_modelDefinition.LeadLength, 0, 0, m_modelDefinition.LeadThickness, m_modelDefinition.TabWidth, pinHeight);
            m_document.AddShape(tabPin, "Tab", 0.8, 0.8, 0.8);
            Transform posture2 = new Transform();
            // The tab is placed at x = BodyWidth, halfway along the body length.
            posture2.SetTranslate(new Vec3D(m_modelDefinition.BodyWidth, m_modelDefinition.BodyLength / 2, 0));
            posture2.Multiply(globalTrsf);
            m_document.AddShape(assembly, tabPin, posture2);
        }
    }
}
