using System.Globalization;
using System.Xml.Linq;
using RentaZo.Common;

namespace RentaZo.Project.Legacy
{
    /// <summary>
    /// One row of a report, holding summed counters for a category or for a total.
    /// </summary>
    public class EditDistanceResult
    {
        public string Name { get; set; }                                // Name (translation, human translated, no match, ...)
        public int Segments { get; set; }                               // Segment count
        public int Words { get; set; }                                  // Word count
        public int EditedSegments { get; set; }                         // Edited segment count
        public int AbsolueEditDistance { get; set; }                    // Absolute edit distance
        public double NormalizedEditDistance { get; set; }              // Normalized edit distance

        /// <summary>
        /// Initializes the result class and writes all values with 0
        /// </summary>
        public EditDistanceResult()
        {
            this.Segments = 0;
            this.Words = 0;
            this.EditedSegments = 0;
            this.AbsolueEditDistance = 0;
            this.NormalizedEditDistance = 0;
        }

        /// <summary>
        /// Wrties the result to an XML element
        /// </summary>
        public XElement WriteToXml()
        {
            var edrXml = new XElement("EditDistanceResult",
                new XElement("Segments", this.Segments),
                new XElement("Words", this.Words),
                new XElement("EditedSegments", this.EditedSegments),
                new XElement("AbsolueEditDistance", this.AbsolueEditDistance),
                new XElement("NormalizedEditDistance", this.NormalizedEditDistance.ToString("0.00", CultureInfo.InvariantCulture))
            );
             
            edrXml.SetAttributeValue("Name", this.Name);

            return edrXml;
        }
    }
}
