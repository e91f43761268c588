/*
 * Holds the dimensions of a small-outline IC package and derives from them the layer heights, the
 * pin split and the mark-hole geometry that a modeler needs. LoadModelParameters must run first.
 * It hands the parameter string to the shared parameter list and then reads each named value in
 * turn into the fields. Every derived getter works only from those fields. Draft angle, chamfer
 * and fillet keep their defaults unless set through their properties.
 */
using System;
using ADOCCWrapper;

namespace AldaVo
{
    class ModelDefinition_SOIC : ModelDefinition_Base, IModelDefinition
    {
        private double m_width;
        private double m_height;
        private double m_standoffHeight;
        private double m_bodyWidth;
        private double m_bodyLength;
        private int m_pinCount;
        private double m_leadWidth;
        private double m_leadLength;
        private double m_leadThickness;
        private double m_alphaAngle;
        /// <summary>
        /// Default pitch, kept only when LoadModelParameters is never called or a read before
        /// "Pitch" fails.
        /// </summary>
        private double m_pitch = 1.27;
        /// <summary>
        /// Math.PI / 30 radians is a 6 degree draft.
        /// </summary>
        private double m_draftAngle = Math.PI / 30;

        public double DraftAngle
        {
            get { return m_draftAngle; }
            set { m_draftAngle = value; }
        }

        private double m_chamfer = 0.3;

        public double Chamfer
        {
            get { return m_chamfer; }
            set { m_chamfer = value; }
        }

        private double m_fillet = 0.1;

        public double Fillet
        {
            get { return m_fillet; }
            set { m_fillet = value; }
        }

        public double Width
        {
            get { return m_width; }
        }

        public double Height
        {
            get { return m_height; }
        }

        public double StandoffHeight
        {
            get { return m_standoffHeight; }
        }

        public double BodyWidth
        {
            get { return m_bodyWidth; }
        }

        public double BodyLength
        {
            get { return m_bodyLength; }          
        }

        public int PinCount
        {
            get { return m_pinCount; }
        }

        public double LeadWidth
        {
            get { return m_leadWidth; }
        }

        public double LeadLength
        {
            get { return m_leadLength; }
        }

        public double LeadThickness
        {
            get { return m_leadThickness; }
        }

        public double AlphaAngle
        {
            get { return m_alphaAngle; }
        }

        public double Pitch
        {
            get { return m_pitch; }
        }

        public double GetPinLength()
        {
            // Reach of one side's leads beyond the body is half the difference between overall
            // width and body width; for example, width 6.0 and body width 3.9 give 1.05.
            return ((Width - BodyWidth) / 2);
        }
        public double GetBodyHeight()
        {
            // Body height above the standoff gap.
            return (m_height - m_standoffHeight);
        }

        public double GetTopBodyHeight()
        {
            // The top and bottom layers split evenly what is left after the middle layer, which is
            // as thick as the leads; for example, height 1.75, standoff 0.1 and lead thickness 0.2
            // give (1.65 - 0.2) / 2 = 0.725.
            return ((GetBodyHeight() - GetMidBodyHeight()) / 2);
        }

        public double GetMidBodyHeight()
        {
            return m_leadThickness;
        }

        public double GetBotBodyHeight()
        {
            return GetTopBodyHeight();
        }

        public int GetLeftPinCount()
        {
            // An odd count puts the extra pin on the left; for example, 7 pins give 3 right and 4
            // left.
            return PinCount - GetRightPinCount();
        }

        public int GetRightPinCount()
        {
            return (PinCount / 2);
        }

        public double GetHoleHeight()
        {
            return 0.1;
        }

        public double GetHoleRadius()
        {
            // Mark-hole radius and inset scale with body width; body width 3.9 gives a radius of
            // about 0.244 and an inset of 0.65 from both left and top.
            return BodyWidth / 16;
        }

        public double GetHoleToLeft()
        {
            return BodyWidth / 6;
        }

        public double GetHoleToTop()
        {
            return GetHoleToLeft();
        }

        public bool LoadModelParameters(string parameter)
        {
            bool rv = true;
            // The parameter string must be set as the shared list's state before any named value
            // is read from it.
            IXTEVIO.CParameterList.SetState(parameter);

            // Each read runs only while every earlier read succeeded, so the first read that
            // returns false skips the rest and makes the method return false; fields after that
            // point keep their earlier values.
            rv = rv && GetParameterAsDouble("Height", out m_height);
            rv = rv && GetParameterAsDouble("Width", out m_width);
            rv = rv && GetParameterAsDouble("StandoffHeight", out m_standoffHeight);
            rv = rv && GetParameterAsDouble("BodyWidth", out m_bodyWidth);
            rv = rv && GetParameterAsDouble("bodyLength", out m_bodyLength);
            rv = rv && GetParameterAsInt("PinCount", out m_pinCount);
            rv = rv && GetParameterAsDouble("LeadLength", out m_leadLength);
            rv = rv && GetParameterAsDouble("LeadWidth", out m_leadWidth);
            rv = rv && GetParameterAsDouble("LeadThickness", out m_leadThickness);
            rv = rv && GetParameterAsDouble("AlpahAngle", out m_alphaAngle);
            rv = rv && GetParameterAsDouble("Pitch", out m_pitch);

            return rv;
        }
    }
}
