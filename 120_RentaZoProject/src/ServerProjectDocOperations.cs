/*
 * Client-side operations on documents of a server project. ExportDocuments maps the server-project
 * export and path modes to the export controller's modes. For bilingual export it asks the user
 * for options and narrows the document list, then hands over to
 * ServerProjectTranslationDocExportController. GetDocumentFromServer downloads a document's data
 * and wraps it in a translation document and a record, reusing a client-side document when one is
 * given. DownloadTranslationDocData is the chunked download both paths share: it starts a transfer
 * on the server document manager, pulls the bytes into memory piece by piece and deserializes
 * them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Common.Interfaces;
using RentaZo.Common.Data;
using RentaZo.ApplicationFramework;
using RentaZo.Translation;
using RentaZo.Translation.Properties;
using RentaZo.Networking.Common.ServerDocument;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.DocConverterFramework;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Common.Security;
using Belikov.GenuineChannels.GenuineTcp;
using Belikov.GenuineChannels.GenuineExceptions;
using IServerDocumentManager = RentaZo.Networking.Common.ServerDocument.IServerDocumentManager;
// The older document record: a project document's record is ProjectTranslationDocumentInfo.
using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo;
using SerializationHelper = Bridarix.Utils.SerializationHelper;
// The export modes are the export controller's (NotSpecified, the plain export, is Normal now).
using ExportModeEnum = RentaZo.Project.TranslationDocExportController.ExportModeEnum;
using InfoState = RentaZo.Networking.Common.InfoState;

namespace RentaZo.Project
{
    public static class ServerProjectDocOperations
    {
        public static void ExportDocuments(
            Form ownerForm, 
            ServerProjectTranslationDocInfoCollection documents,
            ServerProjectDetailedInfo spdi,
            ServerProjectDocument serverProjectDocument,
            ExportModeEnumSP exportMode,
            ExportPathModeSP exportPathMode)
        {
            // Stays null for plain export; only the bilingual branch fills it, from the dialog's
            // options.
            BiLingualExportOption bilingualExportOption = null;
            ExportModeEnum exportModeConverted;
            switch (exportMode)
            {
                // Plain export needs no dialog and keeps every document in the list.
                case ExportModeEnumSP.Normal:
                    exportModeConverted = ExportModeEnum.Normal;
                    break;
                case ExportModeEnumSP.Bilingual:
                    List<Guid> selectedDocGuids = new List<Guid>();
                    bool showColumnOption = false;
                    List<String> targetLanguages = new List<string>();
                    List<IExportableDocumentInfo> docInfos = new List<IExportableDocumentInfo>();
                    foreach (ServerProjectTranslationDocInfo dinfo in documents)
                    {
                        // Any document whose original file is not .rtf or .doc makes the dialog
                        // show its column option; e.g. a single .docx among .rtf files is enough.
                        string extension = Path.GetExtension(dinfo.OriginalPath).ToLower(CultureInfo.InvariantCulture);
                        if (extension != ".rtf" && extension != ".doc")
                            showColumnOption = true;
                        // Distinct target languages are collected so the dialog can learn whether
                        // more than one is involved.
                        if (!targetLanguages.Contains(dinfo.TargetLangCode))
                            targetLanguages.Add(dinfo.TargetLangCode);
                        // The dialog takes the documents' records (IExportableDocumentInfo), made from the server's.
                        docInfos.Add(ServerProjectDocumentRecord.Create(dinfo.DocumentGuid, dinfo, dinfo.NumOfRows));
                    }

                    // The dialog receives the project's source language, whether more than one
                    // document and more than one target language are involved, and the records
                    // built above.
                    BiLingualExportOptionForm dlg = new BiLingualExportOptionForm(spdi.ServerProjectInfo.LanguagePair.Source.LangCode, documents.Count > 1, false, showColumnOption, targetLanguages.Count > 1, docInfos);
                    // Cancelling the dialog ends the export with nothing exported.
                    if (dlg.ShowDialog() != DialogResult.OK)
                        return;
                    // The concrete export mode comes from the dialog, so the bilingual case can
                    // end in any mode the dialog offers.
                    exportModeConverted = dlg.Options.ExportMode;
                    bilingualExportOption = dlg.Options;
                    foreach (IExportableDocumentInfo dinfo in dlg.ExportableDocumentInfos)
                        selectedDocGuids.Add(dinfo.DocumentInfo.DocumentGuid);
                    // Documents not chosen in the dialog are removed from the caller's collection
                    // itself; walking backward keeps the indexes still to be visited valid after
                    // each RemoveAt.
                    for (int i = documents.Count - 1; i >= 0; i--)
                    {
                        if (!selectedDocGuids.Contains(documents[i].DocumentGuid))
                            documents.RemoveAt(i);
                    }
                    break;
                default:
                    // Any other server-project mode is rejected before anything is exported.
                    throw new NotSupportedException();
            }
            {
                TranslationDocExportController.ExportPathMode exportPathModeConverted;
                switch (exportPathMode)
                {
                    case ExportPathModeSP.StoredPath:
                        exportPathModeConverted = TranslationDocExportController.ExportPathMode.StoredPath;
                        break;
                    case ExportPathModeSP.Dialog:
                        exportPathModeConverted = TranslationDocExportController.ExportPathMode.Dialog;
                        break;
                    default:
                        throw new NotSupportedException();
                }

                // The controller always asks for file names, and the server URL from the project
                // details serves as the server name for its remote calls.
                ServerProjectTranslationDocExportController.Export(
                    ownerForm,
                    documents,
                    spdi.ServerProjectInfo,
                    serverProjectDocument,
                    spdi.ServerURL,
                    exportModeConverted,
                    exportPathModeConverted,
                    TranslationDocExportController.AskFileNameBegavior.Always,
                    bilingualExportOption);
            }
        }
        /// <summary>
        /// Gets the document from server
        /// </summary>
        public static TranslationDocInfo GetDocumentFromServer(ServerProjectTranslationDocInfo sptdi, string serverAddress, Guid serverProjectGuid, TranslationDocument clientVersionDocument)
        {
            // Both managers are reached through the remoting helper at serverAddress; the project
            // manager is used only to read the project's source language.
            IServerDocumentManager serverDocManager =
                    (IServerDocumentManager)RemotingClientHelper.Instance.GetObject(typeof(IServerDocumentManager), serverAddress, "ServerDocumentManager");
            IServerProjectManager serverProjManager =
                (IServerProjectManager)RemotingClientHelper.Instance.GetObject(typeof(IServerDocumentManager), serverAddress, "ServerProjectManager");
            string projectSourceLanguage = serverProjManager.GetServerProjectInfo(serverProjectGuid).SourceLangCode;
            
            // The older states Existing and ExistingNotLoaded (a document the server holds, loaded on the client or not) are
            // every state but New (added on the client, not uploaded yet).
            if (sptdi.InfoState != InfoState.New)
            {
                TranslationDocData docData = DownloadTranslationDocData(serverDocManager, serverAddress, serverProjectGuid, sptdi.DocumentGuid, sptdi.Name, sptdi.TargetLangCode, null);
                // The older record (CreateNew with the document's guid, then its name, language pair, paths and row count
                // set, and Valid) is made at once from the current document info's parts, with the downloaded document's
                // row count: it holds the target language; the source language is the project's (projectSourceLanguage).
                TranslationDocument downloadedDocument;

                // With no client document, a new one is made for the target language; otherwise
                // the given document has its data replaced in place and is returned as the
                // downloaded one.
                if (clientVersionDocument == null)
                {
                    downloadedDocument = new TranslationDocument(sptdi.TargetLangCode);
                    downloadedDocument.Data = docData;
                }
                else
                {
                    downloadedDocument = clientVersionDocument;
                    clientVersionDocument.ReplaceDataWithServerSideData(docData);
                }

                downloadedDocument.Name = sptdi.Name;
                // The record's row count is the downloaded document's segment count, not the
                // NumOfRows the server info carries.
                TranslationDocInfo gotDocInfo = ServerProjectDocumentRecord.Create(sptdi.DocumentGuid, sptdi, downloadedDocument.SegmentCount);
                gotDocInfo.Document = downloadedDocument;
                return gotDocInfo;
            }
            else
            {
                // A document in state New exists only on the client, so there is nothing to
                // download.
                throw new ApplicationException("This document has not been uploaded to the server yet.");
            }
        }
        public static TranslationDocData DownloadTranslationDocData(
            IServerDocumentManager serverDocManager,
            string serverUrl,
            Guid projectId,
            Guid documentGuid,
            string documentName,
            string documentTargetLang,
            ProgressForm progressForm
            )
        {
            // The whole transfer runs under a long-timeout invocation context, which is disposed
            // once the data is deserialized or an exception leaves the block.
            using (RemotingInvocationContext ric = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Long))
            {
                long docDataLength;
                // Starting the transfer reports the total size; the memory stream is pre-sized to
                // it and the progress bar uses it as its maximum.
                serverDocManager.BeginGetTranslationDocumentData(projectId, documentGuid, out docDataLength);
                MemoryStream ms = new MemoryStream((int)docDataLength);

                if (progressForm != null)
                {
                    progressForm.SafeSetProgressesAndMaxProgress((int)docDataLength, 0);
                    progressForm.SafeAppendLine(string.Format(RentaZoResourceManager.Instance.GetString("Common.Downloading"), string.Format("{0} ({1})", documentName, documentTargetLang)));
                }

                // start GetTranslationDocumentDataChunk loop, write chunks to memory
                byte[] buffer = null;
                // read is the byte count of the last chunk, retry the failures still allowed for
                // the current chunk, and offset the position of the next chunk in the data.
                int read = 0;
                int retry = 3;
                long offset = 0;
                do
                {
                    try
                    {
                        buffer = null;
                        // Chunks of up to 65536 bytes are requested at the running offset; e.g.
                        // 150000 bytes arrive as 65536, 65536 and 18928, and the fourth call
                        // returns 0, which ends the loop.
                        read = serverDocManager.GetTranslationDocumentDataChunk(65536, out buffer, offset);
                    }
                    catch (ServerDidNotReply)
                    {
                        // Up to three consecutive ServerDidNotReply failures are handled: retry
                        // drops from 3 to 2 to 1, and the third failure brings it to 0 and is
                        // rethrown.
                        if (--retry <= 0)
                            throw;
                        // Setting read to 1 keeps the loop condition true, so the same offset is
                        // requested again; continue skips both the write and the retry reset.
                        read = 1;
                        continue;
                    }
                    if (read > 0)
                    {
                        ms.Write(buffer, 0, read);
                        offset += read;
                        if (progressForm != null)
                        {
                            progressForm.SafeSetProgressesAndMaxProgress((int)docDataLength, (int)offset);
                        }
                    }
                    // A successful call restores the full three retries for the next chunk.
                    retry = 3;
                }
                while (read > 0);

                if (progressForm != null)
                {
                    progressForm.SafeAppendLine(RentaZoResourceManager.Instance.GetString("Common.Done"));
                }

                // Writing left the position at the end, so the stream is rewound before the whole
                // buffer is deserialized as one TranslationDocData.
                ms.Seek(0, SeekOrigin.Begin);
                TranslationDocData data = (TranslationDocData)SerializationHelper.DeserializeFromMemory(ms);
                return data;
            }
        }
    }
}
