/*
 * Builds a STEP model of a grid-array package. CreateStepModel loads the parameters and sets a
 * global transform that centres the body in XY and raises it by StandoffHeight. It then builds the
 * body, with an optional shallow marker hole and a white disc, before the pins, and exports the
 * document. A single pin shape is added once and placed in the assembly at every grid position
 * whose index is not listed as trimmed.
 */
using System;
using System.Linq;
using ADOCCWrapper;
using IXTEVIO;
using System.IO;

namespace AldaVo.Modeler
{
    class LGAModeler : ModelerBase, IModeler
    {
        private readonly Transform _globalTransform;
        private OCCShape _assembly;
        private readonly LGAModelDefinition _modelDefinition;

        public LGAModeler()
        {
            _globalTransform = new Transform();
            _modelDefinition = new LGAModelDefinition();

        }

        public bool CreateStepModel(string parameter, string fileName)
        {
            if (!_modelDefinition.LoadModelParameters(parameter)) return false;

            // The Z offset lifts the body so it starts at StandoffHeight, leaving room for the
            // pins below it.
            _globalTransform.SetTranslate(new Vec3D(-_modelDefinition.BodyWidth / 2, -_modelDefinition.BodyLength / 2, _modelDefinition.StandoffHeight));
            _assembly = m_document.CreateAssembly(System.IO.Path.GetFileName(fileName));

            CreateBody();
            CreateLeaders();

            return m_document.ExportToStep(fileName);
        }

        private OCCShape CreatePin()
        {
            double pinDiameter = _modelDefinition.PinDiameter;

            OCCShape pin;
            // A positive PinWidth selects a square pin with PinDiameter as its side; otherwise the
            // pin is round with that diameter.
            if (_modelDefinition.PinWidth > 0)
            {
                pin = m_shapeManager.CreateBox(pinDiameter, pinDiameter, _modelDefinition.StandoffHeight);
            }
            else
            {
                pin = m_shapeManager.CreateCylinder(new Point3D(pinDiameter / 2, pinDiameter / 2, 0), pinDiameter / 2, new Vec3D(0, 0, _modelDefinition.StandoffHeight));
            }

            Transform center = new Transform();
            // Centres the pin on the XY origin and drops it by StandoffHeight. After the global Z
            // offset, each instance spans 0 to StandoffHeight, directly under the body.
            center.SetTranslate(new Vec3D(-pinDiameter / 2, -pinDiameter / 2, -_modelDefinition.StandoffHeight));

            m_shapeManager.TransformShape(pin, center);


            m_document.AddShape(pin);
            m_document.SetShapeName(pin, "pinShape");
            m_document.SetShapeColor(pin, 0.8, 0.8, 0.8);

            return pin;
        }

        private void CreateLeaders()
        {
            var stringSeparators = new[] { "," };

            // Entries are compared as exact strings, so a space beside a number stops it from
            // matching.
            string[] trimmedPins = _modelDefinition.TrimmedPins.Split(stringSeparators, StringSplitOptions.None);

            OCCShape pin = CreatePin();

            // Centres the grid: width 5, 4 columns and pitch 1 give (5 - 3) / 2 = 1, so the
            // columns sit at 1, 2, 3 and 4.
            double initX = (_modelDefinition.BodyWidth - (_modelDefinition.ColumnstCount - 1) * _modelDefinition.Pitch) / 2;
            double initY = (_modelDefinition.BodyLength - (_modelDefinition.RowsCount - 1) * _modelDefinition.Pitch) / 2;

            for (int i = 0; i < _modelDefinition.RowsCount; i++)
            {
                for (int j = 0; j < _modelDefinition.ColumnstCount; j++)
                {
                    // Row-major, zero-based numbering: with 3 columns, row 1 column 2 is pin 5.
                    int pinNumber = i * _modelDefinition.ColumnstCount + j;
                    if (trimmedPins.Contains(pinNumber.ToString())) continue;

                    Transform center = new Transform();
                    // A fresh transform per pin combines the global shift with this grid offset,
                    // so the shared pin shape itself is never moved.
                    center.Multiply(_globalTransform);

                    Transform move = new Transform();
                    move.SetTranslate(new Vec3D(initX + j * _modelDefinition.Pitch, initY + i * _modelDefinition.Pitch, 0));

                    center.Multiply(move);

                    m_document.AddShape(_assembly, pin, center);
                }
            }
        }

        private void CreateBody()
        {
            // The height is reduced by StandoffHeight because the global transform adds it back,
            // so the top lands at Height.
            OCCShape body = m_shapeManager.CreateBox(_modelDefinition.BodyWidth, _modelDefinition.BodyLength, _modelDefinition.Height - _modelDefinition.StandoffHeight);

            if (_modelDefinition.GetHoleHeight() > 0 && _modelDefinition.GetHoleRadius() > 0)
            {
                // The pit is placed at the top face minus the hole depth, near the corner at x =
                // BodyWidth/6, y = BodyLength - BodyWidth/6.
                Point3D cilinderP = new Point3D(_modelDefinition.GetHoleToLeft(), _modelDefinition.BodyLength - _modelDefinition.GetHoleToTop(), _modelDefinition.Height - _modelDefinition.StandoffHeight - _modelDefinition.GetHoleHeight());
                OCCShape cilinderShape = m_shapeManager.CreateCylinder(cilinderP, _modelDefinition.GetHoleRadius(), new Vec3D(0, 0, _modelDefinition.GetHoleHeight()));
                // The cut is made only when the cylinder is valid; otherwise the body stays whole,
                // but the disc is still added.
                if (m_shapeManager.IsValid(cilinderShape))
                {
                    body = m_shapeManager.CreateBoolShape(body, cilinderShape, BooleanOperation.eCut);
                }
                

                //Create dash line as defined by Specification

                /// Dash line is a part of assembly
                /// define the line hight
                Point3D dashLineCenter = new Point3D(_modelDefinition.GetHoleToLeft(), _modelDefinition.BodyLength - _modelDefinition.GetHoleToTop(), _modelDefinition.Height - _modelDefinition.StandoffHeight - _modelDefinition.GetHoleHeight()+0.001);
                Vec3D vectorForDashLine = new Vec3D(0, 0, 1); //Set parameter for define the direction
                OCCShape dashLineCircleShape = m_shapeManager.CreateCircle(dashLineCenter, _modelDefinition.GetHoleRadius(), vectorForDashLine);
                OCCShape DashLineFaceShape = m_shapeManager.CreateFace(dashLineCircleShape);

                //Add line to the document
                if (m_document.AddShape(DashLineFaceShape))
                {
                    m_document.SetShapeColor(DashLineFaceShape, 1, 1, 1); //Color of the dash-line
                    m_document.AddShape(_assembly, DashLineFaceShape, _globalTransform); //Add the line as part of assembly
                }

            }

            m_document.AddShape(body);
            m_document.SetShapeName(body, "Body");
            m_document.SetShapeColor(body, 0.2, 0.2, 0.2);
            m_document.AddShape(_assembly, body, _globalTransform);
        }
    }
}
