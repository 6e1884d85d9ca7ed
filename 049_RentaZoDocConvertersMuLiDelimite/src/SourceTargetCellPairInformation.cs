namespace RentaZo.DocConverters.MuLiDelimited
{
    /// <summary>
    /// Identifies a source cell and the matching target cell on a sheet of a multilingual Excel file.
    /// </summary>
    internal class SourceTargetCellPairInformation
    {
        /// <summary>
        /// Plain value holder; the arguments are stored as given without any checks.
        /// </summary>
        public SourceTargetCellPairInformation(string sheetName, string sourceCell, string targetCell)
        {
            this.SheetName = sheetName;
            this.SourceCell = sourceCell;
            this.TargetCell = targetCell;
        }

        public string SheetName { get; private set; }
        public string SourceCell { get; private set; }
        public string TargetCell { get; private set; }
    }
}
