/*
 * Holds a pin's height, length, lead length, two angles, thickness and width as plain settable
 * doubles, with no validation.
 */
namespace AldaVo
{
    public class PinDefinition
    {
        private double m_height;

        public double Height
        {
            get { return m_height; }
            set { m_height = value; }
        }
        
        private double m_length;

        public double Length
        {
            get { return m_length; }
            set { m_length = value; }
        }
        
        private double m_LeadLength;

        public double LeadLength
        {
            get { return m_LeadLength; }
            set { m_LeadLength = value; }
        }
        
        /// <summary>
        /// Neither angle carries a unit here; nothing in this class fixes degrees or radians, or
        /// how AlphaAngle relates to BetaAngle.
        /// </summary>
        private double m_alphaAngle;

        public double AlphaAngle
        {
            get { return m_alphaAngle; }
            set { m_alphaAngle = value; }
        }
        
        private double m_betaAngle;

        public double BetaAngle
        {
            get { return m_betaAngle; }
            set { m_betaAngle = value; }
        }
        
        private double m_thickness;

        public double Thickness
        {
            get { return m_thickness; }
            set { m_thickness = value; }
        }
        
        private double m_width;

        public double Width
        {
            get { return m_width; }
            set { m_width = value; }
        }

    }
}
