// Stand-in for ADOCCWrapper, the maker's .NET wrapper over the OpenCASCADE CAD kernel.
// ExportToStep does not write a STEP file: it writes a plain listing of the placed parts,
// one line each, in the order placed: "name" r g b xmin ymin zmin xmax ymax zmax (mm).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace ADOCCWrapper
{
    public class OCCDocument
    {
        private class Part
        {
            public OCCShape Shape;
            public OCCShape PlacedBox;
        }

        private string m_assemblyName = "";
        private readonly Dictionary<OCCShape, string> m_names = new Dictionary<OCCShape, string>();
        private readonly Dictionary<OCCShape, double[]> m_colors = new Dictionary<OCCShape, double[]>();
        private readonly List<Part> m_parts = new List<Part>();

        public OCCShape CreateAssembly(string name)
        {
            m_assemblyName = name;
            return new OCCShape();
        }

        /// <summary>
        /// Registers a part; true when the shape is valid.
        /// </summary>
        public bool AddShape(OCCShape shape)
        {
            if (shape == null || shape.IsEmpty)
            {
                return false;
            }
            if (!m_names.ContainsKey(shape))
            {
                m_names[shape] = "";
            }
            return true;
        }

        public bool AddShape(OCCShape shape, string name, double r, double g, double b)
        {
            bool valid = AddShape(shape);
            SetShapeName(shape, name);
            SetShapeColor(shape, r, g, b);
            return valid;
        }

        public void SetShapeName(OCCShape shape, string name)
        {
            m_names[shape] = name;
        }

        public void SetShapeColor(OCCShape shape, double r, double g, double b)
        {
            m_colors[shape] = new[] { r, g, b };
        }

        /// <summary>
        /// Places the part in the assembly, with the transform as it is now.
        /// </summary>
        public void AddShape(OCCShape assembly, OCCShape shape, Transform transform)
        {
            if (shape == null || shape.IsEmpty)
            {
                return;
            }
            OCCShape placed = OCCShape.Around(shape.Corners().Select(c => transform.Apply(c[0], c[1], c[2])));
            m_parts.Add(new Part { Shape = shape, PlacedBox = placed });
        }

        public bool ExportToStep(string fileName)
        {
            Func<double, string> text = v => v.ToString("0.######", CultureInfo.InvariantCulture);
            List<string> lines = new List<string> { "ADOCCWrapper stand-in listing, assembly " + m_assemblyName };
            foreach (Part part in m_parts)
            {
                string name;
                double[] color;
                m_names.TryGetValue(part.Shape, out name);
                if (!m_colors.TryGetValue(part.Shape, out color))
                {
                    color = new double[3];
                }
                IEnumerable<double> values = color.Concat(part.PlacedBox.m_min).Concat(part.PlacedBox.m_max);
                lines.Add("\"" + name + "\" " + string.Join(" ", values.Select(text)));
            }
            try
            {
                File.WriteAllLines(fileName, lines);
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                return false;
            }
        }
    }
}
