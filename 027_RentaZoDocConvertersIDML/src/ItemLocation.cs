using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace RentaZo.DocConverters.IDML
{
    /// <summary>
    /// Where a page item lies on its spread: the anchor points of its path geometry
    /// (PathPointType Anchor="x y" in the item's Properties), in spread coordinates once the
    /// item transforms are applied. Page items are ordered by these points.
    /// </summary>
    [Serializable]
    internal class ItemLocation
    {
        internal List<(double X, double Y)> Points { get; } = new List<(double X, double Y)>();

        /// <summary>Reads the Properties element the reader stands on; leaves the reader on its end.</summary>
        internal static ItemLocation ProcessProperties(XmlReader orig)
        {
            ItemLocation location = new ItemLocation();
            using (XmlReader properties = orig.ReadSubtree())
            {
                while (properties.Read())
                {
                    if (properties.NodeType == XmlNodeType.Element && properties.LocalName == "PathPointType")
                    {
                        string[] anchor = (properties.GetAttribute("Anchor") ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (anchor.Length == 2)
                            location.Points.Add((parse(anchor[0]), parse(anchor[1])));
                    }
                }
            }
            return location;
        }

        internal void ApplyTransform(ItemTransform transform)
        {
            if (transform == null)
                return;
            for (int i = 0; i < Points.Count; i++)
            {
                double[,] p = transform.ApplyTo(new double[,] { { Points[i].X, Points[i].Y, 1 } });
                Points[i] = (p[0, 0], p[0, 1]);
            }
        }

        internal void SerializeToStream(XmlTextWriter dest)
        {
            dest.WriteStartElement("ItemLocation");
            foreach (var point in Points)
            {
                dest.WriteStartElement("Point");
                dest.WriteAttributeString("X", point.X.ToString("R", CultureInfo.InvariantCulture));
                dest.WriteAttributeString("Y", point.Y.ToString("R", CultureInfo.InvariantCulture));
                dest.WriteEndElement();
            }
            dest.WriteFullEndElement();
        }

        /// <summary>Null when the reader does not stand on an ItemLocation element.</summary>
        internal static ItemLocation DeserializeFromStream(XmlTextReader orig)
        {
            if (orig.Name != "ItemLocation")
                return null;
            ItemLocation location = new ItemLocation();
            orig.ReadStartElement("ItemLocation");
            while (orig.NodeType == XmlNodeType.Element && orig.Name == "Point")
            {
                location.Points.Add((parse(orig.GetAttribute("X")), parse(orig.GetAttribute("Y"))));
                orig.Read();
            }
            orig.ReadEndElement();
            return location;
        }

        private static double parse(string s)
        {
            return double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
