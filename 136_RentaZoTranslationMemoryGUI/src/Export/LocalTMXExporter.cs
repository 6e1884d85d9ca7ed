using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.Controls.Job.TaskTracker.JobResults;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.Export;
using System;

namespace RentaZo.TranslationMemory.GUI.Export
{
	/// <summary>
	/// Exporter for local memories whose progress form can be hidden; on success the written file
	/// path is stored in the task tracker as the job result.
	/// </summary>
	public class LocalTMXExporter : LocalTMXExporterBase<IGuiContextProgressForm>
	{
		public LocalTMXExporter(TMGlobalInfo info, string filePath, IQueryWindow qw)
			: base(info, filePath, qw, false)
		{
			// Without a query window the base opens its own on the memory's engine, which only a local
			// memory has: any other memory must come with a query window.
			if (qw == null && !info.IsLocal())
			{
				throw new ApplicationException("Only a local TM can be exported this way.");
			}
		}

		public LocalTMXExporter(TMGlobalInfo info, System.IO.StreamWriter streamWriter, IQueryWindow qw = null)
			: base(info, streamWriter, qw)
		{
			if (qw == null && !info.IsLocal())
			{
				throw new ApplicationException("Only a local TM can be exported this way.");
			}
		}

		protected override void onGUIContextAttached()
		{
			// Made hideable before the base hook runs, so the form is already hideable for
			// whatever the base does on attach.
			base.GuiContext.MakeProgressFormHideable();
			base.onGUIContextAttached();
		}

		protected override void onSuccess()
		{
			// Result is set only after the base success handling, then stored under this job's id.
			base.onSuccess();
			base.Result = new ClientExportResult
			{
				PathToFile = base.filePath
			};
			TaskTrackerManager.Instance.StoreJobResult(base.JobInfo.JobId, base.Result);
		}
	}
}
