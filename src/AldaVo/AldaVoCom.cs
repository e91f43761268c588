/*
 * Exposes a COM-visible entry point that turns a package-type name, a parameter string and an
 * output path into a STEP file. CreateStepModel maps the name to a new modeler object through
 * CreateModeler, then passes the parameter string and path to that modeler's own CreateStepModel
 * and returns its success flag. Each call builds a fresh modeler, so no geometry state carries
 * over between calls.
 */
using System;
using System.Linq;

using System.Runtime.InteropServices;

namespace AldaVo
{
    /// <summary>
    /// The fixed GUID gives COM clients a stable class identity, and changing it breaks
    /// registrations that refer to the old value.
    /// </summary>
    [ComVisible(true)]   // the class's interface can be accessed from COM
    [GuidAttribute("5205AFE6-2B68-408C-86C5-5AA615C3A955")]
    public class FootprintModeler
    {
        /// <summary>
        /// COM activation needs a public parameterless constructor, and the class holds no state to
        /// set up.
        /// </summary>
        public FootprintModeler()
        {
        }

        private IModeler CreateModeler(string modelType)
        {
            // Matching is exact and case-sensitive, so "soic" or "QFN " with a trailing space
            // falls to the default branch. "SOIC" and "SOP/TSOP" both build the same SOIC modeler.
            switch (modelType)
            {
                case "SOIC":
                case "SOP/TSOP":
                    return new SOICModeler();
                case "PQFP":
                    return new PQFPModeler();
                case "BGA":
                    return new BGAModeler();
                case "CHIP":
                    return new ChipModeler();
                case "SON":
                    return new Modeler.SONModeler();
                case "QFN":
                    return new Modeler.QFNModeler();
                case "PQFN":
                    return new Modeler.PQFNModeler();
                case "DPAK":
                    return new Modeler.DPAKModeler();
                case "SOJ":
                    return new Modeler.SOJModeler();
                case "CAPAE":
                    return new Modeler.CAPAEModeler();
                case "PLCC":
                    return new Modeler.PLCCModeler();
                case "MOLDED":
                    return new MoldedModeler();
                case "SOT23":
                    return new Modeler.SOT23Modeler();
                case "PSON":
                    return new Modeler.PSONModeler();
                case "SOT223":
                    return new Modeler.SOT223Modeler();
                case "SOT143/343":
                    return new SOT143_343Modeler();
                case "SODFL":
                    return new Modeler.SODFLModeler();
                case "SOTFL":
                    return new Modeler.SOTFLModeler();
                case "Chip Array":
                    return new ChipArrayModeler();
                case "SOT89":
                    return new Modeler.SOT89Modeler();
                case "LCC":
                    return new Modeler.LCCModeler();
                case "BQFP":
                    return new Modeler.BQFPModeler();
                case "DFN":
                    return new Modeler.DFNModeler();
                case "LGA":
                    return new Modeler.LGAModeler();
                case "CQFP":
                    return new Modeler.CQFPModeler();
                case "CFP":
                    return new Modeler.CFPModeler();
                case "QFN-2ROW":
                    return new Modeler.QFN2ROWModeler();
                case "MELF":
                    return new Modeler.MELFModeler();
                case "WIRE WOUND":
                    return new Modeler.WireWoundModeler();
                // Any unlisted name, including null, yields a PLCC modeler rather than a failure,
                // so a mistyped type still produces a file shaped by the PLCC rules.
                default:
                    return new Modeler.PLCCModeler();
            }
        }

        public bool CreateStepModel(string modelType, string parameter, string fileName)
        {
            try
            {
             IModeler modeler = CreateModeler(modelType);
             if (modeler == null)
                 return false;

             return modeler.CreateStepModel(parameter, fileName);
            }
            catch (Exception e)
            {
                throw e;
             }
        }
    }
}
