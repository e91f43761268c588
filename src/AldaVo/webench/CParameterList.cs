/*
 * Keeps one process-wide list of named text parameters and converts it to and from strings of the
 * form name=value|name=value. SetState clears the static list and refills it by parsing, and the
 * lookup, removal and GetState methods then work on that same list, so any parse replaces what an
 * earlier caller loaded. The string-level helpers GetStateParameter, SetStateParameter and
 * SetStateRemoveParameter each reparse the given string first and, when they edit, write the list
 * back into it.
 */
using System;
using System.Collections.Generic;

namespace IXTEVIO
{
    public class CParameter
    {
        private string paramName;
        private object paramValue;
        public CParameter(string argName, object argValue, bool argNeedTrimName)
        {
            // Names are trimmed only when the flag is set. SetState passes false, so " a" parsed
            // from "x=1| a=2" is stored with its space and does not match "a".
            paramName = argNeedTrimName ? argName.Trim() : argName;
            paramValue = argValue;
        }
        public string GetName()
        {
            return paramName;
        }
        public void SetName(string argValue)
        {
            paramName = argValue.Trim();
        }
        public string GetValue()
        {
            // Values are read back as trimmed text, whatever object was stored.
            return paramValue.ToString().Trim();
        }
        public void SetValue(object argValue)
        {
            paramValue = argValue;
        }
    }

    /// <summary>
    /// Multiple parameters class, used for replacing ParameterList:CParameterList
    /// </summary>
    public class CParameterList
    {
        /// <summary>
        /// The list is static, so every caller in the process shares it; insertion order is kept
        /// and is the order written back out.
        /// </summary>
        static IList<CParameter> parameters = new List<CParameter>();    // Like a vector

