using RentaZo.CoreStructures;

namespace RentaZo.DocConverters.TTX
{
    /// <summary>
    /// The translation states (TranslationStates values) by which the TTX export sets a raw unit's Origin.
    /// </summary>
    internal static class Constants
    {
        internal static class TransStatus
        {
            public const ushort Reserved = TranslationStates.NotStarted;
            public const ushort Confirmed = TranslationStates.ManuallyConfirmed;
            public const ushort Proofread = TranslationStates.Proofread;
        }
    }
}
