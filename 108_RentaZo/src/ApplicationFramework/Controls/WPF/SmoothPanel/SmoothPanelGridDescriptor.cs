using System;

namespace RentaZo.ApplicationFramework.Controls.WPF.SmoothPanel
{
    /// <summary>
    /// (In no part of the first commit; written from its caller, 120's availability calendar.) The day
    /// grid of a calendar panel: a fixed first column, then equal day columns, of which a range is
    /// visible; VisibleColumnRangeChanged tells when that range changes.
    /// </summary>
    public class SmoothPanelGridDescriptor
    {
        private ColumnRange visibleColumnRange = ColumnRange.EmptyRange;

        public SmoothPanelGridDescriptor(double firstColumnSize, double fullColumnSize, int maxVisibleColumns)
        {
            FirstColumnSize = firstColumnSize;
            FullColumnSize = fullColumnSize;
            MaxVisibleColumns = maxVisibleColumns;
        }

        public event Action VisibleColumnRangeChanged;

        public double FirstColumnSize { get; private set; }

        public double FullColumnSize { get; private set; }

        public int MaxVisibleColumns { get; private set; }

        public int CalendarSize { get; private set; }

        public ColumnRange VisibleColumnRange
        {
            get { return visibleColumnRange; }
        }

        /// <summary>
        /// Sets the number of day columns; the visible range starts where it was, shortened to the new
        /// size and to MaxVisibleColumns.
        /// </summary>
        public void SetCalendarSize(int size)
        {
            CalendarSize = size;
            int start = Math.Max(0, Math.Min(visibleColumnRange.Start, size - 1));
            setVisibleColumnRange(new ColumnRange(start, Math.Max(0, Math.Min(size - start, MaxVisibleColumns))));
        }

        private void setVisibleColumnRange(ColumnRange range)
        {
            if (range.IsEqual(visibleColumnRange))
                return;
            visibleColumnRange = range;
            VisibleColumnRangeChanged?.Invoke();
        }
    }

    /// <summary>
    /// (In no part of the first commit; written from its caller, 120's availability calendar.) The
    /// settings of a calendar panel: its day grid and how far a line or wheel step scrolls.
    /// </summary>
    public class SmoothPanelConfig
    {
        public SmoothPanelGridDescriptor GridDescriptor { get; set; }

        public double VerticalLineScrollValue { get; set; }

        public double VerticalWheelScrollValue { get; set; }
    }
}
