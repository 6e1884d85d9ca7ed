/*
 * Shows a list of selectable regex library items in a three-column grid (checkbox, name, label)
 * with a tri-state header checkbox that reflects and drives the item selection. Item checkboxes
 * lead to UpdateHeaderCheckbox, which derives the header state and SelectedCount from the items.
 * The header checkbox leads to UpdateSelectedItems, which pushes the header value onto every item.
 * Both share the updateEnabled flag, so when one sets the other's checkbox, the re-entered method
 * returns at once. Column widths are rebuilt from the inner ItemsPresenter's width, using a fixed
 * checkbox column and two factors that resizing the name header adjusts.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using GalaSoft.MvvmLight.Command;
using RentaZo.CommonControls.RegexAssistant.Models;

namespace RentaZo.CommonControls.RegexAssistant
{
    /// <summary>
    /// Interaktionslogik für RegexCheckBoxListView.xaml
    /// </summary>
    public partial class RegexCheckBoxListView : UserControl, INotifyPropertyChanged
    {
        #region Dependency properties

        /// <summary>
        /// Only assigning a different list instance runs OnItemsChanged; adding items to the same
        /// list or changing their IsSelected does not.
        /// </summary>
        public static readonly DependencyProperty ItemsProperty =
            DependencyProperty.Register("Items", typeof(List<RegexLibrarySelectableUIItem>), typeof(RegexCheckBoxListView),
            new PropertyMetadata(OnItemsChanged));

        public List<RegexLibrarySelectableUIItem> Items
        {
            get => (List<RegexLibrarySelectableUIItem>)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        /// <summary>
        /// Written by the control from the items' IsSelected flags, so an outside value is
        /// overwritten on the next recount.
        /// </summary>
        public static readonly DependencyProperty SelectedCountProperty =
            DependencyProperty.Register("SelectedCount", typeof(int), typeof(RegexCheckBoxListView));

        public int SelectedCount
        {
            get => (int)GetValue(SelectedCountProperty);
            set => SetValue(SelectedCountProperty, value);
        }

        public static readonly DependencyProperty SearchTextProperty =
            DependencyProperty.Register("SearchText", typeof(string), typeof(RegexCheckBoxListView));

        public string SearchText
        {
            get => (string)GetValue(SearchTextProperty);
            set => SetValue(SearchTextProperty, value);
        }

        public static readonly DependencyProperty ShowEditIconsProperty =
            DependencyProperty.Register("ShowEditIcons", typeof(bool), typeof(RegexCheckBoxListView));

        public bool ShowEditIcons
        {
            get => (bool)GetValue(ShowEditIconsProperty);
            set => SetValue(ShowEditIconsProperty, value);
        }

        public static readonly DependencyProperty EditCommandProperty =
            DependencyProperty.Register("EditCommand", typeof(RelayCommand<RegexLibraryUIItem>), typeof(RegexCheckBoxListView));

        public RelayCommand<RegexLibraryUIItem> EditCommand
        {
            get => (RelayCommand<RegexLibraryUIItem>)GetValue(EditCommandProperty);
            set => SetValue(EditCommandProperty, value);
        }

        public static readonly DependencyProperty DeleteCommandProperty =
            DependencyProperty.Register("DeleteCommand", typeof(RelayCommand<RegexLibraryUIItem>), typeof(RegexCheckBoxListView));

        public RelayCommand<RegexLibraryUIItem> DeleteCommand
        {
            get => (RelayCommand<RegexLibraryUIItem>)GetValue(DeleteCommandProperty);
            set => SetValue(DeleteCommandProperty, value);
        }

        public static readonly DependencyProperty ListViewBorderThicknessProperty =
                DependencyProperty.Register("ListViewBorderThickness", typeof(Thickness), typeof(RegexCheckBoxListView), new PropertyMetadata(new Thickness(1)));

        public Thickness ListViewBorderThickness
        {
            get => (Thickness)GetValue(ListViewBorderThicknessProperty);
            set => SetValue(ListViewBorderThicknessProperty, value);
        }
        #endregion

        private ItemsPresenter listViewItemsPresenter;
        /// <summary>
        /// Zero means not yet computed; once set, it stays fixed for the control's lifetime.
        /// </summary>
        private double checkboxColumnWidth;
        /// <summary>
        /// Cleared while one update method runs, so checkbox events raised by its own writes do not
        /// start the other method.
        /// </summary>
        private bool updateEnabled = true;
        /// <summary>
        /// The name and label factors split the width left after the checkbox column and always sum
        /// to 1, because the label factor is recomputed as 1 minus the name factor.
        /// </summary>
        private double nameWidthFactor = 0.6;
        private double labelWidthFactor = 0.4;
        /// <summary>
        /// Null if the header content is not a CheckBox.
        /// </summary>
        private CheckBox HeaderCheckBox => gvHeaderSelect.Content as CheckBox;

        private static void OnItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RegexCheckBoxListView regexMultiPicker = (RegexCheckBoxListView)d;
            regexMultiPicker.UpdateSelectedCount();
        }

        public RegexCheckBoxListView()
        {
            InitializeComponent();
            this.SetAllWPFTexts(Assembly.GetExecutingAssembly());
            // UpdateSelectedItems returns early while Items is still null, so this initial state
            // does not touch any items.
            HeaderCheckBox.IsChecked = true;
        }

        #region Public methods

        /// <summary>
        /// Maps the selected count to the header's three states. With 3 items and 1 selected, the
        /// header becomes null (indeterminate) and SelectedCount becomes 1. An empty list hits the
        /// zero branch first, so the header shows false rather than true.
        /// </summary>
        public void UpdateHeaderCheckbox()
        {
            if (!updateEnabled)
            {
                return;
            }

            updateEnabled = false;
            int selectedItems = Items.Count(x => x.IsSelected);
            var itemsSelected = selectedItems == Items.Count;

            if (selectedItems == 0)
            {
                HeaderCheckBox.IsChecked = false;
            }
            else if (itemsSelected)
            {
                HeaderCheckBox.IsChecked = true;
            }
            else
            {
                HeaderCheckBox.IsChecked = null;
            }

            SelectedCount = selectedItems;
            updateEnabled = true;
        }

        /// <summary>
        /// An indeterminate (null) header leaves the items alone, so the indeterminate state set by
        /// UpdateHeaderCheckbox does not wipe a mixed selection.
        /// </summary>
        public void UpdateSelectedItems()
        {
            if (!updateEnabled || Items == null)
            {
                return;
            }

            updateEnabled = false;

            if (HeaderCheckBox.IsChecked != null)
            {
                bool check = HeaderCheckBox.IsChecked.Value;

                foreach (RegexLibrarySelectableUIItem item in Items)
                {
                    item.IsSelected = check;
                }

                // The list instance is unchanged, so the dependency property raises nothing; this
                // INotifyPropertyChanged event tells bindings to refresh.
                RaisePropertyChanged(nameof(Items));
                // The count is taken directly from the header value, because every item was just
                // set to the same state.
                SelectedCount = check ? Items.Count : 0;
            }

            updateEnabled = true;
        }

        #endregion

        #region Event handlers

        private void ListView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateColumnWidths(sender as ListView);
        }

        private void ListView_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateColumnWidths(sender as ListView);
        }

        /// <summary>
        /// A worked example: with a presenter width of 400, the checkbox column gets 20 and the
        /// remaining 380 is split as 228 for name and 152 for label at the default 0.6/0.4.
        /// </summary>
        private void UpdateColumnWidths(ListView listView)
        {
            GridView gridView = (GridView)listView.View;

            // Find the child ItemsPresenter to get the available width and build the proper column widths
            if (listViewItemsPresenter == null)
            {
                // Cached after the first successful search; before the template is applied it
                // stays null, and no widths are set.
                listViewItemsPresenter = GetChildOfType<ItemsPresenter>(listView);
            }

            if (listViewItemsPresenter == null)
            {
                return;
            }

            // If ActualWidth is still 0 on the first pass, the width stays 0 and is computed again
            // on a later call.
            if (checkboxColumnWidth == 0)
            {
                // Use this only once, as it makes a huge mess after a width set by the user
                checkboxColumnWidth = listViewItemsPresenter.ActualWidth * 0.05;
            }

            double otherColumnsWidth = listViewItemsPresenter.ActualWidth - checkboxColumnWidth;

            // Columns 0, 1 and 2 are assumed to be checkbox, name and label, in that order.
            gridView.Columns[0].Width = checkboxColumnWidth;
            gridView.Columns[1].Width = otherColumnsWidth * nameWidthFactor;
            gridView.Columns[2].Width = otherColumnsWidth * labelWidthFactor;            
        }

        /// <summary>
        /// Depth-first search of the visual tree that returns the first descendant of type T. It
        /// tests each child before descending into it, and returns null when nothing matches.
        /// </summary>
        private T GetChildOfType<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null) return null;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);

                var result = (child as T) ?? GetChildOfType<T>(child);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            UpdateHeaderCheckbox();
        }

        private void GvHeaderSelect_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Nothing to restore until UpdateColumnWidths has fixed the checkbox width once.
            if (checkboxColumnWidth == 0) return;

            // Fixing checkbox column width for header and cells
            UpdateColumnWidths(listView);
        }

        private void CheckBox_Checked_1(object sender, RoutedEventArgs e)
        {
            UpdateSelectedItems();
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        /// <summary>
        /// Worked example: with 380 available, dragging the name column to 300 gives 0.789, which
        /// is clamped to 0.75 with label at 0.25. UpdateColumnWidths then sets name to 285 and
        /// label to 95.
        /// </summary>
        private void GvHeaderName_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            GridViewColumnHeader header = (GridViewColumnHeader)sender;

            // Set a reasonable minimum width, so name and label wont be cramped
            if (e.NewSize.Width <= 120)
            {
                e.Handled = true;
                header.Column.Width = 120;
            }

            if (listViewItemsPresenter == null) return;

            // Get width to calculate column width factors based on
            double otherColumnsWidth = listViewItemsPresenter.ActualWidth - checkboxColumnWidth;

            // Name column width cannot exceed 3/4 of the whole listView width
            nameWidthFactor = header.Column.Width / otherColumnsWidth;
            if (nameWidthFactor > 0.75)
            {
                nameWidthFactor = 0.75;
            }

            // Get rest of widthToTake for label
            labelWidthFactor = 1 - nameWidthFactor;

            // Change widths of all other columns of the ListView
            UpdateColumnWidths(listView);
        }

        /// <summary>
        /// UpdateHeaderCheckbox assigns the same count again along with the header state; if
        /// updateEnabled is false at that moment, only this first assignment takes effect.
        /// </summary>
        private void UpdateSelectedCount()
        {
            SelectedCount = Items.Count(x => x.IsSelected);
            UpdateHeaderCheckbox();
        }

        /// <summary>
        /// Any row selection is undone at once, so the items' IsSelected flags are the only
        /// selection state.
        /// </summary>
        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (sender as ListView).UnselectAll();
        }
    }
}
