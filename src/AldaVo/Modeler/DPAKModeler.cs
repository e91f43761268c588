/*
 * Builds a STEP model of a DPAK package. The body box is raised by the standoff and gets a shallow
 * round recess near its top, filled with a white disk face. A row of formed leads is placed at one
 * side, and any numbers listed in TrimmedPins get a short stub instead. A tab is placed so it
 * overhangs the opposite side of the body. Every part goes into the assembly through globalTrsf,
 * which centres the body footprint on the origin. CreateStepModel sets globalTrsf and assembly
 * before the builders run, and the builders depend on them.
 */
using System;
using System.Linq;
using System.IO;

using ADOCCWrapper;

namespace AldaVo.Modeler
{
    /// <summary>
    /// Create body, pins and tab
    /// </summary>
    class DPAKModeler : ModelerBase, IModeler
    {
        /// <summary>
        /// transform to location
        /// </summary>
        Transform globalTrsf;
        /// <summary>
        /// root node
        /// </summary>
        OCCShape assembly;
        /// <summary>
        /// Filled by LoadModelParameters in CreateStepModel and read by every builder method.
        /// </summary>
        ModelDefinition_DPAK m_modelDefinition;

        #region Standard mothods
        /// <summary>
        /// Constructor
        /// </summary>
        public DPAKModeler():base()
        {
            // globalTrsf and assembly stay unset until CreateStepModel runs.
            m_modelDefinition = new ModelDefinition_DPAK();
        }

        /// <summary>
        /// Create step model
        /// </summary>
        /// <param name="parameter">attribute for model</param>
        /// <param name="fileName">file name</param>
        /// <returns></returns>
        public bool CreateStepModel(string parameter, string fileName)
        {
            // Load Model Definition
            if (!m_modelDefinition.LoadModelParameters(parameter)) return false;

            // cover the bottom 
            globalTrsf = new Transform();
            // globalTrsf is rebuilt on each call, so repeated models do not pile up translations.
            // For example, a 6.5 by 6.1 body gives a shift of (-3.25, -3.05, 0).
            globalTrsf.SetTranslate(new Vec3D(-m_modelDefinition.BodyLength / 2, -m_modelDefinition.BodyWidth / 2, 0));

            // Create Assembly
            assembly = m_document.CreateAssembly(Path.GetFileName(fileName));

            // Create cad model for body
            CreateBody();

            // Create cad model for leaders
            CreatePins();

            // The tab is added after the body and pins, and export follows only once every part is
            // in the assembly.
            CreateTab();

            // Create step file
            return m_document.ExportToStep(fileName);
        }
        #endregion

