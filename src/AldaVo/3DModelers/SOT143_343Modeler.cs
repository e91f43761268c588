/*
 * Builds a STEP model of a four-lead package in which any lead listed in LargePins uses a wider
 * tab shape and a PitchE-based position. The definition class fills its fields from the parameter
 * string, and the modeler uses them to centre the body and create a named assembly. CreateBody
 * adds the moulded body, and CreatePins places two leads on each long side. Two lead shapes are
 * built once and reused for every placement.
 */
using System;
using System.IO;
using System.Linq;
using ADOCCWrapper;

namespace AldaVo
{
    /// <summary>
    /// Holds package dimensions; the fields are public and are filled only by LoadModelParameters.
    /// </summary>
    internal class ModelDefinition_SOT143_343 : ModelDefinition_Base, IModelDefinition
    {
        public double Height;
        public double StandoffHeight;
        public double BodyWidth;
        public double BodyLength;
        public double LeadSpan;
        public double LeadWidth;
        public double TabWidth;
        public double LeadLength;
        public double LeadThickness;
        public double Pitch;
        public double PitchE;

        /// <summary>
        /// A comma-separated list of lead numbers, read as text; the modeler checks it for the
        /// exact tokens "1" to "4".
        /// </summary>
        public string LargePins;

        public double GetHoleHeight()
        {
            // The hole depth is fixed at 0.1, whatever the body size.
            return 0.1;
        }
        public double GetHoleRadius()
        {
            //Unit: mm 
            return BodyWidth / 16;
        }
        public double GetHoleToLeft()
        {
            // The hole centre is one sixth of BodyWidth from the left edge, and the same distance
            // from the top edge.
            return BodyWidth / 6;
        }
        public double GetHoleToTop()
        {
            return GetHoleToLeft();
        }

        public bool LoadModelParameters(string parameter)
        {
            bool ret = true;
            // The parameter string is loaded into the shared parameter state first, because every
            // read below looks up keys in that state.
            IXTEVIO.CParameterList.SetState(parameter);

            // && stops at the first missing key, so the fields after it are never read and keep
            // their earlier values, and the method returns false.
            ret = ret && GetParameterAsDouble(ParameterConstants.cParamHeight, out Height);
            ret = ret && GetParameterAsDouble(ParameterConstants.cParamStandoffHeight, out StandoffHeight);
            ret = ret && GetParameterAsDouble(ParameterConstants.cParamBodyWidth, out BodyWidth);
            ret = ret && GetParameterAsDouble(ParameterConstants.cParamBodyLength, out BodyLength);
            ret = ret && GetParameterAsDouble(ParameterConstants.cParamLeadSpan, out LeadSpan);
            ret = ret && GetParameterAsDouble(ParameterConstants.cParamLeadWidth, out LeadWidth);
            ret = ret && GetParameterAsDouble(ParameterConstants.cParamTabWidth, out TabWidth);
            ret = ret && GetParameterAsDouble(ParameterConstants.cParamLeadLength, out LeadLength);
            ret = ret && GetParameterAsDouble(ParameterConstants.cParamLeadThickness, out LeadThickness);
            ret = ret && GetParameterAsDouble(ParameterConstants.cParamPitch, out Pitch);
            ret = ret && GetParameterAsDouble(ParameterConstants.cParamPitchE, out PitchE);
            ret = ret && IXTEVIO.CParameterList.GetStateParameterAsString(ParameterConstants.cParamLargePins, out LargePins);

            return ret;
        }
    }

    /// <summary>
    /// Places instances into an assembly built on the document and shape manager held by the base
    /// class.
    /// </summary>
    internal class SOT143_343Modeler : ModelerBase, IModeler
    {
        ADOCCWrapper.Transform globalTrsf;
        ADOCCWrapper.OCCShape assembly;
        AldaVo.ModelDefinition_SOT143_343 m_modelDefinition;

        /// <summary>
        /// Only the definition is created here; it is filled when CreateStepModel runs.
        /// </summary>
        public SOT143_343Modeler()
        {
            m_modelDefinition = new AldaVo.ModelDefinition_SOT143_343();
        }

