namespace RentaZo.Controls.EditBox
{
    /// <summary>
    /// The grammar errors found in the checked text of the GrammarItem with the same ItemID.
    /// </summary>
    public class GrammarResult
    {
        public readonly uint ItemID;
        public readonly string CheckedContent;
        public readonly GrammarErrorRange[] Errors;

        public GrammarResult(uint itemID, string checkedContent, GrammarErrorRange[] errors)
        {
            ItemID = itemID;
            CheckedContent = checkedContent;
            Errors = errors;
        }
    }
}
