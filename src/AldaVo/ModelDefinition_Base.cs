/*
 * Base class for model definitions. It reads named values from the shared CParameterList state,
 * which the caller must have set first, and converts them with en-US number rules. Both helpers
 * set the out value to 0 before anything else, so it is assigned on every path, and they report
 * success as a bool instead of throwing.
 */
using System;
using IXTEVIO;

namespace AldaVo
{
    public class ModelDefinition_Base
    {
        protected bool GetParameterAsDouble(string argName, out double value)
        {
            value = 0.0;
            try
            {
                if (CParameterList.GetStateParameterAsString(argName, out string valueStr))
                {
                    // A conversion error such as FormatException or OverflowException is caught
                    // below and turned into false, and value stays 0.
                    value = Convert.ToDouble(valueStr,
                        System.Globalization.CultureInfo.GetCultureInfo("en-US").NumberFormat);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        protected bool GetParameterAsInt(string argName, out int value)
        {
            value = 0;
            try
            {
                if (CParameterList.GetStateParameterAsString(argName, out string valueStr))
                {
                    // Only whole numbers pass: "3.5" makes Convert.ToInt32 throw, so the result is
                    // false with value 0.
                    value = Convert.ToInt32(valueStr,
                        System.Globalization.CultureInfo.GetCultureInfo("en-US").NumberFormat);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
