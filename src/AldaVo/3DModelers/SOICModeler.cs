/*
 * Builds a STEP file for a gull-wing package: CreateStepModel loads the parameter string into the
 * SOIC definition, then prepares a centring transform and a named assembly. CreateBody and
 * CreateLeaders build shapes, add them to the document and place instances in that assembly. Every
 * placement is combined with globalTrsf, so both fields must be set before those two methods run.
 * The export result becomes the return value, and a failed parameter load returns false before
 * anything is built.
 */
using System;
using ADOCCWrapper;
using System.IO;

namespace AldaVo
{
    class SOICModeler : ModelerBase, IModeler
    {
        /// <summary>
        /// Reset on each CreateStepModel call to a shift of minus half BodyWidth and minus half
        /// BodyLength, so geometry built from the origin ends up centred on the XY origin.
        /// </summary>
        ADOCCWrapper.Transform globalTrsf;
        /// <summary>
        /// Created once per export and named after the file name without its directory; body, hole
        /// disk and leader instances are added into it.
        /// </summary>
        ADOCCWrapper.OCCShape assembly;
        AldaVo.ModelDefinition_SOIC m_modelDefinition;

        /// <summary>
        /// The document and shape manager live on the base class; the definition starts empty and
        /// is filled by CreateStepModel.
        /// </summary>
        public SOICModeler()
        {
            m_document = new ADOCCWrapper.OCCDocument();
            m_shapeManager = new ADOCCWrapper.ShapeManager();
            m_modelDefinition = new AldaVo.ModelDefinition_SOIC();
        }

        public bool CreateStepModel(string parameter, string fileName)
        {
            // A load failure returns before the document, assembly or output file is touched.
            if( !m_modelDefinition.LoadModelParameters(parameter) )
            {
                return false;
            }

            globalTrsf = new ADOCCWrapper.Transform();

            // Example: BodyWidth 3.9 and BodyLength 4.9 give a translation of (-1.95, -2.45, 0).
            globalTrsf.SetTranslate(new ADOCCWrapper.Vec3D(-m_modelDefinition.BodyWidth / 2, -m_modelDefinition.BodyLength / 2, 0));

            assembly = m_document.CreateAssembly(Path.GetFileName(fileName));

            // Both calls read globalTrsf and assembly, so they have to follow the two assignments
            // above.
            CreateBody();
            CreateLeaders();

            return m_document.ExportToStep(fileName);
        }

