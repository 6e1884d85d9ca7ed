/*
 * A panel around a TEXFilterControl that turns user actions into events for its host: OnFiltering
 * when filtering should run, OnResultFocusNeeded when focus should move to the results, and
 * OnResort for the resort command. Accepting a filter, on Enter with the dropdown closed or when
 * the dropdown closes, raises filtering, records the text in history and then asks for result
 * focus, in that order. It also shows the current keyboard shortcuts for the resort and filter
 * commands, looked up in the application's command shortcut list.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Command;
using RentaZo.ApplicationFramework;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.Controls;

namespace RentaZo.TEX.CustomControls
{
    [Utils.Gui.NonLocalized]  // Historical user input.
    public partial class TEXFilterPanelControl : UserControl, INotifyPropertyChanged
    {
        public event EventHandler OnFiltering;
        public event EventHandler OnResultFocusNeeded;
        public event EventHandler OnResort;

        bool onlyWithTBResults = false;
        public bool OnlyWithTBResults
        {
            get
            {
                return onlyWithTBResults;
            }
            set
            {
                if (onlyWithTBResults == value)
                    return;
                onlyWithTBResults = value;
                raisePropertyChanged("OnlyWithTBResults");
                // Changing the option re-runs filtering at once, after the change notification.
                filterNeeded();
            }
        }

        public string FilterText
        {
            get
            {
                return this.filterControl.FilterText;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public TEXFilterPanelControl()
        {
            this.InitializeComponent();
            this.DataContext = this;
            // Runs after InitializeComponent so the elements built from XAML exist when their
            // texts are applied.
            ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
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
            filterControl.FocusElement();
            // Opening the dropdown here shows the history when the panel is focused from code, as
            // a click on the filter control would.
            if (filterControl.FilterHistory.Any())
                filterControl.DroppedDown = true; //show dropdown if not empty         
        }

        public void ClearFilter()
        {
            // If the filter control's DropDownClosedCommand is bound to this panel's, closing
            // first runs acceptFilter on the current text before it is emptied.
            filterControl.DroppedDown = false; //avoid crash when clearing filter when dropdown is active
            filterControl.FilterText = "";
        }
        public void SetFilter(string filterText)
        {
            filterControl.FilterText = filterText;
        }
        public void AddCurrentToFilterHistory()
        {
            // Empty text is ignored by AddToHistoryThenSelect, so nothing is stored.
            filterControl.AddToHistoryThenSelect(filterControl.FilterText);
        }

        public string ResortShortcut
        {
            get
            {
                return getShortCutForCommand(AppCommands.TEXResort);
            }
        }
        public string FilterShortcut
        {
            get
            {
                return getShortCutForCommand(AppCommands.TEXFilter);
            }
        }

        public RelayCommand ResortCommand
        {
            get
            {
                // Each read builds a new RelayCommand; events are raised with null arguments.
                return new RelayCommand
                (
                    delegate ()
                    {
                        if (OnResort != null)
                            OnResort(this, null);
                    });
            }
        }

        public RelayCommand DropDownClosedCommand
        {
            get
            {
                return new RelayCommand
                (
                    delegate ()
                    {
                        acceptFilter();
                    });
            }
        }

        public RelayCommand EnterPressedCommand
        {
            get
            {
                return new RelayCommand
                (
                    delegate ()
                    {
                        // While the dropdown is open, Enter does not accept; acceptance then comes
                        // through DropDownClosedCommand when the dropdown closes.
                        if (!filterControl.DroppedDown)
                            acceptFilter();
                    });
            }
        }

        private void acceptFilter()
        {
            filterNeeded();
            // History is updated after filtering has used the text; AddToHistoryThenSelect sets
            // FilterText to the same value, so no text change is raised.
            AddCurrentToFilterHistory();
            resultFocusNeeded();
        }

        private string getShortCutForCommand(string commandId)
        {
            //get current shortcut of the command
            CommandShortcutItem csi = CommandManager.Instance.CommandShortcutManager.CommandShortcutList.CommandItems.SingleOrDefault(c => c.CommandId == commandId);
            // A command with no entry shows the localized no-shortcut text; both results are
            // wrapped in brackets. SingleOrDefault throws if more than one item shares the command
            // id.
            if (csi == null)
                return "[" + Common.RentaZoResourceManager.Instance.GetString("TEX.Navigation.NoShortcut") + "]";
            return "[" + csi.ShortcutKey.ToString() + "]";
        }

        private void filterNeeded()
        {
            // Raised only when a handler is subscribed.
            if (OnFiltering != null)
                OnFiltering(this, null);
        }

        private void resultFocusNeeded()
        {
            if (OnResultFocusNeeded != null)
                OnResultFocusNeeded(this, null);
        }

    }
}
