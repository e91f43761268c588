/*
 * Builds a STEP model of a QFN package with two rows of leads per side. A single lead solid is
 * created once and then placed many times into an assembly. Each placement comes from a transform
 * that a PinsOrder row descriptor produces from a start offset, a pitch, a direction and a count.
 * The shared global transform centres the package on the origin and lifts it by the standoff, so
 * it must be set before any placement: every row and the body are composed with it. The body, with
 * an optional thermal pad cut from it, is added after the leads, and the assembly is then
 * exported.
 */
using System;
using System.IO;
using System.Collections.Generic;
using IXTEVIO;
using ADOCCWrapper;


namespace AldaVo.Modeler
{
    internal class QFN2ROWModeler : ModelerBase, IModeler
    {
        /// <summary>
        /// Set in each CreateStepModel call from the loaded dimensions. Readonly only fixes the
        /// reference; the translation inside is overwritten on each run.
        /// </summary>
        private readonly Transform _globalTransform;
        /// <summary>
        /// Assembly that collects every lead placement and the body. It is recreated for each
        /// export.
        /// </summary>
        private OCCShape _assembly;
        private readonly QFN2ROWModelDefinition _modelDefinition;

        enum Direction
        {
            Horizontal,
            Vertical
        }

        /// <summary>
        /// Describes one row of identical leads: where the first lead sits, the spacing between
        /// leads, the axis they run along and an extra transform applied to each lead.
        /// </summary>
        struct PinsOrder
        {
            readonly double _xOffset;
            readonly double _yOffset;
            readonly double _pitch;
            readonly Direction _direction;
            readonly int _pinsCount;
            readonly Transform _childTransform;
            public PinsOrder(double xOffset, double yOffset, double pitch, Direction direction, int pinsCount, Transform childTransform)
            {
                _xOffset = xOffset;
                _yOffset = yOffset;
                _pitch = pitch;
                _direction = direction;
                _pinsCount = pinsCount;
                _childTransform = childTransform;
            }

            /// <summary>
            /// Lazily yields one transform per lead, multiplied together as the global transform,
            /// then a translation to the lead's position, then the row's own transform. Lead i
            /// moves by pitch*i along the row axis only. For example, xOffset 0.5, pitch 0.65 and i
            /// 2 in a horizontal row give x 1.8, with y fixed at yOffset. A count of zero or less
            /// yields nothing.
            /// </summary>
            public IEnumerable<Transform> GetTransformations(Transform globalTransform)
            {
                for (var i = 0; i < _pinsCount; i++)
                {
                    var offset = _direction == Direction.Horizontal
                        ? new Vec3D(_xOffset + _pitch*i, _yOffset, 0)
                        : new Vec3D(_xOffset, _yOffset + _pitch*i, 0);

                    var transform = new Transform();

                    transform.Multiply(globalTransform);

                    var childOffset = new Transform();
                    childOffset.SetTranslate(offset);

                    transform.Multiply(childOffset);

                    transform.Multiply(_childTransform);

                    yield return transform;
                }
            }
        };

        public QFN2ROWModeler()
        {
            m_document = new OCCDocument();
            m_shapeManager = new ShapeManager();
            _modelDefinition = new QFN2ROWModelDefinition();
            _globalTransform = new Transform();
        }

        /// <summary>
        /// Returns false without touching the document when the parameters fail to load. Otherwise
        /// the result is whatever the STEP export reports.
        /// </summary>
        bool IModeler.CreateStepModel(string parameter, string fileName)
        {
            if (!_modelDefinition.LoadModelParameters(parameter))
                return false;

            // Moves the body's corner to (-W/2, -L/2) so the package is centred, and raises
            // everything by the standoff. BodyWidth 4, BodyLength 5 and standoff 0.05 give (-2,
            // -2.5, 0.05).
            _globalTransform.SetTranslate(new Vec3D(-_modelDefinition.BodyWidth / 2, -_modelDefinition.BodyLength / 2, _modelDefinition.StandoffHeight));

            _assembly = m_document.CreateAssembly(Path.GetFileName(fileName));

            // The lead shape is created once, and every placement in BreedPinReferences refers to
            // it.
            var pin = CreatePin();

            BreedPinReferences(pin);

            CreateBody();

            return m_document.ExportToStep(fileName);
        }

