/*
 * SOT23ModelDefinition loads package dimensions from a parameter string and derives layer heights,
 * the left/right pin split and the lead reach. SOT23Modeler uses it to build a body from a middle
 * box with drafted top and bottom layers, plus two rows of one shared lead shape, then exports a
 * STEP file. CreateStepModel must load parameters first. Only then does it set the global
 * transform from the body size and create the assembly that CreateBody and CreateLeaders both add
 * to. The definition also reads PitchE, which the modeler uses instead of Pitch for any row with
 * exactly two leads. Unlike some sibling modelers, this constructor creates its own document and
 * shape manager.
 */
using System;
using IXTEVIO;
using ADOCCWrapper;
using System.IO;

namespace AldaVo.Modeler
{
    internal class SOT23ModelDefinition : ModelDefinition_Base, IModelDefinition
    {
        /// <summary>
        /// Math.PI / 30 radians, a 6 degree draft, is the default used by CreateBody.
        /// </summary>
        private double _draftAngle = Math.PI / 30;

        public double DraftAngle
        {
            get { return _draftAngle; }
            set { _draftAngle = value; }
        }

        private double _chamfer = 0.3;

        public double Chamfer
        {
            get { return _chamfer; }
            set { _chamfer = value; }
        }

        private double _fillet = 0.1;

        public double Fillet
        {
            get { return _fillet; }
            set { _fillet = value; }
        }

        private double _width;
        public double Width
        {
            get { return _width; }
        }

        private double _height;
        public double Height
        {
            get { return _height; }
        }

        private double _standoffHeight;
        public double StandoffHeight
        {
            get { return _standoffHeight; }
        }

        private double _bodyWidth;
        public double BodyWidth
        {
            get { return _bodyWidth; }
        }

        private double _bodyLength;
        public double BodyLength
        {
            get { return _bodyLength; }
        }

        private int _pinCount;
        public int PinCount
        {
            get { return _pinCount; }
        }

        private double _leadWidth;
        public double LeadWidth
        {
            get { return _leadWidth; }
        }

        private double _leadLength;
        public double LeadLength
        {
            get { return _leadLength; }
        }

        private double _leadThickness;
        public double LeadThickness
        {
            get { return _leadThickness; }
        }

        private double _alphaAngle;
        public double AlphaAngle
        {
            get { return _alphaAngle; }
        }

        private double _pitch;
        public double Pitch
        {
            get { return _pitch; }
        }

        private double _pitchE;
        public double PitchE
        {
            get { return _pitchE; }
        }

        public double GetPinLength()
        {
            // Lead reach beyond the body on each side; for example, width 2.9 and body width 1.3
            // give 0.8.
            return ((Width - BodyWidth) / 2);
        }
        public double GetBodyHeight()
        {
            return (_height - _standoffHeight);
        }

        public double GetTopBodyHeight()
        {
            // For example, height 1.1, standoff 0.05 and lead thickness 0.15 give a body of 1.05,
            // and top and bottom layers of 0.45 each.
            return ((GetBodyHeight() - GetMidBodyHeight()) / 2);
        }

        public double GetMidBodyHeight()
        {
            return _leadThickness;
        }

        public double GetBotBodyHeight()
        {
            return GetTopBodyHeight();
        }

        public int GetLeftPinCount()
        {
            // With 3 pins the right side gets 1 and the left gets 2, so the left row is the one
            // that uses PitchE.
            return PinCount - GetRightPinCount();
        }

        public int GetRightPinCount()
        {
            return PinCount / 2;
        }

        public double GetHoleHeight()
        {
            return 0.1;
        }

        public double GetHoleRadius()
        {
            return BodyWidth / 16;
        }

        public double GetHoleToLeft()
        {
            return BodyWidth / 6;
        }

        public double GetHoleToTop()
        {
            return GetHoleToLeft();
        }

