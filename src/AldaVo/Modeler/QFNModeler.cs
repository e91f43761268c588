/*
 * Builds a STEP model of a QFN package: a body with optional chamfered corners and a pin-1 hole, a
 * thermal pad with one bevelled corner, and an L-shaped lead placed on all four sides.
 * CreateStepModel loads the dimensions, sets the shared global transform and assembly, then calls
 * CreateBody and CreatePins. Both rely on those two fields, so they only work after that setup.
 * The body and leads are placed through the global transform that centres the package, while the
 * thermal pad is centred by its own transform.
 */
using System;
using ADOCCWrapper;

namespace AldaVo.Modeler
{
    class QFNModeler : ModelerBase, IModeler
    {
        Transform globalTrsf;
        OCCShape assembly;
        ModelDefinition_QFN m_modelDefinition;
        public QFNModeler()
        {
            m_document = new OCCDocument();
            m_shapeManager = new ShapeManager();
            m_modelDefinition = new ModelDefinition_QFN();
        }

        /// <summary>
        /// Returns false before any geometry is made when the parameters fail to load. Otherwise it
        /// reports the export result.
        /// </summary>
        public bool CreateStepModel(string parameter, string fileName)
        {
            if (!m_modelDefinition.LoadModelParameters(parameter))
                return false;

            globalTrsf = new Transform();

            // No z lift here: the body is raised by the standoff inside CreateBody, while the pins
            // and pad are placed from the base plane.
            globalTrsf.SetTranslate(new Vec3D(-m_modelDefinition.BodyWidth/2, -m_modelDefinition.BodyLength/2, 0));

            assembly = m_document.CreateAssembly(System.IO.Path.GetFileName(fileName));

            CreateBody();
            CreatePins();

            return m_document.ExportToStep(fileName);
        }

        /// <summary>
        /// Body height excludes the standoff so that, once raised by the standoff, its top is at
        /// Height. Height 0.9 and standoff 0.05 give a 0.85 box spanning 0.05 to 0.9.
        /// </summary>
        void CreateBody()
        {
            var bodyHeight = m_modelDefinition.Height - m_modelDefinition.StandoffHeight;

            var bodyShape = m_shapeManager.CreateBox(m_modelDefinition.BodyWidth, m_modelDefinition.BodyLength, bodyHeight);
            // All four corners are chamfered only when the chamfer is positive and smaller than
            // both body dimensions. Otherwise the box keeps square corners.
            if (m_modelDefinition.ChamferCorner > 0
                && m_modelDefinition.ChamferCorner < m_modelDefinition.BodyWidth
                && m_modelDefinition.ChamferCorner < m_modelDefinition.BodyLength)
            {
                // top left
                ChamferRectangeShape(ref bodyShape, m_modelDefinition.BodyWidth, m_modelDefinition.BodyLength, bodyHeight, m_modelDefinition.ChamferCorner, ChamferCorner.eTopLeft);
                // other

                ChamferRectangeShape(ref bodyShape, m_modelDefinition.BodyWidth, m_modelDefinition.BodyLength, bodyHeight, m_modelDefinition.ChamferCorner, ChamferCorner.eBottomLeft);
                ChamferRectangeShape(ref bodyShape, m_modelDefinition.BodyWidth, m_modelDefinition.BodyLength, bodyHeight, m_modelDefinition.ChamferCorner, ChamferCorner.eTopRight);
                ChamferRectangeShape(ref bodyShape, m_modelDefinition.BodyWidth, m_modelDefinition.BodyLength, bodyHeight, m_modelDefinition.ChamferCorner, ChamferCorner.eBottomRight);
            }


            Transform trsf = new Transform();

            trsf.SetTranslate(new Vec3D(0, 0, m_modelDefinition.StandoffHeight));

            m_shapeManager.TransformShape(bodyShape, trsf);

            // GetHoleHeight is a fixed 0.1, so the hole depends on a positive BodyWidth through
            // GetHoleRadius.
            if (m_modelDefinition.GetHoleHeight() > 0.0 && m_modelDefinition.GetHoleRadius() > 0.0)
            {
                // The mark inset is a sixth of the body width and is passed for both the x and y
                // distances. BodyWidth 6 gives 1 for each before it and PinMarkLocation go to
                // CalculateMarkToLeft and CalculateMarkToTop.
                double toLeft = m_modelDefinition.BodyWidth / 6;
                double markX = CalculateMarkToLeft(m_modelDefinition.BodyWidth, toLeft, m_modelDefinition.PinMarkLocation);
                double markY = CalculateMarkToTop(m_modelDefinition.BodyLength, toLeft, m_modelDefinition.PinMarkLocation);



                // markY is measured from the far y edge, hence BodyLength minus markY. The hole
                // starts 0.1 below the top face and runs up to it.
                Point3D ptHolePos = new Point3D(markX, m_modelDefinition.BodyLength - markY, m_modelDefinition.Height - m_modelDefinition.GetHoleHeight());
                OCCShape cylinder = m_shapeManager.CreateCylinder(ptHolePos, m_modelDefinition.GetHoleRadius(), new Vec3D(0, 0, m_modelDefinition.GetHoleHeight()));
                
                // The cut is skipped if the cylinder could not be built, leaving the body whole.
                if (m_shapeManager.IsValid(cylinder))
                {
                    bodyShape = m_shapeManager.CreateBoolShape(bodyShape, cylinder, BooleanOperation.eCut);
                }

                // A disc 0.001 above the hole floor gives the mark a white face. It is placed in
                // the assembly only when the document accepts it.
                Point3D ptTopHoleCircle = new Point3D(markX, m_modelDefinition.BodyLength - markY, m_modelDefinition.Height - m_modelDefinition.GetHoleHeight() + 0.001);
                OCCShape circle = m_shapeManager.CreateCircle(ptTopHoleCircle, m_modelDefinition.GetHoleRadius(), new Vec3D(0, 0, 1));
                OCCShape circleFace = m_shapeManager.CreateFace(circle);
                if (m_document.AddShape(circleFace))
                {
                    m_document.SetShapeColor(circleFace, 1, 1, 1);
                    m_document.AddShape(assembly, circleFace, globalTrsf);
                }
            }

            // The body is added after the chamfers and the hole cut, so its final shape includes
            // both.
            m_document.AddShape(bodyShape, "Body", 0.2, 0.2, 0.2);

            m_document.AddShape(assembly, bodyShape, globalTrsf);
        }

