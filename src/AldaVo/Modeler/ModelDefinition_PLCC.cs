/*
 * Holds the dimensions of a PLCC package and fills them from a parameter string.
 * LoadModelParameters reads each named value into a public field in a fixed order. The hole
 * helpers compute from those fields, so call them only after a load has succeeded.
 */
using ADOCCWrapper;

namespace AldaVo.Modeler
{
    class ModelDefinition_PLCC : ModelDefinition_Base, IModelDefinition
    {
        public double LeadSpanD;
        public double LeadSpanE;
        public double Height;
        public double StandoffHeight;
        public double BodyWidth;
        public double BodyLength;
        
        public double FilletRadius;
        public double DraftAngle;

        public double LeadWidth;
        public double LeadLength;
        public double LeadThickness;

        public double Pitch;
        public int PinCountD;
        public int PinCountE;

        public MarkLocation PinMarkLocation;
        
        public double GetHoleHeight()
        {
            return 0.10;
        }
        public double GetHoleRadius()
        {
            // The radius is one sixteenth of the body width. A width of 4.0 gives 0.25, and a
            // width of 0 gives 0.
            return BodyWidth / 16;
        }


        public bool LoadModelParameters(string parameter)
        {
            bool bResult = true;
            IXTEVIO.CParameterList.SetState(parameter);
            // Each read runs only while every earlier read succeeded. After the first failure, the
            // remaining fields keep whatever values they held before, and the method returns
            // false.
            bResult = bResult && GetParameterAsDouble("LeadSpanD", out LeadSpanD);
            bResult = bResult && GetParameterAsDouble("LeadSpanE", out LeadSpanE);
            bResult = bResult && GetParameterAsDouble("Height", out Height);
            bResult = bResult && GetParameterAsDouble("StandoffHeight", out StandoffHeight);
            bResult = bResult && GetParameterAsDouble("BodyWidth", out BodyWidth);
            // The key is read as "bodyLength", with a lowercase first letter, unlike the field
            // name.
            bResult = bResult && GetParameterAsDouble("bodyLength", out BodyLength);
            bResult = bResult && GetParameterAsDouble("FilletRadius", out FilletRadius);
            bResult = bResult && GetParameterAsDouble("DraftAngle", out this.DraftAngle);
            bResult = bResult && GetParameterAsDouble("LeadWidth", out LeadWidth);
            bResult = bResult && GetParameterAsDouble("LeadLength", out LeadLength);
            bResult = bResult && GetParameterAsDouble("LeadThickness", out LeadThickness);
            bResult = bResult && GetParameterAsDouble("Pitch", out Pitch);
            bResult = bResult && GetParameterAsInt("PinCountD", out PinCountD);
            bResult = bResult && GetParameterAsInt("PinCountE", out PinCountE);

            // The variable must be initialized because the short-circuited read may not run. In
            // that case PinMarkLocation is set from 0.
            int iPinMarkLocation = 0;
            bResult = bResult && GetParameterAsInt("MarkLocation", out iPinMarkLocation);
            PinMarkLocation = (MarkLocation)iPinMarkLocation;

            return bResult;
        }
    }
}
