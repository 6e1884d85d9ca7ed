using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.WPF;
using RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem;

namespace RentaZo.Project
{
    /// <summary>
    /// View model of the storage viewer (StorageViewerView in ServerProjectStorageViewerControl): the files and
    /// folders of a server project's online filesystem as a tree, their selection, and the download, open and
    /// delete work the control's commands ask for.
    /// (In no part of the first commit; written from its callers.)
    /// </summary>
    public class StorageViewerViewModel : HierarchicalListViewViewModel
    {
        private readonly Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
        private ServerProjectDocument document;
        private bool isDataValid;
        private bool isLoading;

        /// <summary>Raised when the selected items changed (the control recomputes its command states).</summary>
        public event EventHandler SelectionChanged;

        /// <summary>Raised when the list asks for the control's context menu.</summary>
        public event Action OpenContextMenu;

        public StorageViewerViewModel() : base(false)
        {
            displayMode = HierarchicalListViewDisplayMode.HierarchicalView;
            OpenContextMenuCommand = new GalaSoft.MvvmLight.Command.RelayCommand(() => OpenContextMenu?.Invoke());
        }

        /// <summary>The list's right click (bound in StorageViewerView's markup): asks the control for its context menu.</summary>
        public System.Windows.Input.ICommand OpenContextMenuCommand { get; }

        /// <summary>The server project whose online filesystem is shown; a new one empties the list until the next refresh.</summary>
        public ServerProjectDocument Document
        {
            get { return document; }
            set
            {
                document = value;
                isDataValid = false;
                setItems(new List<StorageViewerItemViewModel>());
            }
        }

        /// <summary>Loads the file list when the tab is shown and the list is not up to date.</summary>
        public void Refresh()
        {
            if (!isDataValid)
                UpdateFileList(false, false);
        }

        /// <summary>The shown list is out of date; the next Refresh loads it again.</summary>
        public void InvalidateData()
        {
            isDataValid = false;
        }

        /// <summary>
        /// Lists the whole online filesystem of the project (noCache: the server enumerates again instead of
        /// using its cache) and shows it once listed; force: list even if a listing is running.
        /// </summary>
        public void UpdateFileList(bool noCache, bool force)
        {
            if (document == null || (isLoading && !force))
                return;
            isLoading = true;
            Task<FileSystemContents> listing;
            try
            {
                listing = document.OnlineProjectFilesystemManager.ListContentsAsync(noCache, false);
            }
            catch
            {
                isLoading = false;
                throw;
            }
            var listedDocument = document;
            listing.ContinueWith(t => dispatcher.BeginInvoke((Action)(() =>
            {
                isLoading = false;
                if (listedDocument != document || t.IsFaulted || t.IsCanceled || t.Result == null)
                    return;
                setItems(t.Result.Contents.Select(e => new StorageViewerItemViewModel(e)).ToList());
                isDataValid = true;
            })));
        }

        private void setItems(List<StorageViewerItemViewModel> items)
        {
            foreach (var old in SuspendableObservableCollection.OfType<StorageViewerItemViewModel>())
                old.PropertyChanged -= onItemPropertyChanged;
            ClearItems();
            foreach (var item in items)
                item.PropertyChanged += onItemPropertyChanged;

            IEnumerable<HierarchicalListViewItemViewModelBase> rows;
            if (displayMode == HierarchicalListViewDisplayMode.HierarchicalView)
            {
                HierarchyCreationStrategy = new FileHierarchyCreationStrategy(items);
                rows = CreateHierarchy();
            }
            else
            {
                rows = items.Where(i => i.IsVisibleInFlatOrFilterView);
            }
            rows = SortItems(rows, masterLevelSortingEnabled, sortPropertyName, sortDirection);
            foreach (var row in rows)
                row.SortMyChildren(masterLevelSortingEnabled, sortPropertyName, sortDirection);
            AddItemRangeRecursively(rows);
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        private void onItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(HierarchicalListViewItemViewModelBase.IsSelected))
                SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The list sorts by the column the user chose.</summary>
        public void OnSortPreferenceChanged(object sender, HierarchicalListViewSortPreferenceChangedEventArgs e)
        {
            Sort(e.SortPropertyName, e.SortDirection);
            var items = allItems().ToList();
            setItems(items);
        }

        private IEnumerable<StorageViewerItemViewModel> allItems()
        {
            var roots = SuspendableObservableCollection.Where(i => !i.HasParent).ToList();
            return roots.SelectMany(withDescendants).OfType<StorageViewerItemViewModel>().Where(i => !i.FakeItem).Select(i =>
            {
                i.GetChildrenList().Clear();
                return i;
            }).ToList();
        }

