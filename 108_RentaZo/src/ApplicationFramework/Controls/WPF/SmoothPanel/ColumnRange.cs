using System;

namespace RentaZo.ApplicationFramework.Controls.WPF.SmoothPanel
{
    /// <summary>
    /// Half-open span of columns: Start is included, End is not. Start 3, Length 4 covers 3..6 with
    /// End 7.
    /// </summary>
    public class ColumnRange
    {
        public ColumnRange(int start, int length)
        {
            this.Start = start;
            this.Length = length;
        }

        /// <summary>
        /// Returns a new instance on each call, so callers may change it without affecting others.
        /// </summary>
        public static ColumnRange EmptyRange
        {
            get { return new ColumnRange(0, 0); }
        }

        public int Start { get; set; }

        public int Length { get; set; }

        public int End
        {
            get { return this.Start + this.Length; }
        }

        /// <summary>
        /// Clone this instance 
        /// </summary>
        /// <returns>cloned copy</returns>
        public ColumnRange Clone()
        {
            return new ColumnRange(this.Start, this.Length);
        }

        /// <summary>
        /// Compares values; throws if other is null.
        /// </summary>
        public bool IsEqual(ColumnRange other)
        {
            return other.Start == this.Start && other.Length == this.Length;
        }

        /// <summary>
        /// Checks if this range contains the given column
        /// </summary>
        /// <param name="day">column in question</param>
        /// <returns>true, if this range contains the given column</returns>
        public bool ContainsColumn(int day)
        {
            return day >= this.Start && day < this.End;
        }

        /// <summary>
        /// Checks if this range interscts with given range
        /// </summary>
        /// <param name="start">first column of given range</param>
        /// <param name="end">first column after given range</param>
        /// <returns>true, if ranges intersect</returns>
        public bool IntersectsRange(int start, int end)
        {
            // Touching ranges do not intersect: with this at 3..7, the range 7..9 gives false.
            return start < this.End && end > this.Start;
        }

        /// <summary>
        /// Retrieves intersecion range with given start and end column
        /// </summary>
        /// <param name="start">first column of given range</param>
        /// <param name="end">first column after given range</param>
        /// <returns>intersection range</returns>
        public ColumnRange GetIntersectionRange(int start, int end)
        {
            int rangeStart = Math.Max(start, this.Start);
            int rangeEnd = Math.Min(end, this.End);
            // Covers both disjoint and touching ranges; either way the result has Start 0, not the
            // point where they meet.
            if (rangeEnd <= rangeStart)
            {
                return ColumnRange.EmptyRange;
            }

            // This at 3..7 and given 5..10 give Start 5, Length 2.
            return new ColumnRange(rangeStart, rangeEnd - rangeStart);
        }

        /// <summary>
        /// Retrieves intersecion range with given start and end column
        /// </summary>
        /// <param name="range">range with which we should calculate intersection</param>
        /// <returns>intersection range</returns>
        public ColumnRange GetIntersectionRange(ColumnRange range)
        {
            return this.GetIntersectionRange(range.Start, range.End);
        }

        public bool IsEmpty
        {
            // Only Length zero counts; a negative Length is not treated as empty.
            get { return this.Length == 0; }
        }
    }
}
