using System;
using System.IO;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.Export;

namespace RentaZo.TranslationMemory.GUI.Export
{
	/// <summary>
	/// Exporter for server memories (held by no part; written from its callers, TMXExportExecuter,
	/// TMXBatchExportJob and 120's handoff package): reads the entries through a direct-edit query
	/// window on the server, in the given order and filter, window by window.
	/// </summary>
	public class RemoteTMXExporter : TMXExporterBase<IGuiContextProgressForm>
	{
		/// <summary>
		/// The window size used when the caller gives none (0): as many entries as 120's listing
		/// fetches at once.
		/// </summary>
		private const int defaultWindowSize = 1000;

		private readonly int preferredWindowSize;
		private readonly QueryWindowSortDimension sortDimension;
		private readonly QueryWindowSortOrder sortOrder;
		private readonly QueryFilter queryFilter;

		private ITMDirectEditHandler tmDirectEditHandler;
		private int allCount;
		private int position;

		public RemoteTMXExporter(TMGlobalInfo info, string filePath, int preferredWindowSize, QueryWindowSortDimension sortDimension, QueryWindowSortOrder sortOrder, QueryFilter queryFilter)
			: base(info, filePath)
		{
			this.preferredWindowSize = preferredWindowSize;
			this.sortDimension = sortDimension;
			this.sortOrder = sortOrder;
			this.queryFilter = queryFilter;
		}

		/// <summary>
		/// Writes into the caller's writer (which the caller closes), with the defaults of the batch
		/// export: no window size, ascending source order and no filter.
		/// </summary>
		public RemoteTMXExporter(TMGlobalInfo info, StreamWriter streamWriter)
			: base(info, streamWriter)
		{
			this.preferredWindowSize = 0;
			this.sortDimension = QueryWindowSortDimension.Source;
			this.sortOrder = QueryWindowSortOrder.Ascending;
			this.queryFilter = null;
		}

		protected override bool IsEof()
		{
			return position >= allCount;
		}

		protected override TMEntry GetCurrent()
		{
			IQueryWindowItem item = TMDirectEditHelper.ReadTMEntry(tmDirectEditHandler, position, true);
			return item?.Entry;
		}

		protected override void MoveNext()
		{
			position++;
			JobInfo.CurrentGlobalProgress++;
		}

		protected override void WriteBody()
		{
			string description = RentaZoResourceManager.Instance.GetString("JobManagement.JobDescription.TMXExporter");
			description = string.Format(description, info.Name);
			JobInfo.StatusNewPhase(description);
			JobInfo.LogInfo(CommonProgressTexts.Start);

			// The session is opened with the filter's role mask (the handler's default mask without a
			// filter); the helper reports a failure to the user itself.
			ulong maskRolesToDisplay = queryFilter != null ? queryFilter.RoleFilterMask : RoleMask.All;
			if (!TMDirectEditHelper.InitTMDirectEditHandler(info, maskRolesToDisplay, Roles.None, out tmDirectEditHandler))
			{
				throw new InvalidOperationException("The query session on the server TM could not be created.");
			}
			try
			{
				int windowSize = preferredWindowSize > 0 ? preferredWindowSize : defaultWindowSize;
				tmDirectEditHandler.CreateQueryWindow(windowSize, sortDimension, sortOrder, queryFilter, 0);
				allCount = tmDirectEditHandler.GetAllCountStoredOnClient();
				position = 0;
				JobInfo.MaxGlobalProgress = JobInfo.MaxProgress = allCount;
				base.WriteBody();
			}
			finally
			{
				TMDirectEditHelper.UnInitTMDirectEditHandler(info, tmDirectEditHandler);
				tmDirectEditHandler = null;
			}

			JobInfo.LogInfo(CommonProgressTexts.Done);
		}
	}
}
