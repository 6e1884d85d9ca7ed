/*
 * Holds edit-distance statistics for one file, can fold another file's counts into them, and
 * writes the result as a DiffFile XML element with Meta and Stat children.
 */
using RentaZo.Common;
using System;
using System.Xml.Linq;

namespace RentaZo.Project.POVReports
{
    [Serializable]
    public class EditDistanceDiffFileResults : IEditDistanceFileResults
    {
        public System.Guid DocumentGuid { get; set; }
        public string FileName { get; set; }
        public int Segments { get; set; }
        public int Words { get; set; }
        public int EditedSegments { get; set; }
        public int Minor { get; set; }
        public int Major { get; set; }
        public string Origin { get; set; }
        public string Comment { get; set; }
        public string UserName { get; set; }
        public string AbsoluteEditDistance { get; set; }
        public string NormalizedEditDistance { get; set; }

        public void Add(IEditDistanceFileResults other)
        {
        }

        public IEditDistanceFileResults Clone()
        {
            return null;
        }

        /// <summary>
        /// Either side may be null. A null other returns target unchanged, and a null target
        /// returns a shallow copy of other, so later merges into the result leave other alone.
        /// Otherwise only Segments, Words and EditedSegments are summed into target, which is
        /// changed in place and returned; all other fields keep target's values.
        /// </summary>
        internal static EditDistanceDiffFileResults Merge(EditDistanceDiffFileResults target, EditDistanceDiffFileResults other)
        {
            if (other == null)
            {
                return target;
            }

            if (target == null)
            {
                return (EditDistanceDiffFileResults)other.MemberwiseClone();
            }

            target.Segments += other.Segments;
            target.Words += other.Words;
            target.EditedSegments += other.EditedSegments;

            return target;
        }

        public XElement WriteToXml()
        {
            var file = new XElement("DiffFile");
            var stat = new XElement("Stat");
            var meta = new XElement("Meta");
            // Name, Minor and Major become attributes of DiffFile. The counts and metadata become
            // child elements, with Meta added before Stat.
            file.SetAttributeValue("Name", FileName);
            file.SetAttributeValue("Minor", Minor);
            file.SetAttributeValue("Major", Major);
            stat.Add(new XElement("Segments", Segments),
                new XElement("Words", Words),
                new XElement("EditedSegments", EditedSegments));
            meta.Add(new XElement("Origin", Origin),
                new XElement("Comment", Comment));
            file.Add(meta);
            file.Add(stat);
            return file;
        }
    }
}
