/*
 * Builds a four-sided leaded package and writes it as a STEP file. CreateStepModel loads the
 * parameters, sets a shift that centres the square lead span on the origin and creates the
 * assembly. It then adds the body and four rows of one shared lead shape before exporting. The
 * order matters because CreateBody and CreateLeaders add instances to Assembly and the lead
 * placement reads GlobalTransform. The document and shape manager come from ModelerBase.
 */
using System;
using System.IO;
using IXTEVIO;
using ADOCCWrapper;

namespace AldaVo.Modeler
{
    class BQFPModeler : ModelerBase, IModeler
    {
        protected readonly Transform GlobalTransform;
        protected OCCShape Assembly;
        protected readonly BQFPModelDefinition ModelDefinition;

        public BQFPModeler()
        {
            GlobalTransform = new Transform();
            ModelDefinition = new BQFPModelDefinition();
        }
        public bool CreateStepModel(string parameter, string fileName)
        {
            if (!ModelDefinition.LoadModelParameters(parameter))
            {
                return false;
            }
            // Both axes use BodyLength, so the lead rows treat the body as square: with BodyLength
            // 10 the rows run between (-5, -5) and (5, 5).
            GlobalTransform.SetTranslate(new Vec3D(-ModelDefinition.BodyLength / 2.0, -ModelDefinition.BodyLength / 2.0, 0.0));
            // The assembly is named by the file name without its directory.
            Assembly = m_document.CreateAssembly(Path.GetFileName(fileName));
            CreateBody();
            CreateLeaders(CreatePin());
            return m_document.ExportToStep(fileName);
        }
        private void CreateBody()
        {
            // The body footprint is the parsed BodyWidth outline. It is extruded upward by the
            // body height with a zero draft angle, then filleted.
            var faceBase = m_shapeManager.CreateFace(ModelDefinition.Outline);
            var draftBase = m_shapeManager.CreateDraftShape(faceBase, new Vec3D(0.0, 0.0, ModelDefinition.Height - ModelDefinition.StandoffHeight), 0.0);
            m_shapeManager.FilletShape(draftBase, ModelDefinition.Fillet);
            // The body is added to the document on its own first, then placed into the assembly
            // below as an instance.
            m_document.AddShape(draftBase);
            m_document.SetShapeName(draftBase, "Body");
            m_document.SetShapeColor(draftBase, 0.2, 0.2, 0.2);

            Transform trsf = new Transform();
            // Only the outline offset and the standoff move the body; GlobalTransform is not
            // applied to it.
            trsf.SetTranslate(new Vec3D(-ModelDefinition.OutlineOffset / 2.0, 
                ModelDefinition.OutlineOffset / 2.0, ModelDefinition.StandoffHeight));
            m_document.AddShape(Assembly, draftBase, trsf);
        }
        protected OCCShape CreatePin()
        {
            // The first argument is the lead reach beyond one body side: LeadSpanD 12 and
            // BodyLength 10 give 1. Both angles are 0, thickness is fixed at 0.1, and the lead
            // leaves the body at half its height above the standoff.
            var pin = CreatePin(
                (ModelDefinition.LeadSpanD - ModelDefinition.BodyLength) / 2.0,
                ModelDefinition.LeadLength, 
                0.0, 
                0.0,
                0.1, 
                ModelDefinition.LeadWidth,
                ModelDefinition.BodyHeight / 2 + ModelDefinition.StandoffHeight);
            m_document.AddShape(pin);
            m_document.SetShapeName(pin, "Leader");
            m_document.SetShapeColor(pin, 0.8, 0.8, 0.8);

            return pin;
        }

        protected void CreateLeaders(OCCShape leaderShape)
        {
            Transform trsf = new Transform();
            Transform rotTrsf = new Transform();
            // This centres each row on its side. BodyLength 10, 11 pins per side and pitch 0.8
            // give (10 - 8) / 2 = 1, so pins sit at 1, 1.8, ... 9.
            double initialValue = (ModelDefinition.BodyLength - (ModelDefinition.SidePinCount - 1) * ModelDefinition.Pitch) / 2;
            for (int i = 0; i < ModelDefinition.SidePinCount; ++i)
            {
                double legPosOnSide = initialValue + ModelDefinition.Pitch * i;

                // A fresh transform for each placement keeps the products from accumulating. trsf
                // and rotTrsf can be reused because each Set call replaces their content.
                Transform newTrsf = new Transform();
                newTrsf.Multiply(GlobalTransform);

                // Side at x = 0. The pin is built pointing along +x, so it is turned by π about
                // the Z axis through the origin to point outward.
                trsf.SetTranslate(new Vec3D(0.0, legPosOnSide, 0.0));
                newTrsf.Multiply(trsf);
                rotTrsf.SetRotate(new Point3D(0.0, 0.0, 0.0), new Vec3D(0.0, 0.0, 1.0), Math.PI);
                newTrsf.Multiply(rotTrsf);
                m_document.AddShape(Assembly, leaderShape, newTrsf);

                newTrsf = new Transform();
                newTrsf.Multiply(GlobalTransform);
                // Side at y = BodyLength, with the pin turned by π/2 to point along +y.
                trsf.SetTranslate(new Vec3D(legPosOnSide, ModelDefinition.BodyLength, 0.0));
                newTrsf.Multiply(trsf);
                rotTrsf.SetRotate(new Point3D(0.0, 0.0, 0.0), new Vec3D(0.0, 0.0, 1.0), Math.PI / 2);
                newTrsf.Multiply(rotTrsf);
                m_document.AddShape(Assembly, leaderShape, newTrsf);

                newTrsf = new Transform();
                newTrsf.Multiply(GlobalTransform);
                // Side at x = BodyLength, which needs no rotation.
                trsf.SetTranslate(new Vec3D(ModelDefinition.BodyLength, legPosOnSide, 0.0));
                newTrsf.Multiply(trsf);
                m_document.AddShape(Assembly, leaderShape, newTrsf);

                newTrsf = new Transform();
                newTrsf.Multiply(GlobalTransform);
                // Side at y = 0, with the pin turned by -π/2 to point along -y.
                trsf.SetTranslate(new Vec3D(legPosOnSide,0.0, 0.0));
                newTrsf.Multiply(trsf);
                rotTrsf.SetRotate(new Point3D(0.0, 0.0, 0.0), new Vec3D(0.0, 0.0, 1.0), -Math.PI / 2);
                newTrsf.Multiply(rotTrsf);
                m_document.AddShape(Assembly, leaderShape, newTrsf);
            }
        }
    }
}
