/*
 * Lays out a row of named ranges separated by draggable GridSplitters and converts the resulting
 * column widths back into values. The constructor takes the range count from the options and then
 * builds the grid columns: each range gets a star-sized column weighted by its Weight plus a
 * trimmed title, and each gap gets an auto-sized splitter column. SliderValues and
 * RangeDistribution read the columns' ActualWidth, so they reflect the layout only after the grid
 * has been measured.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Controls.WPF.ProjectTemplate
{
    using Grid = System.Windows.Controls.Grid; // RentaZo.Controls.Grid (the old rich text box grid) would hide it here
    /// <summary>
    /// Interaction logic for MultiRangeSliderControl.xaml
    /// </summary>
    [RentaZo.Utils.Gui.NonLocalized]
    public partial class MultiRangeSliderControl : UserControl
    {
        private readonly MultiRangeSliderOptions options;

        /// <summary>
        /// Defaults to 3, but the constructor overwrites it with the number of ranges in the
        /// options.
        /// </summary>
        public static readonly DependencyProperty RangeCountProperty =
            DependencyProperty.Register("RangeCount", typeof(int), typeof(MultiRangeSliderControl), new UIPropertyMetadata(3));

        public int RangeCount
        {
            get { return (int)GetValue(RangeCountProperty); }
            set { SetValue(RangeCountProperty, value); }
        }

		/// <summary>
		/// Width subtracted for each splitter when computing the space that the ranges share.
		/// </summary>
		public static readonly DependencyProperty SliderWidthProperty =
            DependencyProperty.Register("SliderWidth", typeof(int), typeof(MultiRangeSliderControl), new UIPropertyMetadata(10));

        public int SliderWidth
        {
            get { return (int)GetValue(SliderWidthProperty); }
            set { SetValue(SliderWidthProperty, value); }
        }

        public MultiRangeSliderControl(MultiRangeSliderOptions options)
        {
            InitializeComponent();

            // Must be set before initializeSplitter, because that method sizes its loop from
            // RangeCount.
            RangeCount = options.Ranges.Count();
            this.options = options;
            initializeSplitter();
        }

        private void initializeSplitter()
        {
            sliderGrid.ColumnDefinitions.Clear();
            // Builds 2n-1 columns for n ranges: with 3 ranges, columns 0, 2 and 4 hold ranges (i/2
            // gives 0, 1, 2) and columns 1 and 3 hold splitters.
            for (int i = 0; i < RangeCount * 2 - 1; i++)
            {
                if (i % 2 == 0)
                {
                    MultiRangeSliderRangeInfo info = options.Ranges.ElementAt(i / 2);
                    sliderGrid.ColumnDefinitions.Add
                        (new ColumnDefinition()
                        {
                            Width = new GridLength(info.Weight, GridUnitType.Star)
                        });

                    TextBlock name = new TextBlock()
                    {
                        Text = info.Name,
                        ToolTip = info.Name,
                        HorizontalAlignment = HorizontalAlignment.Center,
						TextTrimming = TextTrimming.CharacterEllipsis
                    };
                    Grid.SetRow(name, 0);
                    Grid.SetColumn(name, i);
                    sliderGrid.Children.Add(name);
                }
                else
                {
                    sliderGrid.ColumnDefinitions.Add
                        (new ColumnDefinition()
                        {
                            Width = GridLength.Auto
                        });

                    // PreviousAndNext makes a drag resize only the two neighbouring range columns,
                    // so their combined width stays the same.
                    GridSplitter splitter = new GridSplitter()
                    {
                        ResizeBehavior = GridResizeBehavior.PreviousAndNext
                    };
                    Grid.SetRow(splitter, 0);
                    Grid.SetColumn(splitter, i);
                    Grid.SetRowSpan(splitter, 3);

                    sliderGrid.Children.Add(splitter);
                }
            }

            // The border spans every range and splitter column.
            Grid.SetColumnSpan(border, options.Ranges.Count() * 2 - 1);
        }

        public List<long> SliderValues
        {
            get
            {
                List<long> values = new List<long>();

                // Returns n-1 cumulative boundaries. Example: min 0, max 100, grid 320 wide,
                // SliderWidth 10 and three ranges 100 wide each give totalWidth 300; the first
                // value is (long)(0 + 100*100/300) = 33 and the second is (long)(33 + 33.3) = 66,
                // so the truncation at each step carries forward.
                double totalWidth = sliderGrid.ActualWidth - ((RangeCount - 1) * SliderWidth);
                double range = options.MaximumValue - options.MinimumValue;

                long value = options.MinimumValue;
                for (int i = 0; i < RangeCount - 1; i++)
                {
                    // Multiplication first to minimize errors
                    value = (long)(value + (range * sliderGrid.ColumnDefinitions[2 * i].ActualWidth / totalWidth));
                    values.Add(value);
                }

                return values;
            }
        }

        /// <summary>
        /// Gives n fractions, one per range, of the shared width; in the SliderValues example each
        /// one is 100/300, about 0.333.
        /// </summary>
        public List<double> RangeDistribution
        {
            get
            {
                List<double> values = new List<double>();
                double totalWidth = sliderGrid.ActualWidth - ((RangeCount - 1) * SliderWidth); ;
                
                for (int i = 0; i < RangeCount; i++)
                {
                    values.Add(sliderGrid.ColumnDefinitions[2 * i].ActualWidth / totalWidth);
                }
                return values;
            }
        }
    }
}
