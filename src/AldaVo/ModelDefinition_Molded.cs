/*
 * Builds a moulded package with two leads from a parameter string and writes it as a STEP model.
 * ModelDefinition_Molded reads the dimensions into public fields. MoldedModeler.CreateStepModel
 * loads them, then sets a shared centring translation and an assembly. It then calls CreateBody
 * and CreatePins, which both read that shared state and so must run after it. The body is a
 * layered base body joined to a drafted neck block, and one swept lead shape is placed twice, the
 * second copy given a half-turn about Z.
 */
namespace AldaVo
{
    using System;
    using System.IO;
    using AldaVo.Modeler;
    using ADOCCWrapper;

    /// <summary>
    /// Holds the dimensions as plain fields; a new instance starts at zero, and a field keeps its
    /// last value until LoadModelParameters assigns it.
    /// </summary>
    class ModelDefinition_Molded : ModelDefinition_Base, IModelDefinition
    {
        // Main Model parameters
        public double Height;               // A
        public double StandoffHeight;        // A1
        public double BodyWidth;             // D or E
        public double BodyLength;            // E or D
        public double LeadWidth;             // B
        public double LeadLength;            // L
        public double LeadThickness;         // L1


        /// <summary>
        /// Example for the round mark: BodyWidth 4.8 gives radius 0.3 and an offset of 0.8 from
        /// both the left and top edges, at a fixed depth of 0.1.
        /// </summary>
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

        /// <summary>
        /// Returns the left offset, so the mark sits the same distance from both edges.
        /// </summary>
        public double GetHoleToTop()
        {
            return GetHoleToLeft();
        }

        /// <summary>
        /// Reads the values in order, joined by short-circuit &amp;&amp;. The first missing or
        /// unreadable parameter stops the later reads, so those fields keep their earlier values
        /// and false is returned. BodyLength is read from the key "bodyLength" as written.
        /// </summary>
        public bool LoadModelParameters(String parameter)
        {
            bool bRet = true;
            IXTEVIO.CParameterList.SetState(parameter);

            bRet = bRet && GetParameterAsDouble("Height", out Height);
            bRet = bRet && GetParameterAsDouble("StandoffHeight", out StandoffHeight);
            bRet = bRet && GetParameterAsDouble("BodyWidth", out BodyWidth);
            bRet = bRet && GetParameterAsDouble("bodyLength", out BodyLength);
            bRet = bRet && GetParameterAsDouble("LeadWidth", out LeadWidth);
            bRet = bRet && GetParameterAsDouble("LeadLength", out LeadLength);
            bRet = bRet && GetParameterAsDouble("LeadThickness", out LeadThickness);

            return bRet;
        }
    }

    /// <summary>
    ///  Molded Arrow型引脚类封装生成器
    /// </summary>
    class MoldedModeler : ModelerBase, IModeler
    {
        /// <summary>
        /// Centring translation and target assembly. Both are replaced on every CreateStepModel
        /// call and read by CreateBody and CreatePins.
        /// </summary>
        private Transform globalTrsf;
        private OCCShape assembly;
        private ModelDefinition_Molded m_modelDefinition;


        /// <summary>
        /// Each modeler creates its own document, shape manager and parameter holder.
        /// </summary>
        public MoldedModeler()
        {
            m_document = new OCCDocument();
            m_shapeManager = new ShapeManager();
            m_modelDefinition = new ModelDefinition_Molded();
        }

        public bool CreateStepModel(string parameter, String fileName)
        {
            // On a parameter failure nothing is built and no STEP export is attempted.
            if (!m_modelDefinition.LoadModelParameters(parameter))
            {
                return false;
            }
            // Shifts everything by minus half the body width and length, so a body spanning
            // 0..BodyWidth by 0..BodyLength ends up centred on the origin; e.g. 4 × 5 gives a
            // shift of (−2, −2.5, 0).
            globalTrsf = new Transform();
            globalTrsf.SetTranslate(new Vec3D(
                -m_modelDefinition.BodyWidth / 2, 
                -m_modelDefinition.BodyLength / 2, 
                0));

            // The assembly is named after the file name without its directory. It has to exist
            // before CreateBody and CreatePins add instances to it.
            assembly = m_document.CreateAssembly(Path.GetFileName(fileName));
            CreateBody();
            CreatePins();
            return m_document.ExportToStep(fileName);
        }

