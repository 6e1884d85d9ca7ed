namespace RentaZo.TranslationMemory.Common
{
    /// <summary>
    /// Which modification date a merged duplicate keeps (stored as an int in
    /// LookupSettings.TMDUplDateMasterOrCurrent, whose default 1 is the main entry's date).
    /// </summary>
    public enum TMDuplModifDateStrategy
    {
        KeepMainDate = 1,
        UseCurrentDate = 2
    }
}
