/*
 * Groups a TagNormalizer, a SectionOrigin and an index entry collection key so they can travel
 * together. The constructor stores each argument in its public field as given, with no null or
 * empty checks.
 */
namespace RentaZo.DocConverters.MIF2
{
    public class IndexMarkerContentWithItsRelatedSectionOrigin
    {
        public TagNormalizer IndexMarkerContent;
        public SectionOrigin IndexMarkerSectionOrigin;
        public string IndexEntryCollectionKey;
        public IndexMarkerContentWithItsRelatedSectionOrigin(TagNormalizer indexMarkerContent, SectionOrigin indexMarkerSectionOrigin, string indexEntryCollectionKey)
        {
            IndexMarkerContent = indexMarkerContent;
            IndexMarkerSectionOrigin = indexMarkerSectionOrigin;
            IndexEntryCollectionKey = indexEntryCollectionKey;
        }
    }
}
