/*
 * Holds the DPAK dimensions as public fields filled from a parameter string, and works out the
 * marker hole's size and position from BodyWidth. The fields are writable by any caller, so their
 * values are whatever was last loaded or assigned.
 */
namespace AldaVo.Modeler
{
    class ModelDefinition_DPAK : ModelDefinition_Base, IModelDefinition 
    {
        public double LeadSpan;
        public double Height;
        public double StandoffHeight;
        public double BodyWidth;
        public double BodyLength;
        public double ChamferCorner;
        public double LeadWidth;
        public double LeadLength;
        public double LeadThickness;
        public double Pitch;

        public int PinCount;
        /// <summary>
        /// TrimmedPins is a comma-separated list of pin numbers, read as raw text and split by the
        /// modeler.
        /// </summary>
        public string TrimmedPins;
        public double TabOverhang;

        public double TabWidth;
        public double TabLength;

        public double TabHeight;


        /// <summary>
        /// The recess depth is fixed at 0.1 whatever the package size.
        /// </summary>
        public double GetHoleHeight() { return 0.1; }
        /// <summary>
        /// These helpers scale with BodyWidth. For example, 6.4 gives radius 0.4, a left offset of
        /// about 1.067, and a top offset of 3.2.
        /// </summary>
        public double GetHoleRadius() { return BodyWidth / 16; }
        public double GetHoleToLeft() { return BodyWidth / 6; }
        public double GetHoleToTop() { return BodyWidth / 2; }


        /// <summary>
        /// bRet starts true so every read, including the first, goes through the same &amp;&amp;
        /// chain and stops at the first failure.
        /// </summary>
        public bool LoadModelParameters(string parameter)
        {
            bool bRet = true;

            IXTEVIO.CParameterList.SetState(parameter);

            bRet = bRet && GetParameterAsDouble("LeadSpan", out LeadSpan);
            bRet = bRet && GetParameterAsDouble("Height", out Height);
            bRet = bRet && GetParameterAsDouble("StandoffHeight", out StandoffHeight);
            bRet = bRet && GetParameterAsDouble("BodyWidth", out BodyWidth);
            bRet = bRet && GetParameterAsDouble("bodyLength", out BodyLength);
            bRet = bRet && GetParameterAsDouble("LeadWidth", out LeadWidth);
            bRet = bRet && GetParameterAsDouble("LeadLength", out LeadLength);
            bRet = bRet && GetParameterAsDouble("LeadThickness", out LeadThickness);
            bRet = bRet && GetParameterAsDouble("Pitch", out Pitch);

            bRet = bRet && GetParameterAsInt("PinCount", out PinCount);
            // TrimmedPins is read through the parameter list's string getter, whereas the other
            // values go through the typed helpers.
            bRet = bRet && IXTEVIO.CParameterList.GetStateParameterAsString("TrimmedPins", out TrimmedPins);
            bRet = bRet && GetParameterAsDouble("TabOverhang", out TabOverhang);
            bRet = bRet && GetParameterAsDouble("TabWidth", out TabWidth);
            bRet = bRet && GetParameterAsDouble("TabLength", out TabLength);
            bRet = bRet && GetParameterAsDouble("TabHeight", out TabHeight);
            bRet = bRet && GetParameterAsDouble("ChamferCorner", out ChamferCorner);

            return bRet;
        }
    }
}
