using System;
using RentaZo.Common.AsyncWorkUnit;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	/// The server's summary of one work unit, as the desktop API's PersistentWorkUnitManager (167)
	/// receives it for the ids it asks about (GetWorkUnitSummary) and copies for its callers.
	/// </summary>
	[Serializable]
	public class ManualProcessSummaryModel
	{
		/// <summary>
		/// The work unit summarized.
		/// </summary>
		public Guid WorkUnitId { get; set; }

		/// <summary>
		/// Where the work unit is in its run.
		/// </summary>
		public PersistentWorkUnitMeta.Statuses Status { get; set; }
	}
}
