/*
 * Builds a STEP model of a package with a drafted, filleted body and two flat leads, one on each
 * side. CreateStepModel loads the dimensions, sets the centring transform and the assembly that
 * CreateBody and CreatePins then use, and returns the export result.
 */
using System;
using System.IO;
using ADOCCWrapper;

namespace AldaVo.Modeler
{
    class SODFLModeler : ModelerBase, IModeler
    {
        Transform globalTrsf;
        OCCShape assembly;
        ModelDefinition_SODFL m_modelDefinition;
        public SODFLModeler()
        {
            m_modelDefinition = new ModelDefinition_SODFL();
        }

        public bool CreateStepModel(string parameter, string fileName)
        {
            if (!m_modelDefinition.LoadModelParameters(parameter))
                return false;

            globalTrsf = new Transform();

            globalTrsf.SetTranslate(new Vec3D(-m_modelDefinition.BodyWidth/2, -m_modelDefinition.BodyLength/2, 0));
            
            assembly = m_document.CreateAssembly(Path.GetFileName(fileName));

            CreateBody();
            CreatePins();

            return m_document.ExportToStep(fileName);
        }

        void CreateBody()
        {
            // The body is split at the lead thickness: a middle band LeadThickness tall, a top
            // band taking the rest, and no bottom band. Height 1.1, standoff 0.05 and
            // LeadThickness 0.2 give a 0.85 top.
            var bodyHeight = m_modelDefinition.Height - m_modelDefinition.StandoffHeight;

            double bodyWidth = m_modelDefinition.BodyWidth;
            double bodyLength = m_modelDefinition.BodyLength;
            double midBodyHeight = m_modelDefinition.LeadThickness;
            double topBodyHeight = bodyHeight - midBodyHeight;
            double bottomBodyHeight = 0.0;
            double draftAngle = 0.10471975511965977; // 6 Deg. 
            double fillet = 0.05;
            

            var bodyShape = CreateSOBaseBody(bodyWidth, bodyLength,
                topBodyHeight,midBodyHeight,
                bottomBodyHeight, draftAngle,
                fillet);


            Transform trsf = new Transform();

            // Raise by the standoff, then compose with the centring transform.
            trsf.SetTranslate(new Vec3D(0, 0, m_modelDefinition.StandoffHeight));

            trsf.Multiply(globalTrsf);

            m_document.AddShape(bodyShape, "Body", 0.2, 0.2, 0.2);

            m_document.AddShape(assembly, bodyShape, trsf);
        }

        void CreatePins()
        {
            OCCShape pinShape = m_shapeManager.CreateBox(m_modelDefinition.LeadLength, m_modelDefinition.LeadWidth, m_modelDefinition.LeadThickness);

            m_document.AddShape(pinShape, "lead", 0.8, 0.8, 0.8);

            Transform child = new Transform();
            // The lead is centred on the body in y and offset in x by half the difference between
            // body width and lead span. For example, BodyWidth 1.6 and LeadSpan 2.4 give -0.4.
            child.SetTranslate(new Vec3D((m_modelDefinition.BodyWidth - m_modelDefinition.LeadSpan) / 2, (m_modelDefinition.BodyLength - m_modelDefinition.LeadWidth) / 2, 0));
            child.Multiply(globalTrsf);

            m_document.AddShape(assembly, pinShape, child);

            Transform child1 = new Transform();
            // The second lead uses the first one's transform preceded by a half turn about Z,
            // which turns it to the opposite side of the centred package.
            child1.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), Math.PI);
            child1.Multiply(child);

            m_document.AddShape(assembly, pinShape, child1);
        }
    }
}
