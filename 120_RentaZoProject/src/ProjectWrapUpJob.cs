/*
 * Wraps up a project after the user confirms it. Execute asks a yes/no question, then either sets
 * the project state to WrappedUp at once or, when automated actions are bound to the wrap-up
 * trigger, runs ProjectWrapUpJob under a progress form. DoJob runs those actions and sets the
 * state when they succeed; when they fail it asks the user again and wraps up only on a Yes.
 */
using System.Text;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
	internal class ProjectWrapUpJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
	{
		private readonly ProjectDocument projectDocument;

		public static void Execute(Form ownerForm, ProjectDocument projectDocument)
		{
			var caption = RentaZoResourceManager.Instance.GetString("ProjectWrapUpController.Confirmation.Caption");
			var message = RentaZoResourceManager.Instance.GetString("ProjectWrapUpController.Confirmation.Message");
			if (MessageBox.Show(ownerForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) !=
				DialogResult.Yes)
				return;

			if(projectDocument.AutomatedActionManager.IsAnyActionToRunOfTrigger(AutomatedActionTriggers.ProjectWrapUp))
			{
				var job = new ProjectWrapUpJob(projectDocument);
				ClientJobExecuter.ExecuteWithProgressForm(job, ownerForm, false, false);
			}
			else
			{
				projectDocument.ProjectInfo.CoreInfo.ProjectState = ProjectState.WrappedUp;
			}
		}

		public ProjectWrapUpJob(ProjectDocument projectDocument)
		{
			this.projectDocument = projectDocument;
			JobInfo.Description = RentaZoResourceManager.Instance.GetString("ProjectWrapUpController.Description");
		}

		public override void DoJob()
		{
			// Progress has a single step, taken after the actions run, however they end.
			JobInfo.MaxGlobalProgress = 1;
			JobInfo.CurrentGlobalProgress = 0;

			JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("ProjectWrapUpController.RunningAutomatedActions"));
			JobInfo.LogInfo(CommonProgressTexts.Begin);
			if (projectDocument.AutomatedActionManager.RunActions(AutomatedActionTriggers.ProjectWrapUp, null, this))
			{
				projectDocument.ProjectInfo.CoreInfo.ProjectState = ProjectState.WrappedUp;
			}
			else
			{
				var caption = RentaZoResourceManager.Instance.GetString("ProjectWrapUpController.Confirmation.Caption");
				var message = RentaZoResourceManager.Instance.GetString("ProjectWrapUpController.ConfirmationOnError.Message");
				// This runs on the job's background thread, so the question goes through
				// GuiContext rather than a MessageBox with an owner form.
				if (GuiContext.ShowMessageBoxFromBackgroundThread(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) ==
				DialogResult.Yes)
				{
					projectDocument.ProjectInfo.CoreInfo.ProjectState = ProjectState.WrappedUp;
				}
			}
			JobInfo.CurrentGlobalProgress++;
			JobInfo.LogInfo(CommonProgressTexts.Finished);
		}
	}
}
