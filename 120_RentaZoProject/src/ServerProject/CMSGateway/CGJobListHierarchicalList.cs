/*
 * A hierarchical list whose rows are CGJobHierarchicalListViewItem containers that share the base
 * row's resource.
 */
using RentaZo.Controls.WPF;
using RentaZo.Utils.Gui;
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Project.ServerProject.CMSGateway
{
    [NonLocalized]
    public class CGJobListHierarchicalList : HierarchicalListView
    {
        public CGJobListHierarchicalList()
        {
            // Type-keyed resource lookup uses the exact container type, so the base row's entry is
            // copied under the derived type's key.
            Resources[typeof(CGJobHierarchicalListViewItem)] =
                Resources[typeof(HierarchicalListViewItem)];
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new CGJobHierarchicalListViewItem();
        }
    }
}
