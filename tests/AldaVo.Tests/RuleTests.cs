using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace AldaVo.Tests
{
    /// <summary>
    /// The rules, branches and error paths that the model types rest on.
    /// </summary>
    public class RuleTests
    {
        private const int Precision = 3;

        [Theory]
        [InlineData(2, new[] { 0.3, -0.3 }, new double[0])]
        [InlineData(3, new[] { 0.3 }, new[] { -0.4, -0.4 })]
        [InlineData(4, new double[0], new[] { -0.4, -0.4, 0.4, 0.4 })]
        public void DFN_PinCountChoosesThePads(int pinCount, double[] bigPadsX, double[] smallPadsX)
        {
            List<Part> parts = StepListing.Create("DFN",
                "BodyWidth=1.2|bodyLength=1.0|Height=0.5|StandoffHeight=0.02|PinCount=" + pinCount +
                "|LeadLength=0.2|LeadWidth=0.2|LeadPullBack=0.4|LeadWidth1=0.5|PitchE=0.5|Pitch=0.7|PitchD=0.3");

            List<Part> bigPads = parts.Named("bigPin");
            Assert.Equal(bigPadsX, bigPads.Select(p => System.Math.Round(p.CenterX, Precision)).OrderByDescending(x => x));
            Assert.All(bigPads, p => Assert.Equal(0.0, p.CenterY, Precision));
            Assert.All(bigPads, p => Assert.Equal(0.4, p.SizeX, Precision));

            List<Part> smallPads = parts.Named("smallPine");
            Assert.Equal(smallPadsX, smallPads.Select(p => System.Math.Round(p.CenterX, Precision)).OrderBy(x => x));
            Assert.All(smallPads, p => Assert.Equal(0.25, System.Math.Abs(p.CenterY), Precision));
            Assert.All(smallPads, p => Assert.Equal(0.2, p.SizeX, Precision));
        }
    }
}
