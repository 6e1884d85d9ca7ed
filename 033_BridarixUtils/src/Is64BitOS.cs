using System;

namespace Bridarix.Utils
{
	public static class Is64BitOS
	{
		public static bool IsProcess64Bit
		{
			get { return Environment.Is64BitProcess; }
		}
	}
}
