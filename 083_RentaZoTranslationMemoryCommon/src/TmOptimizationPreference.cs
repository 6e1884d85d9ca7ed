using System;

namespace RentaZo.TranslationMemory.Common;

[Serializable]
public enum TMOptimizationPreference
{
    /// <summary>
    /// Values are implicit 0-3; reordering changes the meaning of stored settings.
    /// </summary>
    None,
    Recall,
    Mixed,
    Fast
}
