using System;
using RentaZo.CoreStructures;

namespace RentaZo.Networking.Common.ServerProject.Versioning
{
    /// <summary>
    /// One version of a segment in its history (see <see cref="SegmentHistory"/>); mapped to and from SegmentVersionDto.
    /// </summary>
    [Serializable()]
    public class SegmentVersion
    {
        public int MinorVersion { get; set; }
        public int MajorVersion { get; set; }
        public bool IsSavedToDocument { get; set; }
        public string User { get; set; }
        public DateTime Date { get; set; }
        public TranslationRow TranslationRow { get; set; }
    }
}
