using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

// CParameterList is one static list for the whole process: no two models may be made at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AldaVo.Tests
{
    /// <summary>
    /// One placed part of the listing that the ADOCCWrapper stand-in writes in place of a STEP file.
    /// </summary>
    class Part
    {
        public string Name;
        public double[] Color;
        public double[] Min;
        public double[] Max;

        public double CenterX => (Min[0] + Max[0]) / 2;
        public double CenterY => (Min[1] + Max[1]) / 2;
        public double SizeX => Max[0] - Min[0];
        public double SizeY => Max[1] - Min[1];

        /// <summary>
        /// Asserts the part's box: xmin ymin zmin xmax ymax zmax, to a thousandth of a mm.
        /// </summary>
        public void AssertBox(params double[] box)
        {
            // Both sides are rounded to three decimals before comparing.
            Assert.Equal(box.Select(v => Math.Round(v, 3)), Min.Concat(Max).Select(v => Math.Round(v, 3)));
        }
    }

    /// <summary>
    /// Two doubles are equal when their difference rounds to zero at three decimals.
    /// </summary>
    class PrecisionComparer : IEqualityComparer<double>
    {
        public bool Equals(double a, double b) => Math.Round(a - b, 3) == 0;

        /// <summary>
        /// A constant hash keeps any two values that Equals accepts together. A real hash could
        /// split near-equal values.
        /// </summary>
        public int GetHashCode(double value) => 0;
    }

    static class StepListing
    {
        /// <summary>
        /// Calls FootprintModeler as the footprint program does; returns the parts listed, or null when it returned false.
        /// </summary>
        public static List<Part> TryCreate(string modelType, string parameter)
        {
            // Each call gets a fresh name, so any file found afterwards can only come from this
            // call.
            string fileName = Path.Combine(Path.GetTempPath(), "aldavo-" + Guid.NewGuid().ToString("N") + ".step");
            try
            {
                bool created = new FootprintModeler().CreateStepModel(modelType, parameter, fileName);
                // A file must exist exactly when CreateStepModel returned true; a refusal must
                // write nothing.
                Assert.Equal(created, File.Exists(fileName));
                return created ? Read(fileName) : null;
            }
            finally
            {
                // File.Delete does not throw for a missing file, so this also covers the refused
                // case.
                File.Delete(fileName);
            }
        }

        public static List<Part> Create(string modelType, string parameter)
        {
            List<Part> parts = TryCreate(modelType, parameter);
            Assert.NotNull(parts);
            return parts;
        }

        public static List<Part> Named(this List<Part> parts, string name)
        {
            return parts.Where(p => p.Name == name).ToList();
        }

        public static Part Single(this List<Part> parts, string name)
        {
            return Assert.Single(parts.Named(name));
        }

        /// <summary>
        /// Asserts the centre of the white pin-one mark on top of the body: x, y and its height.
        /// </summary>
        public static void AssertPinOneMark(this List<Part> parts, double x, double y, double z)
        {
            // The mark is the only unnamed part coloured pure white.
            Part mark = Assert.Single(parts, p => p.Name == "" && p.Color.All(c => c == 1.0));
            Assert.Equal(new[] { x, y, z }, new[] { mark.CenterX, mark.CenterY, mark.Min[2] }, new PrecisionComparer());
        }

        private static List<Part> Read(string fileName)
        {
            List<Part> parts = new List<Part>();
            // The first line is a header. Each further line is a quoted name followed by nine
            // numbers.
            foreach (string line in File.ReadAllLines(fileName).Skip(1))
            {
                // The last quote ends the name; an empty name "" gives a zero-length substring.
                int quote = line.LastIndexOf('"');
                // InvariantCulture reads the decimal point the same under any machine locale.
                double[] values = line.Substring(quote + 1).Split(' ', StringSplitOptions.RemoveEmptyEntries)
                    .Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                // Colour r g b, then min x y z, then max x y z.
                Assert.Equal(9, values.Length);
                parts.Add(new Part
                {
                    Name = line.Substring(1, quote - 1),
                    Color = values.Take(3).ToArray(),
                    Min = values.Skip(3).Take(3).ToArray(),
                    Max = values.Skip(6).ToArray()
                });
            }
            return parts;
        }
    }
}
