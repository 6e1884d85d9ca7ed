/*
 * Window for managing labels, bound to its view model. It keeps two GridView columns splitting the
 * items presenter's width by two factors. The split is updated on load, on resize and when the
 * label header is resized. The new-label text box refuses commas, both when typed and when pasted.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using GalaSoft.MvvmLight.Messaging;
using RentaZo.CommonControls.WPF;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.CommonControls.RegexAssistant
{
    public partial class ManageLabelsDialog : Window
    {
        private ItemsPresenter listViewItemsPresenter;
        /// <summary>
        /// The label and regex factors start at 0.55 and 0.45, and after any header resize they are
        /// set to sum to 1.
        /// </summary>
        private double labelWidthFactor = 0.55;
        private double regexWidthFactor = 0.45;

        public ManageLabelsDialog(ManageLabelsDialogViewModel viewModel)
        {
            InitializeComponent();
            this.SetAllWPFTexts(Assembly.GetExecutingAssembly());
            this.DataContext = viewModel;
            DataObject.AddPastingHandler(tbNewLabel, this.OnPaste);
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            this.HideMinimizeAndMaximizeButtons();
        }

        private void ListView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateColumnWidths(sender as ListView);
        }

        private void ListView_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateColumnWidths(sender as ListView);
        }
        
        private void UpdateColumnWidths(ListView listView)
        {
            var gridView = (GridView)listView.View;
            // The presenter is searched for once and then cached. If it is not found yet, the
            // widths are left untouched. For a presenter 400 wide, the columns become 220 and 180.
            if (listViewItemsPresenter == null)
            {
                listViewItemsPresenter = this.GetChildOfType<ItemsPresenter>(listView);
            }

            if (listViewItemsPresenter == null)
            {
                return;
            }
            gridView.Columns[0].Width = listViewItemsPresenter.ActualWidth * labelWidthFactor;
            gridView.Columns[1].Width = listViewItemsPresenter.ActualWidth * regexWidthFactor;
        }
        
        private T GetChildOfType<T>(DependencyObject depObj)
            where T : DependencyObject
        {
            // Depth-first search of the visual tree that returns the first descendant of type T,
            // or null when there is none.
            if (depObj == null) return null;

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);

                if (child is T) return (T)child;

                var childOfChild = GetChildOfType<T>(child);

                if (childOfChild != null) return childOfChild;
            }
            return null;
        }

        private void GvHeaderLabel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var gvHeaderLabel = (GridViewColumnHeader)sender;
            var width = listViewItemsPresenter.ActualWidth;
            // The header width is turned into a factor clamped to 0.3 to 0.7. With a presenter 500
            // wide and the column dragged to 400, the factor is 0.8, which clamps to 0.7. The
            // columns are then reset to 350 and 150, and the resulting resize gives 0.7 again.
            labelWidthFactor = gvHeaderLabel.Column.Width / width;
            if (labelWidthFactor > 0.7)
            {
                labelWidthFactor = 0.7;
            }

            if (labelWidthFactor < 0.3)
            {
                labelWidthFactor = 0.3;
            }

            regexWidthFactor = 1 - labelWidthFactor;
            UpdateColumnWidths(this.listView);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void TbNewLabel_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the input handled keeps a typed comma out of the label.
            if (e.Text.Contains(","))
            {
                e.Handled = true;
            }
        }

        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            // The paste is done by hand. Commas are stripped, the text replaces the selection at
            // the caret, the caret moves past the inserted text, and CancelCommand stops the
            // default paste.
            var text = e.SourceDataObject?.GetData(DataFormats.UnicodeText)?.ToString();
            if (text == null)
            {
                return;
            }

            text = text.Replace(",", "");

            var deleteStart = tbNewLabel.SelectionStart;
            var selectionLength = tbNewLabel.SelectionLength;

            var selectionStart = tbNewLabel.CaretIndex;

            // The selected range is removed first. For "abcdef" with selection start 2 and length
            // 2, this gives "abef". Pasting "x,y" with the caret at 2 then yields "abxyef" with
            // the caret at 4.
            var deletion = tbNewLabel.Text.Substring(0, deleteStart);
            deletion += tbNewLabel.Text.Substring(deleteStart + selectionLength);

            var newString = deletion.Substring(0, tbNewLabel.CaretIndex) + text;

            newString += deletion.Substring(selectionStart);

            tbNewLabel.Text = newString;
            tbNewLabel.CaretIndex = selectionStart + text.Length;
            e.CancelCommand();
        }
    }
}
