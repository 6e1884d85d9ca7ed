/*
 * Vets translation jobs before import and reports whether to go on. Cancelled jobs only trigger an
 * informational message and never block the import. Jobs already attached to a document prompt a
 * Yes/No question, once for other projects and once for the current project, and a No to either
 * returns false.
 */
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Networking.Common.CMSGateway;

namespace RentaZo.Project.ServerProject.CMSGateway
{
  internal static class CGTranslationJobStatusChecker
  {
    public static bool CheckStatus(System.Collections.Generic.IEnumerable<CGTranslationJob> jobs, System.Guid currentProjectGuid)
    {
      // This message has only an OK button, and the method continues afterwards, so cancelled jobs
      // stay in the set it checks.
      if (jobs.Any(j => j.Status == CGTranslationJobStatus.Cancelled))
      {
        string caption = RentaZoResourceManager.Instance.GetString("CGTranslationJobStatusChecker.CancelledJobSelectedForImport.Caption");
        string message = RentaZoResourceManager.Instance.GetString("CGTranslationJobStatusChecker.CancelledJobSelectedForImport.Message");
        MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
      }

      // The query is lazy and is re-evaluated by each Any call below.
      var jobsWithPossessedDocument = jobs.Where(j => j.AttachedMqDocument != null);

      if (jobsWithPossessedDocument.Any(j => j.AttachedMqDocument.ParentProject.ProjectGuid != currentProjectGuid))
      {
        string caption = RentaZoResourceManager.Instance.GetString("CGTranslationJobStatusChecker.JobIsAlreadyInDifferentProject.Caption");
        string message = RentaZoResourceManager.Instance.GetString("CGTranslationJobStatusChecker.JobIsAlreadyInDifferentProject.Message");
        var dialogResult = MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        if (dialogResult == DialogResult.No)
        {
          return false;
        }
      }

      // A set that mixes both cases asks both questions in turn, and it returns true only if the
      // user answers Yes to each.
      if (jobsWithPossessedDocument.Any(j => j.AttachedMqDocument.ParentProject.ProjectGuid == currentProjectGuid))
      {
        string caption = RentaZoResourceManager.Instance.GetString("CGTranslationJobStatusChecker.JobIsAlreadyInCurrentProject.Caption");
        string message = RentaZoResourceManager.Instance.GetString("CGTranslationJobStatusChecker.JobIsAlreadyInCurrentProject.Message");
        var dialogResult = MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        if (dialogResult == DialogResult.No)
        {
          return false;
        }
      }

      return true;
    }
  }
}
