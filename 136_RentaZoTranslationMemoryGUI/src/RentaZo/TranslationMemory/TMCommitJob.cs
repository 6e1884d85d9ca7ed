using System.Windows.Forms;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory
{
	/// <summary>
	/// Commits the operations stored in a TM direct-edit handler as a progress-form job (in no part: written from its
	/// caller, TMDirectEditHelper.CommitOperations, after TMDuplicateFinderJob). The handler must be in its build session.
	/// </summary>
	class TMCommitJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
	{
		private readonly ITMDirectEditHandler handler;
		private uint failed;

		public TMCommitJob(ITMDirectEditHandler handler)
		{
			this.handler = handler;
		}

		/// <summary>Returns the number of operations that failed.</summary>
		public uint CommitOperations(Form ownerForm)
		{
			ClientJobExecuter.ExecuteWithProgressForm(this, ownerForm, true, false);
			return failed;
		}

		public override void DoJob()
		{
			failed = handler.CommitOperations(TMOperation.CommitDupeMode.Default);
		}
	}
}
