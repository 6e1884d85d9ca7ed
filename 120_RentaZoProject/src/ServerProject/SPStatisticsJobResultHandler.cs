/*
 * Shows a server statistics result to the user once a job finishes. HandleResult ignores anything
 * that is not a StatisticsResult.StatInfo. For a StatInfo it picks the weight configuration, then
 * builds and shows the result dialog through the current thread's parent form.
 */
using System;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Networking.Common;
using RentaZo.Project.Dialogs;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerProject;



namespace RentaZo.Project.ServerProject
{
    public class SPStatisticsJobResultHandler : IJobResultHandler
    {
        #region IJobResultHandler Members

        public void HandleResult(object result, string serverUrl)
        {
            StatisticsResult.StatInfo statResult = result as StatisticsResult.StatInfo;
            if (statResult != null)
            {
                // Default weights are used when the result carries an empty project Guid.
                // Otherwise the weights are fetched from the server project manager before the
                // dialog is shown.
                WeightConfig weightConfig = WeightConfig.Default;
                if (statResult.ProjectGuid != Guid.Empty)
                {
                    weightConfig = this.getWeightConfig(serverUrl, statResult.ProjectGuid);
                }

                // The dialog is created, shown modally and disposed inside the delegate passed to
                // SyncInvoke.
                ThreadParentFormHelper.CurrentThreadsParentForm.SyncInvoke(
                    delegate
                    {
                        using (StatisticsResultForm resultForm = new StatisticsResultForm())
                        {
                            resultForm.HandleResult(statResult, weightConfig);
                            resultForm.ShowDialog();
                        }
                    });
            }
        }

        private WeightConfig getWeightConfig(string serverUrl, Guid projectGuid)
        {
            return RemotingObjectFactory.GetServerProjectManager(serverUrl).GetProjectWeightConfig(projectGuid);
        }

        #endregion
    }
}
