/*
 * Feeds a caller-supplied sequence of translation memory entries to the base TMX exporter through
 * the end-of-data, current-entry and advance overrides, and on success stores the output path as
 * the job result.
 */
using RentaZo.Common;
using RentaZo.Controls.Job;
using RentaZo.Controls.Job.TaskTracker.JobResults;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.Export;
using System.Collections.Generic;

namespace RentaZo.TranslationMemory.GUI.Export
{
	public class SimpleTMXExporter : TMXExporterBase<IGuiContextOwnerForm>
	{
		private readonly IEnumerable<TMEntry> entries;

		private readonly IEnumerator<TMEntry> enumerator;

		private bool eof;

		public SimpleTMXExporter(IEnumerable<TMEntry> entries, TMGlobalInfo info, string filePath)
			: base(info, filePath, false)
		{
			this.entries = entries;
			enumerator = entries.GetEnumerator();
			// Advancing once here makes Current valid for the first read, and an empty sequence
			// leaves eof true at once.
			eof = !enumerator.MoveNext();
		}

		protected override bool IsEof()
		{
			return eof;
		}

		protected override TMEntry GetCurrent()
		{
			return enumerator.Current;
		}

		protected override void MoveNext()
		{
			eof = !enumerator.MoveNext();
		}

		protected override void onSuccess()
		{
			base.onSuccess();
			base.Result = new ClientExportResult
			{
				PathToFile = filePath
			};
			TaskTrackerManager.Instance.StoreJobResult(base.JobInfo.JobId, base.Result);
		}
	}
}
