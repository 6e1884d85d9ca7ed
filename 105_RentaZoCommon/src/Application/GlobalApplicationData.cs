namespace RentaZo.Common.Application
{
	/// <summary>
	/// The older name callers use for two program-wide values: whether a user can answer dialogs
	/// (AppDefines) and the configured batch size (AppConfigData).
	/// </summary>
	public static class GlobalApplicationData
	{
		public static bool RunningInNonInteractiveEnvironment
		{
			get { return AppDefines.RunningInNonInteractiveEnvironment; }
		}

		public static int BatchSize
		{
			get { return AppConfigData.BatchSize; }
		}

		/// <summary>
		/// Whether import and export run on the server side: the application (108's AppBase) records its
		/// ServerSideImportExport here, for the parts below it (082's older ConvertController).
		/// </summary>
		public static bool ServerSideImportExport { get; set; }
	}
}
