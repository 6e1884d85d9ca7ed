/*
 * Extends a GridView column with a visibility switch, a fixed-width flag and a minimum width, all
 * enforced by a coercion callback on the inherited Width property. Hiding stores the current
 * width, sets the width to 0, and collapses and disables the header; showing restores the stored
 * width. Coercion forces 0 while hidden and rejects changes while the width is fixed. It also
 * raises a width that is below MinWidth or NaN (auto) up to MinWidth.
 */
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Controls.WPF.Common
{
    public class GridViewColumnExt : GridViewColumn
    {
        public static readonly DependencyProperty IsVisibleProperty; 
        public static readonly DependencyProperty IsWidthFixedProperty;
        public static readonly DependencyProperty MinWidthProperty;

        static GridViewColumnExt()
        {
            IsVisibleProperty = DependencyProperty.Register(
                "IsVisible",
                typeof(bool),
                typeof(GridViewColumnExt),
                new FrameworkPropertyMetadata(true, onIsVisibleChanged));

            IsWidthFixedProperty = DependencyProperty.Register(
                "IsWidthFixed",
                typeof(bool),
                typeof(GridViewColumnExt),
                new FrameworkPropertyMetadata(false));

            MinWidthProperty = DependencyProperty.Register(
                "MinWidth",
                typeof(double),
                typeof(GridViewColumnExt),
                new FrameworkPropertyMetadata(double.NaN, onMinWidthChanged));

            // Registers onCoerceWidth, so every Width value for this type passes through it.
            WidthProperty.OverrideMetadata(
                typeof(GridViewColumnExt),
                new FrameworkPropertyMetadata(null, onCoerceWidth));
        }


        public bool IsVisible
		{
			get { return (bool)GetValue(IsVisibleProperty); }
			set { SetValue(IsVisibleProperty, value); }
		}

        private static void onIsVisibleChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs eventArgs)
        {
            bool newValue = bool.Parse(eventArgs.NewValue.ToString());
            
            GridViewColumnExt columnExt = (GridViewColumnExt)depObj;
            GridViewColumnHeader header = columnExt.Header as GridViewColumnHeader;
            
            if (newValue)
            {
                // The fixed flag is lifted during the restore; otherwise coercion would return the
                // current width of 0 and the column would stay collapsed.
                bool oldFixedValue = columnExt.IsWidthFixed;
                columnExt.IsWidthFixed = false;
                columnExt.Width = columnExt.originalWidth;
                columnExt.IsWidthFixed = oldFixedValue;

                if (header != null)
                {
                    header.IsEnabled = true;
                    header.Visibility = Visibility.Visible;
                }
            }
            else
            {
                columnExt.originalWidth = columnExt.Width; // Remember so it can be shown again
                columnExt.Width = 0; // Hide it in the GridView

                // Disable it so the user cannot show it and cannot drag to it
                if (header != null)
                {
                    header.IsEnabled = false;
                    header.Visibility = Visibility.Collapsed;
                }
            }
        }

        public bool IsWidthFixed
		{
			get { return (bool)GetValue(IsWidthFixedProperty); }
			set { SetValue(IsWidthFixedProperty, value); }
		}

		public double MinWidth
		{
			get { return (double)GetValue(MinWidthProperty); }
			set { SetValue(MinWidthProperty, value); }
		}

		private static void onMinWidthChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs eventArgs)
		{
			GridViewColumnExt columnExt = depObj as GridViewColumnExt;
			if (columnExt != null)
			{
				// Re-runs onCoerceWidth so that a new minimum applies to the current width at
				// once.
				columnExt.CoerceValue(GridViewColumn.WidthProperty);
			}
		}

        /// <summary>
        /// Stays NaN until the column is first hidden or OriginalWidth is set; restoring NaN leaves
        /// the column to auto-size, subject to MinWidth.
        /// </summary>
        private double originalWidth = double.NaN;

        /// <summary>
        /// While the column is visible this returns the rendered width, so the stored field matters
        /// only for hidden columns; the setter writes only the field.
        /// </summary>
        public double OriginalWidth
        {
            get
            {
                if (IsVisible)
                {
                    return ActualWidth;
                }

                return originalWidth;
            }

            set
            {
                originalWidth = value;
            }
        }
		
        private static object onCoerceWidth(DependencyObject depObj, object baseValue)
        {
			GridViewColumnExt columnExt = depObj as GridViewColumnExt;
			if (columnExt == null)
			{
				return baseValue;
			}

            if (!columnExt.IsVisible)
            {
                return 0d;
            }

			if (columnExt.IsWidthFixed)
			{
				// Returning the current value turns any new width into a no-op while the width is
				// fixed.
				return columnExt.Width;
			}

			double? width = baseValue as double?;
			if (width == null)
			{
				return baseValue;
			}

            // Example: with MinWidth 50, a requested 30 or NaN becomes 50 and 80 is unchanged; a
            // MinWidth of NaN turns the check off.
            if (!double.IsNaN(columnExt.MinWidth))
			{
                if (double.IsNaN(width.Value) || width.Value < columnExt.MinWidth)
				{
					return columnExt.MinWidth;
				}
			}

            return baseValue;
        }
    }
}