        /// <summary>
        /// Builds the layered base body and then a neck block: an extraWidth × ySize × bottomZSise
        /// box whose top face is drafted downward. The block is shifted in X to sit centred under
        /// the body and joined by union. Example: xSize 4 and extraWidth 2.8 shift it by 0.6, so it
        /// spans X 0.6 to 3.4.
        /// </summary>
        private OCCShape CreateMoldedBody(double xSize,double ySize,
            double topZSize, double midZSize, double bottomZSise, 
            double draftAngle, double fillet, 
            double extraHeight, double extraWidth)
        {
            var bodyShape = CreateSOBaseBody(
                xSize,
                ySize,
                topZSize,
                midZSize,
                bottomZSise,
                draftAngle,
                fillet);

            OCCShape extraBox = m_shapeManager.CreateBox(extraWidth, ySize, bottomZSise);
            var extraFaceBack = m_shapeManager.GetFaceFromBox(extraBox, BoxFace.eTop);
            // The draft vector points down by bottomZSise + extraHeight, so the new solid reaches
            // extraHeight below the original box depth.
            extraBox = m_shapeManager.CreateDraftShape(extraFaceBack, new Vec3D(0, 0, -bottomZSise - extraHeight), draftAngle);

            Transform moveShape = new Transform();
            moveShape.SetTranslate(new Vec3D((xSize - extraWidth) / 2, 0, 0));
            
            m_shapeManager.TransformShape(extraBox, moveShape);

            return m_shapeManager.CreateBoolShape(bodyShape, extraBox, BooleanOperation.eUnion);
        }

        /// <summary>
        /// 创建仿真EPPAD引脚模型
        /// </summary>
        /// <param name="pinLength">从包体沿X轴长度</param>
        /// <param name="height">在Z轴高度</param>
        /// <param name="thickness">高度方向厚度</param>
        /// <param name="width">引脚宽度</param>
        /// <returns></returns>
        private OCCShape CreateModeledPin(double pinLength, double height, double thickness, double width)
        {
            // The sweep path lies in the XZ plane (Y = 0). It has a top run at z = height −
            // thickness, a vertical leg at x = pinLength − thickness, and a bottom run at z =
            // thickness, with corners rounded to radius 0.1 × thickness. Example: height 1.0,
            // thickness 0.2 and pinLength 0.6 give offset 0.8 and arcOffset 0.02, with B (0.38,
            // 0.8), C (0.4, 0.78), D (0.4, 0.22) and E (0.38, 0.2).
            var offset = height - thickness;
            var arcOffset = thickness * 0.1;

            var pointA = new Point3D(0.0, 0.0, offset);
            var pointB = new Point3D(pinLength - thickness - arcOffset, 0.0, offset);
            var pointC = new Point3D(pinLength - thickness, 0.0, offset - arcOffset);
            var pointD = new Point3D(pinLength - thickness, 0, thickness + arcOffset);
            var pointE = new Point3D(pinLength - thickness - arcOffset, 0.0, thickness);
            var pointF = new Point3D(0.0, 0.0, thickness);

            var edgeAtoB = m_shapeManager.CreateEdgeLine(pointA, pointB);
            var edgeCtoD = m_shapeManager.CreateEdgeLine(pointC, pointD);
            var edgeEtoF = m_shapeManager.CreateEdgeLine(pointE, pointF);

            // Each arc centre is arcOffset from both of its neighbouring points; e.g. (0.38, 0.78)
            // is 0.02 from B and from C, so each arc meets the straight edges end to end.
            var tempPoint = new Point3D(pinLength - thickness - arcOffset, 0, offset - arcOffset);
            var edgeArc = m_shapeManager.CreateEdgeArc(tempPoint, arcOffset, 0, Math.PI / 2, new Vec3D(0, 1, 0));

            tempPoint = new Point3D(pinLength - thickness - arcOffset, 0, arcOffset + thickness);
            var edgeArc1 = m_shapeManager.CreateEdgeArc(tempPoint, arcOffset, Math.PI / 2, Math.PI, new Vec3D(0, 1, 0));

            // Edges are added in path order (A–B, arc, C–D, arc, E–F), so CreateWire receives a
            // chain whose ends meet.
            ShapeList shapeList = new ShapeList();
            shapeList.Add(edgeAtoB);
            shapeList.Add(edgeArc);
            shapeList.Add(edgeCtoD);
            shapeList.Add(edgeArc1);
            shapeList.Add(edgeEtoF);

            var wireTop = m_shapeManager.CreateWire(shapeList);
            var faceBack = CreateRectFace(width, offset, height);
            // The rectangular face is swept along the wire to give the solid lead.
            var body = m_shapeManager.CreatePipe(faceBack, wireTop);
            return body;
        }

