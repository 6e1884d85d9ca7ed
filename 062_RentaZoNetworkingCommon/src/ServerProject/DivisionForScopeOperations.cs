/*
 * Pairs a document's info with one of its divisions, a row range, and exposes both through
 * IDocumentInfo. Identity, progress and workflow names come from the division, while language,
 * versions and group id come from the document. Display strings show the stored zero-based row
 * indexes as one-based, so rows 0 to 9 appear as 1-10.
 */
using System;
using RentaZo.CoreStructures;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
    public class DivisionForScopeOperations : IDocumentInfo
    {
        public readonly ServerProjectTranslationDocInfo2 DocumentInfo;
        public readonly DocDivisionInfo2 DivisionInfo;

        /// <summary>
        /// A null argument throws ArgumentNullException before any field is set, so every property
        /// can read from both objects without checks.
        /// </summary>
        public DivisionForScopeOperations(ServerProjectTranslationDocInfo2 docInfo, DocDivisionInfo2 divInfo)
        {
            if(docInfo == null)
            {
                throw new ArgumentNullException("docInfo");
            }
            if (divInfo == null)
            {
                throw new ArgumentNullException("divInfo");
            }

            DocumentInfo = docInfo;
            DivisionInfo = divInfo;
        }

        public string DisplayName
        {
            // Prefixes the document name with the bracketed one-based row range, e.g. rows 4 to 11
            // of "Manual" give "[5-12] Manual".
            get { return string.Format("{0}{1}", GetDivisionPrefix(DivisionInfo.DynamicInfo.FirstRowIndex, DivisionInfo.DynamicInfo.LastRowIndex), DocumentInfo.Name); }
        }

        public string TargetLangCode
        {
            get { return DocumentInfo.TargetLangCode; }
        }

        public Guid DocumentGuid
        {
            get { return DocumentInfo.DocumentGuid; }
        }

        /// <summary>
        /// Returns the division's guid, not the document's, so divisions of the same document are
        /// told apart.
        /// </summary>
        public Guid IdentifyingGuid
        {
            get { return DivisionInfo.DivisionGuid; }
        }

        public Guid LangIndependentGroupId
        {
            get { return DocumentInfo.DocumentInfo.StaticInfo.LangIndependentGroupId; }
        }

        public SegmentCounts ProgressInfo
        {
            get { return DivisionInfo.SegmentStatistics; }
        }

        public string TranslatorName
        {
            get { return DivisionInfo.WorkflowInfo.TranslatorName; }
        }

        public string Reviewer1Name
        {
            get { return DivisionInfo.WorkflowInfo.Reviewer1Name; }
        }

        public string Reviewer2Name
        {
            get { return DivisionInfo.WorkflowInfo.Reviewer2Name; }
        }

        public string SourceFilePath
        {
            // Appends the one-based row range without brackets, e.g. rows 0 to 49 of "a.docx" give
            // "a.docx: 1-50".
            get { return string.Format("{0}: {1}-{2}", DocumentInfo.SourceFilePath, DivisionInfo.DynamicInfo.FirstRowIndex + 1, DivisionInfo.DynamicInfo.LastRowIndex + 1); }
        }

        public int MajorVersion
        {
            get { return DocumentInfo.MajorVersion; }
        }

        public int MinorVersion
        {
            get { return DocumentInfo.MinorVersion; }
        }

        public int LastRowIndex
        {
            get { return DivisionInfo.DynamicInfo.LastRowIndex; }
        }

        public int FirstRowIndex
        {
            get { return DivisionInfo.DynamicInfo.FirstRowIndex; }
        }

        /// <summary>
        /// Recovers the bare name by cutting off as many leading characters as the prefix built
        /// from the current row range has; a null division throws NullReferenceException.
        /// </summary>
        public static string GetDocumentName(DivisionForScopeOperations division)
        {
            return division.DisplayName.Substring(GetDivisionPrefix(division.FirstRowIndex, division.LastRowIndex).Length);
        }

        /// <summary>
        /// Shared by DisplayName and GetDocumentName; the trailing space counts in the prefix
        /// length, so both must build it here for the cut to line up.
        /// </summary>
        private static string GetDivisionPrefix(int firstRowIndex, int lastRowIndex)
        {
            return string.Format("[{0}-{1}] ", firstRowIndex + 1, lastRowIndex + 1);
        }

        /// <summary>
        /// Returns true for every instance of this type.
        /// </summary>
        public bool IsThisDivision()
        {
            return true;
        }
    }
}
