namespace Bridarix.Utils.Threading
{
	/// <summary>
	/// Names of machine-wide synchronization objects.
	/// </summary>
	public static class NamedSystemLock
	{
		/// <summary>
		/// The Global\ prefix puts the object in the global namespace, so every session sees it.
		/// </summary>
		public static string GetSyncObjectNameWithGlobalPrefix(string name)
		{
			return @"Global\" + name;
		}
	}
}
