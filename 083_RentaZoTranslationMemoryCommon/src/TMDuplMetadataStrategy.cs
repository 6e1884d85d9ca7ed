namespace RentaZo.TranslationMemory.Common
{
    /// <summary>
    /// Which metadata a merged duplicate keeps (stored as an int in
    /// LookupSettings.TMDuplMetaMasterOrConcatenate, whose default 1 is the main entry's).
    /// </summary>
    public enum TMDuplMetadataStrategy
    {
        KeepMainOnly = 1,
        ConcatenateAll = 2
    }
}
