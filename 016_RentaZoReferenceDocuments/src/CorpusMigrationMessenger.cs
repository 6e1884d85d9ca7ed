/*
 * Maps a corpus migration step to the resource key of its display text and returns the localized
 * string, or the enum name when no key is assigned.
 */
using RentaZo.Common;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments
{
	public static class CorpusMigrationMessenger
	{
		public static string TranslateStep(CorpusMigrationStep step)
		{
			string text = null;
			if (step == CorpusMigrationStep.Prepare)
			{
				text = "CorpusMigration.StepPrepare";
			}
			if (step == CorpusMigrationStep.MigrateDocument)
			{
				text = "CorpusMigration.StepMigrateDocument";
			}
			if (step == CorpusMigrationStep.UpdateIndexQueues)
			{
				text = "CorpusMigration.UpdateIndexQueues";
			}
			if (step == CorpusMigrationStep.Finalizing)
			{
				text = "CorpusMigration.StepFinalizing";
			}
			if (step == CorpusMigrationStep.Finished)
			{
				text = "CorpusMigration.StepFinished";
			}
			// Any step not matched above leaves text null, so it falls back to step.ToString() and
			// no resource lookup is made.
			if (text != null)
			{
				return RentaZoResourceManager.Instance.GetString(text);
			}
			return step.ToString();
		}
	}
}
