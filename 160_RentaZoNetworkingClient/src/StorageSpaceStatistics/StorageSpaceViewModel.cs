/*
 * Holds a server's storage statistics for display and derives the figures shown from them: the
 * other-usage size, gigabyte values, percentages, fullness flags and formatted texts. Only
 * DiskSize, TotalFreeSpace, IsCloudInstance, ServerUrl, ServerSizeByCategory, LastRefreshTime and
 * IsDataAvailable store state; every other figure is computed on read, so setters must raise
 * change notifications for the computed properties that bindings would otherwise never re-read.
 * OnCalculateStorage obtains statistics through StartDesktopJob and writes them in a fixed order,
 * with IsDataAvailable last, because the text properties show "-" until that flag is true.
 */
using System;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerConfig.ServerStorageSpaceStatistics;
using RentaZo.Security;

namespace RentaZo.Networking.Client.StorageSpaceStatistics
{
    internal class StorageSpaceViewModel : ViewModelBase
    {
        private long diskSize;
        /// <summary>
        /// Switches how TotalFreeSpace is obtained and which resource format strings the progress
        /// texts use.
        /// </summary>
        private bool isCloudInstance;
        private bool isDataAvailable;
        private DateTime lastRefreshTime;
        private ServerStorageSizeByCategory serverSizeByCategory;
        /// <summary>
        /// Free space as reported by the statistics; the TotalFreeSpace getter ignores it for cloud
        /// instances.
        /// </summary>
        private long totalFreeSpace;
        private string serverUrl;

        public StorageSpaceViewModel()
        {
            // Both commands pass a can-execute delegate that returns true, so command state never
            // disables the bound controls.
            this.HowToFreeUpStorageSpaceCommand = new RelayCommand(() => this.onHowToFreeUpStorageSpaceCommand(), () => true);
            this.CalculateStorageAsyncCommand = new RelayCommand(() => this.OnCalculateStorage(), () => true);
        }

        public long DiskSize
        {
            get => this.diskSize;
            set
            {
                // MvvmLight's Set raises DiskSize only when the value changes, but the dependent
                // notifications below are raised on every assignment.
                this.Set(() => this.DiskSize, ref this.diskSize, value);

                // Calculated properties
                RaisePropertyChanged(() => this.DiskSizeGb);
                // TotalFreeSpace depends on the disk size only for cloud instances, where it is
                // computed as disk size minus server size.
                RaisePropertyChanged(() => this.TotalFreeSpace);
                RaisePropertyChanged(() => this.TotalServerSize);
                RaisePropertyChanged(() => this.TotalServerSizeGb);
                RaisePropertyChanged(() => this.TotalOtherSize);
                RaisePropertyChanged(() => this.TotalOtherSizeGb);
                RaisePropertyChanged(() => this.TotalFreeSpacePercentage);
                RaisePropertyChanged(() => this.TotalOtherSizePercentage);
                RaisePropertyChanged(() => this.TotalServerSizePercentage);

                // The fullness flags compare a usage percentage computed against DiskSize, so they
                // must be re-read when the disk size changes.
                RaisePropertyChanged(() => this.IsDiskMoreThan79PercentFull);
                RaisePropertyChanged(() => this.IsDiskMoreThan89PercentFull);
                RaisePropertyChanged(() => this.IsDiskMoreThan99PercentFull);

                // Text properties
                RaisePropertyChanged(() => this.TotalServerSizeGbText);
                RaisePropertyChanged(() => this.TotalServerSizePercentageText);
                RaisePropertyChanged(() => this.TotalOtherSizePercentageText);

                RaisePropertyChanged(() => this.ProgressTotalDiskSpaceText);
                RaisePropertyChanged(() => this.ProgressTotalDiskUsageText);

                // Raise refreshed time modification
                RaisePropertyChanged(() => this.LastRefreshTime);
                RaisePropertyChanged(() => this.LastRefreshText);
            }
        }

        public double DiskSizeGb => this.DiskSize.ConvertToGbs();

