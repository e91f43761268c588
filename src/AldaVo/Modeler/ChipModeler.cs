/*
 * Produces STEP models of two-terminal chip parts. ModelDefinition_Chip parses the caller's string
 * into the shared parameter list and reads the height, body size, termination length and subtype.
 * ChipModeler then centres the part, picks colours and a construction routine by subtype, and
 * exports. Capacitors, inductors and diodes share one split-box routine, while resistors get an
 * inset body, wrap-around terminals and a top mark.
 */
using System;

using System.IO;
using System.Drawing;

using ADOCCWrapper;

namespace AldaVo
{
    class ModelDefinition_Chip : ModelDefinition_Base, IModelDefinition
    {
        /// <summary>
        /// parameters
        /// </summary>
        public double Height;
        public double BodyLength;
        public double BodyWidth;
        public double TerminationLength;
        public ChipType SubType;
        /// <summary>
        /// Fillet is not read from the parameter string; it keeps this default unless code sets it
        /// directly.
        /// </summary>
        public double Fillet = 0.05;
        /// <summary>
        /// Load Parameters From structure to member
        /// </summary>
        /// <returns></returns>
        public bool LoadModelParameters(string parameter)
        {
            bool ok = true;
            // Replaces the whole contents of the static parameter list with the entries parsed
            // from this string.
            IXTEVIO.CParameterList.SetState(parameter);
            // Body Dimensions
            ok = ok && GetParameterAsDouble("Height", out Height);
            ok = ok && GetParameterAsDouble("BodyWidth", out BodyWidth);
            ok = ok && GetParameterAsDouble("bodyLength", out BodyLength);
            //Lead
            ok = ok && GetParameterAsDouble("TerminationLength", out TerminationLength);
            int i = 0;
            ok = ok && GetParameterAsInt("SubType", out i);
            // SubType is cast only when every read succeeded. An integer outside ChipType's
            // members still casts, matches no case in CreateStepModel, and exports an assembly
            // with no parts.
            if (ok)
                SubType = (ChipType)i;
            return ok;
        }
    }

    class ChipModeler : ModelerBase, IModeler
    {
        Transform globalTrsf;
        OCCShape assembly;
        ModelDefinition_Chip m_modelDefinition;

        public ChipModeler()
        {
            m_document = new OCCDocument();
            m_shapeManager = new ShapeManager();
            m_modelDefinition = new ModelDefinition_Chip();
        }

        public bool CreateStepModel(string parameter, string fileName)
        {
            if (!m_modelDefinition.LoadModelParameters(parameter))
                return false;

            globalTrsf = new Transform();
            // Here x runs along BodyLength and y along BodyWidth, and the shift puts the body
            // centre at the XY origin.
            globalTrsf.SetTranslate(new Vec3D(-m_modelDefinition.BodyLength / 2, -m_modelDefinition.BodyWidth / 2, 0));

            assembly = m_document.CreateAssembly(Path.GetFileName(fileName));

            switch (m_modelDefinition.SubType)
            {
                // Capacitor and inductor set only the body colour, so the terminal colour is
                // whatever pinColor the instance already holds. The diode branch sets no colours
                // at all.
                case ChipType.eChipCapacitor:
                    bodyColor = Color.DarkGoldenrod;
                    CreateSimpleCom();
                    break;
                case ChipType.eChipInductor:
                    bodyColor = BlackColor;
                    CreateSimpleCom();
                    break;
                case ChipType.eChipResistor:
                    pinColor = WhiteColor;
                    bodyColor = Color.LightGray;
                    markColor = BlackColor;
                    CreateResistor();
                    break;
                case ChipType.eChipDiode:
                    CreateDiode();
                    break;
            }

            return m_document.ExportToStep(fileName);
        }

