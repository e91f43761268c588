/*
 * Holds the body and lead dimensions of an SODFL package, filled from a parameter string, together
 * with pin-1 hole sizes derived from the body width.
 */
namespace AldaVo.Modeler
{
    class ModelDefinition_SODFL : ModelDefinition_Base, IModelDefinition
    {
        public double Height;
        public double StandoffHeight;
        public double BodyWidth;
        public double BodyLength;
        public double LeadSpan;
        public double LeadWidth;
        public double LeadLength;
        public double LeadThickness;



        /// <summary>
        /// Fixed 0.1 depth, while the radius and insets below scale with BodyWidth. A width of 6
        /// gives radius 0.375 and an inset of 1.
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

        /// <summary>
        /// Uses the same inset from the top as from the left, so the mark is equally far from both
        /// edges.
        /// </summary>
        public double GetHoleToTop()
        {
            return GetHoleToLeft();
        }


        /// <summary>
        /// Reads stop at the first failed key because of the &amp;&amp; chain. Later fields keep
        /// their earlier values and false is returned.
        /// </summary>
        public bool LoadModelParameters(string parameter)
        {
            bool ret = true;

            IXTEVIO.CParameterList.SetState(parameter);

            ret = ret && GetParameterAsDouble("Height", out Height);

            ret = ret && GetParameterAsDouble("StandoffHeight", out StandoffHeight);

            ret = ret && GetParameterAsDouble("BodyWidth", out BodyWidth);

            ret = ret && GetParameterAsDouble("bodyLength", out BodyLength);
            
            ret = ret && GetParameterAsDouble("LeadSpan", out LeadSpan);

            ret = ret && GetParameterAsDouble("LeadWidth", out LeadWidth);

            ret = ret && GetParameterAsDouble("LeadLength", out LeadLength);

            ret = ret && GetParameterAsDouble("LeadThickness", out LeadThickness);

            return ret;
        }
        
    }
}