        public bool CreateStepModel(string parameter, string fileName)
        {
            // A load failure returns before anything is built or exported.
            if (!m_modelDefinition.LoadModelParameters(parameter))
            {
                return false;
            }

            globalTrsf = new ADOCCWrapper.Transform();

            // Centres the body: BodyWidth 1.3 and BodyLength 2.9 give a shift of (-0.65, -1.45,
            // 0).
            globalTrsf.SetTranslate(new ADOCCWrapper.Vec3D(-m_modelDefinition.BodyWidth / 2, -m_modelDefinition.BodyLength / 2, 0));

            assembly = m_document.CreateAssembly(Path.GetFileName(fileName));

            // Both methods read globalTrsf and assembly, so they must run after the two
            // assignments above.
            CreateBody();
            CreatePins();

            return m_document.ExportToStep(fileName);
        }

        void CreateBody()
        {
            double bodyMaxZ = m_modelDefinition.Height - m_modelDefinition.StandoffHeight;
            double bodyWidth = m_modelDefinition.BodyWidth;
            double bodyLength = m_modelDefinition.BodyLength;
            double bodyBottomMaxZ;
            // The moulded height is split into a LeadThickness band with equal parts above and
            // below it; Height 1.1, standoff 0.1 and thickness 0.15 give 1.0 in total and 0.425
            // for each outer part.
            double bodyTopMaxZ = (bodyBottomMaxZ = (bodyMaxZ - m_modelDefinition.LeadThickness) / 2);
            // The draft of PI/30 (6 degrees) and the fillet of 0.05 are fixed, not parameters.
            double draftAngle = Math.PI / 30;
            double fillet = 0.05;

            ADOCCWrapper.OCCShape body = CreateSOBaseBody(bodyWidth, bodyLength, bodyBottomMaxZ, m_modelDefinition.LeadThickness, bodyTopMaxZ, draftAngle, fillet);

            ADOCCWrapper.Transform transBody = new ADOCCWrapper.Transform();
            // The body is built from z = 0, lifted by StandoffHeight, then centred by globalTrsf.
            transBody.SetTranslate(new ADOCCWrapper.Vec3D(0, 0, m_modelDefinition.StandoffHeight));

            transBody.Multiply(globalTrsf);

            m_document.AddShape(body, "Body", 0.2, 0.2, 0.2);
            m_document.AddShape(assembly, body, transBody);
        }

        void CreatePins()
        {
            double bodyMaxZ = m_modelDefinition.Height - m_modelDefinition.StandoffHeight;
            // With Height 1.1, standoff 0.1 and thickness 0.15 this gives 1.1 - 0.5 + 0.075 =
            // 0.675, the body's mid-height plus half the lead thickness.
            double pinMinZ = m_modelDefinition.Height - bodyMaxZ / 2 + m_modelDefinition.LeadThickness / 2;

            // The lead reach beyond each body side is half of LeadSpan minus BodyWidth; for
            // example, (2.4 - 1.3) / 2 = 0.55.
            ADOCCWrapper.OCCShape leader1 = CreatePin((m_modelDefinition.LeadSpan - m_modelDefinition.BodyWidth) / 2, m_modelDefinition.LeadLength, 0, 0, m_modelDefinition.LeadThickness, m_modelDefinition.LeadWidth, pinMinZ);

            m_document.AddShape(leader1, "Lead", 0.8, 0.8, 0.8);

            // The tab shape matches the lead in every dimension except that it takes TabWidth
            // instead of LeadWidth.
            ADOCCWrapper.OCCShape leader2 = CreatePin((m_modelDefinition.LeadSpan - m_modelDefinition.BodyWidth) / 2, m_modelDefinition.LeadLength, 0, 0, m_modelDefinition.LeadThickness, m_modelDefinition.TabWidth, pinMinZ);

            m_document.AddShape(leader2, "Tab", 0.8, 0.8, 0.8);

            // The end offset is computed for two leads per side at the normal Pitch.
            double endOverhang = getEndOverhang(m_modelDefinition.BodyLength, m_modelDefinition.Pitch, m_modelDefinition.LeadWidth, 2);
            ADOCCWrapper.Transform trsf0, trsf1;
            ADOCCWrapper.Transform trsfz = new Transform();

            trsf0 = new ADOCCWrapper.Transform();

            trsf0.Multiply(globalTrsf);

            // The half turn about Z is applied only to the two leads on the x = 0 side.
            trsfz.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), Math.PI);