        public bool IsCloudInstance
        {
            get => this.isCloudInstance;
            set
            {
                this.Set(() => this.IsCloudInstance, ref this.isCloudInstance, value);

                // Raises the values whose formula changes with the cloud switch through
                // TotalFreeSpace.
                RaisePropertyChanged<long>(() => this.DiskSize);
                RaisePropertyChanged<double>(() => this.DiskSizeGb);
                RaisePropertyChanged<bool>(() => this.IsDiskMoreThan89PercentFull);
                RaisePropertyChanged<double>(() => this.TotalFreeSpacePercentage);
                RaisePropertyChanged<long>(() => this.TotalOtherSize);
                RaisePropertyChanged<double>(() => this.TotalOtherSizeGb);
                RaisePropertyChanged<double>(() => this.TotalOtherSizePercentage);
                RaisePropertyChanged<double>(() => this.TotalServerSizePercentage);
            }
        }

        public string ServerUrl
        {
            get => this.serverUrl;
            set
            {
                this.Set(() => this.ServerUrl, ref this.serverUrl, value);

                // StartDesktopJob and VisibilityOfCalculateNowButton read the stored URL, so the
                // figures and the cloud flag are announced again after it changes.
                RaisePropertyChanged<long>(() => this.DiskSize);
                RaisePropertyChanged<double>(() => this.DiskSizeGb);
                RaisePropertyChanged<bool>(() => this.IsCloudInstance);
                RaisePropertyChanged<bool>(() => this.IsDiskMoreThan89PercentFull);
                RaisePropertyChanged<double>(() => this.TotalFreeSpacePercentage);
                RaisePropertyChanged<long>(() => this.TotalOtherSize);
                RaisePropertyChanged<double>(() => this.TotalOtherSizeGb);
                RaisePropertyChanged<double>(() => this.TotalOtherSizePercentage);
                RaisePropertyChanged<double>(() => this.TotalServerSizePercentage);
            }
        }

        public bool IsDataAvailable
        {
            get => this.isDataAvailable;
            set
            {
                // Every text raised here chooses between "-" and a number based on this flag, so
                // they must be re-read whenever it flips.
                this.Set(() => this.IsDataAvailable, ref this.isDataAvailable, value);

                RaisePropertyChanged(() => this.TotalDiskUsageGbText);
                RaisePropertyChanged(() => this.TotalDiskUsagePercentageText);
                RaisePropertyChanged(() => this.TotalOtherSizeGbText);
                RaisePropertyChanged(() => this.TotalOtherSizePercentageText);
                RaisePropertyChanged(() => this.TotalServerSizeGbText);
                RaisePropertyChanged(() => this.TotalServerSizePercentageText);
                RaisePropertyChanged(() => this.LastRefreshText);
            }
        }

        /// <summary>
        /// Each flag compares the summed usage percentage with a threshold using &gt;=; for
        /// example, a usage of 89.5 sets this flag, leaves the 90 flag false, and leaves the 99
        /// flag false.
        /// </summary>
        public bool IsDiskMoreThan79PercentFull => this.TotalDiskUsagePercentage >= 80;

        public bool IsDiskMoreThan89PercentFull => this.TotalDiskUsagePercentage >= 90;

        public bool IsDiskMoreThan99PercentFull => this.TotalDiskUsagePercentage >= 99;

        public DateTime LastRefreshTime
        {
            get => this.lastRefreshTime;
            set => this.Set(() => this.LastRefreshTime, ref this.lastRefreshTime, value);
        }

        public RelayCommand HowToFreeUpStorageSpaceCommand { get; private set; }

        public RelayCommand CalculateStorageAsyncCommand { get; private set; }

        public ServerStorageSizeByCategory ServerSizeByCategory
        {
            get => this.serverSizeByCategory;
            set => this.Set(() => this.ServerSizeByCategory, ref this.serverSizeByCategory, value);
        }

