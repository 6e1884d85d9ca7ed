namespace RentaZo.Translation
{
    // Written from its caller (242's DocumentChangeInfo, which names the changed document by the data's
    // DocumentNameOnServer): in no part. The older model keeps that name in DocumentOriginServer (177's older
    // TranslationDocument.DocumentNameOnServer reads and writes that field too).
    public partial class TranslationDocData
    {
        public string DocumentNameOnServer { get => DocumentOriginServer; set => DocumentOriginServer = value; }
    }
}
