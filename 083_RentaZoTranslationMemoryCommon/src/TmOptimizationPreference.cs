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
    Fast,
    // 136's repository wizard page (setTMProperties): its track bar's three notches, from faster lookup to more fuzzy hits.
    FastestLookup = Fast, TradeOff = Mixed, MostFuzzies = Recall,
    // 227's TMService (the older engine's names): Big stores all segments, FastLookup as few as possible, Normal balances, FastEditing applies none.
    Big = Recall, FastLookup = Fast, Normal = Mixed, FastEditing = None
}