        /// <summary>
        /// Stacks three sections (tapered bottom, straight middle, tapered top), cuts an optional
        /// chamfer and an optional marker hole, then adds the result to the assembly.
        /// </summary>
        void CreateBody()
        {
            double Height = m_modelDefinition.Height;
            double StandoffHeight = m_modelDefinition.StandoffHeight;
            double BodyWidth = m_modelDefinition.BodyWidth;
            double BodyLength = m_modelDefinition.BodyLength;

            double BodyHeight = m_modelDefinition.GetBodyHeight();
            double TopBodyHeight = m_modelDefinition.GetTopBodyHeight();
            double MidBodyHeight = m_modelDefinition.GetMidBodyHeight();
            double BotBodyHeight = m_modelDefinition.GetBotBodyHeight();
            double DraftAngle = m_modelDefinition.DraftAngle;
            double Chamfer = m_modelDefinition.Chamfer;
            double Fillet = m_modelDefinition.Fillet;
            double HoleHeight = m_modelDefinition.GetHoleHeight();
            double HoleRadius = m_modelDefinition.GetHoleRadius();
            double HoleToLeft = m_modelDefinition.GetHoleToLeft();
            double HoleToTop = m_modelDefinition.GetHoleToTop();

            ADOCCWrapper.OCCShape midBody = m_shapeManager.CreateBox(BodyWidth, BodyLength, MidBodyHeight);
            ADOCCWrapper.Transform shapeToBot = new ADOCCWrapper.Transform();

            // The straight section's base is lifted to StandoffHeight + BotBodyHeight; for
            // example, standoff 0.1 and bottom 0.6 put it at z 0.7.
            shapeToBot.SetTranslate(new ADOCCWrapper.Vec3D(0, 0, StandoffHeight + BotBodyHeight));
            m_shapeManager.TransformShape(midBody, shapeToBot);

            ADOCCWrapper.OCCShape topFaceMidBody = m_shapeManager.GetFaceFromBox(midBody, BoxFace.eTop);
            ADOCCWrapper.OCCShape botFaceMidBody = m_shapeManager.GetFaceFromBox(midBody, BoxFace.eBottom);

            // The top and bottom sections are tapered extrusions of the box's top and bottom
            // faces, going up by TopBodyHeight and down by BotBodyHeight with the same DraftAngle.
            ADOCCWrapper.OCCShape topBody = m_shapeManager.CreateDraftShape(topFaceMidBody, new ADOCCWrapper.Vec3D(0, 0, TopBodyHeight), DraftAngle);
            ADOCCWrapper.OCCShape botBody = m_shapeManager.CreateDraftShape(botFaceMidBody, new ADOCCWrapper.Vec3D(0, 0, -BotBodyHeight), DraftAngle);

            ADOCCWrapper.OCCShape finalBody = m_shapeManager.CreateBoolShape(topBody, midBody, BooleanOperation.eUnion);
            finalBody = m_shapeManager.CreateBoolShape(finalBody, botBody, BooleanOperation.eUnion);

            // The chamfer is cut only when it is positive and smaller than both the body width and
            // the top section height; otherwise the body keeps a square edge.
            if (Chamfer > 0 && Chamfer < BodyWidth && Chamfer < TopBodyHeight)
            {
                ADOCCWrapper.PointList points = new ADOCCWrapper.PointList();

                // The triangle lies in the y = 0 plane at the x = 0 top edge; with Height 1.75 and
                // Chamfer 0.2 its corners are (0,0,1.55), (0,0,1.75) and (0.2,0,1.75).
                points.Add(new ADOCCWrapper.Point3D(0, 0, Height - Chamfer));
                points.Add(new ADOCCWrapper.Point3D(0, 0, Height));
                points.Add(new ADOCCWrapper.Point3D(Chamfer, 0, Height));

                ADOCCWrapper.OCCShape chamferLeftTopProfile = m_shapeManager.CreateFace(points);

                // Extruding the triangle along the full BodyLength makes the cut remove the whole
                // top edge on the x = 0 side.
                ADOCCWrapper.OCCShape chamferLeftTopPrism = m_shapeManager.CreatePrism(chamferLeftTopProfile, new ADOCCWrapper.Vec3D(0, BodyLength, 0));

                finalBody = m_shapeManager.CreateBoolShape(finalBody, chamferLeftTopPrism, BooleanOperation.eCut);
            }

            // A fillet is applied only when it is positive and no larger than the middle section
            // height.
            if (Fillet > 0 && Fillet <= MidBodyHeight) //Fillet in middle body
            {
                m_shapeManager.FilletShape(finalBody, Fillet);
            }

            if (HoleHeight > 0 && HoleRadius > 0)
            {
                // The hole centre sits HoleToLeft from x = 0 and HoleToTop below y = BodyLength,
                // and the cylinder rises HoleHeight from Height - HoleHeight up to the top
                // surface.
                ADOCCWrapper.Point3D HoleBotCenter = new ADOCCWrapper.Point3D(HoleToLeft, BodyLength - HoleToTop, Height - HoleHeight);
                ADOCCWrapper.OCCShape holeShape = m_shapeManager.CreateCylinder(HoleBotCenter, HoleRadius, new ADOCCWrapper.Vec3D(0, 0, HoleHeight));

                // The cut happens only for a valid cylinder, but the white disk below is still
                // added whether or not the cut was made.
                if (m_shapeManager.IsValid(holeShape))
                {
                    finalBody = m_shapeManager.CreateBoolShape(finalBody, holeShape, BooleanOperation.eCut);
                }

                ADOCCWrapper.OCCShape holeTopCylinder = m_shapeManager.CreateCircle(HoleBotCenter, HoleRadius, new ADOCCWrapper.Vec3D(0, 0, 1));

                ADOCCWrapper.OCCShape holeTopFace = m_shapeManager.CreateFace(holeTopCylinder);

                if (m_document.AddShape(holeTopFace))
                {
                    m_document.SetShapeColor(holeTopFace, 1, 1, 1);

                    ADOCCWrapper.Transform holeTopTrsf = new Transform();
                    // The disk is drawn at the hole floor and raised 0.001 in z, so it sits just
                    // above that floor instead of coinciding with it.
                    holeTopTrsf.SetTranslate(new Vec3D(0, 0, 0.001));
                    holeTopTrsf.Multiply(globalTrsf);

                    m_document.AddShape(assembly, holeTopFace, holeTopTrsf);
                }
            }

            // The body is placed with globalTrsf alone, since it was already built at its final
            // height.
            m_document.AddShape(finalBody);
            m_document.SetShapeColor(finalBody, 0.2, 0.2, 0.2);

            m_document.SetShapeName(finalBody, "Body");

            m_document.AddShape(assembly, finalBody, globalTrsf);
        }

