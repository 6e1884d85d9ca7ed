/*
 * Builds a segment searcher for one source and target language pair.
 */
namespace RentaZo.CoreStructures
{
    public interface ISegmentSearcherFactory
    {
        ISegmentSearcher MakeSegmentSearcher(string srcLangCode, string trgLangCode);
    }
}
