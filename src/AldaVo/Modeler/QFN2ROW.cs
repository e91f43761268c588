/*
 * Reads package dimensions from a parameter string into fields exposed as read-only properties,
 * including a second pair of pin counts and a row spacing; no geometry is built here.
 */
namespace AldaVo.Modeler
{
    class QFN2ROWModelDefinition : ModelDefinition_Base, IModelDefinition
    {
        double _bodyLength;
        double _standoffHeight;
        double _height;
        double _pitch;
        int _pinCountE;
        int _pinCountD;
        int _pinCountE2;
        int _pinCountD2;
        double _leadWidth;
        double _leadLength;
        double _thermalWidth;
        double _rowSpacing;

        public int PinCountE { get => _pinCountE; }
        public int PinCountD { get => _pinCountD; }
        public int PinCountE2 { get => _pinCountE2; }
        public int PinCountD2 { get => _pinCountD2; }
        public double RowSpacing { get => _rowSpacing; }


        public double BodyLength { get => _bodyLength; }
        public double StandoffHeight { get => _standoffHeight; }
        public double Height { get => _height; }
        public double Pitch { get => _pitch; }
        public double LeadWidth { get => _leadWidth; }
        public double LeadLength { get => _leadLength; }
        public double ThermalWidth { get => _thermalWidth; }
       

        /// <summary>
        /// Returns the same field as BodyLength, so width and length are always equal.
        /// </summary>
        public double BodyWidth { get => this._bodyLength; }

        public bool LoadModelParameters(string parameter)
        {
            IXTEVIO.CParameterList.SetState(parameter);
            //bodyLength = span 
            bool suc = GetParameterAsDouble("LeadSpanD", out _bodyLength);
            suc = suc && GetParameterAsDouble("StandoffHeight", out _standoffHeight);
            // Runs whether or not earlier lookups failed, so a missing or non-positive standoff
            // becomes 0.1; for example 0 or -0.05 turns into 0.1.
            _standoffHeight = _standoffHeight>0? _standoffHeight : 0.1;
            suc = suc && GetParameterAsDouble("Height", out _height);

            suc = suc && GetParameterAsDouble("Pitch", out _pitch);
            suc = suc && GetParameterAsDouble("LeadWidth",out _leadWidth);
            suc = suc && GetParameterAsDouble("LeadLength",out _leadLength);
            
            suc = suc && GetParameterAsInt("PinCountE",out _pinCountE);
            suc = suc && GetParameterAsInt("PinCountD",out _pinCountD);
            // The PitchE and PitchD keys are read as ints into the second pin counts.
            suc = suc && GetParameterAsInt("PitchE", out _pinCountE2);
            suc = suc && GetParameterAsInt("PitchD", out _pinCountD2);

            suc = suc && GetParameterAsDouble("RowGridWidth", out _rowSpacing);
            suc = suc && GetParameterAsDouble("ThermalWidth",out _thermalWidth);
            return suc;
        }
    }
}
