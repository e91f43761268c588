/*
 * WireWoundModelDefinition reads body size, lead size and overall height from a parameter string.
 * WireWoundModeler builds a half-height box base with a cylinder on top and two L-shaped leads at
 * opposite ends, then exports a STEP file. CreateStepModel loads parameters and sets a global lift
 * equal to the fixed lead thickness. It then creates the assembly and calls CreateBody before
 * CreatePins. Here the body is centred in its own shape coordinates, and the global transform only
 * raises parts.
 */
using ADOCCWrapper;
using IXTEVIO;
using System.IO;

namespace AldaVo.Modeler
{
    internal class WireWoundModelDefinition : ModelDefinition_Base, IModelDefinition
    {
        private double _bodyLength;
        private double _bodyWidth;
        private double _leadWidth;
        private double _leadLength;
        private double _height;

        #region IModelDefinition interface implementation

        public double BodyLength
        {
            get { return _bodyLength; }
        }

        public double LeadLength
        {
            get { return _leadLength; }
        }

        public double Height
        {
            get { return _height; }
        }

        public double BodyWidth
        {
            get { return _bodyWidth; }
        }

        public double LeadWidth
        {
            get { return _leadWidth; }
        }

        public bool LoadModelParameters(string parameter)
        {
            CParameterList.SetState(parameter);

            // The first read's result starts the chain; each later read runs only while every
            // earlier one succeeded.
            bool rv = GetParameterAsDouble("bodyLength", out _bodyWidth);
            rv = rv && GetParameterAsDouble("BodyWidth", out _bodyLength);
            rv = rv && GetParameterAsDouble("LeadWidth", out _leadLength);
            rv = rv && GetParameterAsDouble("LeadLength", out _leadWidth);
            rv = rv && GetParameterAsDouble("Height", out _height);

            return rv;
        }

        #endregion
    }

    internal class WireWoundModeler : ModelerBase, IModeler
    {
        /// <summary>
        /// Fixed thickness used for both lead legs and for the global lift.
        /// </summary>
        const double _leadThiickness= 0.1;

        private readonly Transform _globalTransform;
        private OCCShape _assembly;
        private readonly WireWoundModelDefinition _modelDefinition;

        public WireWoundModeler()
        {
            m_document = new OCCDocument();
            m_shapeManager = new ShapeManager();
            _modelDefinition = new WireWoundModelDefinition();
            _globalTransform = new Transform();
        }

        bool IModeler.CreateStepModel(string parameter, string fileName)
        {
            if (!_modelDefinition.LoadModelParameters(parameter))
                return false;

            // Raising everything by the lead thickness brings the lead feet, placed at -0.1, down
            // to z = 0.
            _globalTransform.SetTranslate(new Vec3D(0, 0, _leadThiickness));

            _assembly = m_document.CreateAssembly(Path.GetFileName(fileName));

            CreateBody();
            CreatePins();

            return m_document.ExportToStep(fileName);
        }

        private void CreateBody()
        {
            // The base box is half the height; for example, height 2.0 gives a 1.0 base and a
            // 1.0-tall cylinder.
            OCCShape body = m_shapeManager.CreateBox(_modelDefinition.BodyWidth, _modelDefinition.BodyLength, _modelDefinition.Height/2);
            Transform move = new Transform();
            // The box is moved to centre itself on the origin, because the global transform only
            // lifts.
            move.SetTranslate(new Vec3D(-_modelDefinition.BodyWidth/2, -_modelDefinition.BodyLength/2, 0));
            m_shapeManager.TransformShape(body, move);
            m_document.AddShape(body);
            m_document.SetShapeName(body, "body");
            m_document.SetShapeColor(body, 0.2, 0.2, 0.2);
            
            m_document.AddShape(_assembly, body, _globalTransform);

            // The cylinder starts on the centre axis at the top of the base, with radius half the
            // body length and the remaining half of the height.
            OCCShape cylinder = m_shapeManager.CreateCylinder(new Point3D(0, 0, _modelDefinition.Height/2), _modelDefinition.BodyLength / 2, new Vec3D(0, 0, _modelDefinition.Height / 2));
            m_document.AddShape(cylinder);
            m_document.SetShapeName(cylinder, "cylinder");
            m_document.SetShapeColor(cylinder, 0.5, 0.5, 0.5);
            m_document.AddShape(_assembly, cylinder, _globalTransform);
        }

        private void CreatePins()
        {
            // An upright leg (thickness by lead length by half height) and a foot (lead width by
            // lead length by thickness) are unioned into one L-shaped lead.
            OCCShape pin1 = m_shapeManager.CreateBox(_leadThiickness, _modelDefinition.LeadLength, _modelDefinition.Height/2);
            OCCShape pin2 = m_shapeManager.CreateBox(_modelDefinition.LeadWidth, _modelDefinition.LeadLength, _leadThiickness);
            pin1 = m_shapeManager.CreateBoolShape(pin1, pin2, BooleanOperation.eUnion);

            m_document.AddShape(pin1);
            m_document.SetShapeName(pin1, "pin");
            m_document.SetShapeColor(pin1, 0.8, 0.8, 0.8);

            // create and set pin 1
            Transform posture = new Transform();
            posture.Multiply(_globalTransform);
            Transform move = new Transform();
            // The first lead goes one thickness past the +x side and down one thickness, then is
            // turned a half-turn; y works out to LeadLength / 2, so body length 4 and lead length
            // 3 give 1.5.
            move.SetTranslate(new Vec3D(_modelDefinition.BodyWidth / 2 + _leadThiickness, _modelDefinition.BodyLength / 2 - (_modelDefinition.BodyLength - _modelDefinition.LeadLength) / 2, -_leadThiickness));
            posture.Multiply(move);
            Transform addRot = new Transform();
            addRot.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), MathPi);
            posture.Multiply(addRot);
            m_document.AddShape(_assembly, pin1, posture);

            // create and set pin 2
            posture = new Transform();
            posture.Multiply(_globalTransform);
            move = new Transform();
            // The second lead mirrors the first offset on the -x side, at y = -LeadLength / 2, and
            // is not rotated.
            move.SetTranslate(new Vec3D(-_leadThiickness - _modelDefinition.BodyWidth / 2, -_modelDefinition.BodyLength / 2 + (_modelDefinition.BodyLength - _modelDefinition.LeadLength) / 2, -_leadThiickness));
            posture.Multiply(move);
            m_document.AddShape(_assembly, pin1, posture);
        }
    }
}
