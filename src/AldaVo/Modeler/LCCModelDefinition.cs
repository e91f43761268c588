/*
 * Holds the dimensions of an LCC package, read from a parameter string into private fields that
 * are exposed read-only. LoadModelParameters loads the string into the parameter list state, then
 * reads each key in turn and stops at the first failure.
 */
namespace AldaVo.Modeler
{
    class LCCModelDefinition : ModelDefinition_Base, IModelDefinition
    {
        private double _bodyWidth;
        private double _bodyLength;
        private double _standoffHeight;
        private double _height;
        private double _pitch;
        /// <summary>
        /// Pin counts along the E and D sides are read as integers, unlike the other values, which
        /// are doubles.
        /// </summary>
        private int _pinCountE;
        private int _pinCountD;
        private double _leadWidth;
        private double _leadLength;
        /// <summary>
        /// This field is filled from the "LeadWidth1" key.
        /// </summary>
        private double _identLeadLength;
        private double _thermalLength;
        private double _thermalWidth;
        private double _leadSpanE;
        private double _leadSpanD;

        public double BodyWidth
        {
            get { return _bodyWidth; }
        }
        public double BodyLength
        {
            get { return _bodyLength; }
        }
        public double StandoffHeight
        {
            get { return _standoffHeight; }
        }
        public double Height
        {
            get { return _height; }
        }
        public double Pitch
        {
            get { return _pitch; }
        }
        public int PinCountE
        {
            get { return _pinCountE; }
        }
        public int PinCountD
        {
            get { return _pinCountD; }
        }
        public double LeadWidth
        {
            get { return _leadWidth; }
        }
        public double LeadLength
        {
            get { return _leadLength; }
        }
        public double IdentLeadLength
        {
            get { return _identLeadLength; }
        }
        public double ThermalLength
        {
            get { return _thermalLength; }
        }
        public double ThermalWidth
        {
            get { return _thermalWidth; }
        }
        public double LeadSpanE
        {
            get { return _leadSpanE; }
        }
        public double LeadSpanD
        {
            get { return _leadSpanD; }
        }


        /// <summary>
        /// Fields are never cleared first, so if a later key fails, the fields after it keep the
        /// values from any earlier call, or 0 on the first call.
        /// </summary>
        public bool LoadModelParameters(string parameter)
        {
            IXTEVIO.CParameterList.SetState(parameter);

            bool bRet = GetParameterAsDouble("BodyWidth", out _bodyWidth);
            // The key uses a lower-case "bodyLength", so the parameter string must match that
            // spelling.
            bRet = bRet && GetParameterAsDouble("bodyLength", out _bodyLength);
            bRet = bRet && GetParameterAsDouble("StandoffHeight", out _standoffHeight);
            bRet = bRet && GetParameterAsDouble("Height", out _height);
            bRet = bRet && GetParameterAsDouble("Pitch", out _pitch);
            bRet = bRet && GetParameterAsInt("PinCountE", out _pinCountE);
            bRet = bRet && GetParameterAsInt("PinCountD", out _pinCountD);
            bRet = bRet && GetParameterAsDouble("LeadWidth", out _leadWidth);
            bRet = bRet && GetParameterAsDouble("LeadLength", out _leadLength);

            // The "LeadWidth1" key fills IdentLeadLength.
            bRet = bRet && GetParameterAsDouble("LeadWidth1", out _identLeadLength);
            bRet = bRet && GetParameterAsDouble("ThermalWidth", out _thermalWidth);
            bRet = bRet && GetParameterAsDouble("ThermalLength", out _thermalLength);
            // LeadSpanE and LeadSpanD are read last, so any earlier failure leaves them unread.
            bRet = bRet && GetParameterAsDouble("LeadSpanE", out _leadSpanE);
            bRet = bRet && GetParameterAsDouble("LeadSpanD", out _leadSpanD);

            return bRet;
        }
    }
}