        /// <summary>
        /// 创建模型封装
        /// </summary>
        private void CreateBody()
        {
            // Splits the body into equal top and bottom layers around a middle layer as thick as
            // the lead. Example: Height 1.75, StandoffHeight 0.1 and LeadThickness 0.25 give
            // bodyHeight 1.65 and layers of 0.7, 0.25 and 0.7.
            double bodyHeight = (m_modelDefinition.Height - m_modelDefinition.StandoffHeight);
            double topZSize, midZSize, bottomZSise;
            topZSize = midZSize = bottomZSise = (bodyHeight - m_modelDefinition.LeadThickness) / 2;
            // A draft of π/30 (6 degrees) and a fixed fillet of 0.05.
            double draftAngle = Math.PI / 30;
            double fillet = 0.05;
            double extraHeight = m_modelDefinition.LeadThickness / 2;// 颈部额外收缩高度为厚度一半
            double extraWidth = m_modelDefinition.BodyWidth - 2*m_modelDefinition.LeadLength; // 颈部额外收缩宽度为包体宽度减去两倍引脚长度

            OCCShape body = CreateMoldedBody(
                m_modelDefinition.BodyWidth,
                m_modelDefinition.BodyLength,
                topZSize,
                m_modelDefinition.LeadThickness,
                bottomZSise, draftAngle,
                fillet,
                extraHeight,
                extraWidth);

            // Both transforms are pure translations, so combining them lifts the body by
            // StandoffHeight and centres it in XY whatever the multiplication order.
            var bodyTrsf = new Transform();
            bodyTrsf.SetTranslate(new Vec3D(0, 0, m_modelDefinition.StandoffHeight));
            bodyTrsf.Multiply(globalTrsf);

            m_document.AddShape(body, "Body", 0.2, 0.2, 0.2);
            m_document.AddShape(assembly, body, bodyTrsf);
        }

        /// <summary>
        /// 创建左右引脚
        /// </summary>
        private void CreatePins()
        {
            // A1
            double bodyHeight = (m_modelDefinition.Height - m_modelDefinition.StandoffHeight);
            // centerOnZ − LeadThickness equals StandoffHeight plus the bottom layer, so the lead's
            // top run sits at the base of the body's middle layer. With the numbers above, 1.75 −
            // 0.825 + 0.125 = 1.05, and 1.05 − 0.25 = 0.8 = 0.1 + 0.7.
            double centerOnZ = m_modelDefinition.Height - bodyHeight / 2 + m_modelDefinition.LeadThickness / 2;

            OCCShape pin = CreateModeledPin(m_modelDefinition.LeadLength, centerOnZ,
                m_modelDefinition.LeadThickness,
                m_modelDefinition.LeadWidth);
            // The lead shape is added to the document once and then instanced twice in the
            // assembly.
            m_document.AddShape(pin);
            m_document.SetShapeName(pin, "Lead");
            m_document.SetShapeColor(pin, 0.8, 0.8, 0.8);


            Transform pinShapeTrsf = new Transform();
            pinShapeTrsf.Multiply(globalTrsf);

            Transform pinTrsf = new Transform();
            // X places the lead at BodyWidth − LeadLength + 1.1 × LeadThickness, and Y at
            // mid-length, which the centring shift turns into Y = 0. Example: BodyWidth 4,
            // LeadLength 0.6 and LeadThickness 0.25 give X = 3.675.
            pinTrsf.SetTranslate(new Vec3D(
                m_modelDefinition.BodyWidth - m_modelDefinition.LeadLength + m_modelDefinition.LeadThickness* 1.1,
                m_modelDefinition.BodyLength / 2, 0));
            pinShapeTrsf.Multiply(pinTrsf);
            m_document.AddShape(assembly, pin, pinShapeTrsf);


            Transform transform = new Transform();
            // The second instance adds a half-turn about the Z axis through the origin, so it
            // faces the opposite way across the body.
            transform.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), Math.PI);
            transform.Multiply(globalTrsf);
            transform.Multiply(pinTrsf);
            m_document.AddShape(assembly, pin, transform);
        }
    }
}