        /// <summary>
        /// Add a state parameter
        /// </summary>
        /// <param name="argName"></param>
        /// <param name="argValue"></param>
        public static void SetStateAddParameter(string argName, object argValue)
        {
            // Blank or whitespace-only names are dropped silently. Duplicates are not checked, so
            // a repeated name is stored twice and lookups find the first one.
            if (argName.Trim() == "")
                return;
            parameters.Add(new CParameter(argName, argValue, false));
        }
        public static void ClearAllParameters()
        {
            parameters.Clear();  //  If CParameter object contains resource as file handle or window handle,
            //the CParameter object must be has a function that releases the resource explicitly and calls it here. 
        }
        /// <summary>
        /// Find the specified name of the parameter
        /// </summary>
        /// <param name="argName"></param>
        /// <param name="argValue"></param>
        /// <returns></returns>
        private static bool GetStateParameter(string argName, out object argValue)
        {
            CParameter cParameter = GetStateParameterByName(argName);
            if (cParameter != null)
            {
                argValue = cParameter.GetValue();
                return true;
            }
            argValue = null;
            return false;
        }
        public static bool GetStateParameterAsString(string argName, out string argValue)
        {
            object value = null;
            argValue = null;
            bool result = GetStateParameter(argName, out value);
            if (result)
            {
                argValue = value.ToString().Trim();
                return true;
            }
            return false;
        }
        public static bool GetStateParameterAsWord(string argName, out ushort argValue)
        {
            string strValue = null;
            argValue = 0;
            bool result = GetStateParameterAsString(argName, out strValue);
            if (result)
            {
                // ushort.Parse throws on text that is not a number in 0..65535, rather than
                // returning false.
                argValue = ushort.Parse(strValue);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Get the state parameter object by the Name
        /// </summary>
        /// <param name="argName"></param>
        /// <returns></returns>
        public static CParameter GetStateParameterByName(string argName)
        {
            for (int nIdx = 0; nIdx < parameters.Count; nIdx++)
            {
                CParameter cParameter = parameters[nIdx];
                // Names match ordinally without regard to case, and the first match in list order
                // wins.
                if (cParameter != null && cParameter.GetName().Equals(argName,StringComparison.OrdinalIgnoreCase))
                {
                    return cParameter;
                }
            }
            return null;
        }

        public static bool SetStateRemoveByName(string argName)
        {
            for (int nIdx = 0; nIdx < parameters.Count; nIdx++)
            {
                CParameter cParameter = parameters[nIdx];
                if (cParameter != null && cParameter.GetName().Equals(argName,StringComparison.OrdinalIgnoreCase))
                {
                    // Only the first matching entry is removed, and later duplicates stay.
                    parameters.RemoveAt(nIdx);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Format string :key1=value1|key2=value2|...
        /// </summary>
        /// <param name="argState"></param>
        public static void SetState(string argState)
        {
            ClearAllParameters();
            bool isNewName = true;
            int nameStart = 0;
            string name = "";
            // The loop runs one step past the end so the final value is closed as if a '|'
            // followed it. Tracing "a=1|b=2": the '=' at 1 records name a, the '|' at 3 stores
            // value "1", and the virtual '|' at 7 stores "2".
            for (int i = 0; i <= argState.Length; i++)
            {
                char c = i < argState.Length ? argState[i] : '|';    // the end closes the last value as a '|' would
                if (c == '|')
                {
                    // A segment with no '=' is discarded, while a name with no value is stored
                    // with an empty value.
                    if (!isNewName)
                    {
                        string value = argState.Substring(nameStart, i - nameStart);
                        SetStateAddParameter(name, value);
                    }
                    nameStart = i + 1;
                    isNewName = true;
                }
                else if (c == '=')
                {
                    // Only the first '=' in a segment splits it, and later ones stay in the value,
                    // so "k=x=y" stores the value "x=y".
                    if (isNewName)
                    {
                        isNewName = false;
                        name = argState.Substring(nameStart, i - nameStart);
                        nameStart = i + 1;

                    }
                }
            }
        }

        public static string GetState()
        {
            string argState = "";
            for (int i = 0; i < parameters.Count; i++)
            {
                CParameter parameter = parameters[i];
                if (parameter != null)
                {
                    if (i > 0)
                    {
                        argState += "|";
                    }
                    // An empty value is written as a single space, which GetValue trims back to
                    // empty when the string is parsed again.
                    if (parameter.GetValue() != "")
                        argState += parameter.GetName() +"="+ parameter.GetValue();
                    else
                        argState += parameter.GetName() + "= ";    // should not "" 
                }
            }
            return argState;
        }
        /// <summary>
        /// Produces the same text as GetState, building each entry's separator and name before its
        /// value.
        /// </summary>
        public static string GetStateToString()
        {
            string stateString = "";
            for (int i = 0; i < parameters.Count; i++)
            {
                CParameter parameter = parameters[i];
                if (parameter != null)
                {
                    string paramString = parameter.GetName() + "=";
                    if (i > 0)
                        paramString = "|" + paramString;
                    stateString += paramString;
                    if (parameter.GetValue() != "")
                        stateString += parameter.GetValue();
                    else
                        stateString += " "; // should not "" 
                }
            }
            return stateString;
        }

        public static void SetStateFromString(string argStr)
        {
            SetState(argStr);
        }

        public static string EncodeParameterString(string argStr)
        {
            // Replacing the two separator characters lets a value be stored without splitting the
            // surrounding name=value|... string.
            string strTemp = argStr.Replace("|", "[]");
            strTemp = strTemp.Replace("=", "{}");

            return strTemp;
        }
        public string DecodeParameterString(string artStr)
        {
            string strTemp = artStr.Replace("[]", "|");
            strTemp = strTemp.Replace("{}", "=");

            return strTemp;
        }

        public static bool GetStateParameter(string argStr, string argName, out string argValue)
        {
            bool bRet = false;
            argValue = "";
            // An empty string returns false without touching the shared list, while any other
            // string replaces its contents.
            if (argStr == "") return bRet;

            SetStateFromString(argStr);
            CParameter param = GetStateParameterByName(argName);
            if (param != null)
            {
                argValue = param.GetValue();
                bRet = true;
            }
            return bRet;
        }
        public static void SetStateParameter(ref string argStr, string argName, string argValue)
        {
            SetStateFromString(argStr);
            CParameter param = GetStateParameterByName(argName);
            // A new name is appended at the end, while an existing one keeps its position and
            // takes the new value; the whole list is then written back into argStr.
            if (param == null)
                SetStateAddParameter(argName, argValue);
            else
                param.SetValue(argValue);
            argStr = GetStateToString();
        }
        public static void SetStateRemoveParameter(ref string argStr, string argName)
        {
            SetStateFromString(argStr);
            SetStateRemoveByName(argName);
            argStr = GetStateToString();
        }
    }
}
