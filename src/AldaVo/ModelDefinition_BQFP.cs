/*
 * Reads the parameters of a four-sided package and keeps them for the modeler, which reads them
 * through read-only properties. LoadModelParameters must run first. It loads the parameter string
 * into the shared CParameterList state and reads each numeric field through the base class
 * helpers. It then parses an optional BodyWidth point list into a closed outline and a vertical
 * offset. Until it runs, the numeric fields are 0 and Outline is null.
 */
using System;
using System.Linq;
using ADOCCWrapper;
using IXTEVIO;

namespace AldaVo.Modeler
{
    class BQFPModelDefinition : ModelDefinition_Base, IModelDefinition
    {
        private double _fillet = 0.1;

        public double Fillet => _fillet;
        public int PinCount => _pinCount;
        /// <summary>
        /// Pins are split evenly over four sides by integer division, so 44 pins give 11 per side
        /// and 45 also give 11.
        /// </summary>
        public int SidePinCount => _pinCount / 4;

        public double BodyLength => _bodyLength;
        public double BodyHeight => _height - _standoffHeight;
        public double Height => _height;
        public double StandoffHeight => _standoffHeight;
        public double LeadSpanD => _leadSpanD;
        public double LeadWidth => _leadWidth;
        public double LeadLength => _leadLength;
        public double Pitch => _pitch;

        public PointList Outline => _outline;
        public double OutlineOffset => _outlineOffset;
        public bool LoadModelParameters(string parameter)
        {
            CParameterList.SetState(parameter);
            // The && chain stops at the first missing or unparsable value. The later fields are
            // then not read and keep whatever they held before.
            var b = GetParameterAsDouble("bodyLength", out _bodyLength);
            b = b && GetParameterAsDouble("Height", out _height);
            b = b && GetParameterAsDouble("StandoffHeight", out _standoffHeight);
            b = b && GetParameterAsDouble("LeadSpanD", out _leadSpanD);
            b = b && GetParameterAsDouble("LeadWidth", out _leadWidth);
            b = b && GetParameterAsDouble("LeadLength", out _leadLength);
            b = b && GetParameterAsDouble("Pitch", out _pitch);
            b = b && GetParameterAsInt("PinCount", out _pinCount);
            
            _outline = new PointList();

            string bodyWidthStr = null;
            CParameterList.GetStateParameterAsString("BodyWidth", out bodyWidthStr);
            if (bodyWidthStr == null)
            {
                // Without BodyWidth the outline stays empty and OutlineOffset keeps its earlier
                // value. The return value reflects only the numeric fields.
                return b;
            }
            // BodyWidth holds bracketed x,y pairs such as "[0,0][4,0][4,3]". Splitting on both
            // brackets and dropping empty pieces turns that into "0,0", "4,0" and "4,3".
            var ptArray = bodyWidthStr.Split('[', ']').Where(s => s != "");

            double yMin = 0, yMax = 0;
            foreach (var xy in ptArray)
            {
                var ptVals = xy.Split(',');
                // The en-US format makes "." the decimal separator whatever the current culture
                // is.
                double y = Double.Parse(ptVals[1], System.Globalization.CultureInfo.GetCultureInfo("en-US").NumberFormat);
                _outline.Add(new Point3D(Double.Parse(ptVals[0], System.Globalization.CultureInfo.GetCultureInfo("en-US").NumberFormat), y, 0));
                if (y < yMin)
                {
                    yMin = y;
                }
                if (y > yMax)
                {
                    yMax = y;
                }
            }
            // yMin and yMax start at 0, so the range always includes 0. For y values from -2 to 3
            // the offset is -(-2 + 3) = -1, and BQFPModeler.CreateBody shifts the body by half of
            // it.
            _outlineOffset = -(yMin + yMax);
            return b;
        }

        private double _bodyLength;
        private double _height;
        private double _standoffHeight;
        private double _leadSpanD;
        private double _leadWidth;
        private double _leadLength;
        private double _pitch;
        private int _pinCount;

        private PointList _outline;
        private double _outlineOffset;
    }
}