        public bool LoadModelParameters(string parameter)
        {
            bool rv = true;
            // The parameter string must become the shared list's state before any named value is
            // read.
            CParameterList.SetState(parameter);

            // The chain stops at the first read that returns false; later fields keep their
            // earlier values and the method returns false.
            rv = rv && GetParameterAsDouble("Height", out _height); 
            rv = rv && GetParameterAsDouble("Width", out _width);
            rv = rv && GetParameterAsDouble("StandoffHeight", out _standoffHeight);
            rv = rv && GetParameterAsDouble("BodyWidth", out _bodyWidth);
            rv = rv && GetParameterAsDouble("bodyLength", out _bodyLength);
            rv = rv && GetParameterAsInt("PinCount", out _pinCount);
            rv = rv && GetParameterAsDouble("LeadLength", out _leadLength);
            rv = rv && GetParameterAsDouble("LeadWidth", out _leadWidth);
            rv = rv && GetParameterAsDouble("LeadThickness", out _leadThickness);
            rv = rv && GetParameterAsDouble("AlpahAngle", out _alphaAngle);
            rv = rv && GetParameterAsDouble("Pitch", out _pitch);
            // PitchE is read last, so it is only set when every earlier value loaded.
            rv = rv && GetParameterAsDouble("PitchE", out _pitchE);
            
            return rv;
        }
    }

    internal class SOT23Modeler : ModelerBase, IModeler
    {
        /// <summary>
        /// Created once in the constructor and given its translation in CreateStepModel; body and
        /// leaders both use it for placement.
        /// </summary>
        private readonly Transform _globalTransform;
        private OCCShape _assembly;
        private readonly SOT23ModelDefinition _modelDefinition;

        public SOT23Modeler()
        {
            m_document = new OCCDocument();
            m_shapeManager = new ShapeManager();
            _modelDefinition = new SOT23ModelDefinition();
            _globalTransform = new Transform();
        }

        bool IModeler.CreateStepModel(string parameter, string fileName)
        {
            if (!_modelDefinition.LoadModelParameters(parameter))
                return false;

            // Centres the body frame (0..BodyWidth, 0..BodyLength) on the origin in X and Y.
            _globalTransform.SetTranslate(new Vec3D(-_modelDefinition.BodyWidth / 2, -_modelDefinition.BodyLength / 2, 0.0));

            _assembly = m_document.CreateAssembly(Path.GetFileName(fileName));
            CreateBody();
            CreateLeaders();
            return m_document.ExportToStep(fileName);
        }

        private void CreateBody()
        {
            double standHeight = _modelDefinition.StandoffHeight;
            double bodyWidth = _modelDefinition.BodyWidth;
            double bodyLength = _modelDefinition.BodyLength;

            double topBody = _modelDefinition.GetTopBodyHeight();
            double midBody = _modelDefinition.GetMidBodyHeight();
            double botBody = _modelDefinition.GetBotBodyHeight();
            double draft = _modelDefinition.DraftAngle;
            double fillet = _modelDefinition.Fillet;

            // The middle box is as thick as the leads. It is lifted by standoff plus bottom-layer
            // height so the bottom layer fits beneath it.
            OCCShape oriBody = m_shapeManager.CreateBox(bodyWidth, bodyLength, midBody);
            Transform posture = new Transform();
            posture.SetTranslate(new Vec3D(0,0, standHeight+ botBody));
            m_shapeManager.TransformShape(oriBody, posture);

            // The top and bottom faces of the lifted box are the bases for the drafted upper and
            // lower layers.
            OCCShape drafTopFace = m_shapeManager.GetFaceFromBox(oriBody, BoxFace.eTop);
            OCCShape drafBotFace = m_shapeManager.GetFaceFromBox(oriBody, BoxFace.eBottom);

            // Each face is extruded away from the box, up by the top height and down by the bottom
            // height, tapering at the draft angle.
            OCCShape drafTopBody = m_shapeManager.CreateDraftShape(drafTopFace, new Vec3D(0, 0, topBody), draft);
            OCCShape drafBotBody = m_shapeManager.CreateDraftShape(drafBotFace, new Vec3D(0, 0, -botBody), draft);

            // Unions the three parts into one body solid: upper layer, box, then lower layer.
            OCCShape newBody = m_shapeManager.CreateBoolShape(drafTopBody, oriBody, BooleanOperation.eUnion);
            newBody = m_shapeManager.CreateBoolShape(newBody, drafBotBody, BooleanOperation.eUnion);
            // The fillet is applied only when positive and no larger than the middle layer; for
            // example, the default 0.1 passes with lead thickness 0.15 and is skipped with 0.08.
            if (fillet > 0 && fillet <= midBody)
                m_shapeManager.FilletShape(newBody, fillet);
            
            // The shape is registered, coloured and named in the document before being instanced
            // in the assembly.
            m_document.AddShape(newBody);
            m_document.SetShapeColor(newBody, 0.2, 0.2, 0.2);
            m_document.SetShapeName(newBody, "Body");

            m_document.AddShape(_assembly, newBody, _globalTransform);
        }

