/*
 * Keeps one process-wide map from each parent form to the dashboard shown in it, so any code can
 * find a form's dashboard or ask dashboards to reload their projects. The Form overloads wrap the
 * form with CreateParentForm and pass it to the IParentForm versions. Lookups through them
 * therefore match only if the new wrapper compares equal to the registered key. The map is a
 * ConcurrentDictionary, and refreshes are marshalled onto each dashboard's UI thread when needed.
 */
using Bridarix.Utils;
using System.Collections.Concurrent;

namespace RentaZo.Project.TabDocuments.Dashboard
{
    public class DashboardRegistry
    {
        public static DashboardRegistry Instance
        {
            get { return instance; }
        }

        public DashboardControl GetDashboard(System.Windows.Forms.Form ownerForm)
        {
            return GetDashboard(RentaZo.Controls.ParentForm.CreateParentForm(ownerForm));
        }

        /// <summary>
        /// Returns null when the form has no registered dashboard.
        /// </summary>
        public DashboardControl GetDashboard(IParentForm ownerForm)
        {
            DashboardControl dashboard = null;
            dashboardRegistry.TryGetValue(ownerForm, out dashboard);
            return dashboard;
        }

        public void RefreshProjectLists(string selectedProjectName = null)
        {
            refreshProjectLists(null, selectedProjectName);
        }

        public void RefreshProjectListsWithSameUrl(string serverUrl, string selectedProjectName = null)
        {
            refreshProjectLists(serverUrl, selectedProjectName);
        }

        public void RegisterDashboard(System.Windows.Forms.Form parentForm, DashboardControl dashboard)
        {
            RegisterDashboard(RentaZo.Controls.ParentForm.CreateParentForm(parentForm), dashboard);
        }

        /// <summary>
        /// A second registration for the same form replaces the first; a null form is ignored.
        /// </summary>
        public void RegisterDashboard(IParentForm parentForm, DashboardControl dashboard)
        {
            if (parentForm == null)
            {
                return;
            }

            dashboardRegistry[parentForm] = dashboard;
        }

        public void UnregisterCurrentFormDashboard(System.Windows.Forms.Form parentForm)
        {
            UnregisterCurrentFormDashboard(RentaZo.Controls.ParentForm.CreateParentForm(parentForm));
        }

        /// <summary>
        /// Removing a form that was never registered does nothing.
        /// </summary>
        public void UnregisterCurrentFormDashboard(IParentForm parentForm)
        {
            dashboardRegistry.TryRemove(parentForm, out _);
        }

        private void refreshProjectLists(string serverUrl, string selectedProjectName)
        {
            foreach (var item in dashboardRegistry)
            {
                var dashboardControl = item.Value;
                if (string.IsNullOrEmpty(serverUrl) || serverUrl.Equals(dashboardControl.ServerURL, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    // Off the UI thread the refresh is posted asynchronously with the same
                    // selected project name.
                    if (dashboardControl.InvokeRequired)
                    {
                        InvokeHelper.AsyncInvoke(dashboardControl, () => dashboardControl.InitializeProjects(selectedProjectName));
                    }
                    else
                    {
                        item.Value.InitializeProjects(selectedProjectName);
                    }
                }
            }
        }

        private readonly ConcurrentDictionary<IParentForm, DashboardControl> dashboardRegistry;

        private static readonly DashboardRegistry instance = new DashboardRegistry();

        private DashboardRegistry()
        {
            dashboardRegistry = new ConcurrentDictionary<IParentForm, DashboardControl>();
        }
    }
}