        private static IEnumerable<HierarchicalListViewItemViewModelBase> withDescendants(HierarchicalListViewItemViewModelBase item) =>
            new[] { item }.Concat(item.GetChildrenList().ToList().SelectMany(withDescendants));

        public bool HasAnyItems()
        {
            return SuspendableObservableCollection.OfType<StorageViewerItemViewModel>().Any(i => !i.FakeItem);
        }

        /// <summary>The selected files and the files below the selected folders, whatever the filter shows.</summary>
        public IEnumerable<StorageViewerItemViewModel> GetLogicallySelectedFilesEvenIfFilteringApplied()
        {
            return LogicallySelectedItems.OfType<StorageViewerItemViewModel>().Where(i => !i.FakeItem && !i.FilesystemEntry.IsDirectory);
        }

        public FilesystemEntryId[] GetLogicallySelectedFileIds()
        {
            return GetLogicallySelectedFilesEvenIfFilteringApplied().Select(i => i.Id).ToArray();
        }

        /// <summary>The selected files and folders (a folder stands for what it holds: its selected children are not repeated).</summary>
        public FilesystemEntryId[] GetLogicallySelectedItemIds()
        {
            return SelectedItems.OfType<StorageViewerItemViewModel>()
                .Where(i => !i.FakeItem && !hasSelectedAncestor(i))
                .Select(i => i.Id).ToArray();
        }

        private static bool hasSelectedAncestor(HierarchicalListViewItemViewModelBase item)
        {
            for (var p = item.Parent; p != null; p = p.Parent)
                if (p.IsSelected)
                    return true;
            return false;
        }

        public void DeleteSelectedFiles()
        {
            var ids = GetLogicallySelectedItemIds();
            if (document == null || ids.Length == 0)
                return;
            document.OnlineProjectFilesystemManager.Delete(ids);
            UpdateFileList(true, true);
        }

        /// <summary>Downloads the one selected file: into a temporary folder and opens it (open), or where the user saves it.</summary>
        public void DownloadSelectedFile(bool open)
        {
            var file = GetLogicallySelectedFilesEvenIfFilteringApplied().FirstOrDefault();
            if (document == null || file == null)
                return;
            string fileName = Path.GetFileName(file.FullPath);
            string targetPath;
            if (open)
            {
                string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                Directory.CreateDirectory(folder);
                targetPath = Path.Combine(folder, fileName);
            }
            else
            {
                using (var dialog = new SaveFileDialog { FileName = fileName })
                {
                    if (dialog.ShowDialog(ownerWindow()) != DialogResult.OK)
                        return;
                    targetPath = dialog.FileName;
                }
            }
            var job = document.OnlineProjectFilesystemManager.BeginDownloadFileTo(targetPath, file.Id);
            ClientJobExecuter.ExecuteWithProgressForm(job, ownerForm(), false, false);
            if (open && File.Exists(targetPath))
                Process.Start(targetPath);
        }

        /// <summary>Downloads the selected files and folders into a folder the user picks.</summary>
        public void DownloadSelectedFiles()
        {
            var ids = GetLogicallySelectedItemIds();
            if (document == null || ids.Length == 0)
                return;
            using (var dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog(ownerWindow()) != DialogResult.OK)
                    return;
                runZipDownload(dialog.SelectedPath, ids, true);
            }
        }

        public void DownloadSelectedAsZip()
        {
            downloadAsZip(GetLogicallySelectedItemIds());
        }

        public void DownloadAllAsZip()
        {
            downloadAsZip(new[] { FilesystemEntryId.ProjectFilesystemRoot });
        }

        private void downloadAsZip(FilesystemEntryId[] ids)
        {
            if (document == null || ids.Length == 0)
                return;
            using (var dialog = new SaveFileDialog { Filter = "*.zip|*.zip", DefaultExt = "zip" })
            {
                if (dialog.ShowDialog(ownerWindow()) != DialogResult.OK)
                    return;
                runZipDownload(dialog.FileName, ids, false);
            }
        }

        private void runZipDownload(string targetPath, FilesystemEntryId[] ids, bool unzip)
        {
            var job = document.OnlineProjectFilesystemManager.BeginDownloadAsZip(targetPath, ids, unzip);
            ClientJobExecuter.ExecuteWithProgressForm(job, ownerForm(), false, false);
        }

        private IParentForm ownerForm()
        {
            return ParentFormManager.GetOpenedForm(document.ServerProjectGuid) ?? ThreadParentFormHelper.ApplicationMainForm;
        }

        private IWin32Window ownerWindow()
        {
            return ownerForm()?.AsForm();
        }
    }
}
