/*
 * Builds a STEP model of a DFN package with two, three or four pads. CreateStepModel loads
 * DFNPModelDefinition, sets a global transform that centres the body in X and Y and lifts it by
 * the standoff, creates the assembly, adds the body box and the pads, then exports. Each pad box
 * is created and registered once, then added to the assembly several times through
 * AddReferenceShape. AddReferenceShape places the pad by combining the global transform with a
 * local offset. Any other pin count produces a body with no pads.
 */
using System.IO;

using ADOCCWrapper;

namespace AldaVo.Modeler
{
    /// <summary>
    /// _globalTransform and _assembly are set by CreateStepModel and read by every placement
    /// method, so those methods only work after it has started.
    /// </summary>
    class DFNModeler : ModelerBase, IModeler
    {
        private Transform _globalTransform;
        private OCCShape _assembly;

        private DFNPModelDefinition _modelDefinition;
        /// <summary>
        /// Each pad box is the standoff plus this thickness tall. See AddReferenceShape for how
        /// that thickness ends up split above and below.
        /// </summary>
        private double _minPinThickness = 0.01;
        
        /// <summary>
        /// Constructor
        /// </summary>
        public DFNModeler() : base()
        {
            _globalTransform = new Transform();
            _modelDefinition = new DFNPModelDefinition();
        }

