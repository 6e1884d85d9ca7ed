/*
 * Contract for building the top-level folder and document items of a hierarchical list.
 */
using System.Collections.Generic;

namespace RentaZo.Controls.WPF
{
    public interface IFolderGroupCreationStrategy
    {
        IEnumerable<HierarchicalListViewItemViewModelBase> CreateFolderGroups();
    }
}
