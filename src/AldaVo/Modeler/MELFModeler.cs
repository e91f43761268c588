/*
 * Builds a STEP model of a cylinder lying along X, with a lead cap LeadWidth long at each end and
 * a middle section between them. The global transform centres the length on the origin and raises
 * the axis by half the width, so the cylinder rests on z = 0. Polarity chooses whether the middle
 * is one dark cylinder or half dark and half split into four alternating bands. Every piece goes
 * through AddShape.
 */
using ADOCCWrapper;
using IXTEVIO;
using System.IO;


namespace AldaVo.Modeler
{
    class MELFModeler : ModelerBase, IModeler
    {

        private readonly Transform _globalTransform;
        private OCCShape _assembly;
        private readonly MELFModelDefinition _modelDefinition;

        public MELFModeler()
        {
            m_document = new OCCDocument();
            m_shapeManager = new ShapeManager();
            _modelDefinition = new MELFModelDefinition();
            _globalTransform = new Transform();
        }

        bool IModeler.CreateStepModel(string parameter, string fileName)
        {
            if (!_modelDefinition.LoadModelParameters(parameter)) return false;

            _globalTransform.SetTranslate(new Vec3D(
                -_modelDefinition.BodyLength / 2,
                0,
                _modelDefinition.BodyWidth / 2));
            _assembly = m_document.CreateAssembly(Path.GetFileName(fileName));

            CreateBody();
            return m_document.ExportToStep(fileName);
        }

        private void CreateBody()
        {
            OCCShape eye = m_shapeManager.CreateCylinder(
                new Point3D(0, 0, 0),
                _modelDefinition.BodyWidth / 2,
                new Vec3D(_modelDefinition.LeadWidth, 0, 0));

            AddShape(eye, 0.8, 0.8, 0.8, "leftPin");

            if (_modelDefinition.Polarity == 0)
            {
                OCCShape body = m_shapeManager.CreateCylinder(
                    new Point3D(_modelDefinition.LeadWidth, 0, 0),
                    _modelDefinition.BodyWidth / 2,
                    new Vec3D(_modelDefinition.BodyLength - _modelDefinition.LeadWidth * 2, 0, 0));
                AddShape(body, 0.2, 0.2, 0.2, "body");
            }
            else if (_modelDefinition.Polarity > 0)
            {
                // The middle length is split into eighths: length 3.5 and lead width 0.5 give 2.5
                // / 8 = 0.3125.
                double part = (_modelDefinition.BodyLength - _modelDefinition.LeadWidth * 2) / 8;
                double initX = _modelDefinition.LeadWidth;

                // Polarity 1 puts the solid dark half on the right and the bands from LeadWidth on
                // the left. Every other value above 0 puts the solid half on the left and the
                // bands on the right.
                if (_modelDefinition.Polarity == 1)
                {
                    var body = m_shapeManager.CreateCylinder(
                    new Point3D(_modelDefinition.LeadWidth + part * 4, 0, 0),
                    _modelDefinition.BodyWidth / 2,
                    new Vec3D(part * 4, 0, 0));
                    AddShape(body, 0.2, 0.2, 0.2, "body");
                }
                else
                {
                    initX += part * 4;
                    var body = m_shapeManager.CreateCylinder(
                    new Point3D(_modelDefinition.LeadWidth, 0, 0),
                    _modelDefinition.BodyWidth / 2,
                    new Vec3D(part * 4, 0, 0));
                    AddShape(body, 0.2, 0.2, 0.2, "body");
                }

                for (int i = 0; i < 4; i++)
                {
                    OCCShape bodyPart = m_shapeManager.CreateCylinder(
                        new Point3D(initX + part * i, 0, 0),
                        _modelDefinition.BodyWidth / 2,
                        new Vec3D(part, 0, 0));

                    // Polarity 1 darkens bands 0 and 2 and Polarity 2 darkens bands 1 and 3. For 3
                    // or more no band matches, so all four are light, and a negative Polarity adds
                    // no middle at all.
                    if (i % 2 == _modelDefinition.Polarity - 1)
                    {
                        AddShape(bodyPart, 0.2, 0.2, 0.2, "part" + i.ToString());
                    }
                    else
                    {
                        AddShape(bodyPart, 0.8, 0.8, 0.8, "part" + i.ToString());
                    }
                }
            }


            OCCShape right = m_shapeManager.CreateCylinder(
                new Point3D(_modelDefinition.BodyLength - _modelDefinition.LeadWidth, 0, 0),
                _modelDefinition.BodyWidth / 2,
                new Vec3D(_modelDefinition.LeadWidth, 0, 0));
            AddShape(right, 0.8, 0.8, 0.8, "rightPin");
        }

        /// <summary>
        /// Adds the shape to the document with its name and colour, then places it in the assembly
        /// through the global transform.
        /// </summary>
        private void AddShape(OCCShape shape, double r, double g, double b, string name)
        {
            m_document.AddShape(shape);
            m_document.SetShapeName(shape, name);
            m_document.SetShapeColor(shape, r, g, b);
            m_document.AddShape(_assembly, shape, _globalTransform);
        }
    }
}