        public long TotalFreeSpace
        {
            // Example for a cloud instance: disk size 100 GB and server size 30 GB give 70 GB
            // free, whatever free space was assigned; a non-cloud instance returns the assigned
            // value unchanged.
            get => !this.isCloudInstance
                        ? this.totalFreeSpace
                        : this.diskSize - this.TotalServerSize;

            set
            {
                // The stored value changes here, but the getter returns it only for non-cloud
                // instances.
                this.Set(() => this.TotalFreeSpace, ref this.totalFreeSpace, value);

                // Raise calcualted properties
                RaisePropertyChanged(() => this.IsDiskMoreThan79PercentFull);
                RaisePropertyChanged(() => this.IsDiskMoreThan89PercentFull);
                RaisePropertyChanged(() => this.IsDiskMoreThan99PercentFull);
                RaisePropertyChanged(() => this.TotalOtherSizeGbText);
                RaisePropertyChanged(() => this.TotalOtherSizePercentageText);
                RaisePropertyChanged(() => this.TotalDiskUsageGbText);
                RaisePropertyChanged(() => this.TotalDiskUsagePercentageText);
                RaisePropertyChanged(() => this.ProgressTotalDiskSpaceText);
                RaisePropertyChanged(() => this.ProgressTotalDiskUsageText);
                RaisePropertyChanged(() => this.TotalFreeSpacePercentage);
                RaisePropertyChanged(() => this.TotalOtherSize);
                RaisePropertyChanged(() => this.TotalOtherSizeGb);
                RaisePropertyChanged(() => this.TotalOtherSizePercentage);

                // Raise refreshed time modification
                RaisePropertyChanged(() => this.LastRefreshTime);
                RaisePropertyChanged(() => this.LastRefreshText);
            }
        }

        /// <summary>
        /// Returns 0 without calling CalculatePercentage when free space is zero or negative.
        /// </summary>
        public double TotalFreeSpacePercentage => this.TotalFreeSpace > 0 ? this.TotalFreeSpace.CalculatePercentage(this.DiskSize) : 0;

        /// <summary>
        /// Sum of the two gigabyte values, each converted separately from its byte count.
        /// </summary>
        public double TotalDiskUsageGb => this.TotalServerSizeGb + this.TotalOtherSizeGb;

        public string TotalDiskUsageGbText => !this.IsDataAvailable
                                                  ? "-"
                                                  : this.TotalDiskUsageGb.ToString();

        /// <summary>
        /// Usage is the sum of the server and other percentages, and all three fullness flags are
        /// derived from this value.
        /// </summary>
        public double TotalDiskUsagePercentage => this.TotalServerSizePercentage + this.TotalOtherSizePercentage;

        public string TotalDiskUsagePercentageText => !this.IsDataAvailable
                                                          ? "-"
                                                          : this.TotalDiskUsagePercentage.ToString();

        /// <summary>
        /// Whatever is used on the disk but is neither free nor server data. Example: disk 500,
        /// free 200, server 120 gives 180. On a cloud instance free space is disk minus server, so
        /// this is always 0.
        /// </summary>
        public long TotalOtherSize => this.DiskSize - this.TotalFreeSpace - this.TotalServerSize;

        public double TotalOtherSizeGb => this.TotalOtherSize.ConvertToGbs();

        public string TotalOtherSizeGbText => !this.IsDataAvailable
                                                  ? "-"
                                                  : this.TotalOtherSizeGb.ToString();

        public double TotalOtherSizePercentage => this.TotalOtherSize.CalculatePercentage(this.DiskSize);

        public string TotalOtherSizePercentageText => !this.IsDataAvailable
                                                          ? "-"
                                                          : this.TotalOtherSizePercentage.ToString();

        /// <summary>
        /// With no category data assigned, the server size counts as 0.
        /// </summary>
        public long TotalServerSize => this.ServerSizeByCategory != null
                                           ? this.ServerSizeByCategory.TotalSize
                                           : 0;

        public double TotalServerSizeGb => this.TotalServerSize.ConvertToGbs();

        public string TotalServerSizeGbText => !this.IsDataAvailable
                                                   ? "-"
                                                   : this.TotalServerSizeGb.ToString();

        public double TotalServerSizePercentage => this.TotalServerSize.CalculatePercentage(this.DiskSize);

        public string TotalServerSizePercentageText => !this.IsDataAvailable
                                                           ? "-"
                                                           : this.TotalServerSizePercentage.ToString();

        /// <summary>
        /// Inserts the refresh time into the localized format, or "-" while no data is available.
        /// </summary>
        public string LastRefreshText => String.Format(RentaZoResourceManager.Instance.GetTrickyString("StorageSpaceView.LastRefreshTime"), this.IsDataAvailable ? this.LastRefreshTime.ToString() : "-");

        /// <summary>
        /// Both branches pass the same arguments (disk size in GB, usage percentage) and differ
        /// only in the resource key, so the cloud and non-cloud strings must accept the same
        /// placeholders.
        /// </summary>
        public string ProgressTotalDiskSpaceText => this.IsCloudInstance
                                                        ? String.Format(RentaZoResourceManager.Instance.GetTrickyString("StorageSpaceView.Cloud.ProgressTotalDiskSpace"), this.DiskSizeGb, this.TotalDiskUsagePercentage)
                                                        : String.Format(RentaZoResourceManager.Instance.GetTrickyString("StorageSpaceView.ProgressTotalDiskSpace"), this.DiskSizeGb, this.TotalDiskUsagePercentage);

