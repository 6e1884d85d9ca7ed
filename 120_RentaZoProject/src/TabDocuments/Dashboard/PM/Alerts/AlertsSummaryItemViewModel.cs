/*
 * Summarizes a project's alerts on the PM dashboard as one row: the title is the project name, the
 * counts are read from the alert collection, and the collection's first alert is exposed as
 * MostRecent. A null or empty collection leaves every count at zero and MostRecent null, so each
 * Contains flag and HasAlerts read false. DetailsCommand asks the project's command handler to
 * select the project.
 */
using System.Linq;
using System.Windows.Input;

using GalaSoft.MvvmLight.Command;
using RentaZo.Project.ProjectList;

namespace RentaZo.Project.TabDocuments.Dashboard.PM.Alerts
{
    public class AlertsSummaryItemViewModel : AlertsItemViewModelBase
    {
        private AlertItemViewModelCollection alertsViewModels;

        public override string Title { get; set; }

        public AlertsDetailsItemViewModel MostRecent { get; set; }

        public int ErrorCount
        {
            get
            {
                // Zero when the constructor received a null or empty collection; otherwise read
                // from the collection on each access.
                return alertsViewModels == null ? 0 : alertsViewModels.ErrorCount;
            }
        }

        public int WarningCount
        {
            get
            {
                return alertsViewModels == null ? 0 : alertsViewModels.WarningCount;
            }
        }

        public int InformationCount
        {
            get
            {
                return alertsViewModels == null ? 0 : alertsViewModels.InfoCount;
            }
        }

        public bool ContainsError
        {
            get
            {
                return ErrorCount > 0;
            }
        }

        public bool ContainsWarning
        {
            get
            {
                return WarningCount > 0;
            }
        }

        public bool ContainsInformation
        {
            get
            {
                return InformationCount > 0;
            }
        }

        public bool HasAlerts
        {
            get
            {
                // True when any count is positive; 0 errors, 2 warnings and 0 infos give true.
                return ErrorCount > 0 || WarningCount > 0 || InformationCount > 0;
            }
        }

        public AlertsSummaryItemViewModel(AlertItemViewModelCollection alerts, ProjectItemViewModel projectData)
        {
            this.projectData = projectData;
            // Set before the empty check, so a row without alerts still shows the project name.
            this.Title = projectData.Name;

            if (alerts == null || alerts.Count == 0)
            {
                return;
            }

            alertsViewModels = alerts;
            // The first element becomes MostRecent, so it is the newest one only if the collection
            // is ordered newest first.
            MostRecent = alerts.First();
        }
         
        public ICommand DetailsCommand
        {
            get
            {
                return new RelayCommand(goToDetailsView);
            }
        }

        private void goToDetailsView()
        {
            // Selects the project through its command handler rather than opening it as
            // OpenProjectCommand does.
            projectData.CommandHandler.SelectProject(projectData);
        }
    }
}
