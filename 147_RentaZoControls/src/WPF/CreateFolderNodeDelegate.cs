using System.Collections.Generic;

namespace RentaZo.Controls.WPF
{
    /// <summary>
    /// Creates a folder row of a HierarchicalListView (in no part of the first commit; its callers, the folder group
    /// strategies, pass a name, the folder's identifier and its first children).
    /// </summary>
    public delegate HierarchicalListViewItemViewModelBase CreateFolderNodeDelegate(string path, HierarchicalListViewFolderIdentifier folderIdentifier,
        IEnumerable<HierarchicalListViewItemViewModelBase> children);
}
