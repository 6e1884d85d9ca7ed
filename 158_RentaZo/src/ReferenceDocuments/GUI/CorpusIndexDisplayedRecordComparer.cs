/*
 * Orders corpus index records by the one property named at construction, for sorting the index
 * grid. Descending order multiplies the result by -1.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace RentaZo.ReferenceDocuments.GUI;

public class CorpusIndexDisplayedRecordComparer<T> : IComparer<T> where T : CorpusIndexDisplayedRecord
{
    private string propertyName;

    private SortOrder sortOrder;

    public CorpusIndexDisplayedRecordComparer(string propertyName, SortOrder so)
    {
        this.propertyName = propertyName;
        sortOrder = so;
    }

    public int Compare(T x, T y)
    {
        // For example, CorpusName "a" against "b" gives a negative result ascending, and the -1
        // factor makes it positive descending.
        int num = 1;
        if (sortOrder == SortOrder.Descending)
        {
            num *= -1;
        }

        switch (propertyName)
        {
            case "CorpusName":
                return num * x.CorpusName.CompareTo(y.CorpusName);

            case "Language":
                return num * x.Language.CompareTo(y.Language);

            case "EntriesPendingIndexing":
                return num * x.EntriesPendingIndexing.CompareTo(y.EntriesPendingIndexing);

            case "EntriesInExpressQueue":
                return num * x.EntriesInExpressQueue.CompareTo(y.EntriesInExpressQueue);

            case "IndexState":
                return num * x.GetIndexStateEnum().CompareTo(y.GetIndexStateEnum());

            // Any other name, IndexedEntryCount included, returns -2 whichever records are
            // compared.
            default:
                return -2;
        }
    }
}
