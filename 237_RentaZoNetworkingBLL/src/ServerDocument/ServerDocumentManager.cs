using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.BLL.ServerProject;
using RentaZo.Networking.DAL;

namespace RentaZo.Networking.BLL.ServerDocument
{
    /// <summary>
    /// (In no part of the first commit; written from its callers, ServerProjectManager, ServerProjectModificationJob and the online document jobs.) The server's
    /// manager of the documents of its projects: only the members its built callers use, on 238's data access.
    /// </summary>
    public partial class ServerDocumentManager
    {
        private static readonly ServerDocumentManager instance = new ServerDocumentManager();

        /// <summary>
        /// The one instance the server works with.
        /// </summary>
        public static ServerDocumentManager Instance
        {
            get { return instance; }
        }

        private ServerDocumentManager()
        {
        }

        /// <summary>
        /// (Written from ServerOnlineTranslationDocument.Key.) The key of an open document in the server's document cache: the
        /// project's and the document's guids (both non-empty, so no two documents share a key).
        /// </summary>
        public static string GetDocumentKey(Guid serverProjectGuid, Guid documentGuid)
        {
            return serverProjectGuid.ToString("N") + "/" + documentGuid.ToString("N");
        }

        /// <summary>
        /// Throws unless the project exists, is not closed and the caller may connect to it (what a client working on the
        /// project's documents online needs).
        /// </summary>
        public static void CheckBasicAccessToProjectForOnlineProject(Guid serverProjectGuid)
        {
            ServerProjectManager.ValidateProject(serverProjectGuid, true, true);
        }

        /// <summary>
        /// Removes the documents of a project being deleted, with their rows, within the caller's transaction.
        /// </summary>
        public void DeleteProject(Guid serverProjectGuid)
        {
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateTracked())
            {
                List<Document> documents = dtx.Documents.Where(d => d.ProjectGuid == serverProjectGuid).ToList();
                foreach (Document document in documents)
                {
                    dtx.DocSegments.DeleteAllOnSubmit(document.DocSegments);
                }

                dtx.Documents.DeleteAllOnSubmit(documents);
                dtx.SubmitChanges();
            }
        }

        /// <summary>
        /// (Written from ServerDocStatusChangeNotificationJob, which works out the project's status before and after a document's
        /// change.) How many of the project's documents are in each work state (a row without a status byte is in progress, as
        /// 238's ServerProjectDAL reads it).
        /// </summary>
        public void GetDocumentStatusesInProject(Guid serverProjectGuid, out int translationInProgress, out int translationFinished, out int proofreadingFinished)
        {
            List<byte?> statuses;
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateForSelect())
            {
                statuses = dtx.Documents.Where(d => d.ProjectGuid == serverProjectGuid).Select(d => d.DocumentStatus).ToList();
            }

            translationFinished = statuses.Count(st => st == (byte)RentaZo.Common.DocumentStatus.TranslationFinished);
            proofreadingFinished = statuses.Count(st => st == (byte)RentaZo.Common.DocumentStatus.ProofreadingFinished);
            translationInProgress = statuses.Count - translationFinished - proofreadingFinished;
        }

        /// <summary>
        /// (Written from ServerProjectModificationJob, which deletes the documents taken off a project before the document list's
        /// changes are written.) Removes one document of the project with its rows, within the caller's transaction; a document
        /// already gone is no error.
        /// </summary>
        public void DeleteDocument(Guid serverProjectGuid, Guid documentGuid)
        {
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateTracked())
            {
                List<Document> documents = dtx.Documents.Where(d => d.ProjectGuid == serverProjectGuid && d.DocumentGuid == documentGuid).ToList();
                foreach (Document document in documents)
                {
                    dtx.DocSegments.DeleteAllOnSubmit(document.DocSegments);
                }

                dtx.Documents.DeleteAllOnSubmit(documents);
                dtx.SubmitChanges();
            }
        }

        /// <summary>
        /// (Written from ServerProjectModificationJob, the last step of a project save within its transaction.) Brings the
        /// project's documents in line with the saved project: the documents of target languages the project no longer has are
        /// removed with their rows. The project's folder and the caller's scope are the save's own (the documents' rows are
        /// written within it).
        /// </summary>
        public void ApplyServerProjectChanges(ServerProjectDetailedInfo spdi, string projectDir, TransactionAndConnectionScope scope)
        {
            string[] targetLangCodes = spdi.ServerProjectInfo.TargetLangCodes;
            if (targetLangCodes == null)
            {
                return;
            }

            Guid serverProjectGuid = spdi.ServerProjectInfo.Guid;
            using (RentaZoServerDtx dtx = RentaZoServerDtx.CreateTracked())
            {
                List<Document> documents = dtx.Documents.Where(d => d.ProjectGuid == serverProjectGuid).ToList()
                    .Where(d => !targetLangCodes.Contains(d.TargetLang)).ToList();
                foreach (Document document in documents)
                {
                    dtx.DocSegments.DeleteAllOnSubmit(document.DocSegments);
                }

                dtx.Documents.DeleteAllOnSubmit(documents);
                dtx.SubmitChanges();
            }
        }

        /// <summary>
        /// (Written from ServerProjectModificationJob, after a save's transaction.) Deletes the uploaded files (in the project's
        /// folder, under the document's name) of the given documents that no target language of the project holds any more.
        /// </summary>
        public void DeleteDocFilesForWhichNoTargetLangExists(Guid serverProjectGuid, string serverProjectName, string[] docNames)
        {
            if (docNames == null || docNames.Length == 0)
            {
                return;
            }

            HashSet<string> stillThere = new HashSet<string>(ServerProjectDAL.ListDocNamesThatExistForTargetLang(serverProjectGuid, docNames));
            string projectDir = Path.GetFullPath(ServerProjectManager.Instance.GetProjectDir(serverProjectName));
            foreach (string docName in docNames.Distinct().Where(n => !string.IsNullOrEmpty(n) && !stillThere.Contains(n)))
            {
                string filePath = Path.GetFullPath(Path.Combine(projectDir, docName));
                // Only a file within the project's folder is deleted.
                if (filePath.StartsWith(projectDir.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)
                    && File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
        }
    }
}
