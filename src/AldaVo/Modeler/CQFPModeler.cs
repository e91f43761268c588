/*
 * Builds a STEP model of a square quad flat package. CreateStepModel loads parameters into the
 * inherited ModelDefinition and sets the inherited GlobalTransform to centre the square body on
 * the origin in X and Y. It then creates the assembly named after the output file, adds the body
 * and the inherited leads, and exports. CreateBody cuts each of the four vertical corners off a
 * box with a triangular prism, so the corner chamfers end short of the outermost pins.
 */
using System;
using System.IO;

using ADOCCWrapper;

namespace AldaVo.Modeler
{
    /// <summary>
    /// Create body and pins
    /// </summary>
    class CQFPModeler : BQFPModeler,IModeler
    {
        /// <summary>
        /// Returns false as soon as the parameter string fails to load, and otherwise returns the
        /// export result. GlobalTransform and Assembly must be set before CreateBody and
        /// CreateLeaders run, because both place their shapes with them.
        /// </summary>
        public bool CreateStepModel(string parameter, string fileName)
        {
            // Load Model Definition
            if (!ModelDefinition.LoadModelParameters(parameter)) return false;

            // cover the bottom 
            GlobalTransform.SetTranslate(new Vec3D(-ModelDefinition.BodyLength / 2, -ModelDefinition.BodyLength / 2, 0));

            // Create Assembly
            Assembly=m_document.CreateAssembly(Path.GetFileName(fileName));

            // Create cad model for body
            CreateBody();

            // Create cad model for leaders
            CreateLeaders(CreatePin());

            // Create step file
            return m_document.ExportToStep(fileName);
        }

        /// <summary>
        /// Create the component body
        /// </summary>
        private void CreateBody()
        {
            // The box is BodyLength square and Height minus StandoffHeight tall, with one corner
            // at the local origin.
            OCCShape bodyShape = m_shapeManager.CreateBox(ModelDefinition.BodyLength, ModelDefinition.BodyLength, ModelDefinition.Height - ModelDefinition.StandoffHeight);

            // This is the distance from the outer edge of the first pin to the outer edge of the
            // last pin on one side. For example, 10 pins at pitch 0.5 with lead width 0.2 give
            // 9*0.5+0.2 = 4.7.
            double totalPinSpanMeasurementD = (ModelDefinition.SidePinCount - 1) * ModelDefinition.Pitch + ModelDefinition.LeadWidth;

            // This is a right triangle at the origin whose two legs run along +X and +Y, each half
            // the body length left over beyond the pin span. For example, BodyLength 7 and span
            // 4.7 give legs of 1.15.
            PointList profileList = new PointList { new Point3D (0,0,0),
                                                    new Point3D (0, (ModelDefinition.BodyLength - totalPinSpanMeasurementD) / 2, 0),
                                                    new Point3D ( (ModelDefinition.BodyLength - totalPinSpanMeasurementD) / 2, 0, 0)
                                                  };
            OCCShape faceShape = m_shapeManager.CreateFace( profileList );
            // The triangle is swept by the full Height along Z, which is taller than the box, so
            // the cut goes through the whole body.
            OCCShape draftShape = m_shapeManager.CreateDraftShape(faceShape, new Vec3D(0, 0, ModelDefinition.Height), 0);

            // Both transforms are reused across the loop. In pass 0 neither is set, so the first
            // prism cuts the corner at the origin unchanged.
            Transform trsfLoc = new Transform(), trsfRot = new Transform();
            for (int sectionIndex = 0; sectionIndex < 4; sectionIndex++)
            {
                // Each case moves the prism to another corner and turns it a further quarter turn
                // clockwise. At (0,L) the legs point +X/-Y, at (L,L) they point -X/-Y, and at
                // (L,0) they point -X/+Y, so every triangle lies inside the box.
                switch (sectionIndex)
                {
                    case 1:
                        trsfLoc.SetTranslate(new Vec3D(0, ModelDefinition.BodyLength, 0));
                        trsfRot.SetRotate(new Point3D(), new Vec3D(0, 0, 1), Math.PI / -2.0);
                        break;
                    case 2:
                        trsfLoc.SetTranslate(new Vec3D(ModelDefinition.BodyLength, ModelDefinition.BodyLength, 0));
                        trsfRot.SetRotate(new Point3D(), new Vec3D(0, 0, 1), Math.PI / -1.0);
                        break;
                    case 3:
                        trsfLoc.SetTranslate(new Vec3D(ModelDefinition.BodyLength, 0, 0));
                        trsfRot.SetRotate(new Point3D(), new Vec3D(0, 0, 1), Math.PI * -1.5);
                        break;
                }

                // The rotation is combined into the corner transform so the prism turns about the
                // origin and then moves to the corner.
                trsfLoc.Multiply(trsfRot);

                // The prism is copied because draftShape is reused in every pass, and transforming
                // it in place would carry one pass's move into the next.
                OCCShape refShape = m_shapeManager.CreateCopy(draftShape);

                m_shapeManager.TransformShape(refShape, trsfLoc);

                // Each cut replaces bodyShape, so the four chamfers build up on the same solid.
                bodyShape = m_shapeManager.CreateBoolShape(bodyShape, refShape, BooleanOperation.eCut);
            }

            // add cad product
            m_document.AddShape(bodyShape);
            m_document.SetShapeName(bodyShape, "Body");
            // The body is coloured dark grey with RGB 0.2 for each channel.
            m_document.SetShapeColor(bodyShape, .2, .2, .2);


            // add to assembly
            m_document.AddShape(Assembly, bodyShape, GlobalTransform);
        }
    }
}
