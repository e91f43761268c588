using System.IO;

using ADOCCWrapper;

namespace AldaVo.Modeler
{
    /// <summary>
    /// Parameter set for the CAPAE package. Keys are looked up case-insensitively, so "bodyLength"
    /// matches any casing.
    /// </summary>
    class ModelDefinition_CAPAE : ModelDefinition_Base, IModelDefinition
    {
        /// <summary>
        /// parameters
        /// </summary>
        public double LeadSpan;
        public double Height;
        public double StandoffHeight;
        public double BodyWidth;
        public double BodyLength;
        public double CylinderDiameter;
        public double ChamferCorner;
        public double LeadWidth;
        public double LeadLength;
        public double LeadThickness;
        public double FilletRadius;

        /// <summary>
        /// Load Parameters From structure to member
        /// </summary>
        /// <returns></returns>
        public bool LoadModelParameters(string parameter)
        {
            // Loading stops at the first missing key because of the short-circuit. Fields after it
            // are left unassigned, and the method returns false.
            bool ok = true;
            IXTEVIO.CParameterList.SetState(parameter);
            // Body Dimensions
            ok = ok && GetParameterAsDouble("LeadSpan", out LeadSpan);
            ok = ok && GetParameterAsDouble("Height", out Height);
            ok = ok && GetParameterAsDouble("StandoffHeight", out StandoffHeight);
            ok = ok && GetParameterAsDouble("BodyWidth", out BodyWidth);
            ok = ok && GetParameterAsDouble("bodyLength", out BodyLength);
            ok = ok && GetParameterAsDouble("Diameter", out CylinderDiameter);
            ok = ok && GetParameterAsDouble("ChamferCorner", out ChamferCorner);
            ok = ok && GetParameterAsDouble("FilletRadius", out FilletRadius);
            // lead
            ok = ok && GetParameterAsDouble("LeadWidth", out LeadWidth);
            ok = ok && GetParameterAsDouble("LeadLength", out LeadLength);
            ok = ok && GetParameterAsDouble("LeadThickness", out LeadThickness);
            return ok;
        }
    }

    /// <summary>
    /// Builds a cylindrical body standing on a cut-out base block, with a top mark and two flat
    /// leads. Everything is centred on the origin in X and Y.
    /// </summary>
    class CAPAEModeler : ModelerBase, IModeler
    {
        Transform globalTrsf;
        OCCShape assembly;
        ModelDefinition_CAPAE m_modelDefinition;

        public CAPAEModeler()
        {
            m_modelDefinition = new ModelDefinition_CAPAE();
        }

        public bool CreateStepModel(string parameter, string fileName)
        {
            if (!m_modelDefinition.LoadModelParameters(parameter))
                return false;

            if (m_modelDefinition.StandoffHeight == 0)   // because 0 shape can't create by adocc
                m_modelDefinition.StandoffHeight = 0.001;

            globalTrsf = new Transform();
            globalTrsf.SetTranslate(new Vec3D(-m_modelDefinition.BodyWidth / 2, -m_modelDefinition.BodyLength / 2, 0));

            assembly = m_document.CreateAssembly(Path.GetFileName(fileName));
            CreateBody();
            CreatePins();

            return m_document.ExportToStep(fileName);
        }

        /// <summary>
        /// Revolves a profile in the XZ plane about Z. This gives a cylinder with a groove of depth
        /// radius/8 between z = h2 and z = h. For example, radius 4 and height 20 give a groove
        /// from z 6 to 12 at radius 3.5. The height must exceed 2*radius, or the profile folds back
        /// on itself.
        /// </summary>
        private OCCShape CreateCylinderBody(double radius, double height, double fillet)
        {
            double cham = radius / 8;
            double r1 = 2 * radius;
            double h = height - r1;
            double h2 = (height - r1) / 2;
            PointList PointList = new PointList();
            PointList.Add(new Point3D(0, 0, 0));
            PointList.Add(new Point3D(radius, 0, 0));
            PointList.Add(new Point3D(radius, 0, h2));
            PointList.Add(new Point3D(radius - cham, 0, h2));
            PointList.Add(new Point3D(radius - cham, 0, h));
            PointList.Add(new Point3D(radius, 0, h));
            PointList.Add(new Point3D(radius, 0, height));
            PointList.Add(new Point3D(0, 0, height));
            OCCShape occShape = m_shapeManager.CreateFace(PointList);
            OCCShape cylinderBodyShape = m_shapeManager.CreateRevolution(occShape, new Vec3D(0, 0, 1));
            m_shapeManager.FilletShape(cylinderBodyShape, fillet);
            return cylinderBodyShape;
        }

