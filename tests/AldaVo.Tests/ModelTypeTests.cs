/*
 * Builds one model for each package type from a model type and a "|"-separated Key=Value string
 * through StepListing.Create, then checks the parts that come back, each with a name, a colour and
 * a bounding box given by its Min and Max corners. The assertions work only on those boxes, their
 * centres and sizes, and on part order or counts, so each case is a set of dimensions worked out
 * from its parameters. The private helpers share the row checks: AssertRow for one evenly spaced
 * row, the side helpers for opposite rows of leads and their outer reach, and AssertInnerX for
 * where leads stop inside the body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace AldaVo.Tests
{
    /// <summary>
    /// One test a model type, through FootprintModeler as the footprint program calls it,
    /// with the branches of that type's own code as the test's cases.
    /// </summary>
    public class ModelTypeTests
    {
        /// <summary>
        /// Passed as the decimal-places argument of xUnit's Assert.Equal on doubles, so both values
        /// are rounded to three decimals before they are compared; Math.Round uses the same count
        /// where whole sequences are compared.
        /// </summary>
        private const int Precision = 3;

        // positions along one row, evenly spaced by the pitch and centred on the body
        private static void AssertRow(IEnumerable<double> positions, int count, double pitch)
        {
            // Sorting makes the caller's order irrelevant; the smallest value must sit at
            // -(count-1)*pitch/2 and each neighbouring gap must equal the pitch, which puts the
            // largest at the mirror value, e.g. 7 leads at 1.27 run from -3.81 to 3.81; a single
            // position must be 0, and no gaps are checked then.
            double[] sorted = positions.OrderBy(v => v).ToArray();
            Assert.Equal(count, sorted.Length);
            Assert.Equal(-(count - 1) * pitch / 2, sorted[0], Precision);
            Assert.All(sorted.Zip(sorted.Skip(1), (a, b) => b - a), d => Assert.Equal(pitch, d, Precision));
        }

        // leads on the two x sides: count and pitch along y, and how far out they reach
        private static void AssertLeadsOnXSides(List<Part> leads, int countEachSide, double pitch, double outerX)
        {
            // Leads are split by the sign of their centre x, so a lead centred exactly on x = 0
            // falls in neither row and makes one row's count fail.
            Assert.Equal(2 * countEachSide, leads.Count);
            AssertRow(leads.Where(l => l.CenterX < 0).Select(l => l.CenterY), countEachSide, pitch);
            AssertRow(leads.Where(l => l.CenterX > 0).Select(l => l.CenterY), countEachSide, pitch);
            // Math.Max(-Min x, Max x) is the lead's far end from the centre line on whichever side
            // it lies, e.g. 3.1 for a left lead whose Min x is -3.1.
            Assert.All(leads, l => Assert.Equal(outerX, Math.Max(-l.Min[0], l.Max[0]), Precision));
        }

        /// <summary>
        /// The same checks turned a quarter turn: rows split by the sign of centre y, spaced along
        /// x, with the reach measured in y.
        /// </summary>
        private static void AssertLeadsOnYSides(List<Part> leads, int countEachSide, double pitch, double outerY)
        {
            Assert.Equal(2 * countEachSide, leads.Count);
            AssertRow(leads.Where(l => l.CenterY < 0).Select(l => l.CenterX), countEachSide, pitch);
            AssertRow(leads.Where(l => l.CenterY > 0).Select(l => l.CenterX), countEachSide, pitch);
            Assert.All(leads, l => Assert.Equal(outerY, Math.Max(-l.Min[1], l.Max[1]), Precision));
        }

        // the inner end of leads that lie on the x sides
        private static void AssertInnerX(List<Part> leads, double innerX)
        {
            // The smaller of |Min x| and |Max x| is the end nearer the centre, which holds only
            // while a lead does not cross x = 0.
            Assert.All(leads, l => Assert.Equal(innerX, Math.Min(Math.Abs(l.Min[0]), Math.Abs(l.Max[0])), Precision));
        }

        /// <summary>
        /// Both type names must give the same model; BodyWidth 4.0 lies along x and bodyLength 8.8
        /// along y, the body rises from the standoff 0.1 to Height 1.8, the mark stands a sixth of
        /// BodyWidth in from the -x, +y corner with its z 1.701 set 0.099 below Height as in most
        /// cases here, and 14 pins give 7 a side reaching Width / 2 = 3.1.
        /// </summary>
        [Theory]
        [InlineData("SOIC")]
        [InlineData("SOP/TSOP")]
        public void SOIC(string modelType)
        {
            List<Part> parts = StepListing.Create(modelType,
                "Height=1.8|StandoffHeight=0.1|Width=6.2|BodyWidth=4.0|bodyLength=8.8|PinCount=14|LeadLength=0.6|LeadWidth=0.4|LeadThickness=0.2|AlpahAngle=0.05|Pitch=1.27");

            parts.Single("Body").AssertBox(-2.0, -4.4, 0.1, 2.0, 4.4, 1.8);
            parts.AssertPinOneMark(-2.0 + 4.0 / 6, 4.4 - 4.0 / 6, 1.701);
            AssertLeadsOnXSides(parts.Named("Leader"), 7, 1.27, 3.1);
            // Each lead is LeadWidth 0.4 wide along its row.
            Assert.All(parts.Named("Leader"), l => Assert.Equal(0.4, l.SizeY, Precision));
        }

        [Fact]
        public void PQFP()
        {
            // PinCountD 20 lie on the x sides and PinCountE 14 on the y sides, 2 * (20 + 14) = 68;
            // the x-side leads reach LeadSpanE / 2 = 6.0 and the y-side leads LeadSpanD / 2 = 8.0.
            List<Part> parts = StepListing.Create("PQFP",
                "Height=2.0|StandoffHeight=0.1|LeadSpanD=16.0|LeadSpanE=12.0|BodyWidth=10.0|bodyLength=14.0|PinCountD=20|PinCountE=14|LeadLength=0.6|LeadWidth=0.3|LeadThickness=0.15|AlpahAngle=0.05|Pitch=0.65|MarkLocation=0");

            parts.Single("Body").AssertBox(-5.0, -7.0, 0.1, 5.0, 7.0, 2.0);
            parts.AssertPinOneMark(-5.0 + 10.0 / 6, 7.0 - 10.0 / 6, 1.901);
            List<Part> leads = parts.Named("Leader");
            Assert.Equal(68, leads.Count);
            // Filtering by |centre| beyond half the body puts each lead on one side only: a row of
            // 14 at 0.65 spans ±4.225, inside the x half-width 5, and a row of 20 spans ±6.175,
            // inside the y half-length 7.
            AssertLeadsOnXSides(leads.Where(l => Math.Abs(l.CenterX) > 5).ToList(), 20, 0.65, 6.0);
            AssertLeadsOnYSides(leads.Where(l => Math.Abs(l.CenterY) > 7).ToList(), 14, 0.65, 8.0);
        }

        [Fact]
        public void BGA_TrimmedPinsLeftOut()
        {
            // 11 rows by 9 columns less the 2 trimmed pins leave 97 balls; 9 columns at 0.65 span
            // ±2.6, which is ColumnGridWidth 5.2 / 2, and 11 rows span ±3.25, which is
            // RowGridWidth 6.5 / 2.
            List<Part> parts = StepListing.Create("BGA",
                "Height=1.2|StandoffHeight=0.3|BodyWidth=7.0|bodyLength=9.0|Pitch=0.65|ColumnGridWidth=5.2|RowGridWidth=6.5|RowCount=11|ColumnCount=9|BallDiameter=0.4|TrimmedPins=0,50");

            parts.Single("Body").AssertBox(-3.5, -4.5, 0.3, 3.5, 4.5, 1.2);
            parts.AssertPinOneMark(-3.5 + 7.0 / 6, 4.5 - 7.0 / 6, 1.101);
            List<Part> balls = parts.Named("ball");
            Assert.Equal(11 * 9 - 2, balls.Count);
            // Centres are rounded before Distinct so that floating-point noise within one grid
            // line does not count as a second line.
            AssertRow(balls.Select(b => Math.Round(b.CenterX, Precision)).Distinct(), 9, 0.65);
            AssertRow(balls.Select(b => Math.Round(b.CenterY, Precision)).Distinct(), 11, 0.65);
            // Each ball's box is BallDiameter 0.4 on every side, from the board at z 0.
            Assert.All(balls, b => b.AssertBox(b.CenterX - 0.2, b.CenterY - 0.2, 0, b.CenterX + 0.2, b.CenterY + 0.2, 0.4));
            // pad 0 is the top left corner, pad 50 row 5 column 5
            Assert.DoesNotContain(balls, b => Math.Abs(b.CenterX + 2.6) < 0.01 && Math.Abs(b.CenterY - 3.25) < 0.01);
            // Pad 50 = 5 * 9 + 5 lies in row 5 of 0..10, the middle one at y 0, and in column 5 of
            // 0..8, at x = -2.6 + 5 * 0.65 = 0.65.
            Assert.DoesNotContain(balls, b => Math.Abs(b.CenterX - 0.65) < 0.01 && Math.Abs(b.CenterY) < 0.01);
        }

        /// <summary>
        /// SubType comes last so that each case can append its number.
        /// </summary>
        private const string Chip = "Height=1.25|BodyWidth=1.25|bodyLength=2.0|TerminationLength=0.5|SubType=";

        /// <summary>
        /// Subtypes 0, 1 and 3 place one Terminal box over the whole chip ahead of the Mid Body,
        /// and only the Mid Body's colour, given here as 0..255 channels and compared scaled to
        /// 0..1, differs between them; bodyLength 2.0 lies along x here and BodyWidth 1.25 along y.
        /// </summary>
        [Theory]
        [InlineData(0, 184, 134, 11)]
        [InlineData(1, 0x29, 0x29, 0x29)]
        [InlineData(3, 0x29, 0x29, 0x29)]
        public void CHIP_CapacitorInductorDiode(int subType, int r, int g, int b)
        {
            List<Part> parts = StepListing.Create("CHIP", Chip + subType);

            Assert.Equal(new[] { "Terminal", "Mid Body" }, parts.Select(p => p.Name));
            Assert.Equal(new[] { r / 255.0, g / 255.0, b / 255.0 }, parts[1].Color, new PrecisionComparer());
            parts[0].AssertBox(-1.0, -0.625, 0, 1.0, 0.625, 1.25);
        }

        [Fact]
        public void CHIP_Resistor()
        {
            List<Part> parts = StepListing.Create("CHIP", Chip + 2);

            // Subtype 2 places four parts in this order: the body stops 0.125 short of each end
            // and 0.125 inside the bottom and the top, each terminal is TerminationLength 0.5 long
            // at its end, and the mark fills the gap between the terminals from the body's top at
            // 1.125 up to the full height 1.25.
            Assert.Equal(new[] { "Mid Body", "Terminal", "Terminal", "Mark" }, parts.Select(p => p.Name));
            parts[0].AssertBox(-0.875, -0.625, 0.125, 0.875, 0.625, 1.125);
            parts[1].AssertBox(-1.0, -0.625, 0, -0.5, 0.625, 1.25);
            parts[2].AssertBox(0.5, -0.625, 0, 1.0, 0.625, 1.25);
            parts[3].AssertBox(-0.5, -0.625, 1.125, 0.5, 0.625, 1.25);
        }

        [Fact]
        public void SON()
        {
            // The mark stands at -1.5 + 3.0 / 6 = -1.0 and 2.0 - 0.5 = 1.5; the thermal pad is
            // ThermalWidth 1.7 by ThermalLength 3.3 and as deep as the standoff 0.05.
            List<Part> parts = StepListing.Create("SON",
                "Height=0.8|StandoffHeight=0.05|BodyWidth=3.0|bodyLength=4.0|ThermalWidth=1.7|ThermalLength=3.3|LeadWidth=0.25|LeadLength=0.4|PinHeight=0.2|Pitch=0.5|PinCount=14");

            parts.Single("Body").AssertBox(-1.5, -2.0, 0.05, 1.5, 2.0, 0.8);
            parts.AssertPinOneMark(-1.0, 1.5, 0.701);
            parts.Single("Thermal Shape").AssertBox(-0.85, -1.65, 0, 0.85, 1.65, 0.05);
            List<Part> pins = parts.Named("Pin Shape");
            // Pads run from LeadLength 0.4 inside the body edge, 1.5 - 0.4 = 1.1, out to 1.55,
            // which is the standoff 0.05 past that edge.
            AssertLeadsOnXSides(pins, 7, 0.5, 1.55);
            AssertInnerX(pins, 1.1);
        }

        // QFN pads run out under the body's edge by the standoff; PQFN pads stand the pull-back in from it
        [Theory]
        [InlineData("QFN", "PinHeight=0.2", 2.05, 1.6, 2.55)]
        [InlineData("PQFN", "LeadPullBack=0.1", 1.9, 1.5, 2.4)]
        public void QFN_PQFN(string modelType, string padKey, double outerX, double innerX, double outerY)
        {
            // PinCountD 9 lie on the x sides and PinCountE 7 on the y sides; for QFN the outer x
            // is 2.0 + 0.05 = 2.05, the inner x 2.0 - 0.4 = 1.6 and the outer y 2.5 + 0.05; for
            // PQFN they are 2.0 - 0.1 = 1.9, 1.9 - 0.4 = 1.5 and 2.5 - 0.1 = 2.4.
            List<Part> parts = StepListing.Create(modelType,
                "Height=0.9|StandoffHeight=0.05|BodyWidth=4.0|bodyLength=5.0|ChamferCorner=0.2|ThermalWidth=2.5|ThermalLength=3.5|LeadWidth=0.25|LeadLength=0.4|" + padKey + "|PitchE=0.5|PitchD=0.5|PinCountE=7|PinCountD=9|MarkLocation=0");

            parts.Single("Body").AssertBox(-2.0, -2.5, 0.05, 2.0, 2.5, 0.9);
            parts.Single("Thermal Shape").AssertBox(-1.25, -1.75, 0, 1.25, 1.75, 0.05);
            List<Part> pins = parts.Named("Pin Shape");
            // The x-side pads are told apart by being longer in x than wide, which needs each
            // pad's length to exceed LeadWidth 0.25.
            List<Part> onXSides = pins.Where(p => p.SizeX > p.SizeY).ToList();
            AssertLeadsOnXSides(onXSides, 9, 0.5, outerX);
            AssertInnerX(onXSides, innerX);
            AssertLeadsOnYSides(pins.Except(onXSides).ToList(), 7, 0.5, outerY);
        }

        [Fact]
        public void DPAK_TrimmedLeadIsShort()
        {
            // Here bodyLength 6.0 lies along x and BodyWidth 6.5 along y, and the mark stands on y
            // = 0; the tab reaches TabOverhang past the body, 3.0 + 0.9 = 3.9, runs TabLength 5.4
            // back to -1.5, is TabWidth 5.2 wide and rises TabHeight 0.5 above the standoff.
            List<Part> parts = StepListing.Create("DPAK",
                "LeadSpan=9.9|Height=2.4|StandoffHeight=0.05|BodyWidth=6.5|bodyLength=6.0|LeadWidth=0.8|LeadLength=1.4|LeadThickness=0.5|Pitch=2.29|PinCount=3|TrimmedPins=2|TabOverhang=0.9|TabWidth=5.2|TabLength=5.4|TabHeight=0.5|ChamferCorner=0.4");

            parts.Single("Body").AssertBox(-3.0, -3.25, 0.05, 3.0, 3.25, 2.4);
            parts.AssertPinOneMark(-3.0 + 6.5 / 6, 0.0, 2.301);
            parts.Single("tab").AssertBox(-1.5, -2.6, 0.05, 3.9, 2.6, 0.55);
            List<Part> leads = parts.Named("Lead");
            // Of PinCount 3 at pitch 2.29, TrimmedPins=2 makes the middle pin, at y 0, the trimmed
            // lead and leaves the full leads at ±2.29.
            Assert.Equal(new[] { -2.29, 2.29 }, leads.Select(l => Math.Round(l.CenterY, Precision)).OrderBy(y => y));
            // The full leads end at 3.9 - LeadSpan 9.9 = -6.0, so the span is measured from the
            // tab's end; the trimmed lead stops 1.5 short of them, at -4.5.
            Assert.All(leads, l => Assert.Equal(-6.0, l.Min[0], Precision));
            Part trimmed = parts.Single("Trimmed Lead");
            Assert.Equal(0.0, trimmed.CenterY, Precision);
            Assert.Equal(-4.5, trimmed.Min[0], Precision);
        }

        [Fact]
        public void SOJ()
        {
            // 28 pins give 14 a side, reaching LeadSpan 9.4 / 2 = 4.7; the body is 8.5 by 18.4 and
            // rises from the standoff 0.7.
            List<Part> parts = StepListing.Create("SOJ",
                "LeadSpan=9.4|Height=3.6|StandoffHeight=0.7|BodyWidth=8.5|bodyLength=18.4|LeadWidth=0.45|LeadLength=1.2|LeadThickness=0.2|Pitch=1.27|PinCount=28");

            parts.Single("Body").AssertBox(-4.25, -9.2, 0.7, 4.25, 9.2, 3.6);
            parts.AssertPinOneMark(-4.25 + 8.5 / 6, 9.2 - 8.5 / 6, 3.501);
            AssertLeadsOnXSides(parts.Named("Lead"), 14, 1.27, 4.7);
        }

        [Fact]
        public void CAPAE()
        {
            // The base covers BodyWidth by bodyLength and a sixth of the height above the
            // standoff, 0.4 + 9.8 / 6 ≈ 2.033; the cylinder is Diameter 8.0 across from the
            // standoff to the full height, and the mark starts 0.001 above its top.
            List<Part> parts = StepListing.Create("CAPAE",
                "LeadSpan=9.0|Height=10.2|StandoffHeight=0.4|BodyWidth=8.3|bodyLength=8.3|Diameter=8.0|ChamferCorner=1.2|FilletRadius=0.2|LeadWidth=0.9|LeadLength=3.5|LeadThickness=0.25");

            parts.Single("base").AssertBox(-4.15, -4.15, 0.4, 4.15, 4.15, 0.4 + (10.2 - 0.4) / 6);
            parts.Single("cylinder").AssertBox(-4.0, -4.0, 0.4, 4.0, 4.0, 10.2);
            Assert.Equal(10.201, parts.Single("mark").Min[2], Precision);
            List<Part> leads = parts.Named("lead");
            Assert.Equal(2, leads.Count);
            // The -x lead comes first; each runs from LeadSpan / 2 = 4.5 in by LeadLength 3.5 to
            // 1.0, is LeadWidth 0.9 wide and LeadThickness 0.25 thick.
            leads[0].AssertBox(-4.5, -0.45, 0, -1.0, 0.45, 0.25);
            leads[1].AssertBox(1.0, -0.45, 0, 4.5, 0.45, 0.25);
        }

        /// <summary>
        /// A model type with no match of its own must give this same model; Lead D, PinCountD 9,
        /// lie on the x sides and reach LeadSpanE / 2, while Lead E, 7, lie on the y sides and
        /// reach LeadSpanD / 2.
        /// </summary>
        [Theory]
        [InlineData("PLCC")]
        [InlineData("TO-NOT-LISTED")]
        public void PLCC(string modelType)
        {
            List<Part> parts = StepListing.Create(modelType,
                "LeadSpanD=14.99|LeadSpanE=12.45|Height=3.56|StandoffHeight=0.51|BodyWidth=11.43|bodyLength=13.97|FilletRadius=0.1|DraftAngle=0.1|LeadWidth=0.43|LeadLength=1.0|LeadThickness=0.2|Pitch=1.27|PinCountD=9|PinCountE=7|MarkLocation=0");

            parts.Single("Body").AssertBox(-5.715, -6.985, 0.51, 5.715, 6.985, 3.56);
            // The mark's x and y equal the end positions of the two rows, -(7 - 1) * 1.27 / 2 =
            // -3.81 and (9 - 1) * 1.27 / 2 = 5.08, rather than a sixth of the body in.
            parts.AssertPinOneMark(-3.81, 5.08, 3.461);
            AssertLeadsOnXSides(parts.Named("Lead D"), 9, 1.27, 12.45 / 2);
            AssertLeadsOnYSides(parts.Named("Lead E"), 7, 1.27, 14.99 / 2);
        }

        [Fact]
        public void MOLDED()
        {
            // The body's outline is BodyWidth 5.3 along x by bodyLength 3.6 along y; its bottom is
            // checked on its own below.
            List<Part> parts = StepListing.Create("MOLDED",
                "Height=2.4|StandoffHeight=0.1|BodyWidth=5.3|bodyLength=3.6|LeadWidth=2.0|LeadLength=1.3|LeadThickness=0.3");

            Part body = parts.Single("Body");
            Assert.Equal(new[] { -2.65, -1.8, 2.65, 1.8, 2.4 }, new[] { body.Min[0], body.Min[1], body.Max[0], body.Max[1], body.Max[2] }.Select(v => Math.Round(v, Precision)));
            // the neck reaches half a lead thickness below the standoff
            Assert.Equal(0.1 - 0.15, body.Min[2], Precision);
            List<Part> leads = parts.Named("Lead");
            Assert.Equal(2, leads.Count);
            Assert.All(leads, l => Assert.Equal(new[] { -1.0, 1.0 }, new[] { l.Min[1], l.Max[1] }.Select(v => Math.Round(v, Precision))));
            // Both leads are LeadWidth 2.0 wide and 1.0 long in x: the first runs on +x from 1.68
            // to 2.68, 0.03 past the body's 2.65 edge, and the second mirrors it on -x.
            Assert.Equal(new[] { 1.68, 2.68 }, new[] { leads[0].Min[0], leads[0].Max[0] }.Select(v => Math.Round(v, Precision)));
            Assert.Equal(new[] { -2.68, -1.68 }, new[] { leads[1].Min[0], leads[1].Max[0] }.Select(v => Math.Round(v, Precision)));
        }

        [Fact]
        public void SOT23_TwoLeadsOnASideTakePitchE()
        {
            // Five pins give three on the -x side at Pitch 0.95 and two on the +x side at PitchE
            // 1.9, both rows centred, so the pair stands at ±0.95 and the three at -0.95, 0 and
            // 0.95; all of them reach Width / 2 = 1.4.
            List<Part> parts = StepListing.Create("SOT23",
                "Height=1.2|Width=2.8|StandoffHeight=0.05|BodyWidth=1.6|bodyLength=2.9|PinCount=5|LeadLength=0.4|LeadWidth=0.4|LeadThickness=0.15|AlpahAngle=0.05|Pitch=0.95|PitchE=1.9");

            parts.Single("Body").AssertBox(-0.8, -1.45, 0.05, 0.8, 1.45, 1.2);
            List<Part> leads = parts.Named("Leader");
            AssertRow(leads.Where(l => l.CenterX < 0).Select(l => l.CenterY), 3, 0.95);
            AssertRow(leads.Where(l => l.CenterX > 0).Select(l => l.CenterY), 2, 1.9);
            Assert.All(leads, l => Assert.Equal(1.4, Math.Max(-l.Min[0], l.Max[0]), Precision));
        }

        [Fact]
        public void PSON()
        {
            // The mark stands at -1.65 + 3.3 / 6 = -1.1; the thermal pad is 1.8 by 2.4 up to the
            // standoff 0.02, and 8 pins give 4 a side at 0.65.
            List<Part> parts = StepListing.Create("PSON",
                "Height=0.75|StandoffHeight=0.02|BodyWidth=3.3|bodyLength=3.3|ThermalWidth=1.8|ThermalLength=2.4|LeadWidth=0.3|LeadLength=0.4|LeadPullBack=0.15|Pitch=0.65|PinCount=8");

            parts.Single("Body").AssertBox(-1.65, -1.65, 0.02, 1.65, 1.65, 0.75);
            parts.AssertPinOneMark(-1.1, 1.1, 0.651);
            parts.Single("Thermal Shape").AssertBox(-0.9, -1.2, 0, 0.9, 1.2, 0.02);
            // the pads stand the pull-back in from the body's edge, under a face 0.001 outside it
            List<Part> pins = parts.Named("Pin Shape");
            AssertLeadsOnXSides(pins, 4, 0.65, 1.651);
            AssertInnerX(pins, 1.65 - 0.15 - 0.4);
        }

        [Fact]
        public void SOT223()
        {
            // Five pins become four leads on -x at 1.27, from -1.905 to 1.905, reaching -LeadSpan
            // / 2 = -3.5, and one tab on +x that reaches 3.5 and is TabWidth 3.0 wide.
            List<Part> parts = StepListing.Create("SOT223",
                "Height=1.8|StandoffHeight=0.06|BodyWidth=3.5|bodyLength=6.5|LeadSpan=7.0|LeadWidth=0.75|TabWidth=3.0|LeadLength=0.9|LeadThickness=0.3|Pitch=1.27|PinCount=5");

            parts.Single("Body").AssertBox(-1.75, -3.25, 0.06, 1.75, 3.25, 1.8);
            List<Part> leads = parts.Named("Lead");
            AssertRow(leads.Select(l => l.CenterY), 4, 1.27);
            Assert.All(leads, l => Assert.Equal(-3.5, l.Min[0], Precision));
            Part tab = parts.Single("Tab");
            Assert.Equal(new[] { -1.5, 1.5, 3.5 }, new[] { tab.Min[1], tab.Max[1], tab.Max[0] }.Select(v => Math.Round(v, Precision)));
        }

        [Theory]
        [InlineData("0")]
        [InlineData("1")]
        [InlineData("2,3")]
        [InlineData("1,2,3,4")]
        public void SOT143_343_LargePinsBecomeTabs(string largePins)
        {
            // Each pin is checked as a name, a side sign and a rounded centre y, and both lists
            // are sorted, so part order does not matter; with "0" no pin number 1..4 matches and
            // all four stay leads, while a large pin 1 moves from 0.95 to -0.95 + 1.7 = 0.75.
            List<Part> parts = StepListing.Create("SOT143/343",
                "Height=1.1|StandoffHeight=0.05|BodyWidth=1.3|bodyLength=2.9|LeadSpan=2.5|LeadWidth=0.4|TabWidth=0.8|LeadLength=0.35|LeadThickness=0.13|Pitch=1.9|PitchE=1.7|LargePins=" + largePins);

            parts.Single("Body").AssertBox(-0.65, -1.45, 0.05, 0.65, 1.45, 1.1);
            // pins 1 and 2 on the left, 3 and 4 on the right; a large pin moves by PitchE from its row's other end
            double[] leadY = { 0.95, -0.95, -0.95, 0.95 };
            double[] tabY = { 1.7 - 0.95, 0.95 - 1.7, 0.95 - 1.7, 1.7 - 0.95 };
            string[] large = largePins.Split(',');
            var expected = Enumerable.Range(0, 4).Select(i => large.Contains((i + 1).ToString())
                ? "Tab " + (i < 2 ? -1 : 1) + " " + tabY[i] : "Lead " + (i < 2 ? -1 : 1) + " " + leadY[i]);
            var actual = parts.Where(p => p.Name != "Body").Select(p => p.Name + " " + Math.Sign(p.CenterX) + " " + Math.Round(p.CenterY, Precision));
            Assert.Equal(expected.OrderBy(s => s), actual.OrderBy(s => s));
            // Tabs are TabWidth 0.8 wide, and leads and tabs alike reach LeadSpan / 2 = 1.25.
            Assert.All(parts.Named("Tab"), t => Assert.Equal(0.8, t.SizeY, Precision));
            Assert.All(parts.Where(p => p.Name != "Body"), l => Assert.Equal(1.25, Math.Max(-l.Min[0], l.Max[0]), Precision));
        }

        [Fact]
        public void SODFL()
        {
            // BodyWidth 2.6 lies along x here; the -x lead comes first, each running from LeadSpan
            // / 2 = 1.75 in by LeadLength 0.65 to 1.1, LeadWidth 0.8 wide and LeadThickness 0.15
            // thick.
            List<Part> parts = StepListing.Create("SODFL",
                "Height=1.0|StandoffHeight=0.05|BodyWidth=2.6|bodyLength=1.6|LeadSpan=3.5|LeadWidth=0.8|LeadLength=0.65|LeadThickness=0.15");

            parts.Single("Body").AssertBox(-1.3, -0.8, 0.05, 1.3, 0.8, 1.0);
            List<Part> leads = parts.Named("lead");
            Assert.Equal(2, leads.Count);
            leads[0].AssertBox(-1.75, -0.4, 0, -1.1, 0.4, 0.15);
            leads[1].AssertBox(1.1, -0.4, 0, 1.75, 0.4, 0.15);
        }

        [Fact]
        public void SOTFL()
        {
            // No PitchE is given, yet the pair on +x still stands 1.9 apart, twice Pitch.
            List<Part> parts = StepListing.Create("SOTFL",
                "Height=0.85|StandoffHeight=0.05|BodyWidth=1.6|bodyLength=2.9|LeadSpan=2.6|LeadWidth=0.4|LeadLength=0.5|LeadThickness=0.13|Pitch=0.95|PinCount=5|MarkLocation=0");

            parts.Single("Body").AssertBox(-0.8, -1.45, 0.05, 0.8, 1.45, 0.85);
            parts.AssertPinOneMark(-0.8 + 1.6 / 6, 1.45 - 1.6 / 6, 0.811);
            List<Part> leads = parts.Named("lead");
            AssertRow(leads.Where(l => l.CenterX < 0).Select(l => l.CenterY), 3, 0.95);
            AssertRow(leads.Where(l => l.CenterX > 0).Select(l => l.CenterY), 2, 1.9);
            // |centre x| ± 0.25 giving 0.8 and 1.3 puts each lead's centre at 1.05, between the
            // body edge 0.8 and LeadSpan / 2 = 1.3, LeadLength 0.5 apart; only the centre is
            // checked, not the box ends.
            Assert.All(leads, l => Assert.Equal(new[] { 0.8, 1.3 }, new[] { Math.Abs(l.CenterX) - 0.25, Math.Abs(l.CenterX) + 0.25 }.Select(v => Math.Round(v, Precision))));
        }

        [Theory]
        [InlineData(0, "Lead", 4)]
        [InlineData(1, "Lead", 4)]
        [InlineData(2, "Mid Pin", 4)]
        [InlineData(3, "Mid Pin", 2)]
        public void ChipArray_HullSideTypes(int hullSideType, string pinName, int pinsEachSide)
        {
            // Types 0 and 1 name their pins Lead and types 2 and 3 Mid Pin; type 3 keeps two Mid
            // Pins a side at ±0.25 and adds the End Pins, and only type 0 has no mark; the body
            // stands LeadThickness 0.05 in from both the bottom and the top of Height 0.45.
            List<Part> parts = StepListing.Create("Chip Array",
                "Height=0.45|BodyWidth=1.0|bodyLength=2.0|HullSideType=" + hullSideType + "|LeadWidth=0.3|LeadWidth1=0.35|LeadLength=0.25|LeadThickness=0.05|Pitch=0.5|PinCount=8");

            Part body = parts.Single("body");
            Assert.Equal(new[] { -0.5, -1.0, 0.05, 0.5, 1.0, 0.4 }, body.Min.Concat(body.Max).Select(v => Math.Round(v, Precision)));
            Assert.Equal(hullSideType == 0 ? 0 : 1, parts.Named("mark").Count);
            List<Part> pins = parts.Named(pinName);
            AssertRow(pins.Where(p => p.CenterX < 0).Select(p => p.CenterY), pinsEachSide, 0.5);
            AssertRow(pins.Where(p => p.CenterX > 0).Select(p => p.CenterY), pinsEachSide, 0.5);
            // the convex S type ends each side with a wider pin at either corner
            List<Part> endPins = parts.Named("End Pin");
            Assert.Equal(hullSideType == 3 ? 4 : 0, endPins.Count);
            // An end pin's centre lies at half bodyLength less half LeadWidth1, 1.0 - 0.175 =
            // 0.825.
            Assert.All(endPins, p => Assert.Equal(1.0 - 0.35 / 2, Math.Abs(p.CenterY), Precision));
            // every pin wraps the body's end by the lead thickness and reaches the lead length in
            Assert.All(pins.Concat(endPins), p => Assert.Equal(new[] { 0.3, 0.55 },
                new[] { Math.Min(Math.Abs(p.Min[0]), Math.Abs(p.Max[0])), Math.Max(Math.Abs(p.Min[0]), Math.Abs(p.Max[0])) }.Select(v => Math.Round(v, Precision))));
        }

        [Fact]
        public void SOT89()
        {
            // No standoff is given, and the body stands from z 0; CenterLeader is TabWidth 1.8
            // wide on y 0, while top and bottom are LeadWidth 0.48 wide at ±Pitch 1.5.
            List<Part> parts = StepListing.Create("SOT89",
                "Height=1.6|Width=4.25|BodyWidth=2.5|bodyLength=4.5|TabLength=2.0|TabWidth=1.8|TabOverhang=0.5|LeadThickness=0.4|LeadLength=1.1|LeadWidth=0.48|Pitch=1.5");

            parts.Single("Body").AssertBox(-1.25, -2.25, 0, 1.25, 2.25, 1.6);
            Part center = parts.Single("CenterLeader");
            Part top = parts.Single("top");
            Part bottom = parts.Single("bottom");
            Assert.Equal(new[] { 0.0, 1.8 }, new[] { center.CenterY, center.SizeY }.Select(v => Math.Round(v, Precision)));
            Assert.Equal(new[] { 1.5, 0.48 }, new[] { top.CenterY, top.SizeY }.Select(v => Math.Round(v, Precision)));
            Assert.Equal(new[] { -1.5, 0.48 }, new[] { bottom.CenterY, bottom.SizeY }.Select(v => Math.Round(v, Precision)));
            // all three leave the body's side by the lead length less 0.3
            Assert.All(new[] { center, top, bottom }, l => Assert.Equal(-1.25 - 0.8, l.Min[0], Precision));
        }

        [Fact]
        public void LCC_IdentLeadIsLonger()
        {
            // The body stands on the board although a standoff is given, and thermalBody, 3.0 by
            // 4.0, reaches z 1.0.
            List<Part> parts = StepListing.Create("LCC",
                "BodyWidth=7.5|bodyLength=9.0|Height=2.0|StandoffHeight=0.1|Pitch=1.27|PinCountE=5|PinCountD=7|LeadWidth=0.6|LeadLength=1.1|LeadWidth1=1.8|ThermalWidth=3.0|ThermalLength=4.0|LeadSpanE=7.5|LeadSpanD=9.0");

            parts.Single("Body").AssertBox(-3.75, -4.5, 0, 3.75, 4.5, 2.0);
            parts.Single("thermalBody").AssertBox(-1.5, -2.0, 0, 1.5, 2.0, 1.0);
            List<Part> leads = parts.Named("");
            // Leads on the y sides are longer in y than wide, which is how they are told apart: 5
            // a side reach LeadSpanD / 2 = 4.5 and 7 on each x side reach LeadSpanE / 2 = 3.75;
            // PinCountE 5 is odd, so the top row's middle lead stands at x 0.
            List<Part> onYSides = leads.Where(l => l.SizeX < l.SizeY).ToList();
            AssertLeadsOnYSides(onYSides, 5, 1.27, 4.5);
            AssertLeadsOnXSides(leads.Except(onYSides).ToList(), 7, 1.27, 3.75);
            // the middle lead of the top row has the ident length
            Assert.All(onYSides, l => Assert.Equal(l.CenterY > 0 && Math.Abs(l.CenterX) < 0.01 ? 1.8 : 1.1, l.SizeY, Precision));
        }

        // the BQFP body is the outline given in BodyWidth, lifted by the standoff; the CQFP body stands on the board
        [Theory]
        [InlineData("BQFP", "bodyLength=19.05|Height=4.1|StandoffHeight=0.5|LeadSpanD=22.0|LeadWidth=0.3|LeadLength=0.9|Pitch=0.635|PinCount=100|BodyWidth=[-9.525,-8.5][-8.5,-9.525][8.5,-9.525][9.525,-8.5][9.525,8.5][8.5,9.525][-8.5,9.525][-9.525,8.5]",
            9.525, 0.5, 4.1, 0.635)]
        [InlineData("CQFP", "bodyLength=16.5|Height=2.7|StandoffHeight=0.3|LeadSpanD=22.0|LeadWidth=0.2|LeadLength=0.7|Pitch=0.65|PinCount=100",
            8.25, 0.0, 2.4, 0.65)]
        public void BQFP_CQFP(string modelType, string parameter, double halfBody, double bodyZMin, double bodyZMax, double pitch)
        {
            // The BQFP box is the extremes of the eight outline points, ±9.525, from the standoff
            // 0.5 to Height 4.1; the CQFP box is bodyLength / 2 = 8.25 across and stands from 0 to
            // Height less standoff, 2.7 - 0.3 = 2.4; PinCount 100 gives 25 a side, all reaching
            // LeadSpanD / 2 = 11.0.
            List<Part> parts = StepListing.Create(modelType, parameter);

            parts.Single("Body").AssertBox(-halfBody, -halfBody, bodyZMin, halfBody, halfBody, bodyZMax);
            List<Part> leads = parts.Named("Leader");
            Assert.Equal(100, leads.Count);
            // A row of 25 spans ±24 * 0.635 / 2 = ±7.62 (±7.8 at 0.65), inside the half-body, so
            // the |centre| filter puts each lead on one side only.
            AssertLeadsOnXSides(leads.Where(l => Math.Abs(l.CenterX) > halfBody).ToList(), 25, pitch, 11.0);
            AssertLeadsOnYSides(leads.Where(l => Math.Abs(l.CenterY) > halfBody).ToList(), 25, pitch, 11.0);
        }

        [Theory]
        [InlineData(2, new[] { 0.3, -0.3 }, new double[0])]
        [InlineData(3, new[] { 0.3 }, new[] { -0.4, -0.4 })]
        [InlineData(4, new double[0], new[] { -0.4, -0.4, 0.4, 0.4 })]
        public void DFN_PinCountChoosesThePads(int pinCount, double[] bigPadsX, double[] smallPadsX)
        {
            // PinCount 2 gives two big pads at x ±0.3, 3 gives one big pad at 0.3 and two small
            // ones at -0.4, and 4 gives only small pads, two at each of ±0.4; big pads are 0.4
            // wide in x on y 0, and small ones are LeadWidth 0.2 wide at y ±PitchE / 2 = ±0.25.
            List<Part> parts = StepListing.Create("DFN",
                "BodyWidth=1.2|bodyLength=1.0|Height=0.5|StandoffHeight=0.02|PinCount=" + pinCount +
                "|LeadLength=0.2|LeadWidth=0.2|LeadPullBack=0.4|LeadWidth1=0.5|PitchE=0.5|Pitch=0.7|PitchD=0.3");

            parts.Single("Body").AssertBox(-0.6, -0.5, 0.02, 0.6, 0.5, 0.5);
            List<Part> bigPads = parts.Named("bigPin");
            // Big centres are sorted descending and small ones ascending to match the order of the
            // inline arrays.
            Assert.Equal(bigPadsX, bigPads.Select(p => Math.Round(p.CenterX, Precision)).OrderByDescending(x => x));
            Assert.All(bigPads, p => Assert.Equal(0.0, p.CenterY, Precision));
            Assert.All(bigPads, p => Assert.Equal(0.4, p.SizeX, Precision));

            List<Part> smallPads = parts.Named("smallPine");
            Assert.Equal(smallPadsX, smallPads.Select(p => Math.Round(p.CenterX, Precision)).OrderBy(x => x));
            Assert.All(smallPads, p => Assert.Equal(0.25, Math.Abs(p.CenterY), Precision));
            Assert.All(smallPads, p => Assert.Equal(0.2, p.SizeX, Precision));
        }

        [Fact]
        public void LGA_TrimmedPinsLeftOut()
        {
            // 7 rows by 6 columns less 2 trimmed pins leave 40 pads, 6 columns at PitchE 0.9 over
            // ±2.25 and 7 rows over ±2.7; the mark stands at -3.0 + 6 / 6 = -2.0 and 3.5 - 1.0 =
            // 2.5.
            List<Part> parts = StepListing.Create("LGA",
                "BodyWidth=6|bodyLength=7|Height=1.1|StandoffHeight=0.06|LeadRadius=0.5|LeadWidth=0.3|RowCount=7|ColumnCount=6|PitchE=0.9|TrimmedPins=0,41");

            parts.Single("Body").AssertBox(-3.0, -3.5, 0.06, 3.0, 3.5, 1.1);
            parts.AssertPinOneMark(-2.0, 2.5, 1.001);
            List<Part> pads = parts.Named("pinShape");
            Assert.Equal(7 * 6 - 2, pads.Count);
            AssertRow(pads.Select(p => Math.Round(p.CenterX, Precision)).Distinct(), 6, 0.9);
            AssertRow(pads.Select(p => Math.Round(p.CenterY, Precision)).Distinct(), 7, 0.9);
            // Each pad box is 0.5 square, the LeadRadius value, from 0 up to the standoff 0.06.
            Assert.All(pads, p => p.AssertBox(p.CenterX - 0.25, p.CenterY - 0.25, 0, p.CenterX + 0.25, p.CenterY + 0.25, 0.06));
            // pad 0 is the bottom left corner, pad 41 the top right one
            Assert.DoesNotContain(pads, p => Math.Abs(p.CenterX + 2.25) < 0.01 && Math.Abs(p.CenterY + 2.7) < 0.01);
            // Unlike BGA, numbering here starts at the -y end, so pad 41, the last of 42, is the
            // +x, +y corner.
            Assert.DoesNotContain(pads, p => Math.Abs(p.CenterX - 2.25) < 0.01 && Math.Abs(p.CenterY - 2.7) < 0.01);
        }

        [Fact]
        public void CFP()
        {
            // As with CQFP, the body stands on the board with its top at Height less standoff, 2.5
            // - 0.2 = 2.3; 16 pins give 8 a side reaching LeadSpanD / 2 = 5.5.
            List<Part> parts = StepListing.Create("CFP",
                "BodyWidth=7.0|bodyLength=10.3|Height=2.5|StandoffHeight=0.2|LeadSpanD=11.0|LeadWidth=0.45|LeadLength=0.9|Pitch=1.27|PinCount=16");

            parts.Single("Body").AssertBox(-3.5, -5.15, 0, 3.5, 5.15, 2.3);
            AssertLeadsOnXSides(parts.Named("Leader"), 8, 1.27, 5.5);
        }

        [Fact]
        public void QFN2ROW_InnerRowsStandARowGridWidthIn()
        {
            // The body is LeadSpanD square, ±4.0, and the pins carry the thermal pad's name
            // thermalBody, so the pad is picked out as the only part wider than 1 in x.
            List<Part> parts = StepListing.Create("QFN-2ROW",
                "LeadSpanD=8.0|Height=0.9|StandoffHeight=0.05|Pitch=0.65|LeadWidth=0.28|LeadLength=0.35|PinCountE=10|PinCountD=9|PitchE=8|PitchD=7|RowGridWidth=0.75|ThermalWidth=4.0");

            parts.Single("Body").AssertBox(-4.0, -4.0, 0.05, 4.0, 4.0, 0.9);
            List<Part> named = parts.Named("thermalBody");
            Part thermal = Assert.Single(named, p => p.SizeX > 1);
            thermal.AssertBox(-2.0, -2.0, 0, 2.0, 2.0, 0.05);
            List<Part> pins = named.Where(p => p != thermal).ToList();
            Assert.All(pins, p => Assert.Equal(new[] { 0.0, 0.05 }, new[] { p.Min[2], p.Max[2] }.Select(v => Math.Round(v, Precision))));
            // rows of pins along x sit at the y edges, rows along y at the x edges
            foreach (bool alongX in new[] { true, false })
            {
                // A pin longer in y than in x sits at a y edge, so its row runs along x and is
                // grouped by rounded centre y.
                var rows = pins.Where(p => (p.SizeX < p.SizeY) == alongX)
                    .GroupBy(p => Math.Round(alongX ? p.CenterY : p.CenterX, Precision)).OrderBy(r => r.Key).ToList();
                int outer = alongX ? 10 : 9, inner = alongX ? 8 : 7;
                // Outer rows stand half of LeadLength in from the edge, 4.0 - 0.175 = 3.825, and
                // inner rows RowGridWidth 0.75 further in, 3.075; outer rows hold PinCountE 10 or
                // PinCountD 9 pins, and inner rows take the PitchE 8 or PitchD 7 values as their
                // counts.
                Assert.Equal(new[] { -3.825, -3.075, 3.075, 3.825 }, rows.Select(r => r.Key));
                Assert.Equal(new[] { outer, inner, inner, outer }, rows.Select(r => r.Count()));
                Assert.All(rows, r => AssertRow(r.Select(p => alongX ? p.CenterX : p.CenterY), r.Count(), 0.65));
            }
        }

        [Theory]
        [InlineData(0, -1.35, 1.35, new double[0])]
        [InlineData(1, 0.0, 1.35, new[] { -1.18125, -0.50625 })]
        [InlineData(2, -1.35, 0.0, new[] { 0.50625, 1.18125 })]
        public void MELF_PolarityBand(int polarity, double bodyMinX, double bodyMaxX, double[] darkBandsX)
        {
            // PinCount selects the polarity band; the end caps are LeadWidth 0.45 long at each end
            // of bodyLength 3.6 and BodyWidth 1.4 across from z 0, and with polarity 0 the body
            // fills the space between them, with 1 it covers only +x and with 2 only -x.
            List<Part> parts = StepListing.Create("MELF", "bodyLength=3.6|BodyWidth=1.4|LeadWidth=0.45|PinCount=" + polarity);

            parts.Single("leftPin").AssertBox(-1.8, -0.7, 0, -1.35, 0.7, 1.4);
            parts.Single("rightPin").AssertBox(1.35, -0.7, 0, 1.8, 0.7, 1.4);
            parts.Single("body").AssertBox(bodyMinX, -0.7, 0, bodyMaxX, 0.7, 1.4);
            List<Part> bands = parts.Where(p => p.Name.StartsWith("part")).ToList();
            Assert.Equal(polarity == 0 ? 0 : 4, bands.Count);
            // The bands split the uncovered half into quarters of 1.35 / 4 = 0.3375, and the dark
            // ones, with red below 0.5, are the first and third from the end cap, e.g. -1.35 +
            // 0.16875 = -1.18125; centres are rounded to five places because these values have
            // five.
            Assert.Equal(darkBandsX, bands.Where(b => b.Color[0] < 0.5).Select(b => Math.Round(b.CenterX, 5)));
        }

        [Fact]
        public void WireWound()
        {
            // The body is bodyLength 6.0 by BodyWidth 5.0 from z 0.1 to 2.1, and the cylinder,
            // BodyWidth across, is stacked on it from 2.1 to 4.1, 0.1 above Height.
            List<Part> parts = StepListing.Create("WIRE WOUND", "bodyLength=6.0|BodyWidth=5.0|LeadWidth=2.2|LeadLength=1.6|Height=4.0");

            parts.Single("body").AssertBox(-3.0, -2.5, 0.1, 3.0, 2.5, 2.1);
            parts.Single("cylinder").AssertBox(-2.5, -2.5, 2.1, 2.5, 2.5, 4.1);
            List<Part> pins = parts.Named("pin");
            Assert.Equal(2, pins.Count);
            // The +x pin comes first; each pin is LeadWidth 2.2 wide and 2.0 high and runs from
            // 0.1 past the body's end, 3.1, in by LeadLength 1.6 to 1.5.
            pins[0].AssertBox(1.5, -1.1, 0, 3.1, 1.1, 2.0);
            pins[1].AssertBox(-3.1, -1.1, 0, -1.5, 1.1, 2.0);
        }
    }
}
