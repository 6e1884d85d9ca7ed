namespace RentaZo.Translation
{
    /// <summary>
    /// What the LQA error definition form gathers for a search for the same error in other rows
    /// (TranslationDocument.LQASearchForDuplicates).
    /// </summary>
    public class LQAErrorSearchInfo
    {
        public string ActualError { get; set; }
        public string HighlightedTxt { get; set; }
        public string CorrectedTxt { get; set; }
        public string Comment { get; set; }
        public int CatIdx { get; set; }
        public int SubcatIdx { get; set; }
        public int SevIdx { get; set; }
        public bool ReviewerChangedText { get; set; }
    }
}
