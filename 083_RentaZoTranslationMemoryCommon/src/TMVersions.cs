/*
 * Holds the current memory version number as a compile-time constant.
 */
namespace RentaZo.TranslationMemory.Common
{
	public static class TMVersions
	{
		/// <summary>
		/// Because it is a const, the value is copied into callers when they are compiled.
		/// </summary>
		public const int CurrentVersion = 5;
	}
}