        /// <summary>
        /// Same pattern as above: usage in GB and usage percentage, formatted with either the cloud
        /// or the non-cloud resource string.
        /// </summary>
        public string ProgressTotalDiskUsageText => this.IsCloudInstance
                                                        ? String.Format(RentaZoResourceManager.Instance.GetTrickyString("StorageSpaceView.Cloud.ProgressTotalDiskUsage"), this.TotalDiskUsageGb, this.TotalDiskUsagePercentage)
                                                        : String.Format(RentaZoResourceManager.Instance.GetTrickyString("StorageSpaceView.ProgressTotalDiskUsage"), this.TotalDiskUsageGb, this.TotalDiskUsagePercentage);

        public Visibility VisibilityOfCalculateNowButton
        {
            get
            {
                // The session manager singleton is cast to ClientSessionManagerLogic to check the
                // server version for the stored URL; this cast throws if the instance is another
                // type. Hidden, unlike Collapsed, keeps the button's layout space.
                if (!((ClientSessionManagerLogic)ClientSessionManager.Instance).IsServerVersionMinimum(ServerMinVersions.CalculateStorageSpaceStatisticsOnDemand, this.serverUrl))
                {
                    return Visibility.Hidden;
                }

                return Visibility.Visible;
            }
        }

        private void onHowToFreeUpStorageSpaceCommand()
        {
            // Opens the help page at its anchor for freeing storage space.
            HelpHelper.ShowHelp("server-administrator-storage.html#free");
        }

        private void OnCalculateStorage()
        {
            // A null result means no statistics were obtained.
            var result = this.StartDesktopJob();
            if (result is null)
            {
                // Only the availability flag and the category data are reset; DiskSize, free space
                // and refresh time keep their previous values, and the texts fall back to "-".
                this.IsDataAvailable = false;
                this.ServerSizeByCategory = new ServerStorageSizeByCategory
                {
                    IsDataAvailable = false
                };
                return;
            }

            // The ServerSizeByCategory setter raises only its own property, so it is assigned
            // before DiskSize, whose setter then announces the server-derived sizes, percentages
            // and texts.
            this.ServerSizeByCategory = new ServerStorageSizeByCategory()
            {
                IsDataAvailable = true,
                LiveDocs = result.DirectorySizes.Corpora,
                MainDatabase = result.DirectorySizes.Db,
                ProjectFileStorage = result.DirectorySizes.ProjectFilesystem,
                Projects = result.DirectorySizes.Projects,
                Other = result.DirectorySizes.Other,
                Termbases = result.DirectorySizes.Tbs,
                TranslationMemories = result.DirectorySizes.Tms,
                CustomerPortalFileStorage = result.DirectorySizes.CustomerPortalFilesytem
            };
            // DiskSize is set before TotalFreeSpace so that the notifications raised by the
            // free-space setter are read with the new disk size already in place.
            this.DiskSize = result.DiskSize;
            this.TotalFreeSpace = result.AvailableFreeSpace;
            // The creation time is converted to local time for display.
            this.LastRefreshTime = result.CreatedAt.ToLocalTime();
            // Set last because the text properties check it; changing it raises the "-" text
            // properties.
            this.IsDataAvailable = true;
        }

        /// <summary><para>Starts <see cref="StorageSpaceStatisticsClientJob"/> for client calculation.</para></summary>
        /// <returns><see cref="ServerStorageSpaceStatistics"/> for display.</returns>
        protected virtual ServerStorageSpaceStatistics StartDesktopJob()
        {
            // Virtual so a subclass can supply statistics without running the job and its progress
            // form.
            var job = new StorageSpaceStatisticsClientJob(this.serverUrl, true);
            var progressForm = new ProgressForm();
            var result = ClientJobExecuter.ExecuteWithProgressForm(job, progressForm, true);
            // A null job result yields null through the conditional access, but a non-null result
            // of another type throws InvalidCastException at this direct cast.
            return ((StorageSpaceStatisticsJobResult)result)?.Statistics;
        }
    }
}
