/*
 * Holds the dimensions of a DFN package, read by name from a parameter string into private fields
 * that are exposed read-only. BodyHeight and SidePinCount are worked out from the stored values
 * each time they are read. LoadModelParameters must succeed before the values mean anything.
 */
namespace AldaVo.Modeler
{
    /// <summary>
    /// Interface associated with model parameters
    /// </summary>
    class DFNPModelDefinition : ModelDefinition_Base, IModelDefinition
    {
        private double _bodyLength;
        private double _height;
        private double _standoffHeight;
        private double _bodyWidth;
        private double _leadLentgh1;
        private double _leadLentgh2;
        private double _leadWidth1;
        private double _leadWidth2;
        private double _pitch;
        private double _pitch1;
        private double _pitch2;
        private int _pinCount;

        public double LeadLentgh1
        {
            get { return _leadLentgh1; }
        }
        public double LeadLentgh2
        {
            get { return _leadLentgh2; }
        }
        public double LeadWidth1
        {
            get { return _leadWidth1; }
        }
        public double LeadWidth2
        {
            get { return _leadWidth2; }
        }
        public double Pitch
        {
            get { return _pitch; }
        }
        public double Pitch1
        {
            get { return _pitch1; }
        }
        public double Pitch2
        {
            get { return _pitch2; }
        }
        public int PinCount
        {
            get { return _pinCount; }
        }
        public int SidePinCount
        {
            // Integer division is used here, so 10 pins give 2 and 6 pins give 1, and any
            // remainder below four is dropped.
            get { return _pinCount / 4; }
        }
        public double BodyLength
        {
            get { return _bodyLength; }
        }
        public double BodyHeight
        {
            // This is the height above the standoff gap. For example, Height 0.6 with standoff
            // 0.05 gives 0.55.
            get { return _height - _standoffHeight; }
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

        /// <summary>
        /// The &amp;&amp; chain stops at the first key that cannot be read and returns false.
        /// Fields after that key keep whatever they held before, which is 0 on a first call.
        /// </summary>
        public bool LoadModelParameters(string parameter)
        {
            // Puts the string into the parameter list state ahead of the named reads below.
            IXTEVIO.CParameterList.SetState(parameter);

            bool bRet;
            // The key is spelled "bodyLength" with a lower-case b, unlike the other keys, so the
            // parameter string must use that exact spelling.
            bRet = this.GetParameterAsDouble("bodyLength", out _bodyLength);
            bRet = bRet && GetParameterAsDouble("BodyWidth", out _bodyWidth);
            bRet = bRet && GetParameterAsDouble("StandoffHeight", out _standoffHeight);
            bRet = bRet && GetParameterAsDouble("Height", out _height);
            bRet = bRet && GetParameterAsInt("PinCount", out _pinCount);
            // Key names and fields do not pair by name. LeadLength fills _leadLentgh1,
            // LeadPullBack fills _leadLentgh2, and LeadWidth1 fills _leadWidth2.
            bRet = bRet && GetParameterAsDouble("LeadLength", out _leadLentgh1);
            bRet = bRet && GetParameterAsDouble("LeadPullBack", out _leadLentgh2);
            bRet = bRet && GetParameterAsDouble("LeadWidth", out _leadWidth1);
            bRet = bRet && GetParameterAsDouble("LeadWidth1", out _leadWidth2);
            // PitchE fills Pitch, "Pitch" fills Pitch1, and PitchD fills Pitch2.
            bRet = bRet && GetParameterAsDouble("PitchE", out _pitch);
            bRet = bRet && GetParameterAsDouble("Pitch", out _pitch1);
            bRet = bRet && GetParameterAsDouble("PitchD", out _pitch2);

            return bRet;
        }

     }
}
