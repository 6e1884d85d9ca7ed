/*
 * Mutable holder for four integer counts: words, segments, characters and tags.
 */
namespace RentaZo.Project.ImportExport.SDLPackage
{
    public class SDLPackageStatisticItem
    {
        public int WordsCount { get; set; }
        public int SegmentsCount { get; set; }
        public int CharactersCount { get; set; }
        public int TagsCount { get; set; }
    }

}