        /// <summary>
        /// Lead and pad thickness is the standoff, or 0.001 when the standoff is zero or negative.
        /// </summary>
        void CreatePins()
        {
            double pinHeight = 0.001;
            if (m_modelDefinition.StandoffHeight > 0)
                pinHeight = m_modelDefinition.StandoffHeight;

            double chamferLength = 0.35;
            // The pad is built only when both of its sides exceed the 0.35 chamfer. Its five-point
            // outline replaces the corner at (0, ThermalLength) with a 0.35 bevel, so a 2 by 2 pad
            // has the vertices (0.35, 2) and (0, 1.65).
            if (m_modelDefinition.ThermalLength > chamferLength && m_modelDefinition.ThermalWidth > chamferLength)
            {
                PointList ptList = new PointList();
                ptList.Add(new Point3D(0, 0, 0));
                ptList.Add(new Point3D(m_modelDefinition.ThermalWidth, 0, 0));
                ptList.Add(new Point3D(m_modelDefinition.ThermalWidth, m_modelDefinition.ThermalLength, 0));
                ptList.Add(new Point3D(chamferLength, m_modelDefinition.ThermalLength, 0));
                ptList.Add(new Point3D(0, m_modelDefinition.ThermalLength - chamferLength, 0));

                OCCShape thermalLGShape = m_shapeManager.CreateFace(ptList);
                thermalLGShape = m_shapeManager.CreatePrism(thermalLGShape, new Vec3D(0, 0, pinHeight));

                m_document.AddShape(thermalLGShape, "Thermal Shape", 0.8, 0.8, 0.8);

                Transform transformLG = new Transform();
                // With a standoff, the pad rises from z 0 by the standoff. Without one, it is
                // moved below z 0 by its 0.001 thickness.
                if (m_modelDefinition.StandoffHeight > 0)
                    transformLG.SetTranslate(new Vec3D(-m_modelDefinition.ThermalWidth / 2, -m_modelDefinition.ThermalLength / 2, 0));
                else
                    transformLG.SetTranslate(new Vec3D(-m_modelDefinition.ThermalWidth / 2, -m_modelDefinition.ThermalLength / 2, -pinHeight));

                m_document.AddShape(assembly, thermalLGShape, transformLG);
            }

            // With no leads on either axis, only the pad is produced.
            if (m_modelDefinition.PinCountE == 0 && m_modelDefinition.PinCountD == 0)
                return;

            // The lead is the union of two prisms. The first is a flat foot LeadLength + pinHeight
            // long, shifted back by pinHeight in x and extruded up by pinHeight. The second is a
            // PinHeight by LeadWidth face, turned 3π/2 about Y and extruded pinHeight toward -x.
            // Each part is moved and extruded only if its face is valid.
            OCCShape pinLGFace = CreateRetangleFace(m_modelDefinition.LeadLength + pinHeight, m_modelDefinition.LeadWidth);

            if (m_shapeManager.IsValid(pinLGFace))
            {
                Transform pinLG = new Transform();
                pinLG.SetTranslate(new Vec3D(-pinHeight, 0, 0));
                m_shapeManager.TransformShape(pinLGFace, pinLG);
                pinLGFace = m_shapeManager.CreatePrism(pinLGFace, new Vec3D(0, 0, pinHeight));
            }

            OCCShape pinHeightFace = CreateRetangleFace(m_modelDefinition.PinHeight, m_modelDefinition.LeadWidth);
            if (m_shapeManager.IsValid(pinHeightFace))
            {
                Transform pinRotation = new Transform();
                pinRotation.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 1, 0), 3 * Math.PI / 2);
                m_shapeManager.TransformShape(pinHeightFace, pinRotation);
                pinHeightFace = m_shapeManager.CreatePrism(pinHeightFace, new Vec3D(-pinHeight, 0, 0));
            }

