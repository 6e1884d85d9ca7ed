using System.Diagnostics;

namespace RentaZo.Common
{
	/// <summary>
	/// Some methods to make life with the Visual Studio designer easier
	/// </summary>
	public static class DesignHelper
	{
		static bool isDesignModeSet = false;
		static bool isDesigning = false;

		public static bool IsDesigning()
		{
			// The process name is read only on the first call; later calls return the cached
			// answer.
			if (isDesignModeSet == false)
			{
				Process process = Process.GetCurrentProcess();
				isDesigning = process.ProcessName == "devenv";
				isDesignModeSet = true;
			}
			return isDesigning;
		}
	}
}
