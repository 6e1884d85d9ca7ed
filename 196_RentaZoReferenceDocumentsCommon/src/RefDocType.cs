namespace RentaZo.ReferenceDocuments.Common
{
    public enum RefDocType
    {
        Bilingual = 1,
        Monolingual = 2,
        Alignment = 3,
        Binary = 4
    }
}