        private void CreateLeaders()
        {
            // With no pins, no leader shape is built at all.
            if (_modelDefinition.PinCount == 0)
                return;

            double leaderLength = _modelDefinition.GetPinLength();
            double longLength = _modelDefinition.LeadLength;
            double alphaAngle = _modelDefinition.AlphaAngle;

            double ltHeight = _modelDefinition.LeadThickness;
            double leaderWidth = _modelDefinition.LeadWidth;
            // Since the middle layer equals the lead thickness, the last term is zero and the
            // result is the top of the middle layer; for example, 1.1 - 0.45 = 0.65, which equals
            // 0.05 + 0.45 + 0.15.
            double leaderHeight = _modelDefinition.Height - _modelDefinition.GetTopBodyHeight() - (_modelDefinition.GetMidBodyHeight()-ltHeight)/2;

            // A row of exactly two leads uses PitchE; with 3 pins the left row of 2 uses PitchE
            // and the right row of 1 uses Pitch.
            double pitch = _modelDefinition.GetLeftPinCount() == 2 ? _modelDefinition.PitchE : _modelDefinition.Pitch;
            // One leader shape is built and registered once, then instanced at every position on
            // both sides.
            OCCShape oriLeader = CreatePin(leaderLength, longLength, alphaAngle, alphaAngle, ltHeight, leaderWidth, leaderHeight);
            m_document.AddShape(oriLeader);
            m_document.SetShapeName(oriLeader, "Leader");
            m_document.SetShapeColor(oriLeader, 0.8, 0.8, 0.8);

            // left side
            double eOver = getEndOverhang(_modelDefinition.BodyLength, pitch, leaderWidth, _modelDefinition.GetLeftPinCount());
            for (int n = 0; n < _modelDefinition.GetLeftPinCount(); n++)
            {
                Transform posture = new Transform();
                posture.Multiply(_globalTransform);

                Transform movement = new Transform();
                double position = eOver + pitch * n;
                movement.SetTranslate(new Vec3D(0.0, position, 0.0));
                posture.Multiply(movement);

                Transform furtherAdjust = new Transform();
                // The half-turn about Z makes left leads face opposite to the right ones, which
                // are placed unrotated.
                furtherAdjust.SetRotate(new Point3D(0.0, 0.0, 0.0), new Vec3D(0.0, 0.0, 1.0), MathPi);
                posture.Multiply(furtherAdjust);

                m_document.AddShape(_assembly, oriLeader, posture);
            }

            // right side
            pitch = _modelDefinition.GetRightPinCount() == 2 ? _modelDefinition.PitchE : _modelDefinition.Pitch;
            eOver = getEndOverhang(_modelDefinition.BodyLength, pitch, leaderWidth, _modelDefinition.GetRightPinCount());
            for (int n = 0; n < _modelDefinition.GetRightPinCount(); n++)
            {
                Transform posture = new Transform();

                double postion = eOver + pitch * n;
                // The right row sits at x = BodyWidth without rotation.
                posture.SetTranslate(new Vec3D(_modelDefinition.BodyWidth, postion, 0.0));
                posture.Multiply(_globalTransform);

                m_document.AddShape(_assembly, oriLeader, posture);
            }
        }
    }
}
