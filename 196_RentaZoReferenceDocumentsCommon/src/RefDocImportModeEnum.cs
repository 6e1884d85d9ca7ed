namespace RentaZo.ReferenceDocuments.Common
{
    public enum RefDocImportModeEnum
    {
        Normal = 0,
        ImportAs,
        Bilingual,
        ImportFolder,
        Binary
    }
}
