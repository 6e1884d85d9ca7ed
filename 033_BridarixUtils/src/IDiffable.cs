namespace Bridarix.Utils
{
    /// <summary>
    /// A sequence that Diff can compare with another: valid indices run from 0 to Length - 1.
    /// </summary>
    public interface IDiffable
    {
        int Length { get; }

        /// <summary>
        /// Whether element ix of this sequence equals element otherIX of other.
        /// </summary>
        bool DEqual(int ix, IDiffable other, int otherIX);
    }
}
