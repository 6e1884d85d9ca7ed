/*
 * Receives a finished job's result. When it is a ConfirmAllResultInfo, shows it in a modal result
 * form, invoked through SyncInvoke on the current thread's parent form. Any other result is
 * ignored.
 */
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Project.ServerProject;

namespace RentaZo.Project.ServerProject
{
    class SPConfirmAllResultHandler : IJobResultHandler
    {
        public void HandleResult(object result, string serverUrl)
        {
            var confirmResult = result as ConfirmAllResultInfo;
            if (confirmResult != null)
            {
                ThreadParentFormHelper.CurrentThreadsParentForm.SyncInvoke(() =>
                {
                    using (var rform = new ConfirmAllResultForm(confirmResult))
                    {
                        rform.ShowDialog();
                    }
                });
            }
        }
    }
}
