/*
 * Dashboard drop area that collects files for a new project. Files come from drag and drop, with
 * folders walked recursively, or from a multi-select browse dialog. Each one goes through AddFile,
 * which skips paths already listed, stops at 1500 entries and swaps the cover panel for the header
 * when the first file arrives. RemoveFile and RemoveAll swap back when the list empties. The
 * create button raises StartTranslatingClicked with the listed paths, and the constructor fills
 * the cover and header from two localized strings split into text, link and text pieces.
 */
using System;
using RentaZo.Common;
using RentaZo.Controls.FileTypes;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RentaZo.Utils.Gui;

namespace RentaZo.Controls.WPF.Dashboard
{
    [NonLocalized]
    public partial class DragndropControl : UserControl
    {
        /// <summary>
        /// Ordered list of dropped files without duplicate paths, bound as area's ItemsSource in
        /// the constructor.
        /// </summary>
        private OnDemandObservableCollection<DroppedFile> filepaths = new();

        public OnDemandObservableCollection<DroppedFile> FilePaths
        {
            get { return this.filepaths; }
            set { this.filepaths = value; }
        }

        public event EventHandler<NewProjectEventArgs> StartTranslatingClicked;

        public DragndropControl()
        {
            this.InitializeComponent();
            this.area.ItemsSource = FilePaths;

            // In the designer the resource lookups are skipped and the text blocks keep their XAML
            // content.
            if (WPFDesignHelper.IsDesigning()) return;

            //costruisco i textblock con testo normale e link
            string htmlString = RentaZoResourceManager.Instance.GetString("Dashboard.Dragndrop.CoverText");
            // Both quote styles of the opening and closing marker are split on. Example: "Drop
            // files or <mrk id='link1'>browse</mrk id='link1'> here" gives ["Drop files or ",
            // "browse", " here"]; the outer pieces go to the text blocks and the middle one to the
            // button.
            string[] separators = { "<mrk id=\"link1\">", "</mrk id=\"link1\">", "<mrk id='link1'>", "</mrk id='link1'>" };
            string[] lines = htmlString.Split(separators, StringSplitOptions.None);
            if (lines[0] != null) coverText1.Text = lines[0];
            if (lines[1] != null) coverButton.Content = lines[1];
            if (lines[2] != null) coverText2.Text = lines[2];

            //costruisco i textblock con testo normale e link
            string htmlString2 = RentaZoResourceManager.Instance.GetString("Dashboard.Dragndrop.HeaderText");
            string[] lines2 = htmlString2.Split(separators, StringSplitOptions.None);
            if (lines2[0] != null) headerText1.Text = lines2[0];
            if (lines2[1] != null) headerButton.Content = lines2[1];
            if (lines2[2] != null) headerText2.Text = lines2[2];
        }

        private void DropList_DragEnter(object sender, DragEventArgs e)
        {
        }

