using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace AldaVo.Tests
{
    /// <summary>
    /// One test a model type, through FootprintModeler as the footprint program calls it.
    /// </summary>
    public class ModelTypeTests
    {
        private const int Precision = 3;

        [Theory]
        [InlineData("SOIC")]
        [InlineData("SOP/TSOP")]
        public void SOIC_BodyOnItsStandoffAndLeadsOnBothSides(string modelType)
        {
            List<Part> parts = StepListing.Create(modelType,
                "Height=1.8|StandoffHeight=0.1|Width=6.2|BodyWidth=4.0|bodyLength=8.8|PinCount=14|LeadLength=0.6|LeadWidth=0.4|LeadThickness=0.2|AlpahAngle=0.05|Pitch=1.27");

            Part body = parts.Single("Body");
            Assert.Equal(new[] { -2.0, -4.4, 0.1 }, body.Min.Select(v => System.Math.Round(v, Precision)));
            Assert.Equal(new[] { 2.0, 4.4, 1.8 }, body.Max.Select(v => System.Math.Round(v, Precision)));

            List<Part> leads = parts.Named("Leader");
            Assert.Equal(14, leads.Count);
            foreach (List<Part> side in new[] { leads.Where(l => l.CenterX < 0).ToList(), leads.Where(l => l.CenterX > 0).ToList() })
            {
                Assert.Equal(7, side.Count);
                double[] y = side.Select(l => l.CenterY).OrderBy(v => v).ToArray();
                Assert.Equal(-3 * 1.27, y[0], Precision);
                Assert.All(y.Zip(y.Skip(1), (a, b) => b - a), d => Assert.Equal(1.27, d, Precision));
                Assert.All(side, l => Assert.Equal(6.2 / 2, System.Math.Max(-l.Min[0], l.Max[0]), Precision));
                Assert.All(side, l => Assert.Equal(0.4, l.SizeY, Precision));
            }
        }
    }
}
