/*
 * Holds two numeric tolerances and the key names used to look up package parameters in the
 * parameter string.
 */
namespace AldaVo
{
    public static class Precision
    {
        /// <summary>
        /// The linear tolerance is 1e-7 and the angular tolerance is 1e-12.
        /// </summary>
        public const double Confusion = 0.0000001;
        public const double Angular = 0.000000000001;
    }
    
    public static class ParameterConstants
    {
        /// <summary>
        /// Each value is the exact key text passed to the parameter lookups, so editing a value
        /// changes which entry in the parameter string is read; keep each value as written.
        /// </summary>
        public const string cParamWidth = "Width";
        public const string cParamHeight = "Height";
        public const string cParamStandoffHeight = "StandoffHeight";
        public const string cParamBodyWidth = "BodyWidth";
        public const string cParamBodyLength = "bodyLength";
        public const string cParamPinCount = "PinCount";
        public const string cParamPinCountD = "PinCountD";
        public const string cParamPinCountE = "PinCountE";
        public const string cParamLeadSpan = "LeadSpan";
        public const string cParamLeadSpanD = "LeadSpanD";
        public const string cParamLeadSpanE = "LeadSpanE";
        public const string cParamLeadLength = "LeadLength";
        public const string cParamLeadWidth = "LeadWidth";
        public const string cParamLeadWidth1 = "LeadWidth1";
        public const string cParamLeadPullBack = "LeadPullBack";
        public const string cParamPinHeight = "PinHeight";
        public const string cParamLeadThickness = "LeadThickness";
        public const string cParamLeadRadius = "LeadRadius";
        public const string cParamPitch = "Pitch";
        public const string cParamPitchE = "PitchE";
        public const string cParamPitchD = "PitchD";
        public const string cParamAlphaAngle = "AlpahAngle";
        public const string cParamColumnGridWidth = "ColumnGridWidth";
        public const string cParamRowGridWidth = "RowGridWidth";
        public const string cParamColumnCount = "ColumnCount";
        public const string cParamRowCount = "RowCount";
        public const string cParamBallDiameter = "BallDiameter";
        public const string cParamTerminationLength = "TerminationLength";
        public const string cParamThermalWidth = "ThermalWidth";
        public const string cParamThermalLength = "ThermalLength";
        public const string cParamChamferCorner = "ChamferCorner";
        public const string cParamTrimmedPins = "TrimmedPins";
        /// <summary>
        /// Unlike the numeric keys, which are read as doubles, this entry is read as a
        /// comma-separated text list of lead numbers.
        /// </summary>
        public const string cParamLargePins = "LargePins";
        public const string cParamTabOverhang = "TabOverhang";
        public const string cParamTabLength = "TabLength";
        public const string cParamTabWidth = "TabWidth";
        public const string cParamTabHeight = "TabHeight";
        public const string cParamDiameter = "Diameter";
        public const string cParamFilletRadius = "FilletRadius";
        public const string cParamDraftAngle = "DraftAngle";
        public const string cParamHullSideType = "HullSideType";
        public const string cParamMarkLocation = "MarkLocation";
        public const string cParamSubType = "SubType";
    }
}