        #region Supplement methods
        /// <summary>
        /// Create the component body
        /// </summary>
        private void CreateBody()
        {
            // The body height excludes the standoff gap below it.
            double bodyHeight = m_modelDefinition.Height - m_modelDefinition.StandoffHeight;

            // Create box
            OCCShape bodyShape = m_shapeManager.CreateBox(m_modelDefinition.BodyLength, m_modelDefinition.BodyWidth, bodyHeight);
            // The standoff lift is applied to the shape itself, because globalTrsf has zero Z.
            Transform trsf1 = new Transform();
            trsf1.SetTranslate(new Vec3D(0, 0, m_modelDefinition.StandoffHeight));
            m_shapeManager.TransformShape(bodyShape, trsf1);

            // Cut the hole
            if (m_modelDefinition.GetHoleHeight() > 0 && m_modelDefinition.GetHoleRadius() > 0)
            {
                // The guard above passes whenever BodyWidth is positive, because the hole height
                // is fixed at 0.1 and the radius is BodyWidth/16. The hole sits BodyWidth/6 in X
                // and BodyWidth/2 in Y, 0.1 below the top. For example, BodyWidth 6.1 gives radius
                // 0.381 at (1.017, 3.05).
                Point3D holePos = new Point3D(m_modelDefinition.GetHoleToLeft(), m_modelDefinition.BodyWidth - m_modelDefinition.GetHoleToTop(),
                                                                                        m_modelDefinition.Height - m_modelDefinition.GetHoleHeight());
                OCCShape holeShape = m_shapeManager.CreateCylinder(holePos, m_modelDefinition.GetHoleRadius(),
                                           new Vec3D(0, 0, m_modelDefinition.GetHoleHeight()));
                // The cut is made only if the cylinder is valid. Otherwise the body stays whole,
                // but the disk below is still added.
                if (m_shapeManager.IsValid(holeShape))
                {
                    // Remove the Hole
                    bodyShape = m_shapeManager.CreateBoolShape(bodyShape, holeShape, BooleanOperation.eCut);

                }

                // The disk sits 0.001 above the recess floor, so it does not coincide with the cut
                // face.
                Point3D holePos1 = new Point3D(m_modelDefinition.GetHoleToLeft(), m_modelDefinition.BodyWidth - m_modelDefinition.GetHoleToTop(),
                                                                                        m_modelDefinition.Height - m_modelDefinition.GetHoleHeight() + .001);
                OCCShape circleShape = m_shapeManager.CreateCircle(holePos1, m_modelDefinition.GetHoleRadius(), new Vec3D(0, 0, 1.0));
                OCCShape faceShape = m_shapeManager.CreateFace(circleShape);
                // The white disk is coloured and placed only if AddShape reports success.
                if (m_document.AddShape(faceShape))
                {
                    m_document.SetShapeColor(faceShape, 1, 1, 1);
                    m_document.AddShape(assembly, faceShape, globalTrsf);
                }
            }

            // add cad product
            m_document.AddShape(bodyShape, "Body", .2, .2, .2);

            // add to assembly
            m_document.AddShape(assembly, bodyShape, globalTrsf);
        }

        /// <summary>
        /// Create model for leads
        /// </summary>
        private void CreatePins()
        {
            double bodyHeight = m_modelDefinition.Height - m_modelDefinition.StandoffHeight;

            // Create pin
            double length1 = m_modelDefinition.LeadSpan - m_modelDefinition.BodyLength - m_modelDefinition.TabOverhang;
            // This Z places the lead height. For example, Height 2.3, standoff 0.1 and thickness
            // 0.5 give 2.3 - 2.2/2 + 0.25 = 1.45. length1 is the lead span left after the body and
            // tab overhang, for example 10 - 6.5 - 1 = 2.5.
            double height = m_modelDefinition.Height - bodyHeight / 2 + m_modelDefinition.LeadThickness / 2;
            int count = m_modelDefinition.PinCount;
            // The angle argument is 10 degrees in radians, about 0.1745.
            OCCShape pinShape = CreatePin(length1, m_modelDefinition.LeadLength, 0, (Math.PI/180)*10,  // Ang=10
                                                    m_modelDefinition.LeadThickness, m_modelDefinition.LeadWidth, height);
            // The lead shape is registered once and reused for every untrimmed position.
            m_document.AddShape(pinShape);
            m_document.SetShapeName(
                pinShape, "Lead");
            m_document.SetShapeColor(pinShape, .8, .8, .8);

            // Create trimmed pin
            char[] separator = ",".ToCharArray();
            // Empty entries are dropped, so "1,,3," yields "1" and "3". Entries are matched as
            // written against the pin number text.
            string[] trimmedPins = m_modelDefinition.TrimmedPins.Split(separator, StringSplitOptions.RemoveEmptyEntries);
            // Make nonexistent pin
            OCCShape hiddenPinShape =
                m_shapeManager.CreateBox(-length1 / 2, m_modelDefinition.LeadWidth, m_modelDefinition.LeadThickness);
            // The stub box is always built but only registered in the document when at least one
            // pin is listed.
            if (trimmedPins.Count() > 0)
            {
                m_document.AddShape(hiddenPinShape);
                m_document.SetShapeName(hiddenPinShape, "Trimmed Lead");
                m_document.SetShapeColor(hiddenPinShape, .8, .8, .8);
            }

            // Calculate end overhang
            double endOverhang = getEndOverhang(
                        m_modelDefinition.BodyWidth, m_modelDefinition.Pitch, m_modelDefinition.LeadWidth, count);

            // Pin numbers run downward as the index rises: with count 3, indices 0, 1 and 2 are
            // pins 3, 2 and 1. Position i sits at endOverhang + Pitch*i along Y.
            for (int sectionIndex = 0; sectionIndex < count; sectionIndex++)
            {
                if (trimmedPins.Contains(Convert.ToString(count - sectionIndex)))
                {
                    Transform trsfHidden = new Transform();
                    trsfHidden.Multiply(globalTrsf);
                    Transform trsfHiddenLoc = new Transform();
                    // Compared with a full lead at the same index, the stub is moved down by half
                    // the lead width in Y. Its Z is the lead height less the thickness.
                    double tmp = endOverhang + m_modelDefinition.Pitch * sectionIndex - m_modelDefinition.LeadWidth / 2;
                    trsfHiddenLoc.SetTranslate(new Vec3D(0, tmp, height - m_modelDefinition.LeadThickness));
                    trsfHidden.Multiply(trsfHiddenLoc);
                    m_document.AddShape(assembly, hiddenPinShape, trsfHidden);
                }
                else
                {
                    // The transforms combine as global, then the Y shift, then a half turn about Z
                    // at the lead's own origin.
                    Transform trsfPin = new Transform();
                    trsfPin.Multiply(globalTrsf);
                    Transform trsfPinLoc = new Transform();
                    double tmp = endOverhang + m_modelDefinition.Pitch * sectionIndex;
                    trsfPinLoc.SetTranslate(new Vec3D(0,tmp , 0));
                    trsfPin.Multiply(trsfPinLoc);
                    // correct for opposite direction
                    Transform trsfCorrection = new Transform();
                    trsfCorrection.SetRotate(new Point3D(0, 0, 0), new Vec3D(0, 0, 1), Math.PI);
                    trsfPin.Multiply(trsfCorrection);
                    m_document.AddShape(assembly, pinShape, trsfPin);
                }
            }
        }

