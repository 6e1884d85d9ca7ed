using System;

namespace RentaZo.TranslationMemory.Common
{
    /// <summary>
    /// Options of a query window, passed to the engine as the duplicate removal options.
    /// </summary>
    [Flags]
    public enum WindowQueryFlags : uint
    {
        None = 0,
        DisableDuplicateHitRemoval = 1
    }
}
