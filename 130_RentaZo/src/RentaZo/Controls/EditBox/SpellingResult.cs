namespace RentaZo.Controls.EditBox
{
    /// <summary>
    /// The spelling verdict for the SpellingItem with the same ItemID.
    /// </summary>
    public class SpellingResult
    {
        public readonly int ItemID;
        public readonly bool SpellingError;

        public SpellingResult(int itemID, bool spellingError)
        {
            ItemID = itemID;
            SpellingError = spellingError;
        }
    }
}
