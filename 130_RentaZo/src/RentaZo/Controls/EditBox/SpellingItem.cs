namespace RentaZo.Controls.EditBox
{
    /// <summary>
    /// One word the edit box sends to its spelling provider; ItemID ties the SpellingResult back to it.
    /// </summary>
    public class SpellingItem
    {
        public readonly int ItemID;
        public readonly string ItemText;

        public SpellingItem(int itemID, string itemText)
        {
            ItemID = itemID;
            ItemText = itemText;
        }
    }
}