        private OCCShape CreateBaseBody(double xSize, double ySize, double zSize, double radius, double chamfer, double fillet)
        {
            OCCShape baseBodyShape = m_shapeManager.CreateBox(xSize, ySize, zSize);
            // The corners are chamfered only when the chamfer fits inside both sides of the box.
            if ((chamfer > 0) && (chamfer < xSize) && (chamfer < ySize))
            {
                ChamferRectangeShape(ref baseBodyShape, xSize, ySize, zSize, m_modelDefinition.ChamferCorner, ChamferCorner.eTopLeft);
                ChamferRectangeShape(ref baseBodyShape, xSize, ySize, zSize, m_modelDefinition.ChamferCorner, ChamferCorner.eBottomLeft);
            }

            // need to remove some part, so that it is more similar with pictures in datasheet
            double p = zSize / 5;
            OCCShape cutShape1 = m_shapeManager.CreateBox(xSize, ySize / 3, zSize);
            Transform trsf2 = new Transform();
            trsf2.SetTranslate(new Vec3D(0, (ySize - ySize / 3) / 2, p));
            m_shapeManager.TransformShape(cutShape1, trsf2);
            OCCShape cutShape2 = m_shapeManager.CreateBox(xSize / 3, ySize, zSize);
            trsf2.SetTranslate(new Vec3D((xSize - xSize / 3) / 2, 0, p));
            m_shapeManager.TransformShape(cutShape2, trsf2);
            OCCShape cutShape3 = m_shapeManager.CreateBox(xSize / 2, ySize, zSize);
            trsf2.SetTranslate(new Vec3D(0, 0, zSize / 2));
            m_shapeManager.TransformShape(cutShape3, trsf2);
            baseBodyShape = m_shapeManager.CreateBoolShape(baseBodyShape, cutShape1, BooleanOperation.eCut);
            baseBodyShape = m_shapeManager.CreateBoolShape(baseBodyShape, cutShape2, BooleanOperation.eCut);
            baseBodyShape = m_shapeManager.CreateBoolShape(baseBodyShape, cutShape3, BooleanOperation.eCut);

            // The centre bore above p leaves room for the cylinder, which is cut by this base in
            // CreateBody.
            OCCShape cutShape = m_shapeManager.CreateCylinder(new Point3D(xSize / 2, ySize / 2, p), radius, new Vec3D(0, 0, zSize));
            baseBodyShape = m_shapeManager.CreateBoolShape(baseBodyShape, cutShape, BooleanOperation.eCut);

            // fillet
            m_shapeManager.FilletShape(baseBodyShape, fillet);

            return baseBodyShape;
        }

        /// <summary>
        /// Makes a flat circular cap: the disc minus everything from x = -radius to radius/2,
        /// leaving the strip x &gt; radius/2. The cap is then moved to position.
        /// </summary>
        private OCCShape CreateMark(double radius, Point3D position)
        {
            OCCShape circleShape = m_shapeManager.CreateCircle(new Point3D(0, 0, 0), radius, new Vec3D(0, 0, 1));
            OCCShape faceShape = m_shapeManager.CreateFace(circleShape);

            PointList PointList = new PointList();
            PointList.Add(new Point3D(radius / 2, radius, 0));
            PointList.Add(new Point3D(-radius, radius, 0));
            PointList.Add(new Point3D(-radius, -radius, 0));
            PointList.Add(new Point3D(radius / 2, -radius, 0));
            OCCShape boxShape = m_shapeManager.CreateFace(PointList);
            faceShape = m_shapeManager.CreateBoolShape(faceShape, boxShape, BooleanOperation.eCut);

            Transform trsf2 = new Transform();
            trsf2.SetTranslate(new Point3D(0, 0, 0), position);
            m_shapeManager.TransformShape(faceShape, trsf2);

            return faceShape;
        }

