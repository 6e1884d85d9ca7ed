/*
 * Supplies ready-made LSC option values. None yields null, and CreateUnrestricted builds options
 * with every minimum at ushort.MaxValue and both show flags switched on.
 */
using RentaZo.CoreStructures;

namespace RentaZo.TranslationMemory.Common
{
    public static class LscOptionsFactory
    {
        /// <summary>
        /// Null factory method, starts none existence, for subsequent repeatable aggregation.
        /// </summary>
        public static LSCOptions None
        {
            get
            {
                // Callers get null rather than an options object, so a lookup built with None
                // carries no LSC options.
                return null;
            }
        }

        public static LSCOptions CreateUnrestricted()
        {
            return new LSCOptions()
            {
                MinHitCount = ushort.MaxValue,
                MinLengthAlfaChars = ushort.MaxValue,
                MinLengthAsianChars = ushort.MaxValue,
                MinLengthWords = ushort.MaxValue,
                ShowRareFragments = true,
                ShowShortFragments = true
            };
        }
    }
}
