/*
 * Wraps one server filesystem entry for the hierarchical list. Directories become
 * DirectoryMetaData nodes with no extension, everything else becomes a TranslationDocument
 * carrying its extension, and the displayed name is the last path segment. Sort keys put
 * directories before files, and filter values expose creation time and size in bytes, kilobytes
 * and megabytes for the search. Created and Size give culture-formatted display text that stays
 * empty for directories. CreateFakeChildNode makes a placeholder entry under a folder, marked by
 * FakeItem.
 */
using RentaZo.Controls.WPF;
using RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem;
using System;
using System.IO;
using System.Windows;
using RentaZo.Common;
using System.Globalization;

namespace RentaZo.Project {
    public class StorageViewerItemViewModel : HierarchicalListViewItemViewModelBase {
        public StorageViewerItemViewModel(FilesystemEntry item) : base(Path.GetFileName(item.Name),
                                                                        item.IsDirectory ? NodeTypeEnum.DirectoryMetaData : NodeTypeEnum.TranslationDocument,
                                                                        item,
                                                                        item.IsDirectory ? string.Empty : Path.GetExtension(item.Name)) {
        }

        public override bool IsVisibleInFlatOrFilterView {
            get {
                // Visible unless NodeType holds the enum's default value.
                return NodeType != default(NodeTypeEnum);
            }
        }

        public override int MasterLevelSortKey => NodeType == NodeTypeEnum.DirectoryMetaData ? 0 : 1;
        /// <summary>
        /// The 0 or 1 prefix keeps directories ahead of files in name order: folder 'Zeta' sorts as
        /// '0Zeta', before file 'alpha.txt' as '1alpha.txt'. With ShowFullPath set, the qualified
        /// name is used instead of the short name.
        /// </summary>
        public override string SortableName => $"{(NodeType == NodeTypeEnum.DirectoryMetaData ? 0 : 1)}{(ShowFullPath ? QualifiedName : Name)}";
        public string SortablePath => FilesystemEntry.Name;

        public string SortableType => Path.GetExtension(FilesystemEntry.Name).Trim('.');

        public DateTime SortableCreated => FilesystemEntry.Created;

        public double SortableSize => FilesystemEntry.FileSizeBytes;

        public DateTime FilterableCreated => FilesystemEntry.Created;

        public double FilterableSizeInBytes => FilesystemEntry.FileSizeBytes;

        /// <summary>
        /// Division by 1024 keeps the remainder as a fraction, so 1536 bytes filter as 1.5 KB, just
        /// as the megabyte value keeps its fraction.
        /// </summary>
        public double FilterableSizeInKiloBytes => (FilesystemEntry.FileSizeBytes / 1024.0);

        /// <summary>
        /// Divided by 1024 squared, so 1572864 bytes filter as 1.5 MB.
        /// </summary>
        public double FilterableSizeInMegaBytes => (FilesystemEntry.FileSizeBytes / Math.Pow(1024, 2));

        public FilesystemEntry FilesystemEntry => model as FilesystemEntry;

        public override string FullPath => FilesystemEntry.Name;

        public FilesystemEntryId Id => FilesystemEntry.Id;

        public string Type => Path.GetExtension(FilesystemEntry.Name).Trim('.');

        public string Created {
            get {
                if (NodeType == NodeTypeEnum.DirectoryMetaData) {
                    return string.Empty;
                }
                DateTime dt = FilesystemEntry.Created;
                // Converted to local time before it is formatted with the current culture's short
                // date and short time patterns.
                dt = dt.ToLocalTime();
                return dt.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
            }
        }
        public string Size {
            get {
                if (NodeType == NodeTypeEnum.DirectoryMetaData) {
                    return string.Empty;
                }
                double fileSize = FilesystemEntry.FileSizeBytes;
                // Each unit is kept while the value is at most 800 of it; otherwise the next
                // larger unit is tried, rounded to two decimals. So 700 bytes show as '700 B',
                // 1000 bytes as '0.98 KB' and 900000 bytes as '0.86 MB'.
                int threshold = 800;

                if (fileSize <= threshold) {
                    return $"{fileSize} B";
                }

                fileSize = Math.Round((FilesystemEntry.FileSizeBytes / 1024d), 2);

                if (fileSize <= threshold) {
                    return $"{fileSize} KB";
                }


                fileSize = Math.Round((FilesystemEntry.FileSizeBytes / Math.Pow(1024, 2)), 2);

                if (fileSize <= threshold) {
                    return $"{fileSize} MB";
                }


                fileSize = Math.Round((FilesystemEntry.FileSizeBytes / Math.Pow(1024, 3)), 2);

                // Anything above 800 MB falls through to GB, which has no upper bound.
                return $"{fileSize} GB";
            }
        }

        public bool FakeItem { get; private set; }

        public static StorageViewerItemViewModel CreateFakeChildNode(string parentFolderName) {
            // The placeholder sits under parentFolderName with a localized name, and FakeItem =
            // true tells it apart from real entries.
            return new StorageViewerItemViewModel(new FilesystemEntry(Path.Combine(parentFolderName, RentaZoResourceManager.Instance.GetTrickyString("StorageViewerViewModel.FakeFolderName" ))))                            {FakeItem = true};
        }
    }
}
