namespace RentaZo.Controls.EditBox
{
    /// <summary>
    /// The text of a segment sent for a grammar check; the provider may clean ItemText before checking.
    /// </summary>
    public class GrammarItem
    {
        public readonly uint ItemID;
        public string ItemText;

        public GrammarItem(uint itemID, string itemText)
        {
            ItemID = itemID;
            ItemText = itemText;
        }
    }
}
