/*
 * Looks up the best corpus and TM hits for a batch of items in a target language, with begin and
 * end batch calls. Each result is a two-dimensional array whose cells hold hit arrays, and TM
 * lookup can add an unambiguity check.
 */
using RentaZo.CoreStructures;
using RentaZo.Project.Reports;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Project.ProjectOperations.TrackedChangesAnalysis
{
    public interface ILookup
    {
        void BeginBatchLookup(string targetLangCode);


        void EndBatchLookup();


        CorpusHit[,][] LookupBestCorpusItems(BatchLookupBestItem[] items, string targetLangCode);


        TMHit[,][] LookupBestTMItems(BatchLookupBestItem[] items, bool unambiguityCheck, string targetLangCode);
    }
}