            //pin0
            if (!m_modelDefinition.LargePins.Split(',').Contains("1"))
            {
                // The pin0 to pin3 labels are zero-based, while the LargePins tokens are "1" to
                // "4". Normal lead 1 sits one Pitch above the end offset; as a tab it sits one
                // PitchE above it.
                trsf1 = new ADOCCWrapper.Transform();
                trsf1.SetTranslate(new Vec3D(0, endOverhang + m_modelDefinition.Pitch, 0));

                trsf0.Multiply(trsf1);

                trsf0.Multiply(trsfz);

                m_document.AddShape(assembly, leader1, trsf0);
            }
            else
            {
                trsf1 = new ADOCCWrapper.Transform();
                trsf1.SetTranslate(new Vec3D(0, endOverhang + m_modelDefinition.PitchE, 0));

                trsf0.Multiply(trsf1);
                
                trsf0.Multiply(trsfz);

                m_document.AddShape(assembly, leader2, trsf0);
            }

            //pin1
            trsf0 = new ADOCCWrapper.Transform();

            // Each lead starts from a fresh identity transform, so the previous lead's translation
            // and rotation do not carry over.
            trsf0.Multiply(globalTrsf);

            trsfz.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), Math.PI);

            if (!m_modelDefinition.LargePins.Split(',').Contains("2"))
            {
                trsf1 = new ADOCCWrapper.Transform();
                // Normal lead 2 sits at the end offset; as a tab it moves to the end offset plus
                // Pitch minus PitchE.
                trsf1.SetTranslate(new Vec3D(0, endOverhang, 0));

                trsf0.Multiply(trsf1);
                
                trsf0.Multiply(trsfz);

                m_document.AddShape(assembly, leader1, trsf0);
            }
            else
            {
                trsf1 = new ADOCCWrapper.Transform();
                trsf1.SetTranslate(new Vec3D(0, endOverhang + m_modelDefinition.Pitch - m_modelDefinition.PitchE, 0));

                trsf0.Multiply(trsf1);

                trsf0.Multiply(trsfz);

                m_document.AddShape(assembly, leader2, trsf0);
            }

            //pin2
            trsf0 = new ADOCCWrapper.Transform();

            trsf0.Multiply(globalTrsf);

            if (!m_modelDefinition.LargePins.Split(',').Contains("3"))
            {
                trsf1 = new ADOCCWrapper.Transform();
                // Lead 3 is at x = BodyWidth without rotation; its y matches lead 2, including the
                // tab case.
                trsf1.SetTranslate(new Vec3D(m_modelDefinition.BodyWidth, endOverhang, 0));
                trsf0.Multiply(trsf1);

                m_document.AddShape(assembly, leader1, trsf0);
            }
            else
            {
                trsf1 = new ADOCCWrapper.Transform();
                trsf1.SetTranslate(new Vec3D(m_modelDefinition.BodyWidth, endOverhang + m_modelDefinition.Pitch - m_modelDefinition.PitchE, 0));

                trsf0.Multiply(trsf1);

                m_document.AddShape(assembly, leader2, trsf0);
            }

            //pin3
            trsf0 = new ADOCCWrapper.Transform();

            trsf0.Multiply(globalTrsf);

            if (!m_modelDefinition.LargePins.Split(',').Contains("4"))
            {
                trsf1 = new ADOCCWrapper.Transform();
                // Lead 4 mirrors lead 1: end offset plus Pitch normally, or plus PitchE as a tab.
                trsf1.SetTranslate(new Vec3D(m_modelDefinition.BodyWidth, endOverhang + m_modelDefinition.Pitch, 0));

                trsf0.Multiply(trsf1);

                m_document.AddShape(assembly, leader1, trsf0);
            }
            else
            {
                trsf1 = new ADOCCWrapper.Transform();
                trsf1.SetTranslate(new Vec3D(m_modelDefinition.BodyWidth, endOverhang + m_modelDefinition.PitchE, 0));

                trsf0.Multiply(trsf1);

                m_document.AddShape(assembly, leader2, trsf0);
            }
        }
    }
}
