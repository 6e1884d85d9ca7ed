/*
 * Declares one public integer constant, CurrentVersion, set to 1, for other code to read.
 */
namespace RentaZo.Muse.Common
{
    public static class MuseVersions
    {
		public const int CurrentVersion = 1;
    }
}