        /// <summary>
        /// Adds a 10 by 10 square face in the z = 0 plane, with one corner at the origin, under the
        /// name XOY and colour 0,0,0.
        /// </summary>
        void CreateXOYPlane()
        {
            ADOCCWrapper.PointList points = new ADOCCWrapper.PointList();

            points.Add(new ADOCCWrapper.Point3D(0, 0, 0));
            points.Add(new ADOCCWrapper.Point3D(10, 0, 0));
            points.Add(new ADOCCWrapper.Point3D(10, 10, 0));
            points.Add(new ADOCCWrapper.Point3D(0, 10, 0));

            ADOCCWrapper.OCCShape xoyPlane = m_shapeManager.CreateFace(points);

            m_document.AddShape(xoyPlane, "XOY", 0, 0, 0);
        }

        void CreateMirrorBox()
        {
            ADOCCWrapper.Transform transform = new ADOCCWrapper.Transform();

            // The mirror plane passes through the origin with normal +Y, which reflects y to -y.
            transform.SetMirrorByPlane(new ADOCCWrapper.Point3D(0, 0, 0), new ADOCCWrapper.Vec3D(0.0, 1.0, 0.0));

            ADOCCWrapper.OCCShape box = m_shapeManager.CreateBox(10, 20, 30);

            // Adds a 10 by 20 by 30 box, mirrors it across that plane, then adds it to the
            // document a second time.
            m_document.AddShape(box);

            m_shapeManager.TransformShape(box, transform);

            m_document.AddShape(box);
        }

        /// <summary>
        /// Builds one leader shape and places it once per pin: left-side pins are rotated to face
        /// -X at x = 0, right-side pins face +X at x = BodyWidth.
        /// </summary>
        void CreateLeaders()
        {
            // With no pins, neither the leader shape nor any pin instance is added.
            if (m_modelDefinition.PinCount == 0)
            {
                return;
            }

            double PinLength = m_modelDefinition.GetPinLength();
            double LeadLength = m_modelDefinition.LeadLength;
            //sweep path of the leader
            double pinAlpha = m_modelDefinition.AlphaAngle;
            double pinBeta = m_modelDefinition.AlphaAngle;

            // The last argument is Height - TopBodyHeight - (MidBodyHeight - LeadThickness) / 2;
            // for example, 1.75 - 0.6 - (0.4 - 0.2) / 2 = 1.05.
            ADOCCWrapper.OCCShape leader = CreatePin(PinLength, LeadLength, pinAlpha, pinBeta, m_modelDefinition.LeadThickness, m_modelDefinition.LeadWidth, m_modelDefinition.Height - m_modelDefinition.GetTopBodyHeight() - (m_modelDefinition.GetMidBodyHeight() - m_modelDefinition.LeadThickness) / 2);

            m_document.AddShape(leader);
            m_document.SetShapeName(leader, "Leader");
            m_document.SetShapeColor(leader, 0.8, 0.8, 0.8);

            // Each side's end offset is computed from that side's own pin count, so the left and
            // right rows are laid out independently.
            double endOverhang = getEndOverhang(m_modelDefinition.BodyLength, m_modelDefinition.Pitch, m_modelDefinition.LeadWidth, m_modelDefinition.GetLeftPinCount());

            for (int i = 0; i < m_modelDefinition.GetLeftPinCount(); ++i)
            {
                ADOCCWrapper.Transform trsf0 = new ADOCCWrapper.Transform();

                trsf0.Multiply(globalTrsf);

                ADOCCWrapper.Transform trsf1 = new ADOCCWrapper.Transform();

                // Pin i sits at the side's end offset plus i pitches; for example, offset 0.545
                // and pitch 1.27 put pin 2 at y 3.085.
                double y = endOverhang + m_modelDefinition.Pitch * i;

                trsf1.SetTranslate(new Vec3D(0, y, 0));

                trsf0.Multiply(trsf1);

                Transform trsfz = new Transform();

                // A half turn about the Z axis through the origin flips the leader so it points
                // away from the x = 0 side.
                trsfz.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), Math.PI);

                trsf0.Multiply(trsfz);

                m_document.AddShape(assembly, leader, trsf0);
            }

            endOverhang = getEndOverhang(m_modelDefinition.BodyLength, m_modelDefinition.Pitch, m_modelDefinition.LeadWidth, m_modelDefinition.GetRightPinCount());

            for (int i = 0; i < m_modelDefinition.GetRightPinCount(); ++i)
            {
                ADOCCWrapper.Transform trsf0 = new ADOCCWrapper.Transform();

                double y = endOverhang + m_modelDefinition.Pitch * i;

                // Right-side pins need no rotation; they are shifted to x = BodyWidth before
                // centring.
                trsf0.SetTranslate(new Vec3D(m_modelDefinition.BodyWidth, y, 0));

                trsf0.Multiply(globalTrsf);
                
                m_document.AddShape(assembly, leader, trsf0);
            }
        }
    }
}
