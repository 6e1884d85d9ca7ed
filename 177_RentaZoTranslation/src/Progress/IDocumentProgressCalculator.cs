/*
 * Turns progress counts into integer percentages for one document, for several documents, or for a
 * plain completed-out-of-all pair.
 */
using System.Collections.Generic;

namespace RentaZo.Translation.Progress
{
    public interface IDocumentProgressCalculator
    {
        int GetProgressPercentageForPm(DocumentProgressCounts docInfo);
        int GetProgressPercentageForPm(IEnumerable<DocumentProgressCounts> documents);

        int GetProgressPercentage(int completed, int all);
    }
}
