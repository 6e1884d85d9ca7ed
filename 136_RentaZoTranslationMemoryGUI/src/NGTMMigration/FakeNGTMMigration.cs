/*
 * Completes a migration job at once as failed without touching the memory. It sets every progress
 * value to 1 of 1, so the bars show full. It logs the given error on the per-item tracker when one
 * is supplied, and marks the job finished with an expected, unsuccessful result.
 */
using RentaZo.Controls.Job;
using RentaZo.Common.Job;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.NGTMMigration;
using Bridarix.Utils;

namespace RentaZo.TranslationMemory.GUI.NGTMMigration
{
	public class FakeNGTMMigration : NGTMMigrationBase<IGuiContextProgressForm>
	{
		ProgressForOneItem progressForOneItem;
		string errorMsg;

		public FakeNGTMMigration(TMGlobalInfo info, ProgressForOneItem progressForOneItem, string errorMsg) : base(info)
		{
			this.progressForOneItem = progressForOneItem;
			this.errorMsg = errorMsg;
		}

		protected override void onGUIContextAttached()
		{
			GuiContext.MakeProgressFormHideable();
			base.onGUIContextAttached();
		}

		public override void DoJob()
		{
			if (progressForOneItem != null)
			{
				progressForOneItem.MaxGlobalProgress = 1;
				progressForOneItem.MaxProgress = 1;
				progressForOneItem.CurrentProgress = 1;
				progressForOneItem.CurrentGlobalProgress = 1;
				// Finished stays false so the item reads as not completed despite its full
				// progress.
				progressForOneItem.Finished = false;
				progressForOneItem.LogError(errorMsg);
			}

			JobInfo.MaxGlobalProgress = 1;
			JobInfo.MaxProgress = 1;
			JobInfo.CurrentProgress = 1;
			JobInfo.CurrentGlobalProgress = 1;
			
			JobInfo.IsExecutionFinished = true;
			JobInfo.HasExpectedError = true;
            JobInfo.IsFinishedsuccessfully = false;
		}
	}
}
