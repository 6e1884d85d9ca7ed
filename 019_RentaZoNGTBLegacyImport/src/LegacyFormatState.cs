using RentaZo.NGTB.LegacyImport.Internal;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.LegacyImport
{
    /// <summary>
    /// Declared startup state of a legacy termbase folder.
    /// </summary>
    public enum LegacyFormatState
    {
        /// <summary>
        /// States a legacy folder can report before migration.
        /// </summary>
        Empty,

        V0,

        V2,

        InProgressOrFailed,
    }
}
