/*
 * Holds one shared formula group's master as read from a sheet: its si, its cell index, its
 * formula text and its ref range.
 */
namespace RentaZo.DocConverters.MuLiDelimited
{
    internal class SharedFormulaReference
    {
        public readonly string Id;
        public readonly string CellIndex;
        /// <summary>
        /// Unlike the other members, this is settable, so the formula text can be replaced after
        /// construction.
        /// </summary>
        public string Formula { get; set; }
        public readonly string Reference; // cell range being referenced in the shared formula
        public readonly bool IsReferenceTranslated;

        public SharedFormulaReference(string id, string cellIndex, string formula, string reference, bool isReferenceTranslated)
        {
            Id = id;
            CellIndex = cellIndex;
            Formula = formula;
            Reference = reference;
            IsReferenceTranslated = isReferenceTranslated;
        }
    }
}
