/*
 * Reads a grid package's sizes, grid counts, pitch and trimmed-pin list from a parameter string
 * into read-only properties. It also derives the marker hole geometry from the body width.
 */
using IXTEVIO;

namespace AldaVo.Modeler
{
    class LGAModelDefinition : ModelDefinition_Base, IModelDefinition
    {
        private double _bodyLength;
        private double _height;
        private double _standoffHeight;
        private double _bodyWidth;
        private double _pinDiameter;
        private double _pinWidth;
        private int _rowsCount;
        private int _columnstCount;
        private double _pitch;
        private string _trimmedPins;

        public double GetHoleHeight()
        {
            // Fixed depth, so the hole check in LGAModeler depends only on the radius being
            // positive.
            return 0.1;
        }
        public double GetHoleRadius()
        {
            // The radius is a sixteenth of the width: a width of 8 gives 0.5.
            return BodyWidth / 16;
        }
        public double GetHoleToLeft()
        {
            // The hole centre sits a sixth of the width from the left edge, and GetHoleToTop uses
            // the same distance from the top: a width of 6 gives 1.
            return BodyWidth / 6;
        }
        public double GetHoleToTop() { return GetHoleToLeft(); }

        /// <summary>
        /// LGAModeler splits this value on commas and skips each listed zero-based pin index.
        /// </summary>
        public string TrimmedPins
        {
            get { return _trimmedPins; }
        }
        public double PinWidth
        {
            get { return _pinWidth; }
        }
        public double BodyLength
        {
            get { return _bodyLength; }
        }

        public double Height
        {
            get { return _height; }
        }

        public double StandoffHeight
        {
            get { return _standoffHeight; }
        }

        public double BodyWidth
        {
            get { return _bodyWidth; }
        }

        public double PinDiameter
        {
            get { return _pinDiameter; }
        }

        public int RowsCount
        {
            get { return _rowsCount; }
        }

        public int ColumnstCount
        {
            get { return _columnstCount; }
        }

        public double Pitch
        {
            get { return _pitch; }
        }

        /// <summary>
        /// Sets the shared parameter state, then reads the keys in order. The &amp;&amp; stops at
        /// the first missing or unparsable key, and later fields keep their earlier values.
        /// </summary>
        public bool LoadModelParameters(string parameter)
        {
            CParameterList.SetState(parameter);
            bool outVal;

            outVal = GetParameterAsDouble("bodyLength", out _bodyLength);
            outVal = outVal && GetParameterAsDouble("BodyWidth", out _bodyWidth);
            outVal = outVal && GetParameterAsDouble("StandoffHeight", out _standoffHeight);
            outVal = outVal && GetParameterAsDouble("Height", out _height);
            // The LeadRadius key fills PinDiameter, which LGAModeler uses as the full pin width.
            outVal = outVal && GetParameterAsDouble("LeadRadius", out _pinDiameter);
            outVal = outVal && GetParameterAsDouble("LeadWidth", out _pinWidth);
            outVal = outVal && GetParameterAsInt("RowCount", out _rowsCount);
            outVal = outVal && GetParameterAsInt("ColumnCount", out _columnstCount);
            // PitchE sets a single pitch that is used for both rows and columns.
            outVal = outVal && GetParameterAsDouble("PitchE", out _pitch);
            outVal = outVal && CParameterList.GetStateParameterAsString("TrimmedPins", out _trimmedPins);

            return outVal;
        }
    }
}
