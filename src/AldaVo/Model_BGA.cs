/*
 * Reads a ball grid array's size, ball-grid and trimmed-pin settings from a parameter string into
 * public fields. It also derives a hole's size and position from the body width.
 */
using IXTEVIO;
using ADOCCWrapper;

namespace AldaVo
{
    class ModelDefinition_BGA: ModelDefinition_Base, IModelDefinition
    {
        public double Height;
        public double StandoffHeight;
        public double BodyWidth;
        public double BodyLength;


        public double Pitch;
        public double ColumnWidth;
        public double RowWidth;
        public int ColumnCount;
        public int RowCount;
        public double BallDiameter;

        public string TrimmedPins;



        /// <summary>
        /// Returns a fixed height that does not depend on any loaded parameter.
        /// </summary>
        public double GetHoleHeight()
        {
            return 0.1;
        }

        /// <summary>
        /// Example: BodyWidth 8 gives radius 0.5 and a hole offset of 8 / 6 ≈ 1.333 from both the
        /// left and top edges, because GetHoleToTop reuses the left offset.
        /// </summary>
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
        /// The &amp;&amp; chain stops at the first failed lookup, so the remaining fields keep
        /// whatever values they held before the call. The result is true only if every parameter
        /// was read.
        /// </summary>
        public bool LoadModelParameters(string parameter)
        {
            bool bSuccess = true;


            CParameterList.SetState(parameter);


            bSuccess = bSuccess && GetParameterAsDouble("Height", out Height);
            bSuccess = bSuccess && GetParameterAsDouble("StandoffHeight", out StandoffHeight);
            bSuccess = bSuccess && GetParameterAsDouble("BodyWidth", out BodyWidth);
            bSuccess = bSuccess && GetParameterAsDouble("bodyLength", out BodyLength);
            bSuccess = bSuccess && GetParameterAsDouble("Pitch", out Pitch);
            bSuccess = bSuccess && GetParameterAsDouble("ColumnGridWidth", out ColumnWidth);

            bSuccess = bSuccess && GetParameterAsDouble("RowGridWidth", out RowWidth);
            bSuccess = bSuccess && GetParameterAsInt("RowCount", out RowCount);
            bSuccess = bSuccess && GetParameterAsInt("ColumnCount", out ColumnCount);

            bSuccess = bSuccess && GetParameterAsDouble("BallDiameter", out BallDiameter);
            bSuccess = bSuccess && CParameterList.GetStateParameterAsString("TrimmedPins", out TrimmedPins);

            return bSuccess;
        }
    }
}
