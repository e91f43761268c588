/*
 * Builds STEP models for PLCC and SOT89 packages from parameter strings. PLCCModeler loads a
 * definition, sets a centring translation and an assembly, and builds the body with an optional
 * mark dimple. It then adds J-shaped leads on each pair of opposite sides whose lead span exceeds
 * the body, and exports. SOT89ModelDefinition holds the SOT89 dimensions. SOT89Modeler takes a
 * lazy sequence of a centre lead and two side leads, and builds a drafted body cut by each lead as
 * it enumerates them, so the leads are created and added only inside CreateBody.
 */
namespace AldaVo.Modeler
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using ADOCCWrapper;

    /// <summary>
    /// PLCC模型生成器
    /// </summary>
    class PLCCModeler : ModelerBase, IModeler
    {
        /// <summary>
        /// Shared by CreateBody and CreatePins, and set by CreateStepModel before either runs.
        /// </summary>
        private Transform globalTrsf;
        private OCCShape assembly;
        private ModelDefinition_PLCC m_modelDefinition;

        public PLCCModeler()
        {
            m_modelDefinition = new ModelDefinition_PLCC();
        }

        /// <summary>
        /// A parameter failure returns false before anything is built. Otherwise the body is built,
        /// then the pins, and the export result is returned.
        /// </summary>
        public bool CreateStepModel(string parameter, String fileName)
        {
            if (!m_modelDefinition.LoadModelParameters(parameter))
            {
                return false;
            }
            globalTrsf = new Transform();
            globalTrsf.SetTranslate(new Vec3D(
                -m_modelDefinition.BodyWidth / 2,
                -m_modelDefinition.BodyLength / 2,
                0));

            assembly = m_document.CreateAssembly(Path.GetFileName(fileName));
            CreateBody();

            CreatePins();
            return m_document.ExportToStep(fileName);
        }

        private void CreateBody()
        {
            // Uses equal top and bottom layers of (bodyHeight − LeadThickness) / 2 around a middle
            // layer of LeadThickness. Draft and fillet come from the definition.
            double bodyHeight = m_modelDefinition.Height - m_modelDefinition.StandoffHeight;
            double topZSize, midZSize, bottomZSise;
            topZSize = midZSize = bottomZSise = (bodyHeight - m_modelDefinition.LeadThickness) / 2;
            OCCShape body = CreateSOBaseBody(
                m_modelDefinition.BodyWidth, m_modelDefinition.BodyLength,
                topZSize, m_modelDefinition.LeadThickness, bottomZSise,
                m_modelDefinition.DraftAngle, m_modelDefinition.FilletRadius);

            // 先移动body
            Transform trsf = new Transform();
            // The body is moved up by StandoffHeight here, before the hole is made, because the
            // hole's Z is computed from the full Height. After this the body only needs
            // globalTrsf.
            trsf.SetTranslate(new Vec3D(0, 0, m_modelDefinition.StandoffHeight));
            m_shapeManager.TransformShape(body, trsf);

            // The mark is made only when both the hole depth and the radius are positive;
            // otherwise the body is added unmarked.
            if (m_modelDefinition.GetHoleHeight() > 0 && m_modelDefinition.GetHoleRadius() > 0)
            {
                // f is one sixth of the body width, matching GetHoleToLeft in the definitions
                // shown above. CalculateMarkToLeft and CalculateMarkToTop place the mark from f
                // for the chosen PinMarkLocation.
                double f = m_modelDefinition.BodyWidth / 6;

                double fLeft = CalculateMarkToLeft(m_modelDefinition.BodyWidth, f, m_modelDefinition.PinMarkLocation);
                double fTop = CalculateMarkToTop(m_modelDefinition.BodyLength, f, m_modelDefinition.PinMarkLocation);

                // fTop is measured from the far Y edge, hence BodyLength − fTop. The centre's Z is
                // Height minus the hole depth, so the cylinder ends at Height; e.g. Height 4.4 and
                // depth 0.1 give a cylinder from 4.3 to 4.4.
                Point3D center = new Point3D(
                    fLeft,
                    m_modelDefinition.BodyLength - fTop,
                    m_modelDefinition.Height - m_modelDefinition.GetHoleHeight());

                OCCShape hole = m_shapeManager.CreateCylinder(center, m_modelDefinition.GetHoleRadius(),
                    new Vec3D(0, 0, m_modelDefinition.GetHoleHeight()));
                // If the cylinder is not a valid shape, the cut is skipped and the body stays
                // whole.
                if (m_shapeManager.IsValid(hole))
                {
                    body = m_shapeManager.CreateBoolShape(body, hole, BooleanOperation.eCut);
                }

                // A disc with the hole's radius, 0.001 above the hole floor, is made as a separate
                // white face. It gets the same globalTrsf as the body, and the code making it runs
                // whether or not the cut happened.
                Point3D center1Hole = new Point3D(fLeft,
                    m_modelDefinition.BodyLength - fTop,
                     m_modelDefinition.Height - m_modelDefinition.GetHoleHeight() + 0.001);

                OCCShape cylinder1Hole = m_shapeManager.CreateCircle(center1Hole, m_modelDefinition.GetHoleRadius(), new Vec3D(0, 0, 1));
                OCCShape innerFace = m_shapeManager.CreateFace(cylinder1Hole);
                // The disc is placed in the assembly only if adding it to the document succeeds.
                if (m_document.AddShape(innerFace))
                {
                    m_document.SetShapeColor(innerFace, 1, 1, 1);
                    m_document.AddShape(assembly, innerFace, globalTrsf);
                }
            }
            m_document.AddShape(body, "Body", 0.2, 0.2, 0.2);
            m_document.AddShape(assembly, body, globalTrsf);
        }

        private void CreatePins()
        {
            // A1
            double bodyOverhang = (m_modelDefinition.LeadSpanE - m_modelDefinition.BodyWidth) / 2;
            // bodyOverhang is how far the lead span reaches past each side of the body in X; e.g.
            // LeadSpanE 17.5 and BodyWidth 16.5 give 0.5.
            double bodyHeight = m_modelDefinition.Height - m_modelDefinition.StandoffHeight;
            double offset = m_modelDefinition.LeadThickness / 2;
            // centerOnZ equals StandoffHeight + bodyHeight / 2 + LeadThickness / 2, which is the
            // top of the body's lead-thick middle layer.
            double centerOnZ = m_modelDefinition.Height - bodyHeight / 2 + offset;
            // Example: LeadLength 1.0 and LeadThickness 0.2 give (1.0 − 0.4) / 2 = 0.3.
            double leadLength = (m_modelDefinition.LeadLength - m_modelDefinition.LeadThickness * 2) / 2;

            // 首先检查必要参数
            if (leadLength <= 0 || centerOnZ <= 0 || m_modelDefinition.LeadThickness <= 0 || m_modelDefinition.LeadWidth <= 0)
            {
                // Returning here adds no pins, but the body is already in the assembly and
                // CreateStepModel still exports.
                return;
            }

            // D方向
            if (bodyOverhang > 0)
            {
                // One J lead shape is built and added to the document once, then instanced 2 ×
                // PinCountD times.
                OCCShape pin = CreateJPin(
                    bodyOverhang,
                    m_modelDefinition.LeadLength,
                    m_modelDefinition.LeadThickness,
                    m_modelDefinition.LeadWidth,
                    m_modelDefinition.LeadWidth / 2, // Radius2
                    centerOnZ,
                    leadLength);
                m_document.AddShape(pin);
                m_document.SetShapeName(pin, "Lead D");
                m_document.SetShapeColor(pin, 0.8, 0.8, 0.8);
                // getEndOverhang gives the first lead's position along Y, and each following lead
                // is one Pitch further on. Example: startOffset s and Pitch 1.27 put lead i = 2 at
                // s + 2.54. A PinCountD of zero or less adds no instances.
                double startOffset = getEndOverhang(m_modelDefinition.BodyLength, m_modelDefinition.Pitch,
                    m_modelDefinition.LeadWidth, m_modelDefinition.PinCountD);
                for (int i = 0; i < m_modelDefinition.PinCountD; i++)
                {
                    Transform pinTrsf = new Transform();
                    pinTrsf.Multiply(globalTrsf);
                    Transform pinTrsf1 = new Transform();
                    double x = startOffset + (m_modelDefinition.Pitch * i);
                    pinTrsf1.SetTranslate(new Vec3D(0, x, 0));
                    pinTrsf.Multiply(pinTrsf1);
                    m_document.AddShape(assembly, pin, pinTrsf);

                    // The partner instance adds a half-turn about Z through the origin, so it
                    // faces the opposite way; each pass therefore adds one pair.
                    Transform pinTrsf2 = new Transform();
                    pinTrsf2.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), Math.PI);
                    pinTrsf2.Multiply(globalTrsf);
                    pinTrsf2.Multiply(pinTrsf1);
                    m_document.AddShape(assembly, pin, pinTrsf2);
                }
            }

            // E方向
            double bodyOverhangE = (m_modelDefinition.LeadSpanD - m_modelDefinition.BodyLength) / 2;
            // This pair compares LeadSpanD with BodyLength, so its overhang is measured in Y, and
            // it is skipped when not positive.
            if (bodyOverhangE > 0)
            {
                OCCShape pin1 = CreateJPin(
                    bodyOverhangE,
                    m_modelDefinition.LeadLength,
                    m_modelDefinition.LeadThickness,
                    m_modelDefinition.LeadWidth,
                    m_modelDefinition.LeadWidth / 2, // Radius2
                    centerOnZ,
                    leadLength);
                m_document.AddShape(pin1);
                m_document.SetShapeName(pin1, "Lead E");
                m_document.SetShapeColor(pin1, 0.8, 0.8, 0.8);
                // Leads of this pair are spaced using BodyWidth and PinCountE. The value named y
                // is applied as an X offset.
                double startOffset = getEndOverhang(m_modelDefinition.BodyWidth, m_modelDefinition.Pitch, m_modelDefinition.LeadWidth, m_modelDefinition.PinCountE);
                for (int i = 0; i < m_modelDefinition.PinCountE; i++)
                {
                    Transform t1 = new Transform();
                    t1.Multiply(globalTrsf);
                    Transform t2 = new Transform();
                    double y = startOffset + (m_modelDefinition.Pitch * i);
                    t2.SetTranslate(new Vec3D(y, 0, 0));
                    t1.Multiply(t2);
                    Transform t3 = new Transform();
                    // A quarter-turn about Z turns these leads 90 degrees from the D-side leads;
                    // pinTrsf2 adds a further half-turn for the opposite side.
                    t3.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), Math.PI / 2);
                    t1.Multiply(t3);
                    m_document.AddShape(assembly, pin1, t1);

                    Transform pinTrsf2 = new Transform();
                    pinTrsf2.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), Math.PI);
                    pinTrsf2.Multiply(globalTrsf);
                    pinTrsf2.Multiply(t2);
                    pinTrsf2.Multiply(t3);

                    m_document.AddShape(assembly, pin1, pinTrsf2);
                }
            }
        }
    }

    /// <summary>
    /// Parameter holder for SOT89. Values load into private fields and are exposed read-only,
    /// except DraftAngle, which can also be set. Draft defaults to π/30 and fillet to 0.03.
    /// </summary>
    internal class SOT89ModelDefinition : ModelDefinition_Base, IModelDefinition
    {
        private double _width;
        private double _height;
        private double _bodyWidth;
        private double _bodyLength;
        private double _leadWidth;
        private double _leadLength;
        private double _leadThickness;
        private double _pitch;
        private double _tabWidth;
        private double _tabLength;
        /// <summary>
        /// Holds the value read from the "TabOverhang" key, exposed as CentralLeadWidth.
        /// </summary>
        private double _centralWith;

        // 默认拔模角
        private double _draftAngle = Math.PI / 30;
        // 默认圆角
        private double _fillet = 0.03;

        public double Fillet
        {
            get { return _fillet; }
        }

        public double DraftAngle
        {
            set { _draftAngle = value; }
            get { return _draftAngle; }
        }

        public double Width
        {
            get { return _width; }
        }

        public double BodyWidth
        {
            get { return _bodyWidth; }
        }

        public double BodyLength
        {
            get { return _bodyLength; }
        }

        public double LeadWidth
        {
            get { return _leadWidth; }
        }

        public double LeadLength
        {
            get { return _leadLength; }
        }

        public double CentralLeadWidth
        {
            get { return _centralWith; }
        }

        public double TabWidth
        {
            get { return _tabWidth; }
        }

        public double TabLength
        {
            get { return _tabLength; }
        }

        public double LeadThickness
        {
            get { return _leadThickness; }
        }

        public double Pitch
        {
            get { return _pitch; }
        }


        /// <summary>
        /// Returns the value read from "Height"; SOT89Modeler uses it as the full height of the
        /// body box.
        /// </summary>
        public double GetBodyHeight()
        {
            return _height;
        }

        /// <summary>
        /// Reads eleven doubles in order. &amp;&amp; stops at the first failure, returning false
        /// and leaving later fields unchanged. BodyLength is read from the key "bodyLength".
        /// </summary>
        public bool LoadModelParameters(string parameter)
        {
            IXTEVIO.CParameterList.SetState(parameter);
            bool b = GetParameterAsDouble("Height", out _height);
            b = b && GetParameterAsDouble("Width", out _width);
            b = b && GetParameterAsDouble("BodyWidth", out _bodyWidth);
            b = b && GetParameterAsDouble("bodyLength", out _bodyLength);
            b = b && GetParameterAsDouble("TabLength", out _tabLength);
            b = b && GetParameterAsDouble("TabWidth", out _tabWidth);
            b = b && GetParameterAsDouble("TabOverhang", out _centralWith);
            b = b && GetParameterAsDouble("LeadThickness", out _leadThickness);
            b = b && GetParameterAsDouble("LeadLength", out _leadLength);
            b = b && GetParameterAsDouble("LeadWidth", out _leadWidth);
            b = b && GetParameterAsDouble("Pitch", out _pitch);
            return b;
        }
    }


    internal class SOT89Modeler : ModelerBase, IModeler
    {
        /// <summary>
        /// The same Transform object gets a new translation on each CreateStepModel call. It is
        /// passed to every AddShape into the assembly, for the body and the leads alike.
        /// </summary>
        private readonly Transform _globalTransform;
        private OCCShape _assembly;
        private readonly SOT89ModelDefinition _modelDefinition;

        public SOT89Modeler()
        {
            m_document = new OCCDocument();
            m_shapeManager = new ShapeManager();
            _modelDefinition = new SOT89ModelDefinition();
            _globalTransform = new Transform();
        }

        /// <summary>
        /// Explicit interface implementation, callable only through an IModeler reference.
        /// </summary>
        bool IModeler.CreateStepModel(string parameter, String fileName)
        {
            if (!_modelDefinition.LoadModelParameters(parameter))
            {
                return false;
            }

            _globalTransform.SetTranslate(new Vec3D(
                -_modelDefinition.BodyWidth / 2,
                -_modelDefinition.BodyLength / 2,
                0));
            _assembly = m_document.CreateAssembly(Path.GetFileName(fileName));
            // CreateLeaders is an iterator, so this line builds nothing. The leads are created and
            // added to the document and assembly only when CreateBody enumerates the sequence.
            var pins = CreateLeaders();
            CreateBody(pins);
            return m_document.ExportToStep(fileName);
        }

        /// <summary>
        /// Builds a BodyWidth × BodyLength × height box, drafts it upward from the bottom face so
        /// the sides taper, then cuts each lead out of it. Enumerating leaders runs CreateLeaders,
        /// so a second enumeration would build and add another set of leads.
        /// </summary>
        private void CreateBody(IEnumerable<OCCShape> leaders)
        {
            double dWidth = _modelDefinition.BodyWidth;
            double dLength = _modelDefinition.BodyLength;
            double dHeight = _modelDefinition.GetBodyHeight();
            double dDraftAngle = _modelDefinition.DraftAngle;
            OCCShape oBox = m_shapeManager.CreateBox(dWidth, dLength, dHeight);

            OCCShape oFace = m_shapeManager.GetFaceFromBox(oBox, BoxFace.eBottom);
            oBox = m_shapeManager.CreateDraftShape(oFace, new Vec3D(0, 0, dHeight), dDraftAngle);

            // Aggregate passes the body through each cut in turn: the centre lead, then top, then
            // bottom, with each result feeding the next cut.
            oBox = leaders.Aggregate(oBox, (current, leader) => m_shapeManager.CreateBoolShape(current, leader, BooleanOperation.eCut));

            // A zero or negative Fillet skips the rounding.
            if (_modelDefinition.Fillet > 0)
            {
                m_shapeManager.FilletShape(oBox, _modelDefinition.Fillet);
            }

            m_document.AddShape(oBox);

            // 设置塑封体颜色为黑色
            m_document.SetShapeColor(oBox, 0.2, 0.2, 0.2);
            m_document.SetShapeName(oBox, "Body");
            m_document.AddShape(_assembly, oBox, _globalTransform);
        }

        /// <summary>
        /// 削去Tab扩展区域
        /// </summary>
        /// <param name="tab"></param>
        /// <returns></returns>
        private OCCShape CutTab(OCCShape tab)
        {
            // Each tab corner loses a right triangle whose legs equal the amount by which the tab
            // is wider than the central lead on each side. Example: TabWidth 1.8 and
            // CentralLeadWidth 0.5 give 0.65.
            double cutLength = (_modelDefinition.TabWidth - _modelDefinition.CentralLeadWidth) / 2;
            PointList pl = new PointList();
            pl.Add(new Point3D(0, 0, 0));
            pl.Add(new Point3D(0, cutLength, 0));
            pl.Add(new Point3D(cutLength, 0, 0));

            OCCShape face = m_shapeManager.CreateFace(pl);
            // Zero draft extrudes the triangle straight up by LeadThickness, giving a prism as
            // thick as the tab.
            OCCShape cutPool = m_shapeManager.CreateDraftShape(face, new Vec3D(0, 0, _modelDefinition.LeadThickness), 0.0);

            tab = m_shapeManager.CreateBoolShape(tab, cutPool, BooleanOperation.eCut);

            Transform trsf = new Transform();
            Transform trsf1 = new Transform();
            // Each further corner uses a fresh copy of the prism, so the original stays at the
            // origin for copying. The copies are turned by a quarter, half or three-quarter turn
            // and moved to (TabWidth, 0), (TabWidth, TabLength) or (0, TabLength), so the legs run
            // along the tab edges at that corner.
            OCCShape newCutPool = m_shapeManager.CreateCopy(cutPool);
            trsf1.SetTranslate(new Vec3D(_modelDefinition.TabWidth, 0, 0));
            trsf.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), Math.PI / 2);
            trsf1.Multiply(trsf);
            m_shapeManager.TransformShape(newCutPool, trsf1);
            tab = m_shapeManager.CreateBoolShape(tab, newCutPool, BooleanOperation.eCut);

            newCutPool = m_shapeManager.CreateCopy(cutPool);
            trsf1.SetTranslate(new Vec3D(_modelDefinition.TabWidth, _modelDefinition.TabLength, 0));
            trsf.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), Math.PI);
            trsf1.Multiply(trsf);
            m_shapeManager.TransformShape(newCutPool, trsf1);
            tab = m_shapeManager.CreateBoolShape(tab, newCutPool, BooleanOperation.eCut);

            newCutPool = m_shapeManager.CreateCopy(cutPool);
            trsf1.SetTranslate(new Vec3D(0, _modelDefinition.TabLength, 0));
            trsf.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), Math.PI * 1.5);
            trsf1.Multiply(trsf);
            m_shapeManager.TransformShape(newCutPool, trsf1);
            tab = m_shapeManager.CreateBoolShape(tab, newCutPool, BooleanOperation.eCut);
            return tab;
        }

        private OCCShape CreateCenterLeader()
        {
            // The central lead is centred on X = 0 and runs from Y = 0 to LeadLength.
            OCCShape lead = m_shapeManager.CreateBox(_modelDefinition.CentralLeadWidth, _modelDefinition.LeadLength, _modelDefinition.LeadThickness);

            Transform lowerTransform = new Transform();
            lowerTransform.SetTranslate(new Vec3D(-_modelDefinition.CentralLeadWidth / 2, 0, 0));
            m_shapeManager.TransformShape(lead, lowerTransform);

            // 创建Tab并削除扩展区域
            OCCShape tab = m_shapeManager.CreateBox(_modelDefinition.TabWidth, _modelDefinition.TabLength, _modelDefinition.LeadThickness);
            tab = CutTab(tab);

            lowerTransform = new Transform();
            // The tab is centred on X = 0 and starts at Y = LeadLength, so it continues from the
            // end of the lead before the two are joined.
            lowerTransform.SetTranslate(new Vec3D(-_modelDefinition.TabWidth / 2, _modelDefinition.LeadLength, 0));
            m_shapeManager.TransformShape(tab, lowerTransform);

            // lead前后对换，并旋转90度，挪到指定位置
            OCCShape bColumn = m_shapeManager.CreateBoolShape(lead, tab, BooleanOperation.eUnion);
            Transform rTrasnform = new Transform();
            rTrasnform.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), -Math.PI / 2);
            Transform lTrasnform = new Transform();
            lTrasnform.SetTranslate(new Vec3D(-_modelDefinition.TabWidth / 2, 0, 0));
            rTrasnform.Multiply(lTrasnform);

            // The centre lead and both side leads get the same −LeadLength + 0.3 shift along their
            // length, so all three reach the same depth.
            var startToCenterOffset = -_modelDefinition.LeadLength + 0.3;
            lTrasnform.SetTranslate(new Vec3D(_modelDefinition.TabWidth / 2 - _modelDefinition.BodyLength / 2,
                startToCenterOffset, 0));

            rTrasnform.Multiply(lTrasnform);
            m_shapeManager.TransformShape(bColumn, rTrasnform);

            m_document.AddShape(bColumn);
            m_document.SetShapeName(bColumn, "CenterLeader");
            m_document.SetShapeColor(bColumn, 0.8, 0.8, 0.8);
            m_document.AddShape(_assembly, bColumn, _globalTransform);
            // The returned shape is placed before the centring shift, like the body, and is what
            // CreateBody cuts from the body.
            return bColumn;
        }

        /// <summary>
        /// Yields the centre lead and then the two side leads. Each lead is added to the document
        /// and assembly just before it is yielded.
        /// </summary>
        private IEnumerable<OCCShape> CreateLeaders()
        {
            yield return CreateCenterLeader();
            OCCShape top = m_shapeManager.CreateBox(_modelDefinition.LeadWidth, _modelDefinition.LeadLength, _modelDefinition.LeadThickness);

            Transform shapeTransform = new Transform();
            shapeTransform.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), -Math.PI / 2);

            Transform translateTransform = new Transform();
            translateTransform.SetTranslate(new Vec3D(-_modelDefinition.LeadWidth / 2, 0, 0));
            shapeTransform.Multiply(translateTransform);
            var lengthOffset = -_modelDefinition.LeadLength + 0.3;
            translateTransform.SetTranslate(new Vec3D(
                -_modelDefinition.BodyLength / 2 - _modelDefinition.Pitch,
                lengthOffset, 0));
            shapeTransform.Multiply(translateTransform);

            // The copy is taken before top is transformed, so bottom starts from the untransformed
            // box.
            OCCShape bottom = m_shapeManager.CreateCopy(top);
            m_shapeManager.TransformShape(top, shapeTransform);

            m_document.AddShape(top);
            m_document.SetShapeName(top, "top");
            m_document.SetShapeColor(top, 0.8, 0.8, 0.8);
            m_document.AddShape(_assembly, top, _globalTransform);
            yield return top;

            //rotation
            shapeTransform.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), -Math.PI / 2);

            //offset
            translateTransform.SetTranslate(new Vec3D(-_modelDefinition.LeadWidth / 2, 0, 0));
            shapeTransform.Multiply(translateTransform);

            // The bottom lead's transform repeats the top one's steps except for +Pitch instead of
            // −Pitch here. The two side leads therefore sit 2 × Pitch apart, e.g. 3.0 for Pitch
            // 1.5.
            translateTransform.SetTranslate(new Vec3D(
                -_modelDefinition.BodyLength / 2 + _modelDefinition.Pitch,
                lengthOffset, 0));
            shapeTransform.Multiply(translateTransform);

            m_shapeManager.TransformShape(bottom, shapeTransform);

            m_document.AddShape(bottom);
            m_document.SetShapeName(bottom, "bottom");
            m_document.SetShapeColor(bottom, 0.8, 0.8, 0.8);
            m_document.AddShape(_assembly, bottom, _globalTransform);
            yield return bottom;
        }
    }
}
