/*
 * Arranges a flat sequence of archive items into a tree of folders and documents, and returns only
 * the top-level nodes. It first indexes every folder by its path, with '/' turned into the
 * platform separator. It then walks all items once, attaching each one to the folder whose path is
 * its parent and leaving the rest at the root. Because the index is built before the walk, the
 * order of the input does not matter.
 */
using RentaZo.Controls.WPF;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RentaZo.Project.ProjectArchives
{
    internal class ProjectArchivesFolderCreationStrategy : IHierarchyCreationStrategy
    {
        private IEnumerable<ProjectArchivesItemViewModel> documents;

        public ProjectArchivesFolderCreationStrategy(IEnumerable<ProjectArchivesItemViewModel> documents)
        {
            this.documents = documents;
        }

        public IEnumerable<HierarchicalListViewItemViewModelBase> CreateTree()
        {
            var tree = new List<HierarchicalListViewItemViewModelBase>();

            // ToDictionary throws ArgumentException if two folders share the same normalized path.
            // Each item below gets the same normalization, so its parent path matches these keys.
            var folders = documents.Where(d => d.NodeType == NodeTypeEnum.Folder).ToDictionary(k => k.FullPath.Replace('/', Path.DirectorySeparatorChar), v => v);
            
            foreach (var document in documents)
            {
                var fullPath = document.FullPath.Replace('/', Path.DirectorySeparatorChar);
                if (document.NodeType == NodeTypeEnum.Folder)
                {
                    // A folder's parent is the text before its last separator: "docs/sub" becomes
                    // "docs\sub" on Windows and looks up "docs". A folder with no separator, or
                    // whose parent is not in the list, stays at the root.
                    var indexOfLastDirectorySeparator = fullPath.LastIndexOf(Path.DirectorySeparatorChar);
                    if (indexOfLastDirectorySeparator != -1)
                    {
                        var parentFolderPath = fullPath.Substring(0, indexOfLastDirectorySeparator);
                        ProjectArchivesItemViewModel folder = null;
                        if (folders.TryGetValue(parentFolderPath, out folder))
                            folder.AddItem(document);
                        else
                            tree.Add(document);
                    }
                    else
                        tree.Add(document);
                }
                else
                {
                    // Documents use Path.GetDirectoryName instead, so "docs/sub/a.pdf" looks up
                    // "docs\sub" on Windows.
                    var parentFolderPath = Path.GetDirectoryName(fullPath);
                    ProjectArchivesItemViewModel folder = null;
                    if (folders.TryGetValue(parentFolderPath, out folder))
                        folder.AddItem(document);
                    else
                        tree.Add(document);
                }
            }            

            return tree;
        }
    }
}
