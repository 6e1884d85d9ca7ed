using System;

namespace Bridarix.Utils
{
	public static class Is64BitOS
	{
		public static bool IsProcess64Bit
		{
			get { return Environment.Is64BitProcess; }
		}

		// Whether the operating system is 64-bit (MWH picks its platform DLL by it).
		public static bool YesOrNo
		{
			get { return Environment.Is64BitOperatingSystem; }
		}
	}
}
