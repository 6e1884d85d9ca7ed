/*
 * Declares a lookup session on one memory: best-hit and full segment lookups, each with the
 * neighbouring segments and context, plus opening a browsing window over the entries. It also
 * carries a lifecycle GUID, and it can be disposed through ITryDisposable.
 */
using Bridarix.Utils;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationMemory.Common
{
    public interface IQuerySession: ITryDisposable, ILifecycleManaged
    {
        System.Guid GetLifecycleGuid();

        TMHit[] LookupSegmentBest(SegmentFinalView segment, TMQueryInfo queryInfo, bool reverseLookup, string contextID, SegmentFinalView precedingSegment, SegmentFinalView followingSegment, bool unambiguityCheck);

        TMSegmentLookupResult LookupSegment(SegmentFinalView segment, TMQueryInfo queryInfo, bool reverseLookup, string contextID, SegmentFinalView precedingSegment, SegmentFinalView followingSegment, LSCOptions lscOptions);

        string GetLookupLanguage(bool isReverseLookup);

        /// <summary>
        /// Opens an IQueryWindow with the given size, sort, filter and duplicate-removal bit
        /// options.
        /// </summary>
        IQueryWindow GetWindow(int windowSize, QueryWindowSortDimension sortDimension, QueryWindowSortOrder sortOrder, QueryFilter filter, uint duplicateRemovalOptions);
    }
}
