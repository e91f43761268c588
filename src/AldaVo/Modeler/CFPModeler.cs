/*
 * Builds a two-row package and writes it as a STEP file: a filleted rectangular box body with one
 * lead shape placed along both long sides. CreateStepModel must load the parameters before
 * anything else. It then builds the centring transform and the assembly that CreateBody and
 * CreatePins both use, and finally exports the document. It returns false without building
 * anything when the parameters fail to load.
 */
using System;
using IXTEVIO;
using System.IO;
using ADOCCWrapper;

namespace AldaVo.Modeler
{
    class CFPModeler:ModelerBase,IModeler
    {
        private Transform _globalTransform;
        private OCCShape _assembly;
        private CFPModelDefinition _modelDefinition;
        public CFPModeler()
        {
            // Replaces the document and shape manager that the ModelerBase field initializers
            // already created.
            m_document = new OCCDocument();
            m_shapeManager = new ShapeManager();
            _modelDefinition = new CFPModelDefinition();
        }

        public bool CreateStepModel(string parameter, string fileName)
        {
           
            if (!_modelDefinition.LoadModelParameters(parameter))
            {
                return false;
            }
            // Rebuilt on every call, so repeated calls do not stack translations. It centres the
            // BodyWidth by BodyLength rectangle on the origin.
            _globalTransform = new Transform();
            _globalTransform.SetTranslate(new Vec3D(-_modelDefinition.BodyWidth / 2.0, -_modelDefinition.BodyLength / 2.0, 0.0));
            _assembly = m_document.CreateAssembly(Path.GetFileName(fileName));
            CreateBody();
            CreatePins(CreatePin());
            return m_document.ExportToStep(fileName);
        }
        private OCCShape CreatePin()
        {
            // Lead reach beyond one side: LeadSpanD 9 and BodyWidth 7 give 1.
            var pin = CreatePin(
                (_modelDefinition.LeadSpanD - _modelDefinition.BodyWidth) / 2.0,
                _modelDefinition.LeadLength,
                0.0,
                0.0,
                0.1, 
                _modelDefinition.LeadWidth,
                _modelDefinition.BodyHeight / 2 + _modelDefinition.StandoffHeight);
            m_document.AddShape(pin);
            m_document.SetShapeName(pin, "Leader");
            m_document.SetShapeColor(pin, 0.8, 0.8, 0.8);

            return pin;
        }
        protected void CreatePins(OCCShape leaderShape)
        {
            Transform trsf = new Transform();
            Transform rotTrsf = new Transform();
            // Rows run along y and are centred on BodyLength: length 5, 4 pins per side and pitch
            // 1.27 give (5 - 3.81) / 2 = 0.595.
            double initialValue = (_modelDefinition.BodyLength - (_modelDefinition.SidePinCount - 1) * _modelDefinition.Pitch) / 2;
            for (int i = 0; i < _modelDefinition.SidePinCount; ++i)
            {
                double legPosOnSide = initialValue + _modelDefinition.Pitch * i;

                Transform newTrsf = new Transform();
                newTrsf.Multiply(_globalTransform);

                // Row at x = 0, with the pin rotated by π about Z to point along -x. The row at x
                // = BodyWidth keeps the pin's own +x direction.
                trsf.SetTranslate(new Vec3D(0.0, legPosOnSide, 0.0));
                newTrsf.Multiply(trsf);
                rotTrsf.SetRotate(new Point3D(0.0, 0.0, 0.0), new Vec3D(0.0, 0.0, 1.0), Math.PI);
                newTrsf.Multiply(rotTrsf);
                m_document.AddShape(_assembly, leaderShape, newTrsf);

                newTrsf = new Transform();
                newTrsf.Multiply(_globalTransform);
                trsf.SetTranslate(new Vec3D(_modelDefinition.BodyWidth, legPosOnSide, 0.0));
                newTrsf.Multiply(trsf);
                m_document.AddShape(_assembly, leaderShape, newTrsf);
            }
        }
        private void CreateBody()
        {
            // The box starts at the origin, with width along x, length along y and body height
            // along z. Only the centring transform is applied when it joins the assembly.
            var body = m_shapeManager.CreateBox(
                _modelDefinition.BodyWidth, _modelDefinition.BodyLength, _modelDefinition.Height - _modelDefinition.StandoffHeight);
            m_shapeManager.FilletShape(body, _modelDefinition.Fillet);
            m_document.AddShape(body);
            m_document.SetShapeName(body, "Body");
            m_document.SetShapeColor(body, 0.2, 0.2, 0.2);
            m_document.AddShape(_assembly, body, _globalTransform);
        }
    }
}
