using System;
using RentaZo.CoreStructures;

namespace RentaZo.Translation
{
    /// <summary>
    /// Contains a document sorting option.
    /// It exists with the sole reason to not send the whole structure to a delegate
    /// </summary>
    internal class DocSortPredicate : ISortPredicate
    {
        /// <summary>
        /// the sorting options for this document
        /// </summary>
        public readonly DocumentSortingOptions SortingOptions;

        /// <summary>
        /// Repetition information is passed to the comparison so repeated rows can be taken into
        /// account when sorting.
        /// </summary>
        private readonly IKnowRepetitions repetitionInfo;
        private readonly Guid documentGuid;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sortingOptions">the sorting settings</param>
        /// <param name="repetitionInformation">information about the possible repetitions</param>
        /// <param name="documentGuid">the document guid for this sorting pass</param>
        public DocSortPredicate(DocumentSortingOptions sortingOptions, IKnowRepetitions repetitionInformation, Guid documentGuid)
        {
            this.SortingOptions = sortingOptions;
            this.repetitionInfo = repetitionInformation;
            this.documentGuid = documentGuid;
        }

        #region ISortPredicate Members

        /// <summary>
        /// Compare two translationrows. This just simply calls the staticly declared 
        /// TranslationDocument.SortingCompare.
        /// </summary>
        /// <param name="rX">first row</param>
        /// <param name="rY">second row</param>
        /// <returns>the result of the comparison</returns>
        public int Compare(TranslationRow rX, TranslationRow rY)
        {
            // Both rows are compared with the same document guid because this predicate sorts
            // within a single document.
            return TranslationDocument.SortingCompare(rX, rY, this.repetitionInfo, this.documentGuid, this.documentGuid, this.SortingOptions);
        }

        #endregion
    }
}
