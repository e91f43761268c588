/*
 * Builds a STEP model of a ball grid array: a box body raised by the standoff, an optional
 * cylindrical pocket with a white disk at its floor, and a grid of identical spheres below.
 * CreateStepModel loads the dimensions and sets the centring transform and assembly that
 * CreateBody and CreateBalls then place shapes into, so both must run after it, and export comes
 * last.
 */
using System;
using System.Linq;
using System.IO;

using ADOCCWrapper;

namespace AldaVo
{
    class BGAModeler : ModelerBase, IModeler
    {
        Transform globalTrsf;
        OCCShape assembly;
        ModelDefinition_BGA m_modelDefinition;

        public BGAModeler()
        {
            m_document = new OCCDocument();
            m_shapeManager = new ShapeManager();
            m_modelDefinition = new ModelDefinition_BGA();
        }

        public bool CreateStepModel(string parameter, string fileName)
        {
            if (!m_modelDefinition.LoadModelParameters(parameter))
                return false;

            // Every placed part is shifted by half the body size so the body's XY centre sits at
            // the origin; for example, a 10 by 12 body spans x -5..5 and y -6..6.
            globalTrsf = new Transform();
            globalTrsf.SetTranslate(new Vec3D(-m_modelDefinition.BodyWidth / 2, -m_modelDefinition.BodyLength / 2, 0));

            assembly = m_document.CreateAssembly(Path.GetFileName(fileName));
            CreateBody();
            CreateBalls();

            return m_document.ExportToStep(fileName);
        }

        private void CreateBody()
        {
            // The box is Height minus StandoffHeight tall and is lifted by StandoffHeight, so its
            // top lands exactly at Height and the gap below leaves room for the balls.
            OCCShape body = m_shapeManager.CreateBox(m_modelDefinition.BodyWidth, m_modelDefinition.BodyLength, m_modelDefinition.Height - m_modelDefinition.StandoffHeight);
            Transform trsf = new Transform();
            trsf.SetTranslate(new Vec3D(0,0,m_modelDefinition.StandoffHeight));
            m_shapeManager.TransformShape(body, trsf);

            if ((m_modelDefinition.GetHoleHeight() > 0) && (m_modelDefinition.GetHoleRadius()>0) )
            {
                // The pocket is measured from the left edge and down from the top edge (BodyLength
                // - HoleToTop), and it starts HoleHeight below the body top so the cylinder
                // reaches the top face.
                Point3D p1 = new Point3D(m_modelDefinition.GetHoleToLeft(), m_modelDefinition.BodyLength - m_modelDefinition.GetHoleToTop(), m_modelDefinition.Height - m_modelDefinition.GetHoleHeight());
                OCCShape cylShape = m_shapeManager.CreateCylinder(p1, m_modelDefinition.GetHoleRadius(), new Vec3D(0, 0, m_modelDefinition.GetHoleHeight()));
                if (m_shapeManager.IsValid(cylShape))
                    body = m_shapeManager.CreateBoolShape(body, cylShape, BooleanOperation.eCut);
                
                // The disk sits 0.001 above the pocket floor, so it is not coplanar with the cut
                // face.
                Point3D center = new Point3D(m_modelDefinition.GetHoleToLeft(), m_modelDefinition.BodyLength - m_modelDefinition.GetHoleToTop(), m_modelDefinition.Height - m_modelDefinition.GetHoleHeight()+0.001);
                OCCShape cirShape = m_shapeManager.CreateCircle(center, m_modelDefinition.GetHoleRadius(), new Vec3D(0, 0, 1));
                OCCShape cirFace = m_shapeManager.CreateFace(cirShape);
                if (m_document.AddShape(cirFace) == true)
                {
                    m_document.SetShapeColor(cirFace, 1, 1, 1);
                    m_document.AddShape(assembly, cirFace, globalTrsf);
                }
            }

            m_document.AddShape(body);
            m_document.SetShapeColor(body, 0.2, 0.2, 0.2);
            m_document.SetShapeName(body, "Body");
            m_document.AddShape(assembly, body, globalTrsf);
        }

        private void CreateBalls()
        {
            char[] splitc ={ ',' };
            // Entries are compared as exact text against pad numbers, so a space around a comma
            // keeps that pad from being skipped.
            string[] ballPadsNums = m_modelDefinition.TrimmedPins.Split(splitc);

            OCCShape ball = m_shapeManager.CreateSphere(m_modelDefinition.BallDiameter/2);
            m_document.AddShape(ball);
            m_document.SetShapeName(ball, "ball");
            m_document.SetShapeColor(ball, 0.8, 0.8, 0.8);

            double endOverhang_x = getEndOverhang(m_modelDefinition.ColumnWidth, m_modelDefinition.Pitch, m_modelDefinition.BallDiameter, m_modelDefinition.ColumnCount);
            double endOverhang_y = getEndOverhang(m_modelDefinition.RowWidth, m_modelDefinition.Pitch, m_modelDefinition.BallDiameter, m_modelDefinition.RowCount);
            for (Int32 i = 0; i < m_modelDefinition.RowCount; i++)
            {
                for (Int32 j = 0; j < m_modelDefinition.ColumnCount; j++)
                {
                     // Pads are numbered row by row from 0; with 10 columns, row 2, column 3 is
                     // pad 23.
                     Int32 padNumber = i * m_modelDefinition.ColumnCount + j ;
                     if (ballPadsNums.Contains(padNumber.ToString()))
                        continue;

                    Transform trsf0 = new Transform();
                    trsf0.Multiply(globalTrsf);
                    Transform trsf1 = new Transform();
                    double tx = endOverhang_x + m_modelDefinition.Pitch * j + (m_modelDefinition.BodyWidth - m_modelDefinition.ColumnWidth) / 2;    
                    // Row 0 gets the largest y offset, so rows run from the top edge downward;
                    // with 3 rows and pitch 1, row 0 is offset by 2 and row 2 by 0. The
                    // half-difference terms centre the ball span inside the body.
                    double ty = endOverhang_y + m_modelDefinition.Pitch * (m_modelDefinition.RowCount - i - 1) + (m_modelDefinition.BodyLength - m_modelDefinition.RowWidth) / 2; 
                    // A z of half the diameter puts each ball's lowest point on the z = 0 plane.
                    trsf1.SetTranslate(new Vec3D(tx, ty, m_modelDefinition.BallDiameter / 2));
                    trsf0.Multiply(trsf1);

                    // add ball to body
                    m_document.AddShape(assembly, ball, trsf0);
                }
            }
        }
    }
}
