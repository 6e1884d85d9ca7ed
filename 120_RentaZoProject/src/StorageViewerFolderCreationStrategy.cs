/*
 * Builds a storage viewer tree from a flat sequence of folder and file items by attaching each
 * item to the folder whose path is its parent. Folders are indexed by full path before any item is
 * placed, so children find their parent whatever order the sequence has. Items whose parent folder
 * is not in the sequence become roots.
 */
namespace RentaZo.Project
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using RentaZo.Controls.WPF;

    class StorageViewerFolderCreationStrategy : IFolderGroupCreationStrategy
    {
        private IEnumerable<StorageViewerItemViewModel> documents;

        public StorageViewerFolderCreationStrategy(IEnumerable<StorageViewerItemViewModel> documents)
        {
            this.documents = documents;
        }

        public IEnumerable<HierarchicalListViewItemViewModelBase> CreateFolderGroups()
        {
            List<HierarchicalListViewItemViewModelBase> roots = new List<HierarchicalListViewItemViewModelBase>();
            // Paths are converted to the platform separator for both keys and lookups; two folders
            // with the same converted path make ToDictionary throw.
            Dictionary<string, StorageViewerItemViewModel> dictionary = documents.Where(d => d.NodeType == NodeTypeEnum.Folder).ToDictionary(k => k.FullPath.Replace('/', System.IO.Path.DirectorySeparatorChar), v => v);

            foreach (StorageViewerItemViewModel file in documents)
            {
                string path = file.FullPath.Replace('/', System.IO.Path.DirectorySeparatorChar);

                switch (file.NodeType)
                {
                case NodeTypeEnum.Folder:
                    {
                        // A folder's parent is the text before its last separator: on Windows,
                        // a/b/c becomes a\b\c, whose parent key is a\b. A folder with no separator
                        // is top-level.
                        int lastSeparatorHit = path.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                        if (lastSeparatorHit != -1)
                        {
                            string parentFolderPath = path.Substring(0, lastSeparatorHit);
                            StorageViewerItemViewModel folderFound = null;
                            if (dictionary.TryGetValue(parentFolderPath, out folderFound))
                            {
                                folderFound.AddItem(file);
                            }
                            else
                            {
                                roots.Add(file);
                            }
                        }
                        else
                        {
                            roots.Add(file);
                        }
                    }
                    break;
                default:
                    // Files use Path.GetDirectoryName instead. For a bare name such as x.txt it
                    // returns an empty string, which matches a folder only if one has an empty
                    // path; otherwise the file becomes a root.
                    string fileParentPath = System.IO.Path.GetDirectoryName(path);
                    StorageViewerItemViewModel targetFolder = null;
                    if (dictionary.TryGetValue(fileParentPath, out targetFolder))
                    {
                        targetFolder.AddItem(file);
                    }
                    else
                    {
                        roots.Add(file);
                    }
                    break;
                }
            }

            return roots;
        }
    }
}
