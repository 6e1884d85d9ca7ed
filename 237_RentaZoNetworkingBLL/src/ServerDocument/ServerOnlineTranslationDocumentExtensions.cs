using Bridarix.Utils;
using RentaZo.Networking.DAL;
using RentaZo.Translation;

namespace RentaZo.Networking.BLL.ServerDocument
{
    /// <summary>
    /// (In no part; written from its caller, ServerDocumentSyncJob, which saves an open document after it committed a user's
    /// changes to it, in the transaction of the whole sync, and then hands the document's new revision time stamp to the client.)
    /// </summary>
    internal static class ServerOnlineTranslationDocumentExtensions
    {
        /// <summary>
        /// Writes the rows changed in the open document (the caller holds its writer lock) through 238's TranslationDocumentDAL in
        /// the caller's transaction: each changed row is stamped with the server time of this save first (so that a later sync of
        /// another copy finds it newer than its own), then the whole document when a full save is needed (rows were replaced),
        /// else the rows from the first to the last changed one; a user who is no proofreader does not change the proofread marks
        /// of the stored rows. The data's LastModifiedInServerDB becomes the document's new revision time stamp.
        /// </summary>
        public static void SaveLiveDocument(this ServerOnlineTranslationDocument document, bool userIsProofreader, TransactionAndConnectionScope transaction)
        {
            TranslationDocData data = document.Document._data;
            TimeStamp saveTime = TimeStamp.UtcNow;
            int firstChanged = -1, lastChanged = -1;
            for (int row = 0; row < data.FullRowCount; row++)
            {
                if (!data.IsRowDirty(row))
                    continue;
                data._translationStatusCollection[row].LastModifiedTime = saveTime;
                if (firstChanged < 0)
                    firstChanged = row;
                lastChanged = row;
            }

            if (data.fullSaveNeeded)
            {
                TranslationDocumentDAL.Save(data, document.ServerProjectGuid, document.DocumentName, transaction);
                data.fullSaveNeeded = false;
            }
            else if (firstChanged >= 0)
            {
                int length = lastChanged - firstChanged + 1;
                TranslationDocumentDAL.SaveRows(data, document.ServerProjectGuid, document.DocumentName, firstChanged, length, length, firstChanged,
                    userIsProofreader, transaction);
            }
            else
            {
                return;
            }

            for (int row = firstChanged; row >= 0 && row <= lastChanged; row++)
                data._translationStatusCollection[row].dirty = false;
            document.Document.DataAccessor.ClearDirtyBounds();
            document.UpdateLastUsedTime();
        }
    }
}
