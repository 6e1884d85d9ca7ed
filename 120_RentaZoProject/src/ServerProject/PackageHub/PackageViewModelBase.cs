/*
 * Base class for package rows in the overview tree. It tracks a load state whose four boolean
 * views are raised together, and lets the row open or close the parent's content pane. It also
 * supplies a sort key from numbers set through SetPackageNumber. Subclasses add document
 * initialization through InitializeDocuments and may override IsDeliveryPackage.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RentaZo.Controls.WPF;
using RentaZo.Networking.Common.PackageHub;

namespace RentaZo.Project.ServerProject.PackageHub
{
    public abstract class PackageViewModelBase : PackageHierarchicalListViewItemViewModelBase
    {
        #region PackageViewModelLoadedState enum

        /// <summary>
        /// Only one of the four Is* flags below is true at any time, since all are compared against
        /// this single value.
        /// </summary>
        protected enum PackageViewModelLoadedState
        {
            SuccessfullyLoaded = 0,
            Loading = 1,
            FailedToLoad = 2,
            EmptyPackage = 3,
        }

        #endregion PackageViewModelLoadedState enum

        private PackageViewModelBase.PackageViewModelLoadedState loadedState;

        public RelayCommand CloseContentCommand { get; private set; }

        public PackageViewModelBase(PackageOverviewViewModel parentViewModel, string userName, string name, NodeTypeEnum nodeType, object model = null)
            : base(parentViewModel, name, nodeType, model)
        {
            // Rows start collapsed.
            this.IsExpanded = false;
            this.userName = userName;
            CloseContentCommand = new RelayCommand(closeContentHandler, () => true);
        }

        public abstract void InitializeDocuments(CurrentDocuments currentDocuments);

        public void closeContentHandler()
        {
            this.parentViewModel.IsContentVisible = false;
        }

        public override bool CanShowContent => true;

        /// <summary>
        /// Marks the package loaded before the parent switches the content pane to it.
        /// </summary>
        public override void showContentHandler()
        {
            this.LoadedState = PackageViewModelBase.PackageViewModelLoadedState.SuccessfullyLoaded;
            this.parentViewModel.ShowContent(this);
        }

        public string HeaderText => userName + " - " + this.Name;

        public virtual bool IsDeliveryPackage => false;

        /// <summary>
        /// Raises all four derived flags on every change, so bindings never see two states as true
        /// at once.
        /// </summary>
        protected PackageViewModelBase.PackageViewModelLoadedState LoadedState
        {
            get => loadedState;
            set
            {
                this.loadedState = value;
                RaisePropertyChanged("IsLoaded");
                RaisePropertyChanged("IsLoading");
                RaisePropertyChanged("IsFailedToLoad");
                RaisePropertyChanged("IsEmptyPackage");
            }
        }

        public bool IsLoaded => this.loadedState == PackageViewModelBase.PackageViewModelLoadedState.SuccessfullyLoaded;

        public bool IsLoading => this.loadedState == PackageViewModelBase.PackageViewModelLoadedState.Loading;

        public bool IsFailedToLoad => this.loadedState == PackageViewModelBase.PackageViewModelLoadedState.FailedToLoad;

        public bool IsEmptyPackage => this.loadedState == PackageViewModelBase.PackageViewModelLoadedState.EmptyPackage;

        private readonly string userName;
        private int maxPackagesCount;
        private int packageNumber;

        /// <summary>
        /// Must be called before sorting. Until then both numbers are 0 and SortableName is
        /// "0000000000".
        /// </summary>
        public void SetPackageNumber(int maxPackagesCount, int packageNumber)
        {
            this.maxPackagesCount = maxPackagesCount;
            this.packageNumber = packageNumber;
        }

        /// <summary>
        /// Zero-padded to ten digits so that string order matches numeric order. A higher package
        /// number gives a smaller key: with max 5, number 5 gives "0000000000" and number 1 gives
        /// "0000000004", so an ascending sort lists higher numbers first.
        /// </summary>
        public override string SortableName => (this.maxPackagesCount - this.packageNumber).ToString("D10");
    }
}
