namespace RentaZo.Translation
{
    using System;
    using Bridarix.Utils;

    // Written from its caller (242's DocumentChangeInfo, which names the changed document by the data's
    // DocumentNameOnServer): in no part. The older model keeps that name in DocumentOriginServer (177's older
    // TranslationDocument.DocumentNameOnServer reads and writes that field too).
    public partial class TranslationDocData
    {
        public string DocumentNameOnServer { get => DocumentOriginServer; set => DocumentOriginServer = value; }

        // Written from 238's TranslationDocumentDAL (Save stamps the name and project before the server's serialiser saves the
        // data): the older model keeps the server's URL and the document's name on the server in one field (DocumentOriginServer,
        // above), so the name is kept there when one is given (as DocumentChangeInfo reads it), else the URL.
        public void SetOnlineData(string serverUrl, string docName, Guid serverProjectGuid)
        {
            DocumentOriginServer = String.IsNullOrEmpty(docName) ? serverUrl : docName;
            DocumentProjectIdOnServer = serverProjectGuid;
        }

        // Written from 238's TranslationDocumentDAL (ChangeDocumentStatus writes back the revision the server's header save
        // returns): the document's last modification in the server's database.
        public TimeStamp RentaZoRevisionDate { get => LastModifiedInServerDB; set => LastModifiedInServerDB = value; }
    }
}