        /// <summary>
        /// Builds one lead box, LeadWidth by LeadLength, as tall as the standoff, or 0.1 when the
        /// standoff is zero or negative. The box is moved down by its own height so it ends at z 0
        /// in its own frame. With the global lift, a lead under a 0.2 standoff spans z 0 to 0.2.
        /// </summary>
        OCCShape CreatePin()
        {
            double pinHeight = _modelDefinition.StandoffHeight > 0 ? _modelDefinition.StandoffHeight : 0.1;

            var pin = m_shapeManager.CreateBox(_modelDefinition.LeadWidth, _modelDefinition.LeadLength, pinHeight);

            var transform = new Transform();

            transform.SetTranslate(new Vec3D(0, 0, -pinHeight));

            m_shapeManager.TransformShape(pin, transform);

            m_document.AddShape(pin);

            m_document.SetShapeName(pin, "thermalBody");

            m_document.SetShapeColor(pin, 0.8, 0.8, 0.8);

            return pin;
        }

        /// <summary>
        /// Places the lead in eight rows: four running along x, at y 0, RowSpacing, the mirrored
        /// inner position and the far edge, and four running along y that use a quarter turn. The
        /// inner rows use PinCountE2 or PinCountD2 and are pulled in by RowSpacing.
        /// </summary>
        void BreedPinReferences(OCCShape pin)
        {
            var transform = new Transform();

            // A -90° turn about Z swaps the lead's footprint, so its length runs along x in the
            // rows that run along y.
            transform.SetRotate(new Point3D(0,0, 0), new Vec3D(0, 0, 1), Math.PI/-2);

            // Start offsets come from getEndOverhang for each row's count. The lead is shifted by
            // half its width in opposite directions: unrotated it extends toward +x from its
            // origin, while after the -90° turn it extends toward -y. So -LeadWidth/2 and
            // +LeadWidth/2 both bring the lead's centre line onto the overhang value.
            var leftRowOffsetX = getEndOverhang(
                _modelDefinition.BodyWidth,
                _modelDefinition.Pitch,
                _modelDefinition.LeadWidth,
                _modelDefinition.PinCountE) - _modelDefinition.LeadWidth/2;

            var rightRowOffsetX = getEndOverhang(
                _modelDefinition.BodyWidth,
                _modelDefinition.Pitch,
                _modelDefinition.LeadWidth,
                _modelDefinition.PinCountE2) - _modelDefinition.LeadWidth/2;

            var topRowOffsetY = getEndOverhang(
                _modelDefinition.BodyLength,
                _modelDefinition.Pitch,
                _modelDefinition.LeadWidth,
                _modelDefinition.PinCountD) + _modelDefinition.LeadWidth/2;

            var bottomRowOffsetY = getEndOverhang(
                _modelDefinition.BodyLength,
                _modelDefinition.Pitch,
                _modelDefinition.LeadWidth,
                _modelDefinition.PinCountD2) + _modelDefinition.LeadWidth/2;

            var secondRowSpacing = _modelDefinition.RowSpacing;

            var pinsOrders = new[]
            {
                new PinsOrder(
                    leftRowOffsetX, 
                    0, 
                    _modelDefinition.Pitch, 
                    Direction.Horizontal, 
                    _modelDefinition.PinCountE, 
                    new Transform()),
                new PinsOrder(
                    rightRowOffsetX, 
                    secondRowSpacing, 
                    _modelDefinition.Pitch, 
                    Direction.Horizontal, 
                    _modelDefinition.PinCountE2,
                    new Transform()),
                new PinsOrder(
                    rightRowOffsetX, 
                    _modelDefinition.BodyLength - _modelDefinition.LeadLength - secondRowSpacing, 
                    _modelDefinition.Pitch, 
                    Direction.Horizontal, 
                    _modelDefinition.PinCountE2,
                    new Transform()),
                new PinsOrder(
                    leftRowOffsetX, 
                    _modelDefinition.BodyLength - _modelDefinition.LeadLength,
                    _modelDefinition.Pitch,
                    Direction.Horizontal,
                    _modelDefinition.PinCountE,
                    new Transform()),
                new PinsOrder(
                    0, 
                    topRowOffsetY,
                    _modelDefinition.Pitch, 
                    Direction.Vertical,
                    _modelDefinition.PinCountD,
                    transform),
                new PinsOrder(
                    secondRowSpacing,
                    bottomRowOffsetY,
                    _modelDefinition.Pitch, 
                    Direction.Vertical,
                    _modelDefinition.PinCountD2,
                    transform),
                new PinsOrder(
                    _modelDefinition.BodyLength - secondRowSpacing - _modelDefinition.LeadLength,
                    bottomRowOffsetY, 
                    _modelDefinition.Pitch,
                    Direction.Vertical,
                    _modelDefinition.PinCountD2,
                    transform),
                new PinsOrder(
                    _modelDefinition.BodyLength - _modelDefinition.LeadLength,
                    topRowOffsetY,
                    _modelDefinition.Pitch,
                    Direction.Vertical,
                    _modelDefinition.PinCountD,
                    transform)
            };

            // Every placement refers to the same lead shape, each with its own transform.
            foreach (var pinsOrder in pinsOrders)
            {
                foreach (var tranformation in pinsOrder.GetTransformations(_globalTransform))
                    m_document.AddShape(_assembly, pin, tranformation);
            }

        }

