/*
 * Wraps one server filesystem entry as a node for a hierarchical list view, taking the display
 * name, node type and extension from the entry's name in the constructor. The other properties
 * read straight from the wrapped entry to feed sorting, filtering and display columns, and folders
 * get blank values where a value fits only files. A static factory builds placeholder child nodes
 * that are flagged as fake.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Media.Animation;
using RentaZo.Common;
using RentaZo.Controls.WPF;
using RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem;

namespace RentaZo.Project.ProjectArchives
{
    public class ProjectArchivesItemViewModel : HierarchicalListViewItemViewModelBase
    {

        /// <summary>
        /// Directories become Folder nodes with an empty extension. Anything else becomes a
        /// DocumentNode whose extension comes from Path.GetExtension, leading dot included.
        /// </summary>
        public ProjectArchivesItemViewModel(FilesystemEntry item)
            : base(Path.GetFileName(item.Name), item.Name, false,
                  item.IsDirectory ? NodeTypeEnum.Folder : NodeTypeEnum.DocumentNode,
                  item,
                  item.IsDirectory ? string.Empty : Path.GetExtension(item.Name))
        {

        }

        #region HierarchicalListViewItemViewModelBase overrides

        public bool IsVisibleInFlatOrFilterView
        {
            get
            {
                switch (NodeType)
                {
                    // Case labels must differ, so the enum's zero value is neither Folder nor
                    // DocumentNode. Only that value is hidden; every other node type is shown.
                    case default(NodeTypeEnum):
                        return false;
                    case NodeTypeEnum.Folder:
                    case NodeTypeEnum.DocumentNode:
                        return true;
                    default:
                        return true;
                }
            }
        }
        public override int MasterLevelSortKey
        {
            get
            {
                // Folders get key 0 and everything else gets 1, so folders sort ahead of
                // documents.
                return (NodeType == NodeTypeEnum.Folder) ? 0 : 1;
            }
        }

        public override string SortableName
        {
            get
            {
                // The same key is put in front as a digit, so a plain string sort keeps folders
                // first: a folder "Plans" gives "0Plans" and a file "a.pdf" gives "1a.pdf".
                var masterLevelSortKey = (NodeType == NodeTypeEnum.Folder) ? 0 : 1;
                return string.Format("{0}{1}", masterLevelSortKey, ShowFullPath ? QualifiedName : Name);
            }

        }

        public DateTime SortableCreated
        {
            get { return FilesystemEntry.Created; }
        }

        public double SortableSize
        {
            get { return FilesystemEntry.FileSizeBytes; }
        }

        public DateTime FilterableCreated
        {
            get { return FilesystemEntry.Created; }
        }

        public double FilterableSizeInBytes
        {
            get { return FilesystemEntry.FileSizeBytes; }
        }

        /// <summary>
        /// Division by 1024 keeps the remainder as a fraction, so 1500 bytes filter as about
        /// 1.46 KB, just as the megabyte value keeps its fraction.
        /// </summary>
        public double FilterableSizeInKiloBytes
        {
            get { return FilesystemEntry.FileSizeBytes / Math.Pow(1024, 1); }
        }

        public double FilterableSizeInMegaBytes
        {
            // Divides by 1024 squared, so 1,048,576 bytes give 1.0 and 524,288 bytes give 0.5.
            get { return FilesystemEntry.FileSizeBytes / Math.Pow(1024, 2); }
        }

        #endregion

        public FilesystemEntry FilesystemEntry
        {
            get { return model as FilesystemEntry; }
        }

        public override string FullPath
        {
            get
            {
                return FilesystemEntry.Name;
            }
        }

        public FilesystemEntryId Id
        {
            get { return FilesystemEntry.Id; }
        }

        public string Type
        {
            // Drops the dot from the extension, so "plan.pdf" gives "pdf" and a name with no
            // extension gives an empty type.
            get { return Path.GetExtension(FilesystemEntry.Name).Trim(new char[] { '.' }); }
        }

        public string Created
        {
            get
            {
                // Folders show no date. Files show their creation time converted to local time,
                // formatted with the current culture's short date and short time patterns.
                if (NodeType == NodeTypeEnum.Folder) return string.Empty;
                return
                    FilesystemEntry.Created.ToLocalTime().ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern +
                                                    " " +
                                                    CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
            }
        }
        public long? Size
        {
            get
            {
                // Null rather than zero for folders, so a size column can stay blank instead of
                // showing 0.
                if (NodeType == NodeTypeEnum.Folder) return null;
                return FilesystemEntry.FileSizeBytes;
            }
        }        

        /// <summary>
        /// Returns true if this is a fake node only for displaying purposes.
        /// </summary>
        public bool FakeItem { get; private set; }

        public static ProjectArchivesItemViewModel CreateFakeChildNode(string parentFolderName)
        {
            // The placeholder's path is the parent folder name joined with a localized resource
            // string. FakeItem is set through its private setter in the object initializer.
            return new ProjectArchivesItemViewModel(new FilesystemEntry(Path.Combine(parentFolderName, RentaZoResourceManager.Instance.GetTrickyString("ProjectArchivesViewModel.FakeFolderName", null))))
            {
                FakeItem = true
            };
        }
    }
}
