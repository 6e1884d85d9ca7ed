namespace RentaZo.Common
{
    /// <summary>
    /// A word of a segment's text, as Segment.BuildWords cuts it. A value type: callers fill it
    /// field by field. Start is 1-based.
    /// </summary>
    public struct Word
    {
        public int Start;
        public int Length;
        public bool RightToLeft;
        public bool Punctuation;
        public bool Asian;
    }
}