        /// <summary>
        /// The body box is Height minus the standoff tall, so with the global lift its top lands at
        /// Height.
        /// </summary>
        void CreateBody()
        {
            var body = m_shapeManager.CreateBox(_modelDefinition.BodyWidth, _modelDefinition.BodyLength, _modelDefinition.Height - _modelDefinition.StandoffHeight);

            // The pad is a square with side ThermalWidth, centred in x and y and moved down by the
            // standoff below the body. For example, BodyWidth 4 and ThermalWidth 2 give an x
            // offset of 1.
            if (_modelDefinition.ThermalWidth > 0)
            {
                var thermalBody = m_shapeManager.CreateBox(_modelDefinition.ThermalWidth, _modelDefinition.ThermalWidth, _modelDefinition.StandoffHeight);

                var transform = new Transform();
                transform.SetTranslate(
                    new Vec3D((_modelDefinition.BodyWidth - _modelDefinition.ThermalWidth)/2,
                        (_modelDefinition.BodyLength - _modelDefinition.ThermalWidth)/2,
                        -_modelDefinition.StandoffHeight));

                m_shapeManager.TransformShape(thermalBody, transform);

                // The pad is cut from the body before either is added to the document.
                body = m_shapeManager.CreateBoolShape(body, thermalBody, BooleanOperation.eCut);

                m_document.AddShape(thermalBody);

                m_document.SetShapeName(thermalBody, "thermalBody");

                m_document.SetShapeColor(thermalBody, 0.8, 0.8, 0.8);

                // The pad goes into the assembly as its own light grey part, placed with the same
                // global transform as the body.
                m_document.AddShape(_assembly, thermalBody, _globalTransform);

            }

            m_document.AddShape(body);

            m_document.SetShapeName(body, "Body");

            m_document.SetShapeColor(body, 0.2, 0.2, 0.2);

            m_document.AddShape(_assembly, body, _globalTransform);

        }
    }
}
