/*
 * Code-behind for a window that lists documents, each row holding a time input, and keeps the
 * window width and first column width in step. Default widths come from the Width setters of the
 * "WindowWidth" and "FirstColumnWidth" styles in the window's resources. A change to the column's
 * ActualWidth resizes the window, and a change to the window's width resizes the column. Up and
 * Down keys move the list selection, and each selection change moves keyboard focus into the hours
 * box of the selected row. On first load it fetches edit time, but only when edit recording is
 * enabled.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel;
using System.Threading;
using System.Windows.Threading;
using RentaZo.Utils.Gui;
using RentaZo.Translation.LTTimeLogging.Common;
using RentaZo.Translation.LTTimeLogging.Common.ViewModels;
using RentaZo.Translation.LTTimeLogging.Common.Helpers;
using RentaZo.Translation.LTTimeLogging.Common.Controls;
using System;

namespace RentaZo.Translation.LTTimeLogging.ByDocuments
{
    [NonLocalized]
    public partial class MultiDocumentLoggingView : LoggingWindow<MultiDocumentLoggingViewModel>
    {
        /// <summary>
        /// Read again from the style resource on every access, not cached.
        /// </summary>
        public double WindowDefaultWidth { get => GetWidthInStyle("WindowWidth"); }

        public double FirstColumnDefaultWidth { get => GetWidthInStyle("FirstColumnWidth"); }

        public MultiDocumentLoggingView()
        {
            InitializeComponent();

            Loaded += onLoaded;

            ((INotifyPropertyChanged)Column1).PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "ActualWidth")
                {
                    ExpandWindow();
                };
            };
        }

        private async void onLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first makes the edit-time fetch run only once, even if Loaded is
            // raised again.
            Loaded -= onLoaded;

            if (ViewModel.EditRecordingIsEnabled)
                await ViewModel.GetEditTimeAsync();
        }

        private void NavigateListView(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Up && e.Key != Key.Down)
            {
                return;
            }

            // With no selection the key is left unhandled, so it passes on to other handlers.
            if (DocumentListView.SelectedIndex == -1)
            {
                return;
            }

            int rows = DocumentListView.Items.Count - 1;

            if (e.Key == Key.Up && DocumentListView.SelectedIndex > 0)
            {
                DocumentListView.SelectedIndex--;
            }
            else if (e.Key == Key.Down && DocumentListView.SelectedIndex < rows)
            {
                DocumentListView.SelectedIndex++;
            }

            // Set even when the selection is already at the first or last row, so the key goes no
            // further there either.
            e.Handled = true;
        }

        private void DocumentListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetFocusOnTextBox();
        }

        private void ExpandFirstColumn(object sender, SizeChangedEventArgs e)
        {
            if (!e.WidthChanged)
            {
                return;
            }

            // Widths at or below the default snap back to the defaults; above it, the extra width
            // goes to the first column, e.g. default window 600 and column 200 with a new width of
            // 750 gives a column of 350.
            if (e.NewSize.Width <= WindowDefaultWidth)
            {
                Width = WindowDefaultWidth;
                Column1.Width = FirstColumnDefaultWidth;
            } else
            {
                Column1.Width = FirstColumnDefaultWidth + (e.NewSize.Width - WindowDefaultWidth);
            }
        }

        private void ExpandWindow()
        {
            // A column narrower than its default is reset; the window then grows by the column's
            // excess, e.g. column 350 with defaults 200 and 600 gives a window of 750.
            if (Column1.ActualWidth < FirstColumnDefaultWidth)
            {
                Column1.Width = FirstColumnDefaultWidth;
            }

            FirstColumnTextBlock.Width = Column1.ActualWidth;
            Width = WindowDefaultWidth + (Column1.ActualWidth - FirstColumnDefaultWidth);
        }

        private void InitializeGUIElements(object sender, RoutedEventArgs e)
        {
            DocumentListView.Focus();
            DocumentListView.SelectedIndex = 0;
            // Called with null sender and arguments, so that handler must not depend on them.
            TimeInput_OnInputChanged(null, null);
        }

        private void SetFocusOnTextBox()
        {
            if (DocumentListView.SelectedIndex == -1)
            {
                return;
            }

            // ContainerFromIndex returns null while the row's container is not generated, and in
            // that case focus is not moved.
            FrameworkElement container = DocumentListView.ItemContainerGenerator.ContainerFromIndex(DocumentListView.SelectedIndex) as FrameworkElement;

            if (container != null)
            {
                var timeInput = WpfHelper.FindVisualChild<TimeInput>(container);
                var TextBox = timeInput.HoursInput;

                // Queued at Input priority so focus is set after the current event has finished;
                // the row gets focus before its hours box.
                _ = TextBox.Dispatcher.BeginInvoke(DispatcherPriority.Input, (ThreadStart)delegate
                {
                    container.Focus();
                    TextBox.Focus();
                });
            }
        }

        private void FocusToParent(object sender, MouseButtonEventArgs e)
        {
            TextBox TextBox = sender as TextBox;

            if (TextBox != null)
            {
                ListViewItem item = WpfHelper.FindVisualParent<ListViewItem>(TextBox);
                // Clearing the selection before marking the clicked row leaves only that row
                // selected.
                DocumentListView.SelectedItem = null;
                item.IsSelected = true;

                _ = TextBox.Dispatcher.BeginInvoke(DispatcherPriority.Input, (ThreadStart)delegate
                {
                    TextBox.Focus();
                });
            }
        }

        private double GetWidthInStyle(string key)
        {
            // Gives null if the resource is missing or is not a Style.
            var elementStyle = Resources[key] as Style;
            var width = WpfHelper.FindSetterValueInStyle<double>(elementStyle, "Width");
            return width;
        }
    }
}
