/*
 * Holds the name, version numbers, origin text and segment counts of one document in an
 * edit-distance diff, and turns them into a DiffFile element whose Meta child comes before its
 * Stat child.
 */
using System.Xml.Linq;
namespace RentaZo.Project.Legacy
{
    public class EditDistanceDiffFileResults
    {
        public string Name { get; set; }
        public int Segments { get; set; }
        public int Words { get; set; }
        public int EditedSegments { get; set; }
        public int Minor { get; set; }
        public int Major { get; set; }
        public string Origin { get; set; }
        public string Comment { get; set; }

        /// <summary>
        /// Writes the file's version, metadata and statistics to an XML element
        /// </summary>
        public XElement WriteToXml()
        {
            var diffFile = new XElement("DiffFile");
            var diffFileStat = new XElement("Stat");
            var diffFileMeta = new XElement("Meta");
            // SetAttributeValue with a null value adds no attribute, so a document without a Name
            // produces a DiffFile element with no Name attribute.
            diffFile.SetAttributeValue("Name", Name);
            diffFile.SetAttributeValue("Minor", Minor);
            diffFile.SetAttributeValue("Major", Major);
            // The counts become child elements of Stat, while the version numbers are written as
            // attributes on DiffFile itself.
            diffFileStat.Add(new XElement("Segments", Segments),
                new XElement("Words", Words),
                new XElement("EditedSegments", EditedSegments));
            diffFileMeta.Add(new XElement("Origin", Origin), new XElement("Comment", Comment));
            diffFile.Add(diffFileMeta);
            diffFile.Add(diffFileStat);
            return diffFile;
        }
    }
}
