/*
 * Describes a package with leads on two opposite sides and an optional thermal pad, and builds it
 * as a STEP assembly. ModelDefinition_PSON keeps the dimensions in public fields filled by
 * LoadModelParameters, and it derives the pin-1 mark size and position from BodyWidth.
 * PSONModeler.CreateStepModel loads them and sets a transform that centers the body on the origin.
 * It then builds a plain box body with its mark, followed by the thermal pad and the leads, before
 * exporting. Each lead is built once as a compound of two faces or solids and placed along the
 * left and right body edges.
 */
using System;
using System.IO;
using ADOCCWrapper;

namespace AldaVo.Modeler
{
    class ModelDefinition_PSON : ModelDefinition_Base, IModelDefinition
    {
        public double Height;
        public double StandoffHeight;
        public double BodyWidth;
        public double BodyLength;
        public double ThermalWidth;
        public double ThermalLength;
        public double LeadWidth;
        public double LeadLength;
        public double LeadPullBack;
        public double Pitch;
        public int PinCount;


        public double GetHoleHeight()
        {
            // Fixed depth of the pin-1 mark.
            return 0.1;
        }

        public double GetHoleRadius()
        {
            // For example BodyWidth 3 gives a mark radius of 0.1875.
            return BodyWidth / 16;
        }

        /// <summary>
        /// 圆点距离body左边界的距离，始终不变.始终没计算scale 和 从中心偏移
        /// </summary>
        public double GetHoleToLeft()
        {
            // For example BodyWidth 3 gives 0.5.
            return BodyWidth / 6;
        }

        public double GetHoleToTop()
        {
            // Same distance as from the left, so the mark center sits equally far from the left
            // and top edges.
            return this.GetHoleToLeft();
        }

        /// <summary>
        /// Returns false if any lookup fails; with &amp;&amp;, the first failure skips the rest,
        /// which keep their previous values.
        /// </summary>
        public bool LoadModelParameters(string parameter)
        {
            bool success = true;
            // The lookups take no parameter string, so the state must be set before them.
            IXTEVIO.CParameterList.SetState(parameter);
            success = success && GetParameterAsDouble("Height", out Height);
            success = success && GetParameterAsDouble("StandoffHeight", out StandoffHeight);
            success = success && GetParameterAsDouble("BodyWidth", out BodyWidth);
            success = success && GetParameterAsDouble("bodyLength", out BodyLength);
            success = success && GetParameterAsDouble("ThermalWidth", out ThermalWidth);
            success = success && GetParameterAsDouble("ThermalLength", out ThermalLength);
            success = success && GetParameterAsDouble("LeadWidth", out LeadWidth);
            success = success && GetParameterAsDouble("LeadLength", out LeadLength);
            success = success && GetParameterAsDouble("LeadPullBack", out LeadPullBack);
            success = success && GetParameterAsDouble("Pitch", out Pitch);
            success = success && GetParameterAsInt("PinCount", out PinCount);
            return success;
        }
    }

    class PSONModeler : ModelerBase, IModeler
    {
        /// <summary>
        /// Set in CreateStepModel before CreateBody and CreatePins read them.
        /// </summary>
        private Transform globalTrsf;
        private OCCShape assembly;
        private ModelDefinition_PSON m_modelDefinition;

        public PSONModeler()
        {
            m_modelDefinition = new ModelDefinition_PSON();
        }

        public bool CreateStepModel(string parameter, string fileName)
        {
            // A failed load returns before any geometry is made.
            if (!m_modelDefinition.LoadModelParameters(parameter))
            {
                return false;
            }

            globalTrsf = new Transform();
            // Shifts body-local geometry by half the body size so the body is centered on the
            // origin.
            globalTrsf.SetTranslate(new Vec3D(-m_modelDefinition.BodyWidth / 2, -m_modelDefinition.BodyLength / 2, 0));

            assembly = m_document.CreateAssembly(Path.GetFileName(fileName));

            // The body is built first, then the pad and the pins, all placed into the assembly
            // created above.
            this.CreateBody();
            this.CreatePins();

            return m_document.ExportToStep(fileName);
        }

