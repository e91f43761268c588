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

        private static void AssertEvenlySpaced(IEnumerable<double> positions, int count, double pitch)
        {
            double[] sorted = positions.OrderBy(v => v).ToArray();
            Assert.Equal(count, sorted.Length);
            Assert.Equal(-(count - 1) * pitch / 2, sorted[0], Precision);
            Assert.All(sorted.Zip(sorted.Skip(1), (a, b) => b - a), d => Assert.Equal(pitch, d, Precision));
        }

        [Theory]
        [InlineData("SOIC")]
        [InlineData("SOP/TSOP")]
        public void SOIC_BodyOnItsStandoffAndLeadsOnBothSides(string modelType)
        {
            List<Part> parts = StepListing.Create(modelType,
                "Height=1.8|StandoffHeight=0.1|Width=6.2|BodyWidth=4.0|bodyLength=8.8|PinCount=14|LeadLength=0.6|LeadWidth=0.4|LeadThickness=0.2|AlpahAngle=0.05|Pitch=1.27");

            parts.Single("Body").AssertBox(-2.0, -4.4, 0.1, 2.0, 4.4, 1.8);
            List<Part> leads = parts.Named("Leader");
            Assert.Equal(14, leads.Count);
            foreach (List<Part> side in new[] { leads.Where(l => l.CenterX < 0).ToList(), leads.Where(l => l.CenterX > 0).ToList() })
            {
                AssertEvenlySpaced(side.Select(l => l.CenterY), 7, 1.27);
                Assert.All(side, l => Assert.Equal(6.2 / 2, System.Math.Max(-l.Min[0], l.Max[0]), Precision));
                Assert.All(side, l => Assert.Equal(0.4, l.SizeY, Precision));
            }
        }

        private const string PLCC32 = "LeadSpanD=14.99|LeadSpanE=12.45|Height=3.56|StandoffHeight=0.51|BodyWidth=11.43|bodyLength=13.97|FilletRadius=0.1|DraftAngle=0.1|LeadWidth=0.43|LeadLength=1.0|LeadThickness=0.2|Pitch=1.27|PinCountD=9|PinCountE=7|MarkLocation=0";

        [Theory]
        [InlineData("PLCC")]
        [InlineData("TO-NOT-LISTED")]
        public void PLCC_JLeadsReachTheirLeadSpanOnAllFourSides(string modelType)
        {
            List<Part> parts = StepListing.Create(modelType, PLCC32);

            parts.Single("Body").AssertBox(-5.715, -6.985, 0.51, 5.715, 6.985, 3.56);
            List<Part> leadsD = parts.Named("Lead D");
            AssertEvenlySpaced(leadsD.Where(l => l.CenterX < 0).Select(l => l.CenterY), 9, 1.27);
            AssertEvenlySpaced(leadsD.Where(l => l.CenterX > 0).Select(l => l.CenterY), 9, 1.27);
            Assert.All(leadsD, l => Assert.Equal(12.45 / 2, System.Math.Max(-l.Min[0], l.Max[0]), Precision));

            List<Part> leadsE = parts.Named("Lead E");
            AssertEvenlySpaced(leadsE.Where(l => l.CenterY < 0).Select(l => l.CenterX), 7, 1.27);
            AssertEvenlySpaced(leadsE.Where(l => l.CenterY > 0).Select(l => l.CenterX), 7, 1.27);
            Assert.All(leadsE, l => Assert.Equal(14.99 / 2, System.Math.Max(-l.Min[1], l.Max[1]), Precision));
        }

        [Fact]
        public void CAPAE_CanAndBaseStandOnTheStandoffWithLeadsAtTheLeadSpan()
        {
            List<Part> parts = StepListing.Create("CAPAE",
                "LeadSpan=9.0|Height=10.2|StandoffHeight=0.4|BodyWidth=8.3|bodyLength=8.3|Diameter=8.0|ChamferCorner=1.2|FilletRadius=0.2|LeadWidth=0.9|LeadLength=3.5|LeadThickness=0.25");

            parts.Single("base").AssertBox(-4.15, -4.15, 0.4, 4.15, 4.15, 0.4 + (10.2 - 0.4) / 6);
            parts.Single("cylinder").AssertBox(-4.0, -4.0, 0.4, 4.0, 4.0, 10.2);
            Assert.Equal(10.201, parts.Single("mark").Min[2], Precision);
            List<Part> leads = parts.Named("lead");
            Assert.Equal(2, leads.Count);
            leads[0].AssertBox(-4.5, -0.45, 0, -1.0, 0.45, 0.25);
            leads[1].AssertBox(1.0, -0.45, 0, 4.5, 0.45, 0.25);
        }
    }
}
