/*
 * Lists the log files in one directory that match a name pattern, newest first, in a grid whose
 * rows carry a selection flag, and saves the chosen files. Each LogFileUIItem raises
 * PropertyChanged when its selection flips, and the window subscribes to every item and re-counts
 * the selection to relabel and enable the download button. Listing happens on Loaded, after the
 * constructor has set up localization, the data context and the grid source. One selected file is
 * copied as is and several go into one zip archive; either path closes the window with a true
 * dialog result once the write succeeds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using RentaZo.Common;
using RentaZo.Controls;
using Microsoft.Win32;

namespace RentaZo.Logs
{
    /// <summary>
    /// View/VM for a Log File that can be selected for download.
    /// </summary>
    internal class LogFileUIItem : INotifyPropertyChanged
    {
        private bool isSelected;

        public LogFileUIItem(FileInfo fi)
        {
            Name = fi.Name;
            FullPath = fi.FullName;
            Created = fi.CreationTime;
            LastModified = fi.LastWriteTime;
        }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                // Unchanged values raise no event, so when the header checkbox sets every item,
                // only the rows that actually change send a notification.
                if (isSelected == value)
                {
                    return;
                }

                isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        public string Name { get; }
        public string FullPath { get; }
        public DateTime Created { get; }
        public DateTime LastModified { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Lists the current log files and lets the user download them.
    /// </summary>
    internal partial class LogsWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Only top-level files whose names match this wildcard are listed, and other files in the
        /// log directory are ignored.
        /// </summary>
        private const string LogSearchPattern = "RentaZoLite*.log";

        private readonly ObservableCollection<LogFileUIItem> logItems = new ObservableCollection<LogFileUIItem>();
        private readonly string logDirectory;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This is recomputed on every read by scanning all items, so bindings refresh only when
        /// UpdateDownloadButton raises PropertyChanged for it.
        /// </summary>
        public int SelectedCount => logItems.Count(i => i.IsSelected);

        public LogsWindow(string logDirectory)
        {
            InitializeComponent();
            // This runs after InitializeComponent so the named XAML elements exist when their
            // texts are replaced with localized ones.
            ControlLocalizer.Instance.SetAllWPFTexts(
                System.Reflection.Assembly.GetExecutingAssembly(),
                this);
            this.logDirectory = logDirectory;
            this.DataContext = this;
            this.LogsGrid.ItemsSource = logItems;
            // Listing waits for Loaded so the grid and the hint elements are ready, and the button
            // label is first set once the items exist.
            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            LoadLogs();
            UpdateDownloadButton();
        }

        private void LoadLogs()
        {
            // Handlers are removed before the list is cleared so that dropped items no longer call
            // back into this window.
            DetachLogItemHandlers();
            logItems.Clear();

            // A missing directory is treated the same as an empty one: the hint is shown and the
            // grid is hidden.
            if (!Directory.Exists(logDirectory))
            {
                ShowEmptyState();
                return;
            }

            // Files are sorted by last write time, newest first, so a log written today comes
            // before one written yesterday.
            var files = Directory.EnumerateFiles(logDirectory, LogSearchPattern, SearchOption.TopDirectoryOnly)
                .Select(p => new FileInfo(p))
                .OrderByDescending(fi => fi.LastWriteTime);

            foreach (var fi in files)
            {
                var item = new LogFileUIItem(fi);
                item.PropertyChanged += LogItem_PropertyChanged;
                logItems.Add(item);
            }

            if (logItems.Count == 0)
            {
                ShowEmptyState();
                return;
            }

            EmptyHint.Visibility = Visibility.Collapsed;
            LogsGrid.Visibility = Visibility.Visible;
        }

        private void ShowEmptyState()
        {
            EmptyHint.Visibility = Visibility.Visible;
            LogsGrid.Visibility = Visibility.Collapsed;
        }

        private void DetachLogItemHandlers()
        {
            foreach (var item in logItems)
            {
                item.PropertyChanged -= LogItem_PropertyChanged;
            }
        }

        private void LogItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(LogFileUIItem.IsSelected))
            {
                UpdateDownloadButton();
            }
        }

        private void UpdateDownloadButton()
        {
            var count = SelectedCount;
            // The localized text is used as a composite format with the count as argument 0, so
            // three checked rows put 3 in place of the placeholder.
            var label = string.Format(
                RentaZoResourceManager.Instance.GetTrickyString(
                    "LogsWindow.DownloadSelectedLogs", null),
                count);
            DownloadButton.Content = label;
            DownloadButton.IsEnabled = count > 0;
            OnPropertyChanged(nameof(SelectedCount));
        }

        private void HeaderCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            SetAllSelected(true);
        }

        private void HeaderCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            SetAllSelected(false);
        }

        /// <summary>
        /// Each item that changes fires its own PropertyChanged, so the button is relabelled once
        /// per changed row rather than once in total.
        /// </summary>
        private void SetAllSelected(bool value)
        {
            foreach (var item in logItems)
            {
                item.IsSelected = value;
            }
        }

        private void DownloadButton_Click(object sender, RoutedEventArgs e)
        {
            var selected = logItems.Where(i => i.IsSelected).ToList();
            if (selected.Count == 0)
            {
                return;
            }

            // Any dialog or I/O exception is caught below, so the window stays open and the user
            // can try again.
            try
            {
                if (selected.Count == 1)
                {
                    DownloadSingle(selected[0]);
                }
                else
                {
                    DownloadAsZip(selected);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Download Logs", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void DownloadSingle(LogFileUIItem item)
        {
            var dialog = new SaveFileDialog
            {
                FileName = item.Name,
                Filter = RentaZoResourceManager.Instance.GetString("FileNameFilters.LogFiles"),
                OverwritePrompt = true,
            };

            // ShowDialog returns false or null on cancel, and then nothing is written and the
            // window stays open.
            if (dialog.ShowDialog(this) != true)
            {
                return;
            }

            // The copy runs before DialogResult is set, so the window closes only if the copy
            // finished without throwing.
            CopyLogFile(item.FullPath, dialog.FileName);

            DialogResult = true;
            Close();
        }

        private void DownloadAsZip(IList<LogFileUIItem> items)
        {
            var dialog = new SaveFileDialog
            {
                FileName = "rentaZo-logs.zip",
                Filter = RentaZoResourceManager.Instance.GetString("FileNameFilters.ZIP") + " (*.zip)|*.zip",
                OverwritePrompt = true,
                DefaultExt = "zip",
            };

            if (dialog.ShowDialog(this) != true)
            {
                return;
            }

            // FileMode.Create replaces an existing file, which the overwrite prompt has already
            // confirmed.
            using (var zipStream = new FileStream(dialog.FileName, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                // The archive is disposed before the file stream, so the zip's central directory
                // is written while the stream is still open.
                using (var archive = new ZipArchive(zipStream, ZipArchiveMode.Create))
                {
                    foreach (var item in items)
                    {
                        // Entries are named by file name only, and because every file comes from
                        // one directory, the names cannot collide.
                        var entry = archive.CreateEntry(item.Name, CompressionLevel.Optimal);
                        // Source files are opened with FileShare.ReadWrite, as in CopyLogFile, so
                        // logs still open for writing can be read.
                        using (var entryStream = entry.Open())
                        using (var source = new FileStream(item.FullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            source.CopyTo(entryStream);
                        }
                    }
                }
            }

            DialogResult = true;
            Close();
        }

        private static void CopyLogFile(string source, string destination)
        {
            // FileShare.ReadWrite lets us read a file the logger still has open for writing.
            using (var src = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var dst = new FileStream(destination, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                src.CopyTo(dst);
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

}
