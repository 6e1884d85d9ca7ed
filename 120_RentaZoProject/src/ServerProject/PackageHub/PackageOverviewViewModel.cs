/*
 * View model for a project's package hub: it loads handoff packages and deliveries per user into a
 * sortable tree and exposes commands to download, deliver, reset and set options. Every command
 * that changes server state ends by calling reInit, which rebuilds the whole tree from
 * projectDocument on a background task. The tree is also rebuilt when the target language changes.
 * Selection and the content pane are coordinated through CurrentPackage and IsContentVisible,
 * which package items set via ShowContent.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.Controls.WPF;
using RentaZo.Networking.Client;
using RentaZo.Networking.Common.PackageHub;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace RentaZo.Project.ServerProject.PackageHub
{
    public class PackageOverviewViewModel : HierarchicalListViewViewModel
    {
        private readonly IProjectHandoffInformationAccessLayer projectDocument;

        public RelayCommand DownloadAllCommand { get; private set; }
        public RelayCommand DeliverCommand { get; private set; }
        public RelayCommand ResetProjectCommand { get; private set; }
        public RelayCommand UpdateOptionsCommand { get; private set; }
        public RelayCommand PackageSelectionChangedCommand { get; set; }

        public PackageHierarchicalListViewItemViewModelBase SelectedItem { get; set; }

        public PackageOverviewViewModel(IProjectHandoffInformationAccessLayer projectDocument)
            : base(false)
        {
            this.projectDocument = projectDocument;
            this.BorderVisible = false;
            reInit();

            // Every command is always executable; no handler depends on a can-execute check.
            DownloadAllCommand = new RelayCommand(downloadAllPackagesHandler, () => true);
            DeliverCommand = new RelayCommand(deliverPackageHandler, () => true);
            ResetProjectCommand = new RelayCommand(resetProjectHandler, () => true);
            UpdateOptionsCommand = new RelayCommand(updateOptionsHandler, () => true);
            PackageSelectionChangedCommand = new RelayCommand(packageSelectionChangedHandler, () => true);
        }

        /// <summary>
        /// Rebuilds the tree; async void, so callers do not wait and get no result. The
        /// projectDocument work runs on a worker thread, and the code after the await adds and
        /// sorts items.
        /// </summary>
        private async void reInit()
        {
            // Set before clearing so NoPackages stays false while loading, instead of briefly
            // showing an empty state.
            DownloadingContent = true;
            this.ClearItems();
            List<UserPackagesViewModel> results = await Task.Factory.StartNew(() =>
            {
                projectDocument.ReInitServerProjectTranslationDocs();
                projectDocument.EnsureServerHandoffInformationIsSet();
                // An item is kept when no target language is selected, when it has no content or
                // no documents, or when any document matches the current language. For example,
                // with language "de" a package with only "fr" documents is dropped, and an empty
                // package is kept.
                Dictionary<Guid, HandoffAndDeliveryList> userPackages = projectDocument.Packages
                    .Where(p => projectDocument.CurrentTargetLangCode == null ||
                        p.Content == null ||
                        p.Content.Documents.Count == 0 ||
                        p.Content.Documents.Any(d => d.TargetLanguage.Equals(projectDocument.CurrentTargetLangCode)))
                    .GroupBy(p => p.UserGuid)
                    .Select(up => up)
                    .ToDictionary(up => up.Key, up => new HandoffAndDeliveryList(up));
                // Deliveries are filtered by the same language rule as packages and grouped by
                // user the same way.
                IEnumerable<IGrouping<Guid, ServerDeliveryInfo>> userDeliveryGroups = projectDocument.Deliveries
                    .Where(d => projectDocument.CurrentTargetLangCode == null ||
                        d.Content == null ||
                        d.Content.Documents.Count == 0 ||
                        d.Content.Documents.Any(doc => doc.TargetLanguage.Equals(projectDocument.CurrentTargetLangCode)))
                    .GroupBy(d => d.UserGuid)
                    .Select(userDeliveries => userDeliveries);
                // Merges deliveries into the per-user map. A user who has only deliveries gets an
                // entry with an empty handoff list. A user who has both keeps the packages and has
                // DeliveryList replaced by the delivery group.
                foreach (var userDeliveries in userDeliveryGroups)
                {
                    if (userPackages.ContainsKey(userDeliveries.Key))
                    {
                        userPackages[userDeliveries.Key].DeliveryList = userDeliveries;
                    }
                    else
                    {
                        userPackages[userDeliveries.Key] = new HandoffAndDeliveryList(userDeliveries);
                    }
                }
                return userPackages.Select(up => new UserPackagesViewModel(this, this.projectDocument, up.Key, up.Value.UserName, up.Value.HandoffList, up.Value.DeliveryList)).ToList();
            });
            this.AddItemRangeRecursively(results, 1);
            this.SetItemsExpandedState(false);
            this.Sort("SortableName", ListSortDirection.Ascending);
            // Cleared last so NoPackages and ThereArePackages are raised again once the items
            // exist.
            DownloadingContent = false;
        }

        private bool downloadingContent;
        public bool DownloadingContent
        {
            get
            {
                return downloadingContent;
            }
            // Also raises NoPackages and ThereArePackages, because both are computed from this
            // flag and need rebinding whenever it changes.
            private set
            {
                this.downloadingContent = value;
                RaisePropertyChanged("DownloadingContent");
                RaisePropertyChanged("NoPackages");
                RaisePropertyChanged("ThereArePackages");
            }
        }

        public bool NoPackages => !DownloadingContent && SuspendableObservableCollection.Count == 0;

        public bool ThereArePackages => !DownloadingContent && SuspendableObservableCollection.Count > 0;

        /// <summary>
        /// Holds one user's handoff and delivery lists while the tree is being built. Each
        /// constructor reads UserName from the first element, which works because every group from
        /// GroupBy has at least one element.
        /// </summary>
        private class HandoffAndDeliveryList
        {
            public readonly string UserName;
            public IEnumerable<ServerPackageInfo> HandoffList;
            public IEnumerable<ServerDeliveryInfo> DeliveryList;

            public HandoffAndDeliveryList(IEnumerable<ServerPackageInfo> handoffList)
            {
                UserName = handoffList.First().UserName;
                HandoffList = handoffList;
                DeliveryList = new List<ServerDeliveryInfo>();
            }

            public HandoffAndDeliveryList(IEnumerable<ServerDeliveryInfo> deliveryList)
            {
                UserName = deliveryList.First().UserName;
                HandoffList = new List<ServerPackageInfo>();
                DeliveryList = deliveryList;
            }
        }

        /// <summary>
        /// Null until the first ShowContent; readers use GetValueOrDefault, so null counts as
        /// hidden.
        /// </summary>
        private bool? isContentVisible = null;
        public bool? IsContentVisible
        {
            get => isContentVisible;
            set
            {
                isContentVisible = value;
                RaisePropertyChanged("IsContentVisible");
            }
        }

        private PackageViewModelBase currentPackage = null;
        public PackageViewModelBase CurrentPackage
        {
            get => currentPackage;
            set
            {
                currentPackage = value;
                RaisePropertyChanged("CurrentPackage");
            }
        }

        private void downloadAllPackagesHandler()
        {
            PackageDownloadAllController.Execute(projectDocument.ServerProjectGuid, projectDocument.ServerURLForServerProject, projectDocument.ParentForm);

            // Invalidated before reInit so the rebuild fetches fresh handoff information through
            // EnsureServerHandoffInformationIsSet.
            projectDocument.InvalidateServerHandoffInformation();

            reInit();
        }

        private void deliverPackageHandler()
        {
            bool deliveryWasSuccessful = PackageDeliveryController.Execute(
                projectDocument.ParentForm,
                projectDocument.ServerURLForServerProject,
                projectDocument.ServerProjectGuid);

            // A failed or cancelled delivery leaves the tree as it is.
            if (deliveryWasSuccessful)
            {
                projectDocument.InvalidateServerHandoffInformation();
                reInit();
            }
        }

        private void resetProjectHandler()
        {
            MessageBoxResult result = MessageBox.Show(
                RentaZoResourceManager.Instance.GetString("ServerProject.Manage.PackageHub.ResetProject.Message"),
                RentaZoResourceManager.Instance.GetString("ServerProject.Manage.PackageHub.ResetProject.Caption"),
                MessageBoxButton.YesNoCancel,
                MessageBoxImage.Question);

            // No and Cancel both abort; only an explicit Yes resets the project.
            if (result != MessageBoxResult.Yes)
            {
                return;
            }

            projectDocument.ResetProject();
            reInit();
        }

        private void updateOptionsHandler()
        {
            PackageOptionsWindow options = new PackageOptionsWindow(projectDocument.AllowPartialDelivery);
            // ShowDialog returns a nullable bool, so a closed or cancelled dialog counts as false
            // and keeps the current setting.
            if (options.ShowDialog().GetValueOrDefault())
            {
                projectDocument.AllowPartialDelivery = options.AllowPartialDelivery;
            }
        }

        private void packageSelectionChangedHandler()
        {
            // Selections that are not packages, such as user rows, leave CurrentPackage unchanged.
            if (SelectedItem is PackageViewModelBase package)
            {
                var tmp = CurrentPackage;
                CurrentPackage = package;

                // While the content pane is open, choosing a different package switches the pane
                // to it. showContentHandler marks the package loaded and calls back into
                // ShowContent.
                if (IsContentVisible.GetValueOrDefault() && !tmp.Equals(CurrentPackage))
                {
                    CurrentPackage.showContentHandler();
                }
            }
        }

        /// <summary>
        /// Entry point used by package items to show themselves in the content pane.
        /// </summary>
        internal void ShowContent(PackageViewModelBase package)
        {
            this.CurrentPackage = package;
            this.IsContentVisible = true;
        }

        internal void OnCurrentTargetLangChanged()
        {
            reInit();
        }

        #region overrides

        public override double NameColumnInitialWidth => 160.0;

        public override object NameColumnContent => RentaZoResourceManager.Instance.GetTrickyString("PackageOverviewView.Assignee.ColumnHeader", null);

        public override object NameColumnTooltip => null;

        #endregion overrides

    }
}
