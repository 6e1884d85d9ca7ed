/*
 * Exposes a single public integer constant, CurrentVersion, whose value is one.
 */
namespace RentaZo.Muse
{
    public static class MuseVersions
    {
        public const int CurrentVersion = 1;
    }
}
