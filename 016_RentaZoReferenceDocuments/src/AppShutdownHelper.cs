/*
 * Holds a process-wide flag that, once set by SignalShuttingDown, is never cleared again.
 */
namespace RentaZo.ReferenceDocuments
{
	public static class AppShutdownHelper
	{
		private static bool isShuttingDown;

		public static void SignalShuttingDown()
		{
			isShuttingDown = true;
		}

		public static bool IsShuttingDown
		{
			get { return isShuttingDown; }
		}
	}
}
