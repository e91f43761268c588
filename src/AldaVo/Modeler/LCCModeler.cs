/*
 * Builds a STEP model of a rectangular package with pins along all four edges. CreateStepModel
 * loads the parameters, sets a global transform that centres the body in XY, creates an assembly,
 * and then passes the lazily built pin sequence from CreateLeaders to CreateBody. CreateBody cuts
 * a corner marker, half-round edge grooves and every pin out of a body box, and can also add a
 * centred thermal pad. Because CreateLeaders is an iterator, pins are created and added to the
 * document only while CreateBody enumerates them. After that the document is exported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ADOCCWrapper;
using IXTEVIO;
namespace AldaVo.Modeler
{
    class LCCModeler : ModelerBase, IModeler
    {

        /// <summary>
        /// Set on each CreateStepModel call to shift by minus half the width and length, so the
        /// body's XY centre lands at the origin; every shape enters the assembly through it.
        /// </summary>
        private readonly Transform _globalTransform;
        private OCCShape _assembly;
        private readonly LCCModelDefinition _modelDefinition;

        /// <summary>
        /// The document, shape manager, definition and transform are created once per instance and
        /// reused by every call.
        /// </summary>
        public LCCModeler()
        {
            m_document = new OCCDocument();
            m_shapeManager = new ShapeManager();
            _modelDefinition = new LCCModelDefinition();
            _globalTransform = new Transform();
        }

        bool IModeler.CreateStepModel(string parameter, string fileName)
        {
            // Parameters must load first, because every size below reads them; on failure nothing
            // is built and no file is written.
            if (!_modelDefinition.LoadModelParameters(parameter)) return false;
            _globalTransform.SetTranslate(new Vec3D(-_modelDefinition.BodyWidth / 2, -_modelDefinition.BodyLength / 2, 0));
            _assembly = m_document.CreateAssembly(System.IO.Path.GetFileName(fileName));

            // No pin is built here: the iterator runs only when CreateBody enumerates it, and a
            // second enumeration would run it again and add another set of pins.
            IEnumerable<OCCShape> leaders = CreateLeaders();
            CreateBody(leaders);

            return m_document.ExportToStep(fileName);
        }


        /// <summary>
        /// Makes a pin LeadWidth wide, leadLength long and StandoffHeight tall, cuts a half-round
        /// notch of radius LeadWidth/2 into its far end, then shifts it so it is centred on x = 0
        /// and spans y from 0 to leadLength.
        /// </summary>
        private OCCShape CreatePin(double leadLength)
        {
            OCCShape pin = m_shapeManager.CreateBox(_modelDefinition.LeadWidth, leadLength, _modelDefinition.StandoffHeight);

            OCCShape pinCylinder = m_shapeManager.CreateCylinder(
                new Point3D(_modelDefinition.LeadWidth / 2, leadLength, 0),
                _modelDefinition.LeadWidth / 2,
                new Vec3D(0, 0, _modelDefinition.StandoffHeight));

            pin = m_shapeManager.CreateBoolShape(pin, pinCylinder, BooleanOperation.eCut);


            Transform center = new Transform();
            center.SetTranslate(new Vec3D(-_modelDefinition.LeadWidth / 2, 0, 0));

            m_shapeManager.TransformShape(pin, center);

            return pin;
        }

        private IEnumerable<OCCShape> CreateLeaders()
        {
            // Rounded-up half of PinCountE: 5 pins give 3 and 4 pins give 2. The up-side pin at
            // index baseIndex - 1 (the middle one, or the one left of middle for even counts) gets
            // the ident length.
            int baseIndex = _modelDefinition.PinCountE / 2 + ((_modelDefinition.PinCountE % 2 > 0) ? 1 : 0);
            // Two templates; only their copies are placed and added to the document.
            OCCShape pinE = CreatePin(_modelDefinition.LeadLength);
            OCCShape pinE_ident = CreatePin(_modelDefinition.IdentLeadLength);

            // Centres the row of pin centres on the body width. For example, width 5, 4 pins,
            // pitch 1 and lead width 0.4 give (5 - 3.4) / 2 + 0.2 = 1.0, so the centres sit at 1,
            // 2, 3 and 4, symmetric about 2.5.
            double initX = (_modelDefinition.BodyWidth - ((_modelDefinition.PinCountE - 1) * _modelDefinition.Pitch + _modelDefinition.LeadWidth)) / 2 + _modelDefinition.LeadWidth / 2;

            for (int i = 0; i < _modelDefinition.PinCountE; i++)
            {
                //down
                Transform rotate = new Transform();
                // A half turn about Z makes the down-side pins point the opposite way to the
                // up-side ones.
                rotate.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), Math.PI);

                Transform move = new Transform();
                move.SetTranslate(new Vec3D(
                    initX + i * _modelDefinition.Pitch,
                    _modelDefinition.LeadLength,
                    0));
                move.Multiply(rotate);

                OCCShape copy = m_shapeManager.CreateCopy(pinE);
                m_shapeManager.TransformShape(copy, move);

                m_document.AddShape(copy);
                m_document.SetShapeColor(copy, 0.8, 0.8, 0.8);
                m_document.AddShape(_assembly, copy, _globalTransform);
                yield return copy;

                //up
                bool isIdent = i == baseIndex - 1;
                OCCShape upCopy = m_shapeManager.CreateCopy(isIdent ? pinE_ident : pinE);
                // The y offset is BodyLength minus the chosen length, so a longer ident pin starts
                // lower and still ends at the BodyLength edge.
                move.SetTranslate(new Vec3D(
                    initX + i * _modelDefinition.Pitch,
                    _modelDefinition.BodyLength - (isIdent ? _modelDefinition.IdentLeadLength : _modelDefinition.LeadLength),
                    0));
                m_shapeManager.TransformShape(upCopy, move);

                m_document.AddShape(upCopy);
                m_document.SetShapeColor(upCopy, 0.8, 0.8, 0.8);
                m_document.AddShape(_assembly, upCopy, _globalTransform);
                yield return upCopy;
            }

            //left
            Transform sideRotate = new Transform();
            // This turns the template pinE itself. The iterator reaches this line only after every
            // E pin has been yielded, so those pins keep their orientation, and all D pins are
            // copies of the turned template.
            sideRotate.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), -Math.PI / 2);
            m_shapeManager.TransformShape(pinE, sideRotate);

            // The same centring formula as initX, applied along BodyLength with PinCountD.
            double initY = (_modelDefinition.BodyLength - ((_modelDefinition.PinCountD - 1) * _modelDefinition.Pitch + _modelDefinition.LeadWidth)) / 2 + _modelDefinition.LeadWidth / 2;
            for (int i = 0; i < _modelDefinition.PinCountD; i++)
            {
                Transform move = new Transform();
                move.SetTranslate(new Vec3D(
                    _modelDefinition.LeadLength,
                    initY + i * _modelDefinition.Pitch,
                    0));
                Transform rotateZ = new Transform();
                rotateZ.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), Math.PI);

                move.Multiply(rotateZ);

                OCCShape copy = m_shapeManager.CreateCopy(pinE);
                m_shapeManager.TransformShape(copy, move);

                m_document.AddShape(copy);
                m_document.SetShapeColor(copy, 0.8, 0.8, 0.8);
                m_document.AddShape(_assembly, copy, _globalTransform);
                yield return copy;

                //right
                move.SetTranslate(new Vec3D(
                    _modelDefinition.BodyWidth - _modelDefinition.LeadLength,
                    initY + i * _modelDefinition.Pitch,
                    0));
                OCCShape rightCopy = m_shapeManager.CreateCopy(pinE);
                m_shapeManager.TransformShape(rightCopy, move);

                m_document.AddShape(rightCopy);
                m_document.SetShapeColor(rightCopy, 0.8, 0.8, 0.8);
                m_document.AddShape(_assembly, rightCopy, _globalTransform);
                yield return rightCopy;
            }
        }

        /// <summary>
        /// Cuts a full-height cylinder of radius LeadWidth/2 at each pin centre on all four edges;
        /// half of each cylinder lies inside the body, leaving half-round grooves. The initX and
        /// initY formulas match CreateLeaders, so both must change together.
        /// </summary>
        private OCCShape CutCylinders(OCCShape body)
        {
            double initX = (_modelDefinition.BodyWidth - ((_modelDefinition.PinCountE - 1) * _modelDefinition.Pitch + _modelDefinition.LeadWidth)) / 2 + _modelDefinition.LeadWidth / 2;
            for (int i = 0; i < _modelDefinition.PinCountE; i++)
            {
                OCCShape cutCylinder = m_shapeManager.CreateCylinder(
                    new Point3D(initX + i * _modelDefinition.Pitch, 0, 0),
                    _modelDefinition.LeadWidth / 2,
                    new Vec3D(0, 0, _modelDefinition.Height));
                body = m_shapeManager.CreateBoolShape(body, cutCylinder, BooleanOperation.eCut);

                Transform move = new Transform();
                // Shifts the copy by BodyLength to the opposite edge, so one groove is made at y =
                // 0 and one at y = BodyLength for each E pin.
                move.SetTranslate(new Vec3D(0, _modelDefinition.BodyLength, 0));

                OCCShape copy = m_shapeManager.CreateCopy(cutCylinder);
                m_shapeManager.TransformShape(copy, move);

                body = m_shapeManager.CreateBoolShape(body, copy, BooleanOperation.eCut);
            }

            double initY = (_modelDefinition.BodyLength - ((_modelDefinition.PinCountD - 1) * _modelDefinition.Pitch + _modelDefinition.LeadWidth)) / 2 + _modelDefinition.LeadWidth / 2;
            for (int i = 0; i < _modelDefinition.PinCountD; i++)
            {
                OCCShape cilinder = m_shapeManager.CreateCylinder(
                new Point3D(0, initY + i * _modelDefinition.Pitch, 0),
                _modelDefinition.LeadWidth / 2,
                new Vec3D(0, 0, _modelDefinition.Height));
                body = m_shapeManager.CreateBoolShape(body, cilinder, BooleanOperation.eCut);

                Transform move = new Transform();
                move.SetTranslate(new Vec3D(_modelDefinition.BodyWidth, 0, 0));

                OCCShape copy = m_shapeManager.CreateCopy(cilinder);
                m_shapeManager.TransformShape(copy, move);

                body = m_shapeManager.CreateBoolShape(body, copy, BooleanOperation.eCut);
            }

            return body;
        }

        private void CreateBody(IEnumerable<OCCShape> leaders)
        {
            OCCShape body = m_shapeManager.CreateBox(_modelDefinition.BodyWidth, _modelDefinition.BodyLength, _modelDefinition.Height);

            // A right triangle with legs of LeadWidth at the corner (0, BodyLength); extruded to
            // full height with zero draft and cut away, it chamfers that corner as a marker.
            PointList points = new PointList()
                {
                    new Point3D(0, _modelDefinition.BodyLength, 0),
                    new Point3D(_modelDefinition.LeadWidth, _modelDefinition.BodyLength, 0),
                    new Point3D(0, _modelDefinition.BodyLength - _modelDefinition.LeadWidth, 0)
                };

            OCCShape markerShape = m_shapeManager.CreateDraftShape(m_shapeManager.CreateFace(points), new Vec3D(0, 0, _modelDefinition.Height), 0);

            body = m_shapeManager.CreateBoolShape(body, markerShape, BooleanOperation.eCut);

            body = CutCylinders(body);

            // This enumeration is what actually runs CreateLeaders: each pin is added to the
            // document and assembly as it is yielded, then subtracted from the body.
            body = leaders.Aggregate(
                body,
                (current, leader) => m_shapeManager.CreateBoolShape(current, leader, BooleanOperation.eCut)
                );

            // A pad is made only when both dimensions are positive. Its box has a fixed height of
            // 1, is centred in XY, is cut out of the body and is kept as a separate shape.
            if ((_modelDefinition.ThermalLength > 0) && (_modelDefinition.ThermalWidth > 0))
            {
                OCCShape termalShape = m_shapeManager.CreateBox(_modelDefinition.ThermalWidth, _modelDefinition.ThermalLength, 1);

                Transform thermalOffset = new Transform();
                thermalOffset.SetTranslate(new Vec3D((_modelDefinition.BodyWidth - _modelDefinition.ThermalWidth) / 2, (_modelDefinition.BodyLength - _modelDefinition.ThermalLength) / 2, 0));

                m_shapeManager.TransformShape(termalShape, thermalOffset);

                body = m_shapeManager.CreateBoolShape(body, termalShape, BooleanOperation.eCut);

                //add thermal pad shape to the document
                m_document.AddShape(termalShape);
                m_document.SetShapeName(termalShape, "thermalBody");
                m_document.SetShapeColor(termalShape, 0.8, 0.8, 0.8);

                m_document.AddShape(_assembly, termalShape, _globalTransform);
            }

            // The body is added last, after all cuts, in dark grey.
            m_document.AddShape(body);
            m_document.SetShapeName(body, "Body");
            m_document.SetShapeColor(body, 0.2, 0.2, 0.2);
            m_document.AddShape(_assembly, body, _globalTransform);
        }
    }
}
