namespace RentaZo.TranslationMemory.Common
{
    /// <summary>
    /// What the TM duplicate filter does with the duplicates it finds (stored as an int in
    /// LookupSettings.TMDuplDeleteOrMerge, whose default 2 is merging).
    /// </summary>
    public enum TMDuplRemovalStrategy
    {
        MarkForDeletion = 1,
        MarkForMerging = 2
    }
}
