/*
 * Orders deleted-document rows for the grid's sortable columns, choosing the comparison by the
 * column's property name and flipping its sign for descending order. Status and WorkflowStatus
 * compare fields of the first bound record, StatusPercent and ImportPath have tie-breakers, and
 * Version goes through a numeric major.minor comparison.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RentaZo.Project
{
    public class DeletedServerTranslationDocDisplayedRecordComparer : IComparer<DeletedServerTranslationDocDisplayedRecord>
    {
        private string dataPropertyName;
        private SortOrder sortOrder;

        public DeletedServerTranslationDocDisplayedRecordComparer(string dataPropertyName, SortOrder sortOrder)
        {
            this.dataPropertyName = dataPropertyName;
            this.sortOrder = sortOrder;
        }

        public int Compare(DeletedServerTranslationDocDisplayedRecord x, DeletedServerTranslationDocDisplayedRecord y)
        {
            // Any SortOrder other than Descending, including None, sorts ascending.
            int direction = 1;
            if (sortOrder == SortOrder.Descending)
                direction = -1;

            if (dataPropertyName == "Status")
            {
                return direction * x.DataBoundItem.ProgressInfo.TranslationStatus.CompareTo(y.DataBoundItem.ProgressInfo.TranslationStatus);
            }
            else if (dataPropertyName == "WorkflowStatus")
            {
                return direction * x.DataBoundItem.WorkflowStatus.CompareTo(y.DataBoundItem.WorkflowStatus);
            }
            else if (dataPropertyName == "Name")
            {
                return direction * x.Name.CompareTo(y.Name);
            }
            else if (dataPropertyName == "Version")
            {
                return direction * compareVersions(x.Version, y.Version);
            }
            else if (dataPropertyName == "SegmentNumber")
            {
                return direction * x.SegmentNumber.CompareTo(y.SegmentNumber);
            }
            else if (dataPropertyName == "StatusPercent")
            {
                // Rows with an equal confirmed percentage fall back to the proofread percentage,
                // so 50/10 sorts before 50/20 when ascending.
                if (x.ConfirmedPercent == y.ConfirmedPercent)
                    return direction * x.ProofreadPercent.CompareTo(y.ProofreadPercent);
                else
                    return direction * x.ConfirmedPercent.CompareTo(y.ConfirmedPercent);
            }
            else if (dataPropertyName == "ImportPath")
            {
                // A null path counts as empty, so rows without one group at the start when
                // ascending; equal paths then order by Name.
                string x_path = (x.ImportPath == null) ? "" : x.ImportPath;
                string y_path = (y.ImportPath == null) ? "" : y.ImportPath;
                if (x_path == y_path)
                    return direction * x.Name.CompareTo(y.Name);
                else
                    return direction * x_path.CompareTo(y_path);
            }
            else if (dataPropertyName == "TargetLanguages")
            {
                return direction * x.TargetLanguages.CompareTo(y.TargetLanguages);
            }
            else
            {
                // An unknown property name returns -2 whatever the direction, which IComparer
                // callers read as x less than y.
                return -2;
            }
        }

        /// <summary>
        /// Compares two version strings, return -1 if is smaller, 0 for equal, 1 for greater value
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        private static int compareVersions(string v1, string v2)
        {
            // Empty strings or versions not starting with a digit compare as plain strings; a null
            // version throws NullReferenceException at the indexer.
            if (v1 == "" || v2 == "" || !Char.IsDigit(v1[0]) || !Char.IsDigit(v2[0]))
                return v1.CompareTo(v2);

            // Both strings must contain a dot here, or Substring gets length -1 and throws; for
            // "1.10" against "1.9" the majors are both 1.
            int n11 = Convert.ToInt32(v1.Substring(0, v1.IndexOf('.')));
            int n12 = Convert.ToInt32(v2.Substring(0, v2.IndexOf('.')));
            if (n11 != n12)
                return n11.CompareTo(n12);

            // The minors 10 and 9 then give 1, so "1.10" sorts after "1.9", unlike a string
            // comparison; a second dot, as in "1.2.3", leaves "2.3", which Convert.ToInt32 rejects
            // with FormatException.
            int n21 = Convert.ToInt32(v1.Substring(v1.IndexOf('.') + 1));
            int n22 = Convert.ToInt32(v2.Substring(v2.IndexOf('.') + 1));
            return n21.CompareTo(n22);
        }
    }
}