        private void CreateBody()
        {
            // The base block is a sixth of the body height. For example, Height 10 and standoff
            // 0.5 give 9.5 / 6 ≈ 1.58.
            double chamferZ = (m_modelDefinition.Height - m_modelDefinition.StandoffHeight) / 6;
            double cylinderHeight = m_modelDefinition.Height - m_modelDefinition.StandoffHeight;
            double cylinderRadius = m_modelDefinition.CylinderDiameter / 2;

            // /cute board
            OCCShape BaseBodyShape = CreateBaseBody(m_modelDefinition.BodyWidth, m_modelDefinition.BodyLength, chamferZ,
                cylinderRadius, m_modelDefinition.ChamferCorner, m_modelDefinition.FilletRadius);
            // The base is centred here because the cylinder is built around the origin. Both must
            // share coordinates before the cut below.
            m_shapeManager.TransformShape(BaseBodyShape, globalTrsf);
            //cute out
            OCCShape cylinderShape = CreateCylinderBody(cylinderRadius, cylinderHeight, m_modelDefinition.FilletRadius);
            // Cutting the cylinder by the base keeps the two solids from overlapping.
            cylinderShape = m_shapeManager.CreateBoolShape(cylinderShape, BaseBodyShape, BooleanOperation.eCut);

            // set standoff
            Transform trsf = new Transform();
            trsf.SetTranslate(new Vec3D(0, 0, m_modelDefinition.StandoffHeight));

            m_document.AddShape(BaseBodyShape, "base", 0.2, 0.2, 0.2);
            m_document.AddShape(assembly, BaseBodyShape, trsf);

            m_document.AddShape(cylinderShape, "cylinder", 0.8, 0.8, 0.8);
            m_document.AddShape(assembly, cylinderShape, trsf);

            // mark
            OCCShape markShape = CreateMark(cylinderRadius - m_modelDefinition.FilletRadius, new Point3D(0, 0, m_modelDefinition.Height + 0.001));
            m_document.AddShape(markShape, "mark", 0.2, 0.2, 0.2);
            m_document.AddShape(assembly, markShape, new Transform());
        }

        /// <summary>
        /// Places one lead box at each end of LeadSpan, centred on y = 0 at z = 0. For example,
        /// span 10 and lead length 2 give x from -5 to -3 and from 3 to 5.
        /// </summary>
        private void CreatePins()
        {
            if (m_modelDefinition.LeadThickness == 0)  // can't created shape with 0 thickness
                m_modelDefinition.LeadThickness = 0.001;
            OCCShape leadShape = m_shapeManager.CreateBox(m_modelDefinition.LeadLength, m_modelDefinition.LeadWidth, m_modelDefinition.LeadThickness);
            m_document.AddShape(leadShape, "lead", 0.8, 0.8, 0.8);

            Transform trsf2 = new Transform();
            trsf2.SetTranslate(new Vec3D(-m_modelDefinition.LeadSpan / 2, -m_modelDefinition.LeadWidth / 2, 0));
            m_document.AddShape(assembly, leadShape, trsf2);

            Transform trsf3 = new Transform();
            trsf3.SetTranslate(new Vec3D(m_modelDefinition.LeadSpan / 2 - m_modelDefinition.LeadLength, -m_modelDefinition.LeadWidth / 2, 0));
            m_document.AddShape(assembly, leadShape, trsf3);
        }
    }
}
