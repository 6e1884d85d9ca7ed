using System.Diagnostics;

namespace Bridarix.Utils
{
	public static class DesignHelper
	{
		private static bool? isDesigning;

		/// <summary>
		/// True when running inside the Visual Studio designer; worked out once per process.
		/// </summary>
		public static bool IsDesigning()
		{
			if (isDesigning == null)
				isDesigning = Process.GetCurrentProcess().ProcessName == "devenv";
			return isDesigning.Value;
		}
	}
}