            OCCShape pinShape = m_shapeManager.CreateBoolShape(pinLGFace, pinHeightFace, BooleanOperation.eUnion);

            if (m_shapeManager.IsValid(pinShape))
            {
                m_document.AddShape(pinShape);
                m_document.SetShapeName(pinShape, "Pin Shape");
                m_document.SetShapeColor(pinShape, .8, .8, .8);

                // Leads on the D count are spaced by PitchD over BodyLength, and lead i sits at
                // endOffset + PitchD*i - LeadWidth/2. For example, endOffset 0.9, PitchD 0.5,
                // LeadWidth 0.25 and i 2 give 1.775.
                var endOffset = getEndOverhang(m_modelDefinition.BodyLength, m_modelDefinition.PitchD, m_modelDefinition.LeadWidth, m_modelDefinition.PinCountD);

                for (int i = 0; i < m_modelDefinition.PinCountD; i++)
                {
                    Transform childTrsf = new Transform();
                    childTrsf.Multiply(globalTrsf);

                    Transform placementTrsf = new Transform();
                    var offset = endOffset + m_modelDefinition.PitchD*i - m_modelDefinition.LeadWidth/2;
                    placementTrsf.SetTranslate(new Vec3D(0, offset, 0));

                    childTrsf.Multiply(placementTrsf);

                    m_document.AddShape(assembly, pinShape, childTrsf);

                    // The opposite lead is the same placement preceded by a half turn about Z.
                    // Because the global transform centres the package on the origin, this puts
                    // the lead on the other side.
                    Transform rotationLeftSide = new Transform();
                    rotationLeftSide.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), Math.PI);

                    rotationLeftSide.Multiply(globalTrsf);
                    rotationLeftSide.Multiply(placementTrsf);

                    m_document.AddShape(assembly, pinShape, rotationLeftSide);
                }

                // E-side leads use BodyWidth and PitchE and add half the lead width instead of
                // subtracting it. They are given a quarter turn about Z after placement.
                endOffset = getEndOverhang(m_modelDefinition.BodyWidth, m_modelDefinition.PitchE, m_modelDefinition.LeadWidth, m_modelDefinition.PinCountE);

                for (int i = 0; i < m_modelDefinition.PinCountE; i++)
                {
                    Transform transformUpPin = new Transform();
                    transformUpPin.Multiply(globalTrsf);

                    Transform placement = new Transform();
                    var offset = endOffset + m_modelDefinition.PitchE*i + m_modelDefinition.LeadWidth/2;
                    placement.SetTranslate(new Vec3D(offset,0,0));

                    transformUpPin.Multiply(placement);

                    Transform rotationUpPin = new Transform();
                    rotationUpPin.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), Math.PI / 2);
                    transformUpPin.Multiply(rotationUpPin);


                    m_document.AddShape(assembly, pinShape, transformUpPin);

                    // Opposite-side copy: a half turn about Z placed in front of the whole
                    // placement chain.
                    Transform transformDownPin = new Transform();
                    transformDownPin.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), Math.PI);
                    transformDownPin.Multiply(globalTrsf);
                    transformDownPin.Multiply(placement);
                    transformDownPin.Multiply(rotationUpPin);

                    m_document.AddShape(assembly, pinShape, transformDownPin);
                }
            }
        }
    }
}
