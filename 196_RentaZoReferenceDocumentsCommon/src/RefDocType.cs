namespace RentaZo.ReferenceDocuments.Common
{
    public enum RefDocType
    {
        Bilingual = 1,
        Monolingual = 2,
        Alignment = 3,
        Binary = 4,
        // 113's review documents: an alignment of a translation with its reviewed text, stored and opened as one
        MonolingualReview = Alignment
    }
}
