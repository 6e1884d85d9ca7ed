namespace RentaZo.Controls.EditBox
{
    /// <summary>
    /// A start/end range of positions in an edit box; used as a dictionary key, so two ranges with
    /// the same ends are equal.
    /// </summary>
    public struct SERange
    {
        public readonly int Start;
        public readonly int End;

        public SERange(int start, int end)
        {
            Start = start;
            End = end;
        }
    }
}