        private void DropList_Drop(object sender, DragEventArgs e)
        {
            var strs = (string[])e.Data.GetData(DataFormats.FileDrop, false);
            if (strs == null) return;
            foreach (var item in strs)
            {
                if (Directory.Exists(item))
                {
                    // Notifications are off during the recursive walk, so re-enabling them raises
                    // one Reset instead of one Add per file.
                    this.FilePaths.setObservable(false);
                    addFilesFromFolder(item);
                    this.FilePaths.setObservable(true);
                    // AddFile never goes past 1500, so the count equals 1500 whenever the cap is
                    // hit, including when the list was already full before this drop.
                    if (this.FilePaths.Count == 1500)
                    {
                        MessageBox.Show(RentaZoResourceManager.Instance.GetString("Dashboard.Dragndrop.LimitReachedText"), RentaZoResourceManager.Instance.GetString("Dashboard.Dragndrop.LimitReached"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                }
                else
                {
                    this.AddFile(new DroppedFile(item));
                    if (this.FilePaths.Count == 1500)
                    {
                        MessageBox.Show(RentaZoResourceManager.Instance.GetString("Dashboard.Dragndrop.LimitReachedText"), RentaZoResourceManager.Instance.GetString("Dashboard.Dragndrop.LimitReached"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                }
            }
        }

        /// <summary>
        /// Walks depth first, adding a folder's own files before descending into each subfolder.
        /// The walk continues past the cap and AddFile simply drops the extra files.
        /// </summary>
        private void addFilesFromFolder(string s)
        {
            List<string> filesInFolder = new();
            filesInFolder.AddRange(Directory.GetFiles(s));
            foreach (var item in filesInFolder)
            {
                this.AddFile(new DroppedFile(item));
            }
            filesInFolder.Clear();
            filesInFolder.AddRange(Directory.GetDirectories(s));
            foreach (var item in filesInFolder)
            {
                addFilesFromFolder(item);
            }
        }

        private void CreateProject_Click(object sender, RoutedEventArgs e)
        {
            if (StartTranslatingClicked != null)
            {
                // Paths are passed in list order; an empty list still raises the event with an
                // empty array, and nothing happens without subscribers.
                StartTranslatingClicked(this, new NewProjectEventArgs(from s in FilePaths select s.FilePath));
            }
        }

        private void RemoveAll_Click(object sender, RoutedEventArgs e)
        {
            FilePaths.Clear();
            this.header.Visibility = Visibility.Hidden;
            this.cover.Visibility = Visibility.Visible;
        }

        private void RemoveSelected_Click(object sender, RoutedEventArgs e)
        {
            RemoveSelected();
        }

        private void RemoveSelected()
        {
            // The selection is copied first because removing items changes SelectedItems while it
            // is being enumerated.
            List<DroppedFile> tormv = new();
            foreach (var item in this.area.SelectedItems)
            {
                tormv.Add((DroppedFile)item);
            }
            foreach (var item in tormv)
            {
                this.RemoveFile(item);
            }
        }

        private void InvertSelection_Click(object sender, RoutedEventArgs e)
        {
            // Snapshot taken before UnselectAll clears the selection, then every item not in it is
            // selected.
            List<DroppedFile> sels = new();
            foreach (var item in this.area.SelectedItems)
            {
                sels.Add((DroppedFile)item);
            }
            this.area.UnselectAll();
            foreach (var item in this.FilePaths)
            {
                if (!sels.Contains(item))
                {
                    this.area.SelectedItems.Add(item);
                }
            }
        }

        private void DiscardButton_Click(object sender, RoutedEventArgs e)
        {
            FrameworkElement fe = e.OriginalSource as FrameworkElement;
            // The discard button's DataContext is the DroppedFile of its row.
            DroppedFile DataContext = (DroppedFile)fe.DataContext;
            this.RemoveFile(DataContext);
        }

        private void BrowseForMore_Click(object sender, RoutedEventArgs e)
        {
            var fd = new Microsoft.Win32.OpenFileDialog();
            fd.Multiselect = true;
            bool? result = fd.ShowDialog();

            if (result == true)
            {
                foreach (var files in fd.FileNames)
                {
                    this.AddFile(new DroppedFile(files));
                }
            }
        }

        private void AddFile(DroppedFile item)
        {
            // An empty list never rejects the item, so switching panels before the checks keeps
            // the header in step with the list.
            if (this.FilePaths.Count == 0)
            {
                this.header.Visibility = Visibility.Visible;
                this.cover.Visibility = Visibility.Hidden;
            }
            if (this.FilePaths.Count < 1500)
            {
                // Duplicates are detected by exact, case-sensitive comparison of the path strings.
                if (!this.FilePaths.Any((DroppedFile f) => f.FilePath == item.FilePath))
                {
                    this.FilePaths.Add(item);
                }
            }
        }

        private void RemoveFile(DroppedFile item)
        {
            this.FilePaths.Remove(item);
            if (this.FilePaths.Count == 0)
            {
                this.header.Visibility = Visibility.Hidden;
                this.cover.Visibility = Visibility.Visible;
            }
        }

        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The preview event lets Delete remove the selection before the list handles the key
            // itself.
            if (Key.Delete == e.Key) RemoveSelected();
        }

        public void Cleanup()
        {
            // Turns off drag selection on area.
            Common.DragSelectionHelper.SetIsDragSelectionEnabled(area, false);
        }
    }

    /// <summary>
    /// One list entry: the name and the icon are worked out once from the path when the entry is
    /// created.
    /// </summary>
    public class DroppedFile
    {
        public DroppedFile(string path)
        {
            this.FilePath = path;
            this.FileName = Path.GetFileName(path);
            this.ExtensionImage = getTypeIcon(Path.GetExtension(path));
        }

        private static System.Windows.Media.ImageSource getTypeIcon(string extension)
        {
            // The extension includes its leading dot, for example ".docx", and is empty for a path
            // that has none.
            var descriptor = FileTypeManager.Instance.GetFileTypeDescriptor(extension);
            return descriptor.LargeIcon;
        }

        public string FilePath { get; set; }

        public string FileName { get; set; }

        public System.Windows.Media.ImageSource ExtensionImage { get; set; }
    }

    /// <summary>
    /// Menu item whose Release call raises Releasing for subscribers; with no subscribers nothing
    /// happens.
    /// </summary>
    public class ReleaseableMenuItem : MenuItem
    {
        private void raiseReleasing()
        {
            if (Releasing != null)
            {
                Releasing();
            }
        }

        public void Release()
        {
            raiseReleasing();
        }

        public event Action Releasing;
    }
}
