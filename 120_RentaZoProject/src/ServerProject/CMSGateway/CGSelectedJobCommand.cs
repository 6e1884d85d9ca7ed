/*
 * Builds a parameterless action that runs a command on the currently selected translation jobs,
 * but only after a fixed chain of checks. When the delegate runs, it reads the selection from the
 * holder, then in order: it warns and stops on an empty selection, optionally asks for
 * confirmation, validates the whole set with SelectedJobsPredicate, narrows the set with
 * JobFilterPredicate, lets BeforeAction veto, and finally passes the resulting array to Action.
 * CGCommandParams supplies these callbacks plus the ResourceString fragment that selects each
 * command's dialog texts.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Networking.Common.CMSGateway;

namespace RentaZo.Project.ServerProject.CMSGateway
{
  public class CGSelectedJobCommand
  {
    private readonly IHasSelectedJobs selectedJobsHolder;
    private readonly CGCommandParams param;

    public CGSelectedJobCommand(IHasSelectedJobs selectedJobsHolder, CGCommandParams param)
    {
      if (selectedJobsHolder == null)
        throw new ArgumentNullException("selectedJobsHolder");

      if (param == null)
        throw new ArgumentNullException("param");

      this.selectedJobsHolder = selectedJobsHolder;
      this.param = param;
    }

    /// <summary>
    /// The selection is read each time the returned delegate is invoked, not when FullAction is
    /// called, so one delegate stays current as the selection changes.
    /// </summary>
    public Action FullAction()
    {
      return () =>
             {
               // -- selected jobs
               var selectedJobs = selectedJobsHolder.SelectedJobs;
               // A null selection and an empty one get the same warning and end the command.
               if (selectedJobs == null || selectedJobs.Count() == 0)
               {
                 string title = RentaZoResourceManager.Instance.GetTrickyString("CGSelectedJobCommand.NoJobsSelected.Title");
                 string text = RentaZoResourceManager.Instance.GetTrickyString("CGSelectedJobCommand.NoJobsSelected.Text");
                 DialogResult dr = MessageBox.Show(text, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                 return;
               }

               // -- confirmation
               if (param.AskForConfirmation)
               {
                 string title = RentaZoResourceManager.Instance.GetTrickyString("CGSelectedJobCommand.Confirmation.Title");
                 // The title key is shared, but the text key embeds ResourceString: "Import" gives
                 // "CGSelectedJobCommand.Import.Confirmation.Text".
                 string text = RentaZoResourceManager.Instance.GetTrickyString("CGSelectedJobCommand." + param.ResourceString + ".Confirmation.Text");
                 DialogResult dr = MessageBox.Show(text, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                 // Only an explicit No aborts; any other result continues.
                 if (dr == DialogResult.No)
                   return;
               }

               // -- selectedJobsPredicate
               if (param.SelectedJobsPredicate != null && !param.SelectedJobsPredicate(selectedJobs))
               {
                 string title = RentaZoResourceManager.Instance.GetTrickyString("CGSelectedJobCommand.SelectedJobsPredicateError.Title");
                 string text = RentaZoResourceManager.Instance.GetTrickyString("CGSelectedJobCommand." + param.ResourceString + ".SelectedJobsPredicateError.Text");
                 DialogResult dr = MessageBox.Show(text, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                 return;
               }

               // -- filter
               if (param.JobFilterPredicate != null)
               {
                 // The query is lazy, so it runs once for Count below and again for ToArray,
                 // calling the filter up to twice per job.
                 var filteredSelectedJobs = from j in selectedJobs where param.JobFilterPredicate(j) select j;

                 if (selectedJobs.Count() != filteredSelectedJobs.Count())
                 {
                   string title = RentaZoResourceManager.Instance.GetTrickyString("CGSelectedJobCommand.PredicateMismatch.Title");
                   string text = RentaZoResourceManager.Instance.GetTrickyString("CGSelectedJobCommand." + param.ResourceString + ".PredicateMismatch.Text");
                   // Yes continues with only the jobs that passed. For example, with 5 selected
                   // and 3 passing, Yes hands those 3 on, while No or Cancel drop the whole
                   // command.
                   DialogResult dr = MessageBox.Show(text, title, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                   switch (dr)
                   {
                     case DialogResult.No:
                     case DialogResult.Cancel:
                       return; // not going to do anything after all
                   }
                 }

                 selectedJobs = filteredSelectedJobs.ToArray();
                 // The selection is already known to be non-empty here, so an empty result always
                 // follows the mismatch dialog above and ends the command without another message.
                 if (selectedJobs == null || selectedJobs.Count() == 0)
                 {
                   // we're not going to do anything, as we filtered out every job
                   return;
                 }
               }

               // -- beforeAction
               if (param.BeforeAction != null && !param.BeforeAction(selectedJobs))
               {
                 return; // do not proceed with executing the Action
               }

               // -- action
               param.Action(selectedJobs);
             };
    }
  }

  public class CGCommandParams
  {
    public string ResourceString
    {
      get; private set;
    }

    public Action<CGTranslationJob[]> Action
    {
      get; private set;
    }

    /// <summary>
    /// Only the resource fragment and the action are set here; the optional hooks and the
    /// confirmation flag are assigned through their public setters.
    /// </summary>
    public CGCommandParams(string resourceString, Action<CGTranslationJob[]> action)
    {
      ResourceString = resourceString;
      Action = action;
    }

    public bool AskForConfirmation
    {
      get; set;
    }

    public Func<CGTranslationJob, bool> JobFilterPredicate
    {
      get; set;
    }

    public Func<CGTranslationJob[], bool> SelectedJobsPredicate
    {
      get; set;
    }

    public Func<CGTranslationJob[], bool> BeforeAction
    {
      get; set;
    }
  }
}