        /// <summary>
        /// Returns false if loading fails. The transform and assembly are set before CreateBody and
        /// CreateLeaders because both depend on them.
        /// </summary>
        public bool CreateStepModel(string parameter, string fileName)
        {
            if (!_modelDefinition.LoadModelParameters(parameter)) return false;

            // Move to negative side
            _globalTransform.SetTranslate(new Vec3D(-_modelDefinition.BodyWidth / 2, -_modelDefinition.BodyLength / 2, _modelDefinition.StandoffHeight));

            // Create Assembly
            _assembly = m_document.CreateAssembly(Path.GetFileName(fileName));

            // Create Body
            CreateBody();

            // Create Leads
            CreateLeaders();

            // Create step file
            return m_document.ExportToStep(fileName);
        }
        private void CreateBody()
        {
            // The body is BodyWidth along X and BodyLength along Y. The global transform raises
            // its base to the standoff height.
            OCCShape bodyShape = m_shapeManager.CreateBox(_modelDefinition.BodyWidth, _modelDefinition.BodyLength, _modelDefinition.Height - _modelDefinition.StandoffHeight);

            m_document.AddShape(bodyShape);
            m_document.SetShapeName(bodyShape, "Body");
            m_document.SetShapeColor(bodyShape, .2, .2, .2);

            m_document.AddShape(_assembly, bodyShape, _globalTransform);
        }
        /// <summary>
        /// This is the pad used in pairs, sized LeadLentgh1 by LeadWidth1. It is added to the
        /// document once and returned so callers can place it several times.
        /// </summary>
        private OCCShape CreateSmalPin()
        {
            OCCShape pinShape = m_shapeManager.CreateBox(_modelDefinition.LeadLentgh1, _modelDefinition.LeadWidth1,
                _modelDefinition.StandoffHeight + _minPinThickness);

            m_document.AddShape(pinShape);
            m_document.SetShapeName(pinShape, "smallPine");
            m_document.SetShapeColor(pinShape, .8, .8, .8);
            return pinShape;
        }
        /// <summary>
        /// This is the single centred pad, sized LeadLentgh2 by LeadWidth2.
        /// </summary>
        private OCCShape CreateBigPin()
        {
            OCCShape pinShape = m_shapeManager.CreateBox(_modelDefinition.LeadLentgh2, _modelDefinition.LeadWidth2,
                _modelDefinition.StandoffHeight + _minPinThickness);

            m_document.AddShape(pinShape);
            m_document.SetShapeName(pinShape, "bigPin");
            m_document.SetShapeColor(pinShape, .8, .8, .8);
            return pinShape;

        }
        /// <summary>
        /// Only pin counts of 2, 3 and 4 place pads. Any other count falls through silently, and
        /// CreateStepModel still exports the body.
        /// </summary>
        private void CreateLeaders()
        {
            switch (_modelDefinition.PinCount)
            {
                case 2:
                    CreatTwoLeaders();
                    break;
                case 3:
                    CreateThreeLeaders();
                    break;
                case 4:
                    CreateFourLeaders();
                    break;
            }
        }
        /// <summary>
        /// One small pad shape is placed four times, as two pairs.
        /// </summary>
        private void CreateFourLeaders()
        {
            OCCShape pinShape = CreateSmalPin();

            SetPairPinsAtTop(pinShape);
            SetPairPinsAtBottom(pinShape);
        }
        /// <summary>
        /// The three-pad layout is one large pad on the top side and a pair of small pads on the
        /// bottom side.
        /// </summary>
        private void CreateThreeLeaders()
        {
            SetTopPin(CreateBigPin());
            SetPairPinsAtBottom(CreateSmalPin());
        }
        /// <summary>
        /// The same large pad shape is placed at both ends.
        /// </summary>
        private void CreatTwoLeaders()
        {
            OCCShape pinShape = CreateBigPin();
            SetBottomPin(pinShape);
            SetTopPin(pinShape);
        }
        private void SetPairPinsAtTop(OCCShape body)
        {
            // The pad centre sits at BodyWidth/2 + Pitch1 - Pitch2, and half the lead length is
            // subtracted to get the box corner. For example, 2/2 + 0.65 - 0.3 - 0.4/2 gives 1.15.
            double xOffset = _modelDefinition.BodyWidth / 2 + _modelDefinition.Pitch1 - _modelDefinition.Pitch2 -
                _modelDefinition.LeadLentgh1 / 2;
            // The two pads are centred at BodyLength/2 ∓ Pitch/2, less half the width. For
            // example, BodyLength 2, Pitch 1 and width 0.3 give Y corners 0.35 and 1.35.
            double YOffset = _modelDefinition.BodyLength / 2 + -_modelDefinition.Pitch / 2 - _modelDefinition.LeadWidth1 / 2;
            // Left Pin
            AddReferenceShape(xOffset, YOffset, body);
            // Right Pin
            YOffset = _modelDefinition.BodyLength / 2 + +_modelDefinition.Pitch / 2 - _modelDefinition.LeadWidth1 / 2;
            AddReferenceShape(xOffset, YOffset, body);
        }
        private void SetPairPinsAtBottom(OCCShape body)
        {
            // This is the mirror of the top pair about X = BodyWidth/2, with the pad centre at
            // BodyWidth/2 - Pitch1 + Pitch2. The Y offsets match the top pair.
            double xOffset = _modelDefinition.BodyWidth / 2 - _modelDefinition.Pitch1 + _modelDefinition.Pitch2 -
                _modelDefinition.LeadLentgh1 / 2;
            double YOffset = _modelDefinition.BodyLength / 2 - _modelDefinition.Pitch / 2 - _modelDefinition.LeadWidth1 / 2;
            AddReferenceShape(xOffset, YOffset, body);

            YOffset = _modelDefinition.BodyLength / 2 + _modelDefinition.Pitch / 2 - _modelDefinition.LeadWidth1 / 2;
            AddReferenceShape(xOffset, YOffset, body);
        }
        private void SetTopPin(OCCShape body)
        {
            // center of y-axis
            double yOffset = (_modelDefinition.BodyLength - _modelDefinition.LeadWidth2) / 2;
            // The large pad is centred on Y, and its X centre is Pitch2 beyond the body's
            // mid-width.
            double xOffset = _modelDefinition.BodyWidth / 2 + (_modelDefinition.Pitch2 - _modelDefinition.LeadLentgh2 / 2);

            AddReferenceShape(xOffset, yOffset, body);
        }
        private void SetBottomPin(OCCShape body)
        {
            // center of y-axis
            double yOffset = (_modelDefinition.BodyLength - _modelDefinition.LeadWidth2) / 2;
            // This mirrors SetTopPin, with the X centre Pitch2 short of the body's mid-width.
            double xOffset = _modelDefinition.BodyWidth / 2 - (_modelDefinition.Pitch2 + _modelDefinition.LeadLentgh2 / 2);
            AddReferenceShape(xOffset, yOffset, body);
        }
        /// <summary>
        /// The identity transform is multiplied by the global transform and then by the local
        /// shift. That way the offsets are given in body coordinates, and the same shape is added
        /// once more at that location.
        /// </summary>
        private void AddReferenceShape(double xOffset, double yOffset, OCCShape body)
        {
            // A fresh transform is made on each call so that placements never build on each other.
            Transform trsf = new Transform();
            trsf.Multiply(_globalTransform);
            Transform trs1 = new Transform();
            // The Z shift cancels the global standoff lift and drops the pad a further third of
            // _minPinThickness. With thickness 0.01, the pad runs from about -0.0033 up to the
            // standoff plus 0.0067, so it overlaps the body's base.
            trs1.SetTranslate(new Vec3D(xOffset, yOffset, -_modelDefinition.StandoffHeight - _minPinThickness / 3));
            trsf.Multiply(trs1);

            m_document.AddShape(_assembly, body, trsf);
        }
    }
}
