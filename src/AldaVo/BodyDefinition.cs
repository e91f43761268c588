/*
 * Holds a body's height, width and length as three plain settable doubles, with no validation,
 * defaults beyond zero or unit handling.
 */
namespace AldaVo
{
    public class BodyDefinition
    {
        private double m_height;

        public double Height
        {
            get { return m_height; }
            set { m_height = value; }
        }
        
        private double m_width;

        public double Width
        {
            get { return m_width; }
            set { m_width = value; }
        }
        
        private double m_length;

        public double Length
        {
            get { return m_length; }
            set { m_length = value; }
        }
        
    }
}