        private void CreateSimpleCom() // used for capacitor and inductor
        {
            OCCShape bodyShape = m_shapeManager.CreateBox(m_modelDefinition.BodyLength, m_modelDefinition.BodyWidth, m_modelDefinition.Height);
            if (m_modelDefinition.Fillet > 0)
                m_shapeManager.FilletShape(bodyShape, m_modelDefinition.Fillet);

            // The termination box starts at x = 0, and its copy is moved to the far end. With
            // BodyLength 2 and TerminationLength 0.5, the two boxes cover x 0..0.5 and 1.5..2.
            OCCShape termiShape = m_shapeManager.CreateBox(m_modelDefinition.TerminationLength, m_modelDefinition.BodyWidth, m_modelDefinition.Height);
            OCCShape termiShape1 = m_shapeManager.CreateCopy(termiShape);
            Transform trsfTermi = new Transform();
            trsfTermi.SetTranslate(new Vec3D(m_modelDefinition.BodyLength - m_modelDefinition.TerminationLength, 0, 0));
            m_shapeManager.TransformShape(termiShape1, trsfTermi);

            // Cutting both end boxes from the body leaves the middle. Cutting that middle from the
            // full body then leaves both end caps as one terminal shape, so the two pieces fit
            // together exactly.
            OCCShape middleShape = m_shapeManager.CreateBoolShape(bodyShape, termiShape, BooleanOperation.eCut);
            middleShape = m_shapeManager.CreateBoolShape(middleShape, termiShape1, BooleanOperation.eCut);
            bodyShape = m_shapeManager.CreateBoolShape(bodyShape, middleShape, BooleanOperation.eCut);

            m_document.AddShape(bodyShape, "Terminal", pinColor.R / 255.0, pinColor.G / 255.0, pinColor.B / 255.0);
            m_document.AddShape(assembly, bodyShape, globalTrsf);

            m_document.AddShape(middleShape, "Mid Body", bodyColor.R / 255.0, bodyColor.G / 255.0, bodyColor.B / 255.0);
            m_document.AddShape(assembly, middleShape, globalTrsf);
        }

        private void CreateResistor()
        {
            double fillet = m_modelDefinition.Fillet;
            // The inset used below is one tenth of the height; for example, Height 0.5 gives 0.05,
            // leaving a middle 0.4 tall from z 0.05 to 0.45.
            fillet = m_modelDefinition.Height / 10;             // webench's value is a little large, so it looks different with image in datasheet, 
            double middleHeight = m_modelDefinition.Height - fillet * 2;
            double middleLength = m_modelDefinition.BodyLength - fillet * 2;
            //middle
            OCCShape midShape = m_shapeManager.CreateBox(middleLength, m_modelDefinition.BodyWidth, middleHeight);
            Transform trsfMid = new Transform();
            trsfMid.SetTranslate(new Vec3D(fillet, 0, fillet));
            m_shapeManager.TransformShape(midShape, trsfMid);
            // pin 
            OCCShape termiShape = m_shapeManager.CreateBox(m_modelDefinition.TerminationLength, m_modelDefinition.BodyWidth, m_modelDefinition.Height);
            // Cutting the inset middle out of the end box leaves a terminal that wraps the body's
            // end, top and bottom faces.
            termiShape = m_shapeManager.CreateBoolShape(termiShape, midShape, BooleanOperation.eCut);

            m_document.AddShape(midShape, "Mid Body", bodyColor.R / 255.0, bodyColor.G / 255.0, bodyColor.B / 255.0);
            m_document.AddShape(assembly, midShape, globalTrsf);

            m_document.AddShape(termiShape, "Terminal", pinColor.R / 255.0, pinColor.G / 255.0, pinColor.B / 255.0);
            m_document.AddShape(assembly, termiShape, globalTrsf);
            // pin2
            Transform trsf2 = new Transform();
            // The opposite terminal reuses the same shape, placed with a half turn about the Z
            // axis combined with the centring transform.
            trsf2.SetRotate(new Point3D(0,0,0), new Vec3D(0,0,1), Math.PI);
            trsf2.Multiply(globalTrsf);
            m_document.AddShape(assembly, termiShape, trsf2);

            // mark
            OCCShape markShape = m_shapeManager.CreateBox(m_modelDefinition.BodyLength - 2 * m_modelDefinition.TerminationLength, m_modelDefinition.BodyWidth, fillet);
            Transform trsfMark = new Transform();
            trsfMark.SetTranslate(new Vec3D(m_modelDefinition.TerminationLength, 0, m_modelDefinition.Height - fillet));
            trsfMark.Multiply(globalTrsf);

            m_document.AddShape(markShape, "Mark", markColor.R / 255.0, markColor.G / 255.0, markColor.B / 255.0);
            m_document.AddShape(assembly, markShape, trsfMark);
        }

        private void CreateDiode()
        {
            // just like capacitor
            CreateSimpleCom();
        }
    }
}
