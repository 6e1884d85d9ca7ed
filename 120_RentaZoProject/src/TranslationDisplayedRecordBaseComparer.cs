/*
 * Orders translation records for a grid column. The constructor stores a column property name and
 * a sort direction, and Compare switches on that name to choose which record values to compare,
 * multiplying the result by -1 for descending order. Several columns compare only
 * TranslationDocDisplayedRecord pairs and treat any other pair as equal. Text columns treat
 * missing values as empty and usually break ties by Name. Version strings go through
 * CompareVersions so that their numeric parts order as numbers. The comparer keeps no state beyond
 * the two constructor values, so one instance can serve a whole sort.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel.Design;
using RentaZo.Project.Logic;
using RentaZo.Common.Framework;

namespace RentaZo.Project
{
    /// <summary>
    ///  Compares translation records by the property shown in a 
    ///  TranslationProject grid column
    /// </summary>
    public class TranslationDisplayedRecordBaseComparer<T> : IComparer<T>
           where T : TranslationDisplayedRecordBase
    {
        /// <summary>
        /// Column key matched against the case labels in Compare; a key that matches no label makes
        /// every pair compare equal.
        /// </summary>
        private string propertyName;
        /// <summary>
        /// Only Descending flips results; any other value, including None, sorts ascending.
        /// </summary>
        private SortOrder sortOrder;

        public TranslationDisplayedRecordBaseComparer( string propertyName, SortOrder so)
        {
            this.propertyName = propertyName;
            sortOrder = so;         
        }

        /// <summary>
        /// Write here a sort that is appropriate for the  TranslationDisplayedRecordBase or its subclasses.
        /// </summary>
        public int Compare(T x, T y)
        {
            // This sign is applied to every returned comparison, so the Name tie-breaks also
            // reverse when sorting descending.
            int reverseOrder = 1;
            if (sortOrder == SortOrder.Descending) { reverseOrder = -1; }
            int byStatus;
            switch (propertyName)
            {
                case "Version":
                    // Version exists only on document records; if either record is another
                    // subclass, the break leads to the final equal result.
                    if (x is TranslationDocDisplayedRecord && y is TranslationDocDisplayedRecord)
                    {
                        TranslationDocDisplayedRecord xDocument = x as TranslationDocDisplayedRecord;
                        TranslationDocDisplayedRecord yDocument = y as TranslationDocDisplayedRecord;
                        return reverseOrder * CompareVersions(xDocument.Version, yDocument.Version);
                    }
                    break;
                case "Status":
                    if (x is TranslationDocDisplayedRecord && y is TranslationDocDisplayedRecord)
                    {
                        TranslationDocDisplayedRecord xDocument = x as TranslationDocDisplayedRecord;
                        TranslationDocDisplayedRecord yDocument = y as TranslationDocDisplayedRecord;
                        return reverseOrder * (int)xDocument.GetDocumentStatus().CompareTo(yDocument.GetDocumentStatus());
                    }
                    break;
                case "StatusPercent":
                    // Confirmed percent decides first, then the first-review percent, then the
                    // second-review percent; for example x (80, 50, 10) against y (80, 50, 20)
                    // ties twice and returns -1 from the third value, or 1 when descending.
                    if (x.StatusConfirmedPercent == y.StatusConfirmedPercent)
                        if (x.StatusRev1ConfirmedPercent == y.StatusRev1ConfirmedPercent)
                            return reverseOrder * x.StatusRev2ConfirmedPercent.CompareTo(y.StatusRev2ConfirmedPercent);
                        else
                            return reverseOrder * x.StatusRev1ConfirmedPercent.CompareTo(y.StatusRev1ConfirmedPercent);
                    else
                        return reverseOrder * x.StatusConfirmedPercent.CompareTo(y.StatusConfirmedPercent);
                case "Name":
                    return reverseOrder * x.Name.CompareTo(y.Name);
                case "SegmentNumber":
                    return reverseOrder * x.SegmentNumber.CompareTo(y.SegmentNumber);
                case "Deadline":
                    return (int)(reverseOrder * x.GetDeadlineTimeStamp().CompareTo(y.GetDeadlineTimeStamp()));
                case "Translator":
                case "LocalCopyTranslator":
                    // Null and empty translators both become "", which orders before any named
                    // translator; records with the same translator then order by Name. The
                    // local-copy column shares this rule.
                    string l1 =  (string.IsNullOrEmpty(x.Translator)) ? "" : x.Translator;
                    string l2 =    (string.IsNullOrEmpty(y.Translator)) ? "" : y.Translator;
                    if (l1 == l2) return reverseOrder * x.Name.CompareTo(y.Name);
                    else return reverseOrder * l1.CompareTo(l2);
                case "Reviewer1":
                case "LocalCopyReviewer1":
                    // Same rule as the translator column, applied to the first reviewer.
                    string l3 = (string.IsNullOrEmpty(x.Reviewer1)) ? "" : x.Reviewer1;
                    string l4 = (string.IsNullOrEmpty(y.Reviewer1)) ? "" : y.Reviewer1;
                    if (l3 == l4) return reverseOrder * x.Name.CompareTo(y.Name);
                    else return reverseOrder * l3.CompareTo(l4);
                case "Reviewer2":
                case "LocalCopyReviewer2":
                    // Same rule as the translator column, applied to the second reviewer.
                    string l5 = (string.IsNullOrEmpty(x.Reviewer2)) ? "" : x.Reviewer2;
                    string l6 = (string.IsNullOrEmpty(y.Reviewer2)) ? "" : y.Reviewer2;
                    if (l5 == l6) return reverseOrder * x.Name.CompareTo(y.Name);
                    else return reverseOrder * l5.CompareTo(l6);
                case "Users":
                    // Only null is replaced here, not empty text. Records compare by translator,
                    // then first reviewer, then second reviewer, and return 0 when all three
                    // match, with no Name tie-break.
                    string c1 = (x.Translator == null) ? "" : x.Translator;
                    string c2 = (x.Reviewer1 == null) ? "" : x.Reviewer1;
                    string c3 = (x.Reviewer2 == null) ? "" : x.Reviewer2;
                    string d1 = (y.Translator == null) ? "" : y.Translator;
                    string d2 = (y.Reviewer1 == null) ? "" : y.Reviewer1;
                    string d3 = (y.Reviewer2 == null) ? "" : y.Reviewer2;
                    if (!c1.Equals(d1)) return reverseOrder * c1.CompareTo(d1);
                    if (!c2.Equals(d2)) return reverseOrder * c2.CompareTo(d2);
                    if (!c3.Equals(d3)) return reverseOrder * c3.CompareTo(d3);
                    return 0;
                case "LastChanged":
                    return (int)(reverseOrder * x.GetLastChangedTimeStamp().CompareTo(y.GetLastChangedTimeStamp()));
                case "ImportPath":
                    // Null paths become "" and sort first; equal paths fall back to Name.
                    string s1 = (x.ImportPath == null) ? "" : x.ImportPath;
                    string s2 = (y.ImportPath == null) ? "" : y.ImportPath;
                    if (s1 == s2) return reverseOrder * x.Name.CompareTo(y.Name);
                    else return reverseOrder * s1.CompareTo(s2);
                case "ExportPath":
                    // Same handling as the import path column, applied to the export path.
                    string t1 = (x.ExportPath == null) ? "" : x.ExportPath;
                    string t2 = (y.ExportPath == null) ? "" : y.ExportPath;
                    if (t1 == t2) return reverseOrder * x.Name.CompareTo(y.Name);
                    else return reverseOrder * t1.CompareTo(t2);
                case "TranslatorHoStatus":
                    // The status values are compared first, and Name decides only on a tie; the
                    // sign is applied once to the combined result, so descending reverses both
                    // parts.
                    byStatus = x.GetTranslatorHoStatusForComparison().CompareTo(y.GetTranslatorHoStatusForComparison());
                    if (byStatus == 0)
                        byStatus = x.Name.CompareTo(y.Name);
                    return reverseOrder * byStatus;
                case "Reviewer1HoStatus":
                    // Same status-then-Name order as the translator column, using the first
                    // reviewer's status.
                    byStatus = x.GetReviewer1HoStatusForComparison().CompareTo(y.GetReviewer1HoStatusForComparison());
                    if (byStatus == 0)
                        byStatus = x.Name.CompareTo(y.Name);
                    return reverseOrder * byStatus;
                case "Reviewer2HoStatus":
                    // Same status-then-Name order as the translator column, using the second
                    // reviewer's status.
                    byStatus = x.GetReviewer2HoStatusForComparison().CompareTo(y.GetReviewer2HoStatusForComparison());
                    if (byStatus == 0)
                        byStatus = x.Name.CompareTo(y.Name);
                    return reverseOrder * byStatus;
                case "UserRole":
                    // Only document records carry a user role; other combinations fall through.
                    if (x is TranslationDocDisplayedRecord && y is TranslationDocDisplayedRecord)
                    {
                        TranslationDocDisplayedRecord xUserRole = x as TranslationDocDisplayedRecord;
                        TranslationDocDisplayedRecord yUserRole = y as TranslationDocDisplayedRecord;
                        return reverseOrder * xUserRole.UserRoleValue.CompareTo(yUserRole.UserRoleValue);
                    }
                    break;
                case "Comments":
                    if (x  is TranslationDocDisplayedRecord && y  is TranslationDocDisplayedRecord ) {
                        TranslationDocDisplayedRecord xDocument = x as TranslationDocDisplayedRecord;
                        TranslationDocDisplayedRecord yDocument = y as TranslationDocDisplayedRecord;
                        // Records compare by HasComments alone, with no Name tie-break, so records
                        // that share the same value keep no defined order.
                        return reverseOrder * xDocument.HasComments.CompareTo(yDocument.HasComments);
                    }
                    break;
                case "TargetLanguage":                    
                    // TargetLanguage is compared for every record type, not only documents, and
                    // has no Name tie-break.
                    return reverseOrder * x.TargetLanguage.CompareTo(y.TargetLanguage);
                case "WorkflowStatus":
                    if (x  is TranslationDocDisplayedRecord && y  is TranslationDocDisplayedRecord )
                                        {
                        TranslationDocDisplayedRecord xDocument = x as TranslationDocDisplayedRecord;
                        TranslationDocDisplayedRecord yDocument = y as TranslationDocDisplayedRecord;
                        // Workflow status applies only to document pairs; mixed or non-document
                        // pairs break out and compare equal.
                        return reverseOrder *  xDocument.GetWorkflowStatus().CompareTo(yDocument.GetWorkflowStatus());
                    }
                    break;
                default:
                    break;
            }
            //we do not have a compare appropriate for the combination of properties, so treat them as equal
            return 0;
        }

        /// <summary>
        /// Orders version strings of the form major.revision by their numbers instead of by their
        /// characters.
        /// </summary>
        private static int CompareVersions(string v1, string v2)
        {
            // If either string is empty or does not start with a digit, plain string comparison is
            // used, so "" orders before any version.
            if ((v1 == "") || (v2 == "") || !char.IsDigit(v1[0]) || !char.IsDigit(v2[0]))
                return v1.CompareTo(v2);
            // The text before the first dot is parsed as the major number; "3.1" against "2.9"
            // gives 3 against 2 and returns 1 without looking at revisions.
            int v1V = Convert.ToInt32(v1.Substring(0, v1.IndexOf('.')));
            int v2V = Convert.ToInt32(v2.Substring(0, v2.IndexOf('.')));
            if (v1V != v2V) return v1V.CompareTo(v2V);
            // Everything after the first dot is parsed as one revision number, so "2.10" against
            // "2.9" compares 10 with 9 and returns 1, whereas string comparison would put "2.10"
            // first.
            int v1R = Convert.ToInt32(v1.Substring(v1.IndexOf('.') + 1));
            int v2R = Convert.ToInt32(v2.Substring(v2.IndexOf('.') + 1));
            return v1R.CompareTo(v2R);
        }
    }
}
