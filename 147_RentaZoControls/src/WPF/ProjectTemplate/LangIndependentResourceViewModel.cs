/*
 * View model for one resource row in the selector, shown either on the available side or the
 * project side. It knows whether it is in the project and whether it is primary, and it derives
 * its display text and button states from those two flags. Its commands for add, remove,
 * set-as-primary and double-click flip its own membership flag. They then call back into the
 * owning selector through the nested interface, which moves the row between lists and reports the
 * change.
 */
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.Controls.WPF.Common;
using System;
using System.Windows.Input;

namespace RentaZo.Controls.WPF.ProjectTemplate
{
    public class LangIndependentResourceViewModel : ViewModelBase
    {
        private Boolean isInProject;
        private Boolean isPrimary;

        private ILangIndependentResourceSelectorViewModel resourceSelectorViewModel;

        public Guid Id { get; private set; }
        public String Name { get; private set; }
        public String Url { get; private set; }
        public Boolean ShowLocation { get; private set; }

        /// <summary>
        /// Chooses one of four texts. A primary row with location fills Url and Name into a
        /// template, and a primary row without location fills in Name only. A non-primary row with
        /// location uses its own template, and a non-primary row without location shows the plain
        /// Name.
        /// </summary>
        public String DisplayName
        {
            get
            {
                if (this.isPrimary)
                {
                    return this.ShowLocation
                        ? String.Format(RentaZoResourceManager.Instance.GetTrickyString("LangIndependentResourceView.RemotePrimaryResourceDisplayNameTemplate"), this.Url, this.Name)
                        : String.Format(RentaZoResourceManager.Instance.GetTrickyString("LangIndependentResourceView.LocalPrimaryResourceDisplayNameTemplate"), this.Name);
                }

                return this.ShowLocation
                    ? String.Format(RentaZoResourceManager.Instance.GetTrickyString("LangIndependentResourceView.RemoteResourceDisplayNameTemplate"), this.Url, this.Name)
                    : this.Name;
            }
        }

        public Boolean IsPrimary
        {
            get
            {
                return this.isPrimary;
            }
            set
            {
                this.isPrimary = value;
                // An empty property name tells bindings that every property changed, so
                // DisplayName and CanSetAsPrimary refresh along with IsPrimary.
                this.RaisePropertyChanged(String.Empty);
            }
        }

        public Boolean CanAdd
        {
            get { return !this.isInProject; }
        }

        public Boolean CanRemove
        {
            get { return this.isInProject; }
        }

        public Boolean CanSetAsPrimary
        {
            get { return this.isInProject && !this.isPrimary; }
        }

        public RelayCommand AddResourceCommand { get; private set; }

        public RelayCommand RemoveResourceCommand { get; private set; }

        public RelayCommand SetPrimaryResourceCommand { get; private set; }

        public RelayCommand<MouseButtonEventArgs> DoubleClickResourceCommand { get; private set; }

        /// <summary>
        /// Used for available resources: the chained constructor sets isInProject to true, so it is
        /// reset to false afterwards, and the row starts as non-primary.
        /// </summary>
        public LangIndependentResourceViewModel(Guid id, String name, String url, Boolean showLocation, ILangIndependentResourceSelectorViewModel resourceSelectorViewModel)
            : this(id, name, url, showLocation, false, resourceSelectorViewModel)
        {
            this.isInProject = false;
        }

        public LangIndependentResourceViewModel(Guid id, String name, String url, Boolean showLocation, Boolean isPrimary, ILangIndependentResourceSelectorViewModel resourceSelectorViewModel)
        {
            this.Id = id;
            this.Name = name;
            this.Url = url;
            this.ShowLocation = showLocation;
            this.isPrimary = isPrimary;

            this.isInProject = true;
            this.resourceSelectorViewModel = resourceSelectorViewModel;

            // Add and remove can always execute. Only set-as-primary is gated, by CanSetAsPrimary,
            // and the double-click command runs only on the second click of a double click
            // (ClickCount equal to 2).
            this.AddResourceCommand = new RelayCommand(this.addResourceExecute, () => { return true; });
            this.RemoveResourceCommand = new RelayCommand(this.removeResourceExecute, () => { return true; });
            this.SetPrimaryResourceCommand = new RelayCommand(this.setPrimaryResourceExecute, () => { return this.CanSetAsPrimary; });
            this.DoubleClickResourceCommand = new RelayCommand<MouseButtonEventArgs>(this.doubleClickTermbaseExecute, arg => arg.ClickCount == 2);
        }

        private void addResourceExecute()
        {
            // The flag is set before the callback so the row already counts as in the project when
            // the owner moves it.
            this.isInProject = true;
            this.resourceSelectorViewModel.AddResource(this);
        }

        private void removeResourceExecute()
        {
            this.isInProject = false;
            this.resourceSelectorViewModel.RemoveResource(this);
        }

        private void setPrimaryResourceExecute()
        {
            this.resourceSelectorViewModel.SetPrimaryResource(this);
        }

        /// <summary>
        /// A double click toggles membership: an available row is added, and a project row is
        /// removed.
        /// </summary>
        private void doubleClickTermbaseExecute(MouseButtonEventArgs arg)
        {
            if (!this.isInProject)
            {
                this.addResourceExecute();
            }
            else
            {
                this.removeResourceExecute();
            }
        }

        public interface ILangIndependentResourceSelectorViewModel
        {
            void AddResource(LangIndependentResourceViewModel model);
            void RemoveResource(LangIndependentResourceViewModel model);
            void SetPrimaryResource(LangIndependentResourceViewModel model);
        }
    }
}
