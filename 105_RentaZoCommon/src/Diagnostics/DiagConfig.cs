namespace RentaZo.Common.Diagnostics
{
	/// <summary>
	/// Diagnostic switches, read once from the application's appSettings
	/// ("Diag.LockMonitorEnabled", "Diag.CaptureServerProjectSaveStack", "Diag.DesktopDocSyncDumpEnabled"); off when not set.
	/// </summary>
	public class DiagConfig
	{
		public static readonly DiagConfig Instance = new DiagConfig();

		private DiagConfig()
		{
			LockMonitorEnabled_Effective = Model.FeatureFlags.IsFlagEnabled("Diag.LockMonitorEnabled");
			CaptureServerProjectSaveStack_Effective = Model.FeatureFlags.IsFlagEnabled("Diag.CaptureServerProjectSaveStack");
			DesktopDocSyncDumpEnabled_Effective = Model.FeatureFlags.IsFlagEnabled("Diag.DesktopDocSyncDumpEnabled");
		}

		public bool LockMonitorEnabled_Effective { get; set; }

		public bool CaptureServerProjectSaveStack_Effective { get; set; }

		/// <summary>
		/// Whether the server's document sync (237's ServerDocumentSyncJob) dumps each desktop document sync with split or
		/// joined rows (105's DesktopDocSyncDump, which 120's DesktopDocSyncTest reads back).
		/// </summary>
		public bool DesktopDocSyncDumpEnabled_Effective { get; set; }
	}
}