        private void CreateBody()
        {

            // The box spans z from StandoffHeight up to Height.
            double bodyHeight = m_modelDefinition.Height - m_modelDefinition.StandoffHeight;
            OCCShape shape = m_shapeManager.CreateBox(m_modelDefinition.BodyWidth, m_modelDefinition.BodyLength, bodyHeight);
            Transform transform = new Transform();
            transform.SetTranslate(new Vec3D(0, 0, m_modelDefinition.StandoffHeight));
            m_shapeManager.TransformShape(shape, transform);

            if (m_modelDefinition.GetHoleHeight() > 0 && m_modelDefinition.GetHoleRadius() > 0)
            {
                // The mark cylinder reaches from Height - 0.1 to Height, centered BodyWidth/6 in
                // from the left and top edges.
                Point3D holePos = new Point3D(m_modelDefinition.GetHoleToLeft(), m_modelDefinition.BodyLength - m_modelDefinition.GetHoleToTop(),
                    m_modelDefinition.Height - m_modelDefinition.GetHoleHeight());
                OCCShape pin1Area = m_shapeManager.CreateCylinder(holePos, m_modelDefinition.GetHoleRadius(), new Vec3D(0, 0, m_modelDefinition.GetHoleHeight()));
                // The cut is skipped if the cylinder is invalid, but the disc below is still
                // added.
                if (m_shapeManager.IsValid(pin1Area))
                {
                    shape = m_shapeManager.CreateBoolShape(shape, pin1Area, BooleanOperation.eCut);
                }
                //one more shape for face
                Point3D holePos2 = new Point3D(m_modelDefinition.GetHoleToLeft(), m_modelDefinition.BodyLength - m_modelDefinition.GetHoleToTop(),
                    m_modelDefinition.Height - m_modelDefinition.GetHoleHeight() + 0.001);
                // The disc sits 0.001 above the floor of the cut and is colored white.
                OCCShape circle = m_shapeManager.CreateCircle(holePos2, m_modelDefinition.GetHoleRadius(), new Vec3D(0, 0, 1));
                OCCShape faceWire = m_shapeManager.CreateFace(circle);
                if (m_document.AddShape(faceWire))
                {
                    m_document.SetShapeColor(faceWire, 1, 1, 1);
                    m_document.AddShape(assembly, faceWire, globalTrsf);
                }
            }

            // This overload names and colors the body as it adds it.
            m_document.AddShape(shape, "Body", 0.2, 0.2, 0.2);

            m_document.AddShape(assembly, shape, globalTrsf);

        }

        private void CreatePins()
        {
            // Falls back to 0.001 so the pad and lead prisms keep a nonzero thickness when
            // StandoffHeight is zero or negative.
            double standoffHeight = 0.001;
            if (m_modelDefinition.StandoffHeight > 0)
            {
                standoffHeight = m_modelDefinition.StandoffHeight;
            }

            // Serves both as the minimum pad size and as the size of the cut corner.
            double thermalWidthMinLimit = 0.35;

            //create thermal pad
            if (m_modelDefinition.ThermalLength > thermalWidthMinLimit && m_modelDefinition.ThermalWidth > thermalWidthMinLimit)
            {
                PointList pointList = new PointList();
                // Pentagon with its (0, ThermalLength) corner cut off, for example 2 by 2 gives
                // (0,0), (2,0), (2,2), (0.35,2), (0,1.65).
                pointList.Add(new Point3D(0, 0, 0));
                pointList.Add(new Point3D(m_modelDefinition.ThermalWidth, 0, 0));
                pointList.Add(new Point3D(m_modelDefinition.ThermalWidth, m_modelDefinition.ThermalLength, 0));
                pointList.Add(new Point3D(thermalWidthMinLimit, m_modelDefinition.ThermalLength, 0));
                pointList.Add(new Point3D(0, m_modelDefinition.ThermalLength - thermalWidthMinLimit, 0));
                OCCShape faceShape = m_shapeManager.CreateFace(pointList);
                faceShape = m_shapeManager.CreatePrism(faceShape, new Vec3D(0, 0, standoffHeight));
                m_document.AddShape(faceShape, "Thermal Shape", 0.8, 0.8, 0.8);
                Transform trsf = new Transform();
                if (m_modelDefinition.StandoffHeight > 0)
                {
                    // Centers the pad on the origin itself; it is not placed with globalTrsf.
                    trsf.SetTranslate(new Vec3D(-m_modelDefinition.ThermalWidth / 2, -m_modelDefinition.ThermalLength / 2, 0));
                }
                else
                {
                    // With no real standoff the 0.001 pad is moved down so its top lies at z 0.
                    trsf.SetTranslate(new Vec3D(-m_modelDefinition.ThermalWidth / 2, -m_modelDefinition.ThermalLength / 2, -standoffHeight));
                }
                m_document.AddShape(assembly, faceShape, trsf);
            }

            //create pin shape
            if (m_modelDefinition.PinCount == 0)
            {
                // With no pins only the pad, if any, is built.
                return;
            }

            OCCShape face1 = CreateRetangleFace(m_modelDefinition.LeadLength, m_modelDefinition.LeadWidth);
            if (m_shapeManager.IsValid(face1))
            {
                Transform trsf = new Transform();
                // Shifted by LeadPullBack in x before it is extruded.
                trsf.SetTranslate(new Vec3D(m_modelDefinition.LeadPullBack, 0, 0));
                m_shapeManager.TransformShape(face1, trsf);
                // Always true, since standoffHeight is either a positive StandoffHeight or 0.001.
                if (standoffHeight != 0)
                {
                    face1 = m_shapeManager.CreatePrism(face1, new Vec3D(0, 0, standoffHeight));
                }
            }

            double face2Length = 0.2;
            // Second lead face, 0.2 long.
            OCCShape face2 = CreateRetangleFace(face2Length, m_modelDefinition.LeadWidth);
            if (m_shapeManager.IsValid(face2))
            {
                Transform trsf = new Transform();
                // Combined with a 3π/2 turn about y, for example LeadPullBack 0.1 and standoff
                // 0.05 give a z shift of 0.15.
                trsf.SetTranslate(new Vec3D(-0.001, 0, m_modelDefinition.LeadPullBack + standoffHeight));
                Transform tmpTrsf = new Transform();
                tmpTrsf.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 1, 0), 3 * Math.PI / 2);
                trsf.Multiply(tmpTrsf);
                m_shapeManager.TransformShape(face2, trsf);
            }

