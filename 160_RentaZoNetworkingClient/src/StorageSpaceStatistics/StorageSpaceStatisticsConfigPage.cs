/*
 * Configuration page that shows a server's latest storage statistics in a WPF view hosted inside
 * Windows Forms. On init it fetches the latest statistics and the server info for ServerURL and
 * builds a view model from them. It then places either the cloud view or the single-instance view
 * into the element host. The page saves nothing, so apply always succeeds.
 */
using RentaZo.Controls;
using Bridarix.Utils.GUI;
using RentaZo.Security;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Utils.Gui;
using System.Windows.Forms.Integration;
using System.Windows;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Networking.Common.ServerConfig.ServerStorageSpaceStatistics;


namespace RentaZo.Networking.Client.StorageSpaceStatistics
{
    public class StorageSpaceStatisticsConfigPage : SAConfigPageBase
    {
        private IContainer components;
        private ElementHost elementHost1;

        public StorageSpaceStatisticsConfigPage()
        {
            InitializeComponent();

            // In the designer no localization runs, which keeps the design surface from needing
            // the runtime.
            if (DesignHelper.IsDesigning())
                return;

            ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            // Nothing on the page is editable, so leaving it never needs a confirmation prompt.
            AskUserToConfirmLeavingPageIfChanged = false;
        }

        /// <summary>
        /// The view model is filled before the view is created, so the view binds to complete data
        /// the first time it loads.
        /// </summary>
        protected override bool onInit()
        {
            IServerMainConfigManager manager = RemotingObjectFactory.GetServerMainConfigManager(ServerURL);
            ServerInfo serverInfo = ClientSessionManager.Instance.GetServerInfo(ServerURL);
            ServerStorageSpaceStatistics statistics = manager.GetLatestStorageSpaceStatistics();
            StorageSpaceViewModel viewModel = createViewModel(statistics);
            viewModel.IsCloudInstance = serverInfo.IsCloudServer;
            viewModel.ServerUrl = serverInfo.Url;
            if (viewModel.IsCloudInstance)
            {
                updateUiForCloudInstance(viewModel);
            }
            else
            {
                updateUiForSingleInstance(viewModel);
            }

            return true;
        }
        /// <summary>
        /// There are no settings to write back.
        /// </summary>
        protected override bool onApply()
        {
            return true;
        }

        private StorageSpaceViewModel createViewModel(ServerStorageSpaceStatistics statistics)
        {
            var viewModel = new StorageSpaceViewModel();
            // Without statistics the model holds a category object whose counts are all zero and
            // whose texts show a dash.
            if (statistics == null)
            {
                ServerStorageSizeByCategory noDataAvailable = new ServerStorageSizeByCategory { IsDataAvailable = false };
                viewModel.IsDataAvailable = false;
                viewModel.ServerSizeByCategory = noDataAvailable;
                return viewModel;
            }

            // The server's category names differ from the display ones, for example Corpora maps
            // to LiveDocs and Tbs to Termbases.
            ServerStorageSizeByCategory serverSize = new ServerStorageSizeByCategory
            {
                IsDataAvailable = true,
                LiveDocs = statistics.DirectorySizes.Corpora,
                MainDatabase = statistics.DirectorySizes.Db,
                ProjectFileStorage = statistics.DirectorySizes.ProjectFilesystem,
                Projects = statistics.DirectorySizes.Projects,
                Other = statistics.DirectorySizes.Other,
                Termbases = statistics.DirectorySizes.Tbs,
                TranslationMemories = statistics.DirectorySizes.Tms,
                CustomerPortalFileStorage = statistics.DirectorySizes.CustomerPortalFilesytem
            };

            viewModel.IsDataAvailable = true;
            viewModel.TotalFreeSpace = statistics.AvailableFreeSpace;
            viewModel.DiskSize = statistics.DiskSize;
            // The timestamp is shown in the user's local time.
            viewModel.LastRefreshTime = statistics.CreatedAt.ToLocalTime();
            viewModel.ServerSizeByCategory = serverSize;


            return viewModel;
        }
        /// <summary>
        /// Replacing the host's child discards any view shown before, so a repeated init shows only
        /// the newest model.
        /// </summary>
        private void updateUiForCloudInstance(StorageSpaceViewModel viewModel)
        {
            CloudStorageSpaceView cloudStorageSpaceView = new CloudStorageSpaceView();

            cloudStorageSpaceView.DataContext = viewModel;

            elementHost1.Child = cloudStorageSpaceView;
        }

        private void updateUiForSingleInstance(StorageSpaceViewModel viewModel)
        {
            StorageSpaceView storageSpaceView = new StorageSpaceView();

            storageSpaceView.DataContext = viewModel;

            elementHost1.Child = storageSpaceView;
        }

        /// <summary>
        /// Frees the designer components before the base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// The host and the page are both 642 by 450 pixels, with font-based scaling.
        /// </summary>
        private void InitializeComponent()
        {
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();

            this.elementHost1.Location = new System.Drawing.Point(0, 0);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(642, 450);
            this.elementHost1.TabIndex = 0;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = null;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHost1);
            this.Name = "StorageSpaceStatisticsConfigPage";
            this.Size = new System.Drawing.Size(642, 450);
            this.ResumeLayout(false);
        }

        #endregion
    }

}
