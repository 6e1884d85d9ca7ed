/*
 * Hosts the storage viewer list and turns a drag, or a right-click copy, of the selected entries
 * into virtual files. Each drag gets a fresh temp folder and a StorageDownloadJob that downloads
 * the logical selection into one zip there. The job is recorded in a table keyed by job, so later
 * callbacks find that job's folder. When the drop target asks for a file's contents, the file's
 * callback waits for the download flag and then streams the one zip entry whose name equals the
 * file's path. The data object's end callback deletes the temp folder and releases the job's wait
 * in its second phase.
 */
using RentaZo.Controls.Job;
using RentaZo.Controls;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.Common.FreeTextSearchControl;
using RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem;
using RentaZo.Project.ServerProject.OnlineProjectFilesystem;
using RentaZo.Utils.Gui;
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Bridarix.Utils;
using System.Windows.Input;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Telemetry;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace RentaZo.Project {
    /// <summary>
    /// Interaction logic for StorageViewerView.xaml
    /// </summary>
    [NonLocalized]
    public partial class StorageViewerView : UserControl {
        IDisposable disposableTempFolder;
        private const string tempFilename = "temp.zip";

        string tempFolder;
        /// <summary>
        /// Keyed weakly by job, so an entry lasts as long as its job without keeping the job alive,
        /// and a later drag does not overwrite an earlier job's folder.
        /// </summary>
        private readonly ConditionalWeakTable<StorageDownloadJob, string> jobTempFolders = new ConditionalWeakTable<StorageDownloadJob, string>();
        private StorageViewerViewModel viewModel;

        public StorageViewerView() {
            InitializeComponent();
        }

        public void SetViewModel(StorageViewerViewModel viewModel) {
            this.viewModel = viewModel;
            this.DataContext = viewModel;
            HierarchicalListViewSelector.OnDragStarted += onDragStarted;
            hlvFileList.HierarchicalListViewItemDoubleClick += onItemDoubleClick;
            hlvFileList.HierarchicalListViewSortPreferenceChanged += viewModel.OnSortPreferenceChanged;
        }

        /// <summary>
        /// Unhooks the same three handlers as SetViewModel using the view model still stored, so it
        /// must run before another SetViewModel call replaces it.
        /// </summary>
        public void ClearViewModel() {
            HierarchicalListViewSelector.OnDragStarted -= onDragStarted;
            hlvFileList.HierarchicalListViewItemDoubleClick -= onItemDoubleClick;
            hlvFileList.HierarchicalListViewSortPreferenceChanged -= this.viewModel.OnSortPreferenceChanged;
        }

        void onItemDoubleClick(object sender, HierarchicalListViewItemMouseButtonEventArgs e) {
            viewModel.DownloadSelectedFile(true);
        }

        private void onDragStarted(object sender, MouseButtonEventArgs e)
        {
            if (this.hlvFileList.SelectedItems.Count() <= 0 || this.viewModel.Document == null){ return; }

            StorageDownloadJob downloadJob = createDownloadJob(viewModel);
            if(downloadJob == null){ return; }
            // Captured now because a later drag replaces the field, so the cleanup below disposes
            // exactly this drag's folder.
            IDisposable jobDisposableTempFolder = disposableTempFolder;

            VirtualFileDataObject virtualFileDataObject = new VirtualFileDataObject(vfdo =>
            {
                // The job runs through BeginInvoke on the dispatcher, so the start callback
                // returns without waiting for the progress form.
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    IParentForm activeForm = ParentFormManager.GetOpenedForm(viewModel.Document.ServerProjectGuid) ?? ThreadParentFormHelper.ApplicationMainForm;
                    ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(downloadJob, activeForm);
                }));
            }, vfdo =>
            {
                downloadJob.JobInfo.LogInfo("Cleaning up...");

                if (jobDisposableTempFolder != null)
                {
                    jobDisposableTempFolder.Dispose();
                }
                // The fields are cleared only if no newer drag has replaced them.
                if (disposableTempFolder == jobDisposableTempFolder)
                {
                    disposableTempFolder = null;
                    tempFolder = null;
                }
                // Ends the job's polling loop in its second phase.
                downloadJob.IsSecondPhaseFinished = true;
            });

            VirtualFileDataObject.FileDescriptor[] files = buildDragDropFileInfo(viewModel, downloadJob);
            if(files == null){ return; }

            virtualFileDataObject.SetData(files);
            // A call with no mouse event is treated as a left-button drag.
            MouseButton button = e == null ? MouseButton.Left : e.ChangedButton;
            doDragDropOrClipboardSetDataObject(button, sender as DependencyObject, virtualFileDataObject, DragDropEffects.Copy);
        }

        private VirtualFileDataObject.FileDescriptor[] buildDragDropFileInfo(StorageViewerViewModel viewModel, StorageDownloadJob downloadJob)
        {

            List<string> selectedFiles = new List<string>();
            foreach (var entry in viewModel.GetLogicallySelectedFilesEvenIfFilteringApplied())
            {
                selectedFiles.Add(entry.FullPath);
            }
            // Each extracted file advances progress by one, so the second phase ends at the number
            // of selected files, including files hidden by a filter.
            downloadJob.MaxProgressForSecondPhase = selectedFiles.Count;

            var files = new VirtualFileDataObject.FileDescriptor[selectedFiles.Count];
            int filesIdx = 0;
            foreach (var file in selectedFiles)
            {
                // The descriptor name uses the platform separator. The path passed to the stream
                // callback keeps the original string so it can match the zip entry name.
                files[filesIdx] = new VirtualFileDataObject.FileDescriptor
                {
                    Name = file.Replace('/', Path.DirectorySeparatorChar),
                    StreamContents = stream =>
                    {
                        this.waitForDownloadAndWriteToStream(downloadJob, file, stream);
                    }
                };
                filesIdx++;
            }
            return files;
        }


        private void copyStream(Stream input, Stream output)
        {
	        byte[] buffer = new byte[8192];

	        int len;
	        while ((len = input.Read(buffer, 0, buffer.Length)) > 0)
            {
		        output.Write(buffer, 0, len);
	        }
        }

        private StorageDownloadJob createDownloadJob(StorageViewerViewModel viewModel)
        {

            // Every drag overwrites the current temp folder fields. Without a folder, no job is
            // created and the drag is dropped.
            disposableTempFolder = TempPathHelper.GetTempFolderForScope(out this.tempFolder, null);
            if (this.tempFolder == null)
            {
                return null;
            }
            FilesystemEntryId[] logicallySelectedItemIds = viewModel.GetLogicallySelectedItemIds();

            // The zip goes to temp.zip inside the new folder, and extractFile finds that folder
            // again through jobTempFolders.
            StorageDownloadJob downloadJob = new StorageDownloadJob(viewModel.Document.OnlineProjectFilesystemManager, Path.Combine(tempFolder,tempFilename), logicallySelectedItemIds);
            jobTempFolders.Add(downloadJob, tempFolder);
            return downloadJob;
        }
        private void doDragDropOrClipboardSetDataObject(MouseButton button, DependencyObject dragSource, VirtualFileDataObject virtualFileDataObject, DragDropEffects allowedEffects)
        {

            try
            {
                // The left button starts drag and drop, the right button puts the data on the
                // clipboard with Copy as the preferred effect, and any other button does nothing.
                // A COMException from either path is swallowed.
                if (button == MouseButton.Left)
                {
                    VirtualFileDataObject.DoDragDrop(dragSource, virtualFileDataObject, allowedEffects);
                }
                else if (button == MouseButton.Right)
                {
                    virtualFileDataObject.PreferredDropEffect = allowedEffects;
                    Clipboard.SetDataObject(virtualFileDataObject);
                }
            }catch(COMException){}
        }
        private void waitForDownloadAndWriteToStream(StorageDownloadJob downloadJob, string path, Stream stream)
        {
            int counter = 0;
            // Polls once a second for about ten minutes. On timeout it still goes on to extract
            // unless the job was cancelled.
            while (!downloadJob.AreFilesDownloaded)
            {
                if (counter > 10 * 60) break;
                counter++;
                System.Threading.Thread.Sleep(1000);
            }
            if (downloadJob.JobInfo.IsCancelled)
            {
                return;
            }

            extractFile(downloadJob, path, stream);
        }

        private void extractFile(StorageDownloadJob downloadJob, string path, Stream stream)
        {
            // This uses the temp folder recorded for this job, which a newer drag or the cleanup
            // callback does not replace.
            string jobTempFolder;
            jobTempFolders.TryGetValue(downloadJob, out jobTempFolder);
            string downloadedFilePath = Path.Combine(jobTempFolder, tempFilename);

            // A missing zip cancels the job, which also ends the job's second-phase wait on its
            // next poll.
            if (!File.Exists(downloadedFilePath))
            {
                downloadJob.JobInfo.LogError(RentaZoResourceManager.Instance.GetString("OnlineProjectFilesystem.DownloadJob.CannotFindDownloadedData"));
                downloadJob.JobInfo.IsCancelled = true;
                return;
            }

            downloadJob.JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetString("OnlineProjectFilesystem.DownloadJob.ExtractingFile"), path));

            using (FileStream fileStream = new FileStream(downloadedFilePath, FileMode.Open))
            {
                using (ZipInputStream zip = new ZipInputStream(fileStream))
                {
                    ZipEntry entry = zip.GetNextEntry();
                    // Entries are read in order, and the first one whose name equals path exactly
                    // is copied. If none matches, nothing is written, but progress still advances.
                    while (entry != null)
                    {
                        if (entry.Name == path)
                        {
                            this.copyStream(zip, stream);
                            break;
                        }

                        entry = zip.GetNextEntry();
                    }
                }
            }

            downloadJob.JobInfo.CurrentProgress++;
        }
    }
}
