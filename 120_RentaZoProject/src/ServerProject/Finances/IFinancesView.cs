/*
 * Lets finance logic run a GUI job under a progress form and get a boolean result.
 */
using RentaZo.Common.Job;
using RentaZo.Controls.Job;

namespace RentaZo.Project.ServerProject.Finances
{
    internal interface IFinancesView
    {
        bool ExecuteJobWithProgressForm(JobBaseWithExecutionContext<IGuiContextProgressForm> job);
    }
}
