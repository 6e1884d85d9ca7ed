/*
 * Plain data holder for one segment's project, document and segment identifiers and its status;
 * the translation calls can pass it along with the text.
 */
namespace MiteRen.Models
{
    public class RentaZoSegmentMeta
    {
        public string ProjectGuid { get; set; }
        public string DocumentId { get; set; }
        public string SegmentId { get; set; }
        public string SegmentStatus { get; set; }
    }
}
