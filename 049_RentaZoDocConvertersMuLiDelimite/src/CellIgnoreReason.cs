namespace RentaZo.DocConverters.MuLiDelimited
{
    /// <summary>
    /// Tells why a cell was left out of translation; None means the cell was used.
    /// </summary>
    public enum CellIgnoreReason
    {
        /// <summary>
        /// Cell was not ignored.
        /// </summary>
        None = 0,
        /// <summary>
        /// Cell did not contain string content.
        /// </summary>
        NotString = 1,
        /// <summary>
        /// Cell has a custom background and is ignored due to that.
        /// </summary>
        Background = 2,
        /// <summary>
        /// Cell is part of a merged cell range, but not the master cell, so it is ignored.
        /// </summary>
        Merged = 3,
        /// <summary>
        /// Cells with formula or a number value are treated as numbers and ignored.
        /// Cells with custom numbering format style are considered strings again,
        /// this reason code will not apply in such cases.
        /// </summary>
        FormulaOrNumber = 4,
        /// <summary>
        /// Cell is an indexed cell of a shared formula expression and is not the first part
        /// of the formula reference range, so it is ignored.
        /// </summary>
        SharedFormulaUsage = 5,
    }
}
