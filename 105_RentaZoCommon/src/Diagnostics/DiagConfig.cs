namespace RentaZo.Common.Diagnostics
{
	/// <summary>
	/// Diagnostic switches, read once from the application's appSettings
	/// ("Diag.LockMonitorEnabled", "Diag.CaptureServerProjectSaveStack"); off when not set.
	/// </summary>
	public class DiagConfig
	{
		public static readonly DiagConfig Instance = new DiagConfig();

		private DiagConfig()
		{
			LockMonitorEnabled_Effective = Model.FeatureFlags.IsFlagEnabled("Diag.LockMonitorEnabled");
			CaptureServerProjectSaveStack_Effective = Model.FeatureFlags.IsFlagEnabled("Diag.CaptureServerProjectSaveStack");
		}

		public bool LockMonitorEnabled_Effective { get; set; }

		public bool CaptureServerProjectSaveStack_Effective { get; set; }
	}
}
