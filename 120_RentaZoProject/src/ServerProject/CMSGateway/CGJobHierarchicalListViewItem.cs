/*
 * A list row that ignores double-clicks landing on a checkbox inside its template and otherwise
 * hands the event to the base row.
 */
using RentaZo.Controls.WPF;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RentaZo.Project.ServerProject.CMSGateway
{
    public class CGJobHierarchicalListViewItem : HierarchicalListViewItem
    {
        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            if (e.OriginalSource is FrameworkElement)
            {
                FrameworkElement element = e.OriginalSource as FrameworkElement;
                // Returning before the base call drops the event, so two quick clicks on a
                // templated checkbox are not taken as a row double-click.
                if (element.TemplatedParent is CheckBox)
                {
                    return;
                }
            }
            base.OnPreviewMouseDoubleClick(e);
        }
    }
}
