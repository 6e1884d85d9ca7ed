/*
 * Shows the labels of one RegexLibraryUIItem. Whenever Item, SearchText or the control's size
 * changes, UpdateUI asks the item to measure its labels for part of the current width and the
 * search text. It then rebinds the items control to the item's ShownLabels.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using RentaZo.CommonControls.RegexAssistant.Models;
using RentaZo.Utils.Gui;

namespace RentaZo.CommonControls.RegexAssistant
{
    /// <summary>
    /// Interaction logic for LabelView.xaml
    /// </summary>
    [NonLocalized]
    public partial class LabelView : UserControl
    {
        public static readonly DependencyProperty ItemProperty = DependencyProperty.Register(
            "Item", typeof(RegexLibraryUIItem), typeof(LabelView),
            new PropertyMetadata(null, ItemChanged));

        private static void ItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var labelView = (LabelView)d;
            labelView.Item = (RegexLibraryUIItem)e.NewValue;
            labelView.UpdateUI();
        }

        public RegexLibraryUIItem Item
        {
            get => (RegexLibraryUIItem)GetValue(ItemProperty);
            set => SetValue(ItemProperty, value);
        }

        public static readonly DependencyProperty SearchTextProperty = DependencyProperty.Register(
            "SearchText", typeof(string), typeof(LabelView),
            new PropertyMetadata(null, SearchTextChanged));
        private static void SearchTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var labelView = (LabelView)d;
            labelView.SearchText = (string)e.NewValue;
            labelView.UpdateUI();
        }

        public string SearchText
        {
            get => (string)GetValue(SearchTextProperty);
            set => SetValue(SearchTextProperty, value);
        }

        public LabelView()
        {
            InitializeComponent();
        }

        private void LabelView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateUI();
        }


        private void UpdateUI()
        {
            // Without an item there is nothing to measure, and the previously bound labels stay as
            // they are.
            if (Item == null)
            {
                return;
            }

            // Only 77% of the actual width is offered to the labels, so a width of 200 gives 154.
            // ShownLabels is read only after this measuring call.
            Item.MeasureAllLabels(this.ActualWidth * 0.77, this.SearchText);
            // Clearing ItemsSource first makes the items control regenerate, even when ShownLabels
            // is the same collection instance as before.
            this.itemsControl.ItemsSource = null;
            this.itemsControl.ItemsSource = Item.ShownLabels;
        }
    }
}
