namespace RentaZo.Common
{
    /// <summary>
    /// A character of the text in a ClipboardSegment's items.
    /// </summary>
    public class ClipboardSegmentLetterItem
    {
        public char Letter;

        public ClipboardSegmentLetterItem(char letter)
        {
            Letter = letter;
        }

        public override string ToString()
        {
            return Letter.ToString();
        }
    }
}
