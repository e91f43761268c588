/*
 * Holds the dimensions of a SOT223 package, read from a parameter string, plus fixed rules for the
 * size and position of a round mark derived from BodyWidth.
 */
namespace AldaVo.Modeler
{
    using System;

    class ModelDefinition_SOT223 : ModelDefinition_Base, IModelDefinition
    {
        // Main Model parameters
        public double Height;               // A
        public double StandoffHeight;       // A1
        public double BodyWidth;            // D or E
        public double BodyLength;           // E or D
        public double LeadSpan;             // E1
        public double LeadWidth;            // B
        public double TabWidth;
        public double LeadLength;            // L
        public double LeadThickness;         // L1
        public double Pitch;
        public int PinCount;


        /// <summary>
        /// Example: BodyWidth 6.5 gives a mark radius of 0.40625 and an offset of about 1.083 from
        /// the left and top edges, at a fixed depth of 0.1.
        /// </summary>
        public double GetHoleHeight()
        {
            return 0.1;
        }

        public double GetHoleRadius()
        {
            return BodyWidth / 16;
        }

        public double GetHoleToLeft()
        {
            return BodyWidth / 6;
        }

        public double GetHoleToTop()
        {
            return GetHoleToLeft();
        }


        /// <summary>
        /// Reads ten doubles and the integer PinCount in order. &amp;&amp; stops at the first
        /// failure, leaving the later fields unchanged and returning false. BodyLength is read from
        /// the key "bodyLength".
        /// </summary>
        public bool LoadModelParameters(String parameter)
        {
            bool bRet = true;
            IXTEVIO.CParameterList.SetState(parameter);
            
            bRet = bRet && GetParameterAsDouble("Height", out Height);
            bRet = bRet && GetParameterAsDouble("StandoffHeight", out StandoffHeight);
            bRet = bRet && GetParameterAsDouble("BodyWidth", out BodyWidth);
            bRet = bRet && GetParameterAsDouble("bodyLength", out BodyLength);
            bRet = bRet && GetParameterAsDouble("LeadSpan", out LeadSpan);
            bRet = bRet && GetParameterAsDouble("LeadWidth", out LeadWidth);
            bRet = bRet && GetParameterAsDouble("TabWidth", out TabWidth);
            bRet = bRet && GetParameterAsDouble("LeadLength", out LeadLength);
            bRet = bRet && GetParameterAsDouble("LeadThickness", out LeadThickness);
            bRet = bRet && GetParameterAsDouble("Pitch", out Pitch);
            bRet = bRet && GetParameterAsInt("PinCount", out PinCount);

            return bRet;
        }
    }
}
