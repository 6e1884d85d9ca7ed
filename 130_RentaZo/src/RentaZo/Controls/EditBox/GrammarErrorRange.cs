namespace RentaZo.Controls.EditBox
{
    /// <summary>
    /// A grammar error as a start offset and length in the checked text.
    /// </summary>
    public struct GrammarErrorRange
    {
        public readonly int Start;
        public readonly int Length;

        public GrammarErrorRange(int start, int length)
        {
            Start = start;
            Length = length;
        }
    }
}
