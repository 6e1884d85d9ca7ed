using LicenseColumnKey = RentaZo.Activator.Common.LicenseColumnKey;
using static RentaZo.Activator.Common.LicenseColumnKey;

namespace RentaZo.ActivatorGUI
{
    /// <summary>
    /// Each schema lists columns in display order. The without-expiry variants equal their
    /// with-expiry twins minus Expiry only, so column changes must go into both. Client schemas
    /// keep ServerExpiry even when Expiry is hidden. These arrays are public and mutable, so a
    /// write changes every list that uses them.
    /// </summary>
    public static class LicenseListSchema
    {
        /// <summary>License list schema for server-like products with expiry column.</summary>
        public static readonly LicenseColumnKey[] ServerWithExpiry =
        {
            Product,
            Version,
            Edition,
            Validity,
            Expiry,
            Description,
            LicensedProduct,
        };

        /// <summary>License list schema for server-like products without expiry column.</summary>
        public static readonly LicenseColumnKey[] ServerWithoutExpiry =
        {
            Product,
            Version,
            Edition,
            Validity,
            Description,
            LicensedProduct,
        };

        /// <summary>License list schema for client-like products with expiry column.</summary>
        public static readonly LicenseColumnKey[] ClientWithExpiry =
        {
            Product,
            Version,
            Edition,
            Validity,
            Expiry,
            Description,
            ServerExpiry,
            ELMUrl,
        };

        /// <summary>License list schema for client-like products without expiry column.</summary>
        public static readonly LicenseColumnKey[] ClientWithoutExpiry =
        {
            Product,
            Version,
            Edition,
            Validity,
            Description,
            ServerExpiry,
            ELMUrl,
        };
    }
}
