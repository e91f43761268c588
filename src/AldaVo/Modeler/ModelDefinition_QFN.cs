/*
 * Holds the dimensions of a QFN package and fills them from a parameter string, which QFNModeler
 * uses to build the solid. Pin-1 hole sizes are derived here rather than read: a fixed depth, and
 * a radius scaled from the body width.
 */
namespace AldaVo.Modeler
{
    class ModelDefinition_QFN : ModelDefinition_Base, IModelDefinition
    {
        public double Height;
        public double StandoffHeight;
        public double BodyWidth;
        public double BodyLength;
        public double ChamferCorner;
        public double ThermalWidth;
        public double ThermalLength;
        public double LeadWidth;
        public double LeadLength;
        public double PinHeight;
        public double PitchE;
        public double PitchD;
        public int PinCountE;
        public int PinCountD;
        public MarkLocation PinMarkLocation;



        /// <summary>
        /// Fixed depth of 0.1 for the pin-1 mark hole. Because it is always positive, whether
        /// QFNModeler draws the mark depends only on GetHoleRadius.
        /// </summary>
        public double GetHoleHeight()
        {
            return 0.1;
        }

        /// <summary>
        /// The radius is one sixteenth of the body width, so a width of 4.0 gives 0.25. A zero or
        /// negative width gives no hole in QFNModeler.
        /// </summary>
        public double GetHoleRadius()
        {
            return BodyWidth / 16;
        }


        /// <summary>
        /// Each read is chained with &amp;&amp;, so the first key that fails stops all later reads,
        /// and those fields keep the values they held before. The result is true only when every
        /// key was read.
        /// </summary>
        public bool LoadModelParameters(string parameter)
        {
            bool ret = true;

            // The raw string is handed to the shared parameter list before any key is read.
            IXTEVIO.CParameterList.SetState(parameter);

            ret = ret && GetParameterAsDouble("Height", out Height);

            ret = ret && GetParameterAsDouble("StandoffHeight", out StandoffHeight);

            ret = ret && GetParameterAsDouble("BodyWidth", out BodyWidth);

            ret = ret && GetParameterAsDouble("bodyLength", out BodyLength);

            ret = ret && GetParameterAsDouble("ChamferCorner", out ChamferCorner);

            ret = ret && GetParameterAsDouble("ThermalWidth", out ThermalWidth);

            ret = ret && GetParameterAsDouble("ThermalLength", out ThermalLength);

            ret = ret && GetParameterAsDouble("LeadWidth", out LeadWidth);

            ret = ret && GetParameterAsDouble("LeadLength", out LeadLength);

            ret = ret && GetParameterAsDouble("PinHeight", out PinHeight);

            ret = ret && GetParameterAsDouble("PitchE", out PitchE);

            ret = ret && GetParameterAsDouble("PitchD", out PitchD);

            ret = ret && GetParameterAsInt("PinCountE", out PinCountE);

            ret = ret && GetParameterAsInt("PinCountD", out PinCountD);

            // Starts at 0 so that, when an earlier read has failed and this one is skipped, the
            // cast below gives the enum's zero value.
            int markLocationIndex = 0;
            ret = ret && GetParameterAsInt("MarkLocation", out markLocationIndex);
            PinMarkLocation = (MarkLocation)markLocationIndex;
            


            return ret;
        }
        
    }
}
