using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project;
using RentaZo.Project.ImportExport;
using IDocumentInfo = RentaZo.CoreStructures.IDocumentInfo;
using ImportTask = RentaZo.DocConverterFramework.Sdk.ImportTask;
using ServerTranslationDocument = RentaZo.Networking.BLL.ServerDocument.ServerOnlineTranslationDocument;

namespace RentaZo.Networking.BLL.ServerProject
{
    public partial class ServerProjectTranslationDocImportOnServerController
    {
        /// <summary>
        /// (In no file; written from its callers, the two Execute methods, and from the fields the controller reads.) Imports
        /// the files (each name ends with a separator and a GUID: GetDocName) into the server project for the given target
        /// languages (into each of them when there are several), with the filter settings XML when one is given, in the
        /// caller's thread with no GUI, as the server's export controller runs: the results are in ImportResults when the
        /// constructor returns. The caller disposes the controller (it holds the documents' writer locks and a work folder).
        /// </summary>
        protected ServerProjectTranslationDocImportOnServerController(ImportModeEnumSP importMode, ServerProjectInfo serverProjectInfo,
            ServerProjectTranslationDocInfo[] exitingProjectDocInfos, string[] filePaths, string[] targetLangCodes, string filterXmlSttingsString)
            : base(null, null, getImportModeFromSPEnum(importMode), serverProjectInfo, new ServerProjectNameProvider(serverProjectInfo),
                serverProjectInfo.SourceLangCode, targetLangCodes, null, filePaths, null, null)
        {
            this.importModeSP = importMode;
            this.serverProjectInfo = serverProjectInfo;
            this.exitingProjectDocInfos = new List<ServerProjectTranslationDocInfo>(exitingProjectDocInfos ?? new ServerProjectTranslationDocInfo[0]);
            this.removedDocInfos = new List<ServerProjectTranslationDocInfo>();
            this.documents = new Dictionary<Guid, ServerTranslationDocument>();
            this.documentLocksHeld = new Dictionary<Guid, IDisposable>();
            this.filterXmlConfigString = filterXmlSttingsString;
            this.guidLength = Guid.Empty.ToString().Length;
            // The bilingual importers work in the project's directory (createBilingualImporter): the server project's own when
            // the record names none.
            if (string.IsNullOrEmpty(serverProjectInfo.ProjectDirectory))
                serverProjectInfo.ProjectDirectory = ServerProjectManager.Instance.GetProjectDir(serverProjectInfo.Name);
            this.workDir = Path.Combine(workBaseDir, Guid.NewGuid().ToString());
            Directory.CreateDirectory(this.workDir);
            try
            {
                this.ExecInCallersThread = true;
                run();
            }
            catch (Exception)
            {
                // Disposed before rethrowing (the locks taken so far released, the work folder deleted), so the finalizer
                // does not throw for an object the caller never received.
                this.Dispose();
                throw;
            }
        }

        /// <summary>
        /// (120's base declares it abstract.) No file is taken for an existing document of the project: the server does not
        /// reimport documents (PrepareRemoveDocument refuses to remove any outside a bilingual import, and no one answers the
        /// overwrite question), each file comes in as a new document under a unique name (uniqueDocumentName).
        /// </summary>
        protected override bool CheckExistingTranslationDocument(string fileName, out List<IDocumentInfo> docinf)
        {
            docinf = new List<IDocumentInfo>();
            return false;
        }

        /// <summary>
        /// (120's base declares it abstract; written from this controller's own storing: SaveDocument's branch for the new
        /// document, and AddTranslationInfo, which reads the stored record's document, file path and export path.) The rows of
        /// the converted file are made the older in-memory document the server keeps (as 120's server import controller makes
        /// it), stored under the new guid through 238's TranslationDocumentDAL (SaveDocument), where OpenDocument finds it; the
        /// record holds the name, the file's path and the export path. Null when the file was not converted.
        /// </summary>
        protected override ProjectTranslationDocumentInfo StoreImportedDocument(ImportTask importTask, Guid documentGuid, string documentName, string sourceFilePath, string exportPath)
        {
            if (importTask == null || importTask.Status != ImportTask.ImportStatus.Successful)
                return null;
            // The record keeps the path it is given (the uploaded file's, without its guid) as the document's original file.
            if (sourceFilePath != null && importTask.ImportOptions.OriginalPath != sourceFilePath)
                importTask.ImportOptions.SetAspect(new SourceFilePathOverrideAspect(sourceFilePath));
            string targetLangCode = this.currentLanguagePair.Target.LangCode;
            ProjectTranslationDocumentInfo docinfo = new ProjectTranslationDocumentInfo(
                importTask.CreateDocumentInfoWithGuid(0, targetLangCode, null, exportPath, null, documentGuid), new WorkflowInfo());
            docinfo.Name = documentName;
            docinfo.Document = ServerProjectTranslationDocImportContoller.CreateOlderDocument(importTask, documentGuid, targetLangCode);
            this.SaveDocument(docinfo, docinfo.Document);
            return docinfo;
        }
    }
}
