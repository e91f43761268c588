/*
 * Holds the parameters of a two-sided package with a rectangular body, for CFPModeler.
 * LoadModelParameters sets the shared CParameterList state, then reads the numeric fields in
 * sequence. It returns false at the first missing or unparsable one, and the later fields then
 * keep their earlier values. Unlike the four-sided definition, BodyWidth here is a single number,
 * not a point list.
 */
using IXTEVIO;

namespace AldaVo.Modeler
{
    class CFPModelDefinition:ModelDefinition_Base,IModelDefinition
    {
        private double _fillet = 0.1;

        public double Fillet => _fillet;
        public int PinCount => _pinCount;
        /// <summary>
        /// Two rows by integer division: 20 pins give 10 per side, and 21 also give 10.
        /// </summary>
        public int SidePinCount => _pinCount / 2;
        public double BodyWidth => _bodyWidth;
        public double BodyLength => _bodyLength;
        public double BodyHeight => _height - _standoffHeight;
        public double Height => _height;
        public double StandoffHeight => _standoffHeight;
        public double LeadSpanD => _leadSpanD;
        public double LeadWidth => _leadWidth;
        public double LeadLength => _leadLength;
        public double Pitch => _pitch;
        public bool LoadModelParameters(string parameter)
        {
            CParameterList.SetState(parameter);
            var b = GetParameterAsDouble("bodyLength", out _bodyLength);
            b = b && GetParameterAsDouble("BodyWidth", out _bodyWidth);
            b = b && GetParameterAsDouble("Height", out _height);
            b = b && GetParameterAsDouble("StandoffHeight", out _standoffHeight);
            b = b && GetParameterAsDouble("LeadSpanD", out _leadSpanD);
            b = b && GetParameterAsDouble("LeadWidth", out _leadWidth);
            b = b && GetParameterAsDouble("LeadLength", out _leadLength);
            b = b && GetParameterAsDouble("Pitch", out _pitch);
            b = b && GetParameterAsInt("PinCount", out _pinCount);
            return b;
        }
        

        private double _bodyWidth;
        private double _bodyLength;
        private double _height;
        private double _standoffHeight;
        private double _leadSpanD;
        private double _leadWidth;
        private double _leadLength;
        private double _pitch;
        private int _pinCount;
    }
}
