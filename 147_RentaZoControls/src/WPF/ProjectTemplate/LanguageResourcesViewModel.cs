/*
 * View model for one language's group of resources in a resource selector. It builds a row view
 * model per resource, sorted by name and preselected when the resource Id is in the language's
 * selected list. Each row gets a callback that enforces the selection mode and reports every
 * selection change, with the language code, to the handler this view model was given. A command
 * toggles the group between collapsed and expanded, and the view model raises
 * LanguageResourceCollapsedChanged by listening to its own PropertyChanged.
 */
using GalaSoft.MvvmLight.Command;
using RentaZo.Controls.WPF.Common;
using RentaZo.Languages;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace RentaZo.Controls.WPF.ProjectTemplate
{
    internal class LanguageResourcesViewModel : ViewModelBase
    {
        private ResourceSelectorSelectionMode selectionMode;
        private ResourceSelectorSelectionChangedEventHandler onSelectionChanged;

        public event LanguageResourceCollapsedChangedEventHandler LanguageResourceCollapsedChanged;
        public delegate void LanguageResourceCollapsedChangedEventHandler();

        public RelayCommand ShowHideDetailsCommand { get; private set; }

        public LanguageResourcesViewModel(ResourceSelectorLanguageInfo languageInfo, ResourceSelectorSelectionMode selectionMode, ResourceSelectorSelectionChangedEventHandler onSelectionChanged)
        {
            this.selectionMode = selectionMode;
            this.onSelectionChanged = onSelectionChanged;

            this.LanguageCode = languageInfo.LanguageCode;

            this.Resources = new ObservableCollection<ResourceViewModel>();

            foreach (var resourceInfo in languageInfo.Resources.OrderBy(r => r.ResourceName))
            {
                this.Resources.Add(new ResourceViewModel(
                    resourceInfo.ResourceId,
                    resourceInfo.ResourceName,
                    resourceInfo.Location,
                    languageInfo.SelectedResourceIds.Contains(resourceInfo.ResourceId),
                    selectionMode,
                    onResourceSelectedStateChanged,
                    resourceInfo.IsReversed));
            }

            this.ShowHideDetailsCommand = new RelayCommand(this.showHideDetailsExecute, this.showHideDetailsCanExecute);

            this.PropertyChanged += LanguageResourcesViewModel_PropertyChanged;
        }

        public String LanguageCode { get; private set; }

        public String LanguageName
        {
            get
            {
                return new Language(this.LanguageCode).DisplayName;
            }
        }

        public String SelectedResources
        {
            get
            {
                // Joins the texts of the selected rows in list order. Two selected rows whose
                // texts are A and B give "A, B", and no selection gives an empty string.
                return String.Join(", ", this.Resources.Where(r => r.IsSelected).Select(r => r.ResourceNameWithLocation).ToArray());
            }
        }

        /// <summary>
        /// Setting Collapsed directly raises no notification, so only the toggle command reaches
        /// LanguageResourceCollapsedChanged.
        /// </summary>
        public Boolean Collapsed { get; set; }

        public ObservableCollection<ResourceViewModel> Resources { get; private set; }

        public Int32 ResourceCount
        {
            get
            {
                return this.Resources.Count;
            }
        }

        public Boolean ShowHideDetailsIsVisible
        {
            get
            {
                return this.Resources.Count > 0;
            }
        }

        private void showHideDetailsExecute()
        {
            this.Collapsed = !this.Collapsed;
            this.RaisePropertyChanged("Collapsed");
        }

        /// <summary>
        /// The command can run only when the group has at least one resource.
        /// </summary>
        private Boolean showHideDetailsCanExecute()
        {
            return this.ShowHideDetailsIsVisible;
        }

        private void onResourceSelectedStateChanged(Guid resourceId, Boolean isSelected)
        {
            // In every mode but ZeroOrMore at most one row stays selected. Selecting a row clears
            // the other selected one and reports that row as deselected before the new row is
            // reported. SingleOrDefault throws if two other rows are selected at once.
            if (selectionMode != ResourceSelectorSelectionMode.ZeroOrMore)
            {
                if (isSelected)
                {
                    ResourceViewModel previousChoice = this.Resources.SingleOrDefault(r => r.IsSelected && !r.ResourceId.Equals(resourceId));

                    if (previousChoice != null)
                    {
                        previousChoice.IsSelected = false;
                        this.onSelectionChanged(previousChoice.ResourceId, this.LanguageCode, previousChoice.IsSelected);
                    }
                }
            }

            // SelectedResources is refreshed on every change, deselections included.
            this.RaisePropertyChanged("SelectedResources");
            this.onSelectionChanged(resourceId, this.LanguageCode, isSelected);
        }

        private void LanguageResourcesViewModel_PropertyChanged(Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Collapsed")
            {
                this.LanguageResourceCollapsedChanged?.Invoke();
            }
        }
    }
}
