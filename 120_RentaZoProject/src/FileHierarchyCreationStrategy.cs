/*
 * Builds the storage viewer's tree from a flat list of entries. Each entry is attached to its
 * parent directory entry, and only entries whose parent directory is not in the list are returned
 * as roots. All directory entries are first indexed by path with '/' replaced by the platform
 * separator, so every later parent lookup compares normalized paths. Children are attached through
 * AddItem on the parent view model, so the returned roots carry the whole hierarchy.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using RentaZo.Controls.WPF;
using StorageViewerItemViewModel = RentaZo.Project.StorageViewerItemViewModel;

namespace RentaZo.Project
{
    class FileHierarchyCreationStrategy : IHierarchyCreationStrategy
    {
        IEnumerable<StorageViewerItemViewModel> documents;
        public FileHierarchyCreationStrategy(IEnumerable<StorageViewerItemViewModel> documents)
        {
            this.documents = documents;
        }

        public IEnumerable<HierarchicalListViewItemViewModelBase> CreateTree()
        {

            List<HierarchicalListViewItemViewModelBase> tree = new List<HierarchicalListViewItemViewModelBase>();
            // ToDictionary throws ArgumentException if two directory entries normalize to the same
            // path.
            Dictionary<string, StorageViewerItemViewModel> allDirectoryMetaData = documents.Where(d => d.NodeType == NodeTypeEnum.DirectoryMetaData)
                    .ToDictionary(k => k.FullPath.Replace('/', Path.DirectorySeparatorChar), v => v);
            foreach (var doc in documents)
            {
                string path = doc.FullPath.Replace('/', Path.DirectorySeparatorChar);
                if (doc.NodeType == NodeTypeEnum.DirectoryMetaData)
                {
                    // For a directory, the parent is the text before the last separator:
                    // 'docs/sub' becomes 'docs\sub' on Windows, which gives the parent 'docs'.
                    int lastIndex = path.LastIndexOf(Path.DirectorySeparatorChar);
                    if (lastIndex != -1)
                    {
                        string parent = path.Substring(0, lastIndex);
                        StorageViewerItemViewModel parentViewModel = null;
                        if (allDirectoryMetaData.TryGetValue(parent, out parentViewModel))
                        {
                            parentViewModel.AddItem(doc);
                        }
                        else
                        {
                            tree.Add(doc);
                        }

                    }
                    else
                    {
                        tree.Add(doc);
                    }
                }
                else
                {
                    // For a file, the parent comes from Path.GetDirectoryName, so 'docs/sub/a.txt'
                    // looks up 'docs\sub'. A file whose folder has no directory entry stays at the
                    // top level.
                    string parent = Path.GetDirectoryName(path);
                    StorageViewerItemViewModel parentViewModel = null;
                    if (allDirectoryMetaData.TryGetValue(parent, out parentViewModel))
                    {
                        parentViewModel.AddItem(doc);
                    }
                    else
                    {
                        tree.Add(doc);
                    }
                }
            }

            return tree;
        }
    }
}
