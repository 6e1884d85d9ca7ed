namespace RentaZo.Controls.PreviewFramework.ExternalPreview
{
    /// <summary>
    /// A range (start and length) within a segment's content. Written from its callers.
    /// </summary>
    public class FocusedRange
    {
        public readonly int StartIndex;
        public readonly int Length;

        public FocusedRange(int startIndex, int length)
        {
            StartIndex = startIndex;
            Length = length;
        }
    }
}
