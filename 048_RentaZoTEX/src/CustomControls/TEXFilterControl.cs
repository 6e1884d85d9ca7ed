/*
 * A combo-box filter input that keeps a most-recent-first history of past filter strings and
 * exposes its text, dropdown state and history as change-notifying properties bound to the control
 * itself. Mouse handlers open the dropdown when history exists, clear the text or select it all,
 * and block wheel-driven selection changes. Closing the dropdown runs an externally bound command,
 * and callers record accepted text through AddToHistoryThenSelect, which also makes it the current
 * text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using System.Collections.ObjectModel;
using System.Linq;

namespace RentaZo.TEX.CustomControls
{
    /// <summary>
    /// A textbox control with a drop down history of previously used queries.
    /// Also has the ability to clear out the text box efficacitously if the mouse is clicked.
    /// </summary>
    [Utils.Gui.NonLocalized]  // Historical user input.
    public partial class TEXFilterControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Set when the editable text box is clicked and cleared at the first selection change
        /// while dropped down, so the text is selected in full once per click and not on every
        /// later caret move.
        /// </summary>
        private bool selectionFlag;
        private bool droppedDown;

        private string filterText = "";
        public string FilterText
        {
            get
            {
                return filterText;
            }
            set
            {
                if (filterText == value)
                    return;
                filterText = value;
                raisePropertyChanged("FilterText");
            }
        }

        public bool DroppedDown
        {
            get
            {
                return droppedDown;
            }
            set
            {
                // The equality guard keeps DropDownClosedCommand from running when the value is
                // assigned without changing.
                if (droppedDown == value)
                    return;
                droppedDown = value;
                raisePropertyChanged("DroppedDown");
                // Only a true-to-false change reaches here, so the bound command runs once per
                // close; when nothing is bound the command is null and is skipped.
                if (!value) //closing the dropdown
                {
                    if (DropDownClosedCommand != null)
                        DropDownClosedCommand.Execute(null);
                }
            }
        }

        ObservableCollection<string> filterHistory = new ObservableCollection<string>();
        public ObservableCollection<string> FilterHistory
        {
            get
            {
                return filterHistory;
            }
            set
            {
                if (filterHistory == value)
                    return;
                filterHistory = value;
                raisePropertyChanged("FilterHistory");
            }
        }

        /// <summary>
        /// History holds at most 15 entries; the oldest one is dropped when a new entry would make
        /// it 16.
        /// </summary>
        private const int maxFilterHistory = 15;

        public static readonly DependencyProperty DropDownClosedCommandProperty =
            DependencyProperty.Register("DropDownClosedCommand", typeof(RelayCommand), typeof(TEXFilterControl));
        public RelayCommand DropDownClosedCommand
        {
            get
            {
                return (RelayCommand)GetValue(DropDownClosedCommandProperty);
            }
            set
            {
                SetValue(DropDownClosedCommandProperty, value);
            }
        }

        public static readonly DependencyProperty EnterPressedCommandProperty =
            DependencyProperty.Register("EnterPressedCommand", typeof(RelayCommand), typeof(TEXFilterControl));
        public RelayCommand EnterPressedCommand
        {
            get
            {
                return (RelayCommand)GetValue(EnterPressedCommandProperty);
            }
            set
            {
                SetValue(EnterPressedCommandProperty, value);
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public TEXFilterControl()
        {
            this.InitializeComponent();
            // Binding to itself lets the XAML reach FilterText, DroppedDown and FilterHistory
            // directly.
            this.DataContext = this;
        }
        /// <summary>
        /// The PropertyChanged event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private void raisePropertyChanged(string propertyName)
        {
            if (null != this.PropertyChanged)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public void FocusElement()
        {
            Focus();
            Combo.Focus();
        }

        public void AddToHistoryThenSelect(string filterHistoryCandidate)
        {
            // Null or empty text is never stored, and FilterText is left as it was.
            if (String.IsNullOrEmpty(filterHistoryCandidate))
                return;
            // Removing an existing copy first keeps entries unique and moves a reused query to the
            // front, e.g. history [b, a] plus "a" becomes [a, b].
            FilterHistory.Remove(filterHistoryCandidate);
            FilterHistory.Insert(0, filterHistoryCandidate);
            // When entries arrive only through this method, the count can reach at most 16 here,
            // so removing index 15 drops the single oldest entry.
            if (FilterHistory.Count == maxFilterHistory + 1)
                FilterHistory.RemoveAt(maxFilterHistory);
            FilterText = filterHistoryCandidate;
        }

        private void templateRoot_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (FilterHistory.Any())
                DroppedDown = true; //show dropdown if not empty
            // A click on the template root starts a fresh query while the history is shown.
            FilterText = "";
        }

        private void PART_EditableTextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (FilterHistory.Any())
                DroppedDown = true; //show dropdown if not empty
            // Arms the one-time select-all done in PART_EditableTextBox_SelectionChanged.
            selectionFlag = true;
            Combo.SelectedIndex = -1; // unselect item if selected
        }

        private void Combo_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            //block mouse wheel changes to selection, because it's not usual in comboboxes,
            // and it is too easy to accidentally change the selection
            e.Handled = true;
        }

        private void UserControl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Any click inside the control sends keyboard focus to the combo box.
            Combo.Focus();
        }

        private void PART_EditableTextBox_SelectionChanged(Object sender, RoutedEventArgs e)
        {
            // With the dropdown closed, selection changes such as ordinary typing are left alone.
            if (DroppedDown)
            {
                if (selectionFlag) //select only once after entering dropdown mode by clicking
                {
                    // The flag is cleared before SelectAll because SelectAll itself raises
                    // SelectionChanged, and clearing first stops it from repeating.
                    selectionFlag = false;
                    (Combo.Template.FindName("PART_EditableTextBox", Combo) as TextBox).SelectAll();
                }
            }
        }
    }
}
