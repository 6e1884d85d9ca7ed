using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace RentaZo.Project.ServerProject.CMSGateway
{
    /// <summary>
    /// The CMS Gateway job list with its filter row, for a CGJobListWithFiltersViewModel set as its DataContext (in no
    /// part of the first commit; written from NpftCGContentSelectorControl, which hosts it): the job list view shows
    /// the view model's Jobs.
    /// </summary>
    public class CGJobListWithFiltersControl : UserControl
    {
        public CGJobListWithFiltersControl()
        {
            var jobList = new CGJobListView();
            jobList.SetBinding(FrameworkElement.DataContextProperty, new Binding(nameof(CGJobListWithFiltersViewModel.Jobs)));
            Content = jobList;
        }
    }
}
