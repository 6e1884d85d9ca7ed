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
	}
}
