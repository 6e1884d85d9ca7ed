/*
 * Integer codes 0 to 3 for update modes, kept as constants rather than an enum.
 */
namespace RentaZo.Networking.Common.Security
{
    public static class UpdateModes
    {
        public const int None = 0;
        public const int AddIfMissing = 1;
        public const int Overwrite = 2;
        public const int Exclude = 3;
    }
}
