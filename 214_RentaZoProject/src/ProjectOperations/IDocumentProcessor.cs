/*
 * Turns a list of scope items into a TResult and says which items to skip. The out makes the
 * interface covariant, and separate calls begin and end batch lookup.
 */
using System.Collections.Generic;

namespace RentaZo.Project.ProjectOperations
{
    public interface IDocumentProcessor<out TResult>
    {
        void BeginBatchLookup();

        void EndBatchLookup();

        TResult ProcessSegments(IReadOnlyList<IScopeItem> scopeItem);

        bool SkipSegment(IScopeItem scopeItem);
    }
}