            // Both faces go into one compound, even if one of them is invalid, and it is added
            // once and placed per pin.
            OCCShape compound = m_shapeManager.CreateCompound();
            m_shapeManager.AddToMainShape(compound, face1);
            m_shapeManager.AddToMainShape(compound, face2);
            if (m_shapeManager.IsValid(compound))
            {
                m_document.AddShape(compound);
                m_document.SetShapeName(compound, "Pin Shape");
                m_document.SetShapeColor(compound, 0.8, 0.8, 0.8);

                // Odd counts put the extra pin on the left, for example 9 gives 4 on the right and
                // 5 on the left.
                int topCount = m_modelDefinition.PinCount / 2;
                int botCount = m_modelDefinition.PinCount - topCount;

                //||left
                double offset = getEndOverhang(m_modelDefinition.BodyLength, m_modelDefinition.Pitch, m_modelDefinition.LeadWidth, botCount);
                for (int i = 0; i < botCount; ++i)
                {
                    Transform trsf = new Transform();
                    trsf.Multiply(globalTrsf);
                    Transform tempTrsf = new Transform();
                    // Left pins are shifted down by half a lead width from the computed position.
                    double y = offset + m_modelDefinition.Pitch * i - m_modelDefinition.LeadWidth / 2;
                    tempTrsf.SetTranslate(new Vec3D(0, y, 0));
                    trsf.Multiply(tempTrsf);
                    m_document.AddShape(assembly, compound, trsf);
                }

                //||right
                offset = getEndOverhang(m_modelDefinition.BodyLength, m_modelDefinition.Pitch, m_modelDefinition.LeadWidth, topCount);
                for (int i = 0; i < topCount; ++i)
                {
                    Transform trsf = new Transform();
                    trsf.Multiply(globalTrsf);
                    double y = offset + m_modelDefinition.Pitch * i + m_modelDefinition.LeadWidth / 2;
                    Transform tempTrsf = new Transform();
                    tempTrsf.SetTranslate(new Vec3D(m_modelDefinition.BodyWidth, y, 0));
                    trsf.Multiply(tempTrsf);
                    Transform rotateTrsf = new Transform();
                    // The π turn about z mirrors the pin's local y axis, which is why the right
                    // side adds half a lead width instead of subtracting it.
                    rotateTrsf.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), Math.PI);
                    trsf.Multiply(rotateTrsf);
                    m_document.AddShape(assembly, compound, trsf);
                }
            }

        }
    }
}
