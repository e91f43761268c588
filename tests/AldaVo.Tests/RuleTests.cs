/*
 * Checks FootprintModeler through StepListing. Parameter strings it must refuse make
 * CreateStepModel return false and leave no file. Each MarkLocation value puts the white pin-one
 * mark at a given point on top of the body.
 */
using System.Collections.Generic;
using Xunit;

namespace AldaVo.Tests
{
    /// <summary>
    /// Rules that several model types rest on.
    /// </summary>
    public class RuleTests
    {
        // Pitch missing, a length unreadable, a count written 8.0, TrimmedPins missing, a hull side type outside 0..3
        [Theory]
        [InlineData("SOIC", "Height=1.75|StandoffHeight=0.15|Width=6.0|BodyWidth=3.9|bodyLength=4.9|PinCount=8|LeadLength=0.635|LeadWidth=0.41|LeadThickness=0.2|AlpahAngle=0.07")]
        [InlineData("CHIP", "Height=0.8mm|BodyWidth=0.8|bodyLength=1.6|TerminationLength=0.35|SubType=0")]
        [InlineData("QFN", "Height=0.9|StandoffHeight=0.02|BodyWidth=5.0|bodyLength=5.0|ChamferCorner=0|ThermalWidth=3.1|ThermalLength=3.1|LeadWidth=0.25|LeadLength=0.4|PinHeight=0.2|PitchE=0.5|PitchD=0.5|PinCountE=8.0|PinCountD=8|MarkLocation=0")]
        [InlineData("BGA", "Height=1.4|StandoffHeight=0.35|BodyWidth=8.0|bodyLength=8.0|Pitch=0.8|ColumnGridWidth=5.6|RowGridWidth=5.6|RowCount=8|ColumnCount=8|BallDiameter=0.45")]
        [InlineData("Chip Array", "Height=0.55|BodyWidth=1.6|bodyLength=3.2|HullSideType=4|LeadWidth=0.4|LeadWidth1=0.5|LeadLength=0.3|LeadThickness=0.05|Pitch=0.8|PinCount=8")]
        public void CreateStepModel_RefusedParametersReturnFalseAndWriteNoFile(string modelType, string parameter)
        {
            // TryCreate also asserts that a file exists exactly when CreateStepModel returned
            // true, so a null result means no file was written.
            Assert.Null(StepListing.TryCreate(modelType, parameter));
        }

        /// <summary>
        /// The 4.0 by 5.0 body has half sizes 2 and 2.5, and the mark's centre sits 4/6 mm in from
        /// the edges it is near. For example, QFN location 0 gives (-1.333, 1.833), and location 8
        /// gives the centre.
        /// </summary>
        [Theory]
        [InlineData("QFN", 0, -2 + 4.0 / 6, 2.5 - 4.0 / 6)]
        [InlineData("QFN", 3, 2 - 4.0 / 6, -2.5 + 4.0 / 6)]
        [InlineData("QFN", 8, 0.0, 0.0)]
        [InlineData("PQFN", 6, 0.0, -2.5 + 4.0 / 6)]
        [InlineData("PQFN", 7, 2 - 4.0 / 6, 0.0)]
        public void MarkLocation_PlacesThePinOneMark(string modelType, int markLocation, double x, double y)
        {
            List<Part> parts = StepListing.Create(modelType,
                "Height=0.9|StandoffHeight=0.05|BodyWidth=4.0|bodyLength=5.0|ChamferCorner=0|ThermalWidth=2.5|ThermalLength=3.5|LeadWidth=0.25|LeadLength=0.4|PinHeight=0.2|LeadPullBack=0.1|PitchE=0.5|PitchD=0.5|PinCountE=7|PinCountD=9|MarkLocation=" + markLocation);

            // The expected bottom of the mark is 0.9 - 0.1 + 0.001 = 0.801, compared together with
            // x and y to three decimals.
            parts.AssertPinOneMark(x, y, 0.9 - 0.1 + 0.001);
        }
    }
}
