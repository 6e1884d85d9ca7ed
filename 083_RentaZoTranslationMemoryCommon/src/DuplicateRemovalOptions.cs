namespace RentaZo.TranslationMemory.Common
{
    /// <summary>
    /// Which duplicates a query window leaves out; None keeps every entry.
    /// </summary>
    public enum DuplicateRemovalOptions : uint
    {
        None = 0
    }
}