        /// <summary>
        /// The tab is a box of TabLength by TabWidth by TabHeight with one corner at the origin
        /// before it is moved.
        /// </summary>
        private void CreateTab()
        {
            OCCShape tabShape = m_shapeManager.CreateBox(
                                        m_modelDefinition.TabLength, m_modelDefinition.TabWidth, m_modelDefinition.TabHeight);

            // Chamfers are applied only when ChamferCorner is positive and smaller than
            // TabOverhang. Each call replaces tabShape through ref.
            if(m_modelDefinition.ChamferCorner > 0 && m_modelDefinition.TabOverhang > m_modelDefinition.ChamferCorner)
            {
                ChamferRectangeShape(ref tabShape, m_modelDefinition.TabLength, m_modelDefinition.TabWidth, m_modelDefinition.TabHeight,
                                        m_modelDefinition.ChamferCorner, ChamferCorner.eBottomRight);
                ChamferRectangeShape(ref tabShape, m_modelDefinition.TabLength, m_modelDefinition.TabWidth, m_modelDefinition.TabHeight,
                                        m_modelDefinition.ChamferCorner, ChamferCorner.eTopRight);
            }

            // The tab's far X edge ends at BodyLength + TabOverhang, it is centred on the body
            // width, and its base sits at the standoff. For example, 6.5 - 5.5 + 1 gives X = 2.0,
            // and (6.1 - 5.3)/2 gives Y = 0.4.
            Transform trsf1 = new Transform();
            trsf1.SetTranslate(new Vec3D(
                                    m_modelDefinition.BodyLength - m_modelDefinition.TabLength + m_modelDefinition.TabOverhang, 
                                    (m_modelDefinition.BodyWidth-m_modelDefinition.TabWidth)/2,
                                    m_modelDefinition.StandoffHeight ));
            m_shapeManager.TransformShape(tabShape, trsf1);
            // This overload adds the shape with its name and grey colour in a single call.
            m_document.AddShape(tabShape, "tab", .8, .8, .8);

            // add to assembly
            m_document.AddShape(assembly, tabShape, globalTrsf);
        }
        #endregion
    }
}
