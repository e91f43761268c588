/*
 * Reads a cylindrical package's length, width, lead width and band mode from a parameter string
 * into read-only properties.
 */
using IXTEVIO;

namespace AldaVo.Modeler
{
    class MELFModelDefinition : ModelDefinition_Base, IModelDefinition
    {
        private double _bodyLength;
        private double _bodyWidth;
        private double _leadWidth;
        private int _polarity;

        public double BodyLength
        {
            get { return _bodyLength; }
        }

        public double BodyWidth
        {
            get { return _bodyWidth; }
        }

        public double LeadWidth
        {
            get { return _leadWidth; }
        }

        public int Polarity
        {
            get { return _polarity; }
        }

        public bool LoadModelParameters(string parameter)
        {
            CParameterList.SetState(parameter);
            bool outVal;
            // This stays empty unless the PinCount read succeeds, and it is parsed only in that
            // case.
            string num = "";

            outVal = GetParameterAsDouble("bodyLength", out _bodyLength);
            outVal = outVal && GetParameterAsDouble("BodyWidth", out _bodyWidth);
            outVal = outVal && GetParameterAsDouble("LeadWidth", out _leadWidth);
            // The PinCount key supplies Polarity as text; int.Parse throws a FormatException on
            // non-numeric text instead of returning false.
            outVal = outVal && CParameterList.GetStateParameterAsString("PinCount", out num);
            if (outVal) _polarity = int.Parse(num);

            return outVal;
        }
    }
}
