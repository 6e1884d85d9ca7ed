/*
 * Imports translation documents into a server project on the server itself by filling in the hooks
 * of TranslationDocImportControllerBase, and Execute creates each controller. A static constructor
 * prepares a shared work base directory under the temp path and one import resource container that
 * every instance uses. Each write to the project runs inside a TransactionAndConnectionScope, and
 * the new record is added to exitingProjectDocInfos only after the transaction completes; lookups,
 * unique names and TranslationInfos all read from that list. OpenDocument takes a writer lock on
 * each document it opens, and CloseDocument or Dispose releases it. Dialog hooks throw because
 * there is no UI, and the bilingual checks reject a file by marking its task skipped and its
 * result failed.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Transactions;
using System.Security;
using System.Xml;

using RentaZo.Project;
using RentaZo.Common;
using RentaZo.Common.Utils;
using RentaZo.Common.Interfaces;
using RentaZo.TranslationMemory.Common;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.DocConverterFramework;
using RentaZo.Networking.DAL;
using RentaZo.Networking.BLL.ServerDocument;
using Translation = RentaZo.Translation;
using RentaZo.Networking.BLL.ResFx;
// The namespaces RentaZo.Networking.DAL.Linq and RentaZo.Project.ResFx it named are in no part (they held nothing it uses).
using IDocumentInfo = RentaZo.CoreStructures.IDocumentInfo;
using ServerTranslationDocument = RentaZo.Networking.BLL.ServerDocument.ServerOnlineTranslationDocument; // the older name of the server's open document (ServerDocumentManager.OpenDocument)
using System.Windows.Forms;
using IOHelper = Bridarix.Utils.TempPathHelper;
using Language = RentaZo.Languages.Language;
using ReaderWriterLockSlimReadScope = RentaZo.Common.Threading.ReadLockScope; // the older name of the document's read lock scope

namespace RentaZo.Networking.BLL.ServerProject
{
    /// <summary>
    /// This controller is responsible for translation document import on the server. Do not use this
    /// on the client.
    /// </summary>
    public partial class ServerProjectTranslationDocImportOnServerController : TranslationDocImportControllerBase, IDisposable
    {
        /// <summary>
        /// Server-side import modes. getImportModeFromSPEnum maps both bilingual modes to the base
        /// Bilingual mode, so importModeSP is the only thing that tells an import of a new
        /// bilingual from an update of an existing document.
        /// </summary>
        public enum ImportModeEnumSP { Normal, ImportAs, BilingualImport, BilingualUpdate }
        /// <summary>
        /// Shared by all instances and created by the static constructor. workDir is the
        /// per-instance scratch directory, and dispose deletes it recursively.
        /// </summary>
        private static readonly string workBaseDir;
        private readonly string workDir;

        private RentaZo.TranslationEnvironment.TranslationEnvironment translationEnv;
        private ServerProjectInfo serverProjectInfo;
        /// <summary>
        /// The project's document records as this controller knows them. It grows after each
        /// committed add and shrinks in PrepareRemoveDocument, and the ProjectContainsTrDocument
        /// lookups, uniqueDocumentName and TranslationInfos all read from it.
        /// </summary>
        private List<ServerProjectTranslationDocInfo> exitingProjectDocInfos;
        private ServerProjectTranslationDocInfo newProjectDocInfo;
        /// <summary>
        /// Holds records taken out by PrepareRemoveDocument so that CancelRemoveDocument can find
        /// one by name and add it back to the project.
        /// </summary>
        private List<ServerProjectTranslationDocInfo> removedDocInfos;
        /// <summary>
        /// Keyed by document guid and kept in step with documentLocksHeld. OpenDocument adds an
        /// entry to both, and CloseDocument removes it from both.
        /// </summary>
        private Dictionary<Guid, ServerTranslationDocument> documents;
        private ImportModeEnumSP importModeSP;
        private Dictionary<Guid, IDisposable> documentLocksHeld;
        /// <summary>
        /// One static container, returned by the ImportResourceContainer property, so every import
        /// in the process shares it.
        /// </summary>
        private static ImportResourceContainerForOnServerImport importResourceContainerForInServerImport;
        /// <summary>
        /// Length of the identifier that GetDocName and GetDocExetension strip from the end of a
        /// file name, together with one separator character.
        /// </summary>
        private readonly int guidLength;
        private bool disposed = false;

        /// <summary>
        /// Runs once, before the type is first used. It creates the base work directory if it does
        /// not exist yet.
        /// </summary>
        static ServerProjectTranslationDocImportOnServerController()
        {
            ServerProjectTranslationDocImportOnServerController.workBaseDir = Path.Combine(IOHelper.GetTempPathC(), "RentaZoServerSPWorkDir");
            ServerProjectTranslationDocImportOnServerController.importResourceContainerForInServerImport = new ImportResourceContainerForOnServerImport();
            if (!Directory.Exists(ServerProjectTranslationDocImportOnServerController.workBaseDir)) Directory.CreateDirectory(ServerProjectTranslationDocImportOnServerController.workBaseDir);
        }

        /// <summary>
        /// Same as the other overload but passes null for the filter settings string.
        /// </summary>
        public static ServerProjectTranslationDocImportOnServerController Execute(
            ImportModeEnumSP importMode, ServerProjectInfo serverProjectInfo,
            ServerProjectTranslationDocInfo[] exitingProjectDocInfos, string[] filePaths,
            string[] targetLangCodes)
        {
            return new ServerProjectTranslationDocImportOnServerController(importMode, serverProjectInfo, exitingProjectDocInfos, filePaths, targetLangCodes, null);
        }

        public static ServerProjectTranslationDocImportOnServerController Execute(
            ImportModeEnumSP importMode, ServerProjectInfo serverProjectInfo,
            ServerProjectTranslationDocInfo[] exitingProjectDocInfos, string[] filePaths,
            string[] targetLangCodes, string filterXmlSttingsString)
        {
            return new ServerProjectTranslationDocImportOnServerController(importMode, serverProjectInfo, exitingProjectDocInfos, filePaths, targetLangCodes, filterXmlSttingsString);
        }
       
        /// <summary>
        /// Both BilingualImport and BilingualUpdate become Bilingual. A value outside the enum
        /// throws ArgumentException.
        /// </summary>
        private static RentaZo.Project.TranslationDocImportControllerBase.ImportModeEnum getImportModeFromSPEnum(ImportModeEnumSP e)
        {
            switch (e)
            {
                case ImportModeEnumSP.Normal:
                    return ImportModeEnum.Normal;
                case ImportModeEnumSP.ImportAs:
                    return ImportModeEnum.ImportAs;
                case ImportModeEnumSP.BilingualImport:
                case ImportModeEnumSP.BilingualUpdate:
                    return ImportModeEnum.Bilingual;
                default:
                    throw new ArgumentException("e");
            }
        }

        /// <summary>
        /// Builds the language pair from the project's source language and the first target code,
        /// so targetLangCodes must hold at least one code. Only non-bilingual modes load the
        /// project's segmentation rules for source-only segmentation.
        /// </summary>
        private void createTranslationEnvironment()
        {
            this.translationEnv = new RentaZo.TranslationEnvironment.TranslationEnvironment(new LanguagePair(this.serverProjectInfo.SourceLangCode, this.targetLangCodes[0]));
            if (this.importMode != ImportModeEnum.Bilingual)
                this.translationEnv.PrepareSegmentationHandlerForSourceOnly(ServerProjectManager.Instance.GetProjectSegmentationRulesData(this.serverProjectInfo.Guid));
        }

        /// <summary>
        /// Writes the bilingual file for docinfo to mbdPath and uses this controller's workDir as
        /// scratch space.
        /// </summary>
        private void exportBilingual(ProjectTranslationDocumentInfo docinfo, string mbdPath)
        {
            Translation.BiLingExporter bilingExporter = new Translation.BiLingExporter();
            bilingExporter.Execute(mbdPath, this.progressForm, this.workDir, docinfo, true);
        }

        #region Overrides
        protected override bool SetDocToNullAfterDocAdd
        {
            get { return false; }
        }

        protected override IImportResourceContainer ImportResourceContainer
        {
            get { return ServerProjectTranslationDocImportOnServerController.importResourceContainerForInServerImport; }
        }

        /// <summary>
        /// Finds the existing record with the source document's guid (SingleOrDefault throws on
        /// more than one match) and clones it for targetLangCode. In one transaction it adds the
        /// clone to the project and saves a full copy of the document under the clone's guid and
        /// language. The clone joins exitingProjectDocInfos only after the transaction completes,
        /// and its guid is returned.
        /// </summary>
        protected override Guid AddTranslationDocInfoForTargetLang(ProjectTranslationDocumentInfo sourceDocInfo, string targetLangCode, string exportPath)
        {
            ServerProjectTranslationDocInfo original = this.exitingProjectDocInfos.SingleOrDefault(
                delegate(ServerProjectTranslationDocInfo t) { return t.DocumentGuid == sourceDocInfo.DocumentGuid; });
            if (original == null)
                throw new Exception("Could not find ServerProjectTranslationDocInfo for cloning.");

            ServerProjectTranslationDocInfo newProjectDocInfo = original.CloneForLang(targetLangCode);

            using (TransactionAndConnectionScope scope = new TransactionAndConnectionScope(IsolationLevel.ReadCommitted))
            {
                ServerProjectDAL.AddTranslationDocsToProject(this.serverProjectInfo.Guid, new ServerProjectTranslationDocInfo[] { newProjectDocInfo });
                // We need to change the doc guid and lang code
                Translation.TranslationDocData tdData = sourceDocInfo.Document._data;
                // The data object belongs to the source document, so its guid and language are
                // changed only for the save and are put back in the finally block, even if saving
                // throws.
                string oldLangCode = tdData.TargetLangCode;
                Guid oldDocGuid = tdData.DocumentGuid;
                try
                {
                    tdData.DocumentGuid = newProjectDocInfo.DocumentGuid;
                    tdData.TargetLangCode = newProjectDocInfo.TargetLangCode;
                    ServerDocumentManager.Instance.SaveDocumentFull(this.serverProjectInfo.Guid, sourceDocInfo.Name, tdData, scope);
                }
                finally
                {
                    tdData.DocumentGuid = oldDocGuid;
                    tdData.TargetLangCode = oldLangCode;
                }
                // The in-memory list is updated after the commit, so a failed save does not leave
                // a record in the list that the database lacks.
                scope.CompleteTran();
                this.exitingProjectDocInfos.Add(newProjectDocInfo);
            }
            return newProjectDocInfo.DocumentGuid;
        }

        /// <summary>
        /// The base preparation runs first, then the translation environment is built on the
        /// background thread.
        /// </summary>
        protected override void prepareOperationInBackgroundThread()
        {
            base.prepareOperationInBackgroundThread();
            this.createTranslationEnvironment();
        }

        protected override string summaryTemplate
        {
            get { return RentaZoResourceManager.Instance.GetString("SPTranslationDocImporter.SummaryTemplate"); }
        }

        /// <summary>
        /// Uniqueness is checked only against names in exitingProjectDocInfos.
        /// </summary>
        protected override string uniqueDocumentName(string originalFileName)
        {
            return NameHelper.GetUniqueName(originalFileName, (from d in this.exitingProjectDocInfos select d.Name).ToArray());
        }

        protected override void AddTranslationInfo(ProjectTranslationDocumentInfo docinfo, string orignalPathOfFile)
        {
            // (the record's language pair dropped, as in 120's base: the current record holds its target language in its static info)

            string mbdPath = Path.Combine(ServerProjectManager.Instance.GetProjectDir(
                this.projectInfo.Name), docinfo.Name + ".mbd");

            ServerProjectTranslationDocInfo newProjectDocInfo = new ServerProjectTranslationDocInfo(docinfo.DocumentGuid,
                docinfo.Name, docinfo.TargetLangCode, docinfo.SourceFilePath, docinfo.ExportPath, mbdPath,
                docinfo.IsAbstractDocument, this.serverProjectInfo.LiveDocsProject);
            // Keeps the most recent new record in the field as well as in the local variable.
            this.newProjectDocInfo = newProjectDocInfo;

            this.setCurrentFileStatus(RentaZoResourceManager.Instance.GetString("Common.PostProcessing"));

            // Cancellation is checked before the export and again before any database write, so a
            // cancelled import adds no project rows. A file exported before the second check stays
            // on disk.
            if (this.cancelled) return;

            // The project directory may not exist yet for a first document, and the export writes
            // into it.
            string projDir = Path.GetDirectoryName(mbdPath);
            if (!Directory.Exists(projDir)) Directory.CreateDirectory(projDir);
            this.exportBilingual(docinfo, mbdPath);
            
            if (this.cancelled) return;

            // Adding the record, saving the document and the full save run in one scope. The
            // record joins exitingProjectDocInfos only after CompleteTran.
            using (TransactionAndConnectionScope scope = new TransactionAndConnectionScope(IsolationLevel.ReadCommitted))
            {
                // Save everything to the database.
                ServerProjectDAL.AddTranslationDocsToProject(this.serverProjectInfo.Guid, new ServerProjectTranslationDocInfo[] { newProjectDocInfo });
                // The new document is not in documents, so SaveDocument takes its branch that
                // saves the raw data through TranslationDocumentDAL.
                this.SaveDocument(docinfo, docinfo.Document);
                ServerDocumentManager.Instance.SaveDocumentFull(this.serverProjectInfo.Guid, 
                    docinfo.Name, docinfo.Document._data, scope);

                scope.CompleteTran();
                this.exitingProjectDocInfos.Add(newProjectDocInfo);
            }
        }
        /// <summary>
        /// Works only for documents opened through OpenDocument and not yet closed. Any other guid
        /// throws KeyNotFoundException.
        /// </summary>
        protected override Translation.TranslationDocument GetDocument(IDocumentInfo docinfo)
        {
            return this.documents[docinfo.DocumentGuid].Document;
        }
        /// <summary>
        /// Builds the environment on first use if prepareOperationInBackgroundThread has not done
        /// so yet.
        /// </summary>
        protected override RentaZo.TranslationEnvironment.TranslationEnvironment getTranslationEnvironment()
        {
            if (this.translationEnv == null) this.createTranslationEnvironment();
            return this.translationEnv;
        }
        /// <summary>
        /// Returns a new array each time, so callers get a snapshot that later adds and removals do
        /// not change.
        /// </summary>
        protected override IDocumentInfo[] TranslationInfos
        {
            get { return this.exitingProjectDocInfos.ToArray(); }
        }
        /// <summary>
        /// No views are handled on the server. Together with the ProjectContainsView overloads that
        /// always report nothing, this means the base never finds a view.
        /// </summary>
        protected override ProjectTranslationDocumentInfo[] ViewInfos
        {
            get { return new ProjectTranslationDocumentInfo[0]; }
        }
        /// <summary>
        /// For an open document, the new content replaces the open document's content and is saved
        /// through ServerDocumentManager. Otherwise the raw data is saved directly under the
        /// record's Name, or its DisplayName when docinfo is not a ProjectTranslationDocumentInfo.
        /// </summary>
        protected override void SaveDocument(IDocumentInfo docinfo, Translation.TranslationDocument translationDocument)
        {
            if (this.documents.ContainsKey(docinfo.DocumentGuid))
            {
                this.documents[docinfo.DocumentGuid].Document = translationDocument;
                ServerDocumentManager.Instance.SaveDocument(this.documents[docinfo.DocumentGuid], true);
            }
            else // this is the new docinfo
            {
                Translation.TranslationDocData data = translationDocument._data;
                TranslationDocumentDAL.Save(data, this.serverProjectInfo.Guid, (docinfo as ProjectTranslationDocumentInfo)?.Name ?? docinfo.DisplayName); // the new record's name (its display name is its file's)
            }
        }
        /// <summary>
        /// Rejects an empty guid. The document is opened through ServerDocumentManager and a writer
        /// lock is taken with a 60000 timeout value; the lock is held until CloseDocument or
        /// Dispose.
        /// </summary>
        protected override void OpenDocument(IDocumentInfo docinfo)
        {
            if (docinfo.DocumentGuid == Guid.Empty) throw new Exception("A valid document GUID is expected.");
            ServerTranslationDocument doc = ServerDocumentManager.Instance.OpenDocument(this.serverProjectInfo.Guid, docinfo.DocumentGuid);
            this.documentLocksHeld[doc.DocumentGuid] = doc.AcquireWriterLock(60000);
            this.documents[docinfo.DocumentGuid] = doc;
        }
        /// <summary>
        /// Releases the writer lock and forgets the document. Closing a document that is not open
        /// does nothing.
        /// </summary>
        protected override void CloseDocument(IDocumentInfo docinfo)
        {
            if (this.documents.ContainsKey(docinfo.DocumentGuid))
            {
                this.documentLocksHeld[docinfo.DocumentGuid].Dispose();
                this.documentLocksHeld.Remove(docinfo.DocumentGuid);
                this.documents.Remove(docinfo.DocumentGuid);
            }
        }
        /// <summary>
        /// Only bilingual modes support removal. The record is removed from the project in the
        /// database and from exitingProjectDocInfos right away, and is kept in removedDocInfos in
        /// case the removal is cancelled.
        /// </summary>
        protected override void PrepareRemoveDocument(IDocumentInfo docinfo)
        {
            if (this.importMode != ImportModeEnum.Bilingual) throw new NotImplementedException("Not implemented as reimport is not supported.");
            ServerProjectDAL.RemoveTranslationDocFromProject(
                this.serverProjectInfo.Guid, new ServerProjectTranslationDocInfo[] { docinfo as ServerProjectTranslationDocInfo });
            this.exitingProjectDocInfos.Remove(docinfo as ServerProjectTranslationDocInfo);
            this.removedDocInfos.Add(docinfo as ServerProjectTranslationDocInfo);
        }
        /// <summary>
        /// Looks the record up by name; Single throws if no kept record, or more than one, has
        /// docinfo's DisplayName. The record is then added back to the project in the database.
        /// </summary>
        protected override void CancelRemoveDocument(IDocumentInfo docinfo)
        {
            if (this.importMode != ImportModeEnum.Bilingual) throw new NotImplementedException("Not implemented as reimport is not supported.");
            ServerProjectTranslationDocInfo info = (from x in this.removedDocInfos where x.Name == docinfo.DisplayName select x).Single();
            ServerProjectDAL.AddTranslationDocsToProject(this.serverProjectInfo.Guid, new ServerProjectTranslationDocInfo[] { info });
        }
        /// <summary>
        /// Nothing is left to do, because PrepareRemoveDocument has already removed the record.
        /// Non-bilingual modes still throw here.
        /// </summary>
        protected override void CommitRemoveDocument(IDocumentInfo docinfo)
        {
            if (this.importMode != ImportModeEnum.Bilingual) throw new NotImplementedException("Not implemented as reimport is not supported.");
        }
        /// <summary>
        /// In BilingualUpdate mode only documents already in the project may be touched, so adding
        /// a new one raises a noncritical processing exception.
        /// </summary>
        protected override void assertCanAddNewDocumentToProject()
        {
            if (this.importModeSP == ImportModeEnumSP.BilingualUpdate)
                ProcessingNoncriticalException.Throw("The document in this bilingual is not yet part of this project, thus there are no documents to update. To import the bilingual, call ImportBilingualTranslationDocument instead.");
        }
        protected override bool prepareOperationInMainThreadWithProgressFormShown()
        {
            return false; // This is on the server, so there is no GUI at all
        }

        /// <summary>
        /// The name must be longer than the identifier. The extension is read after GetDocName
        /// strips the identifier, so "a.docx" plus a separator and the identifier gives ".docx".
        /// </summary>
        protected override string GetDocExetension(string fileName)
        {
            if (fileName.Length <= this.guidLength)
                throw new Exception("The file name does not countain the guid");
            return Path.GetExtension(GetDocName(fileName));
        }

        /// <summary>
        /// Cuts the identifier and the one separator character before it from the end. For example,
        /// with a 36-character identifier a 43-character name keeps its first 6 characters.
        /// </summary>
        protected override string GetDocName(string fileName)
        {
            return fileName.Remove(fileName.Length - this.guidLength - 1);
        }

        /// <summary>
        /// Each of the three UI hooks throws, so any attempt to show a dialog or message box fails
        /// the operation instead of waiting for a user.
        /// </summary>
        protected override System.Windows.Forms.DialogResult showDialogFromBackgroundThread(System.Windows.Forms.Form f)
        {
            throw new ApplicationException("A messagebox or a for was tried to be displayed.");
        }

        protected override System.Windows.Forms.DialogResult showMessageBoxFromBackgroundThread(string message, string caption, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxIcon icon)
        {
            throw new ApplicationException("A messagebox or a for was tried to be displayed.");
        }

        protected override System.Windows.Forms.DialogResult showToAllTypeMessageBoxFromBackgroundThread(RentaZo.Controls.ToAllTypeMessageBox box)
        {
            throw new ApplicationException("A messagebox or a for was tried to be displayed.");
        }

        /// <summary>
        /// The reverse of assertCanAddNewDocumentToProject: updating an existing document is
        /// allowed only in BilingualUpdate mode.
        /// </summary>
        protected override void assertCanUpdateBilingual()
        {
            if (this.importModeSP != ImportModeEnumSP.BilingualUpdate)
                AsyncProcessingBase.ProcessingNoncriticalException.Throw("The document in this bilingual is already included in the project. To update the document, call UpdateTranslationDocumentFromBilingual instead.");
        }
        /// <summary>
        /// Every bilingual RTF file is refused with a noncritical exception.
        /// </summary>
        protected override void assertHandlesBilingRtf()
        {
            AsyncProcessingBase.ProcessingNoncriticalException.Throw("Trados Bilingual RTF format is not supported.");
        }
        /// <summary>
        /// The factory gets the extension read after the identifier is stripped, this controller as
        /// progress listener, and the project's directory.
        /// </summary>
        protected override Translation.IBilingualImporterSupportsUpdate createBilingualImporter(string filename)
        {
            
            return  BilingualImportUpdateFactory.CreateImporter(filename,GetDocExetension(filename),this as IProgressListener, this.progressForm,serverProjectInfo , this.serverProjectInfo.ProjectDirectory);
            
        }

        /// <summary>
        /// Linear scan of exitingProjectDocInfos; the first record with the guid wins. Both out
        /// values are null when nothing matches.
        /// </summary>
        protected override bool ProjectContainsTrDocument(Guid documentGuid, out string foundDocName, out string foundDocTargetLang)
        {
            foreach (ServerProjectTranslationDocInfo d in this.exitingProjectDocInfos)
            {                
                if( d.DocumentGuid.Equals(documentGuid))
                {
                    foundDocName = d.Name;
                    foundDocTargetLang = d.TargetLangCode;
                    return true;
                }
            }
            foundDocName = null;
            foundDocTargetLang = null;
            return false;
        }

        /// <summary>
        /// A match needs both the target language and the name to be equal, compared with ==, which
        /// is ordinal and case-sensitive.
        /// </summary>
        protected override bool ProjectContainsTrDocument(string docName, string targetLang, out Guid foundDocGuid, out string foundDocName)
        {
            foreach (ServerProjectTranslationDocInfo d in this.exitingProjectDocInfos)
            {
                if (d.TargetLangCode == targetLang && d.Name == docName)
                {
                    foundDocName = d.Name;
                    foundDocGuid = d.DocumentGuid;
                    return true;
                }
            }
            foundDocName = null;
            foundDocGuid = Guid.Empty;
            return false;
        }

        /// <summary>
        /// Matches on name alone, so a document in any target language counts.
        /// </summary>
        protected override bool ProjectContainsTrDocument(string docName)
        {
            foreach (ServerProjectTranslationDocInfo d in this.exitingProjectDocInfos)
            {
                if (d.Name == docName)
                {
                 
                    return true;
                }
            }
            return false;
        }

        protected override bool ProjectContainsView(Guid documentGuid, out string foundViewName, out string foundViewTargetLang)
        {
            foundViewName = null;
            foundViewTargetLang=null;
            return false;
            
        }
        protected override bool ProjectContainsView(string docName,string targetLang, out Guid foundViewGuid , out string foundViewName)
        {
            foundViewName = null;
            foundViewGuid = Guid.Empty;
            return false;
        }
        protected override bool ProjectContainsView(string docName)
        {
            return false;
        }
        /// <summary>
        /// Fetches the project's detailed info anew on each call and leaves name generation to it.
        /// </summary>
        protected override string GetUniqueDocumentNameFromDocumentContainingProvider(Type documentType, string originalName, bool langIndependent, string targetLang)
        {            
            ServerProjectDetailedInfo detInfo=ServerProjectManager.Instance.GetProjectDetailedInfo(this.serverProjectInfo.Guid);
            return detInfo.UniqueDocumentName(documentType, originalName, langIndependent, targetLang);
        }

        /// <summary>
        /// Strips the last extension and returns the one before it, so "x.docx.xlf" gives ".docx".
        /// </summary>
        protected override string GetExtension(string path)
        {
           return  Path.GetExtension(Path.GetFileNameWithoutExtension(path));                                        
        }

        protected override bool ExistsDocumentContainingProvider()
        {
            return true;
        }
        /// <summary>
        /// After the base step, and only when importing to several target languages with results
        /// and bilingual files present, this makes copies for the other languages. For each
        /// successful result whose settings ask for all languages, the source record is cloned for
        /// every other target language, added to the project and given a full copy of the source
        /// document's data under the clone's guid and language. The clone's guid goes into the
        /// result's DocumentGuids slot at that language's position in targetLangCodes.
        /// </summary>
        protected override void ProcessAlternativeTargetLangs()
        {
            base.ProcessAlternativeTargetLangs();
            ServerProjectDetailedInfo detInfo = ServerProjectManager.Instance.GetProjectDetailedInfo(this.serverProjectInfo.Guid);
            if (importToMultipleTargetLangs && importResult != null && bilingualImportSettings.FileCount > 0)
                using (TransactionAndConnectionScope scope = new TransactionAndConnectionScope(IsolationLevel.ReadCommitted))
                {
                    // i follows items in step with ImportResults, so it advances for every result,
                    // including failed ones.
                    int i = 0;
                    ServerProjectTranslationDocInfo docInfo;
                    ServerTranslationDocument srcdoc;
                    Translation.TranslationDocData tdData;
                    string oldLangCode;
                    Guid oldDocGuid;
                    foreach (DocumentImportResult importRes in base.ImportResults)
                    {
                        if (importRes.Success)
                        {
                            // Looks the record up in the project's detailed info rather than in
                            // exitingProjectDocInfos. A successful result without a matching
                            // record stops the whole step with an exception.
                            docInfo = detInfo.ServerProjectTranslationDocs.FindByNameAndLang(importRes.TranslationDocInfo.DisplayName, importRes.TranslationDocInfo.TargetLangCode);
                            if (docInfo == null)
                                throw new Exception("Could not find ServerProjectTranslationDocInfo for cloning.");

                            if (bilingualImportSettings.GetImportToAllLang(items[i]))
                            {
                                foreach (string lang in this.targetLangCodes)
                                {
                                    // The result's own language already has its document, so only
                                    // the other target languages get copies.
                                    if (lang!=importRes.TranslationDocInfo.TargetLangCode)
                                    {
                                        ServerProjectTranslationDocInfo newProjectDocInfo = docInfo.CloneForLang(lang);
                                        this.currentLanguagePair = new LanguagePair(this.currentLanguagePair.Source, new Language(lang)); // made anew (its target is read-only)
                                        ServerProjectDAL.AddTranslationDocsToProject(serverProjectInfo.Guid, new ServerProjectTranslationDocInfo[] { newProjectDocInfo });
                                        srcdoc = ServerDocumentManager.Instance.OpenDocument(this.serverProjectInfo.Guid, docInfo.DocumentGuid);
                                        // The source document's guid and language are swapped for
                                        // the save and restored in finally while the read lock is
                                        // held, so the open document keeps its identity even if
                                        // saving throws.
                                        using (ReaderWriterLockSlimReadScope read = srcdoc.AcquireReadLock(60000))
                                        {
                                            tdData = srcdoc.Document._data;
                                            oldLangCode = tdData.TargetLangCode;
                                            oldDocGuid = tdData.DocumentGuid;
                                            try
                                            {
                                                tdData.DocumentGuid = newProjectDocInfo.DocumentGuid;
                                                tdData.TargetLangCode = newProjectDocInfo.TargetLangCode;
                                                ServerDocumentManager.Instance.SaveDocumentFull(this.serverProjectInfo.Guid, docInfo.Name, tdData, scope);
                                            }
                                            finally
                                            {
                                                tdData.DocumentGuid = oldDocGuid;
                                                tdData.TargetLangCode = oldLangCode;
                                            }
                                        }

                                        
                                        scope.CompleteTran();
                                        // The clone enters the in-memory list only after
                                        // CompleteTran, as in AddTranslationDocInfoForTargetLang.
                                        this.exitingProjectDocInfos.Add(newProjectDocInfo);
                                        importRes.DocumentGuids[this.targetLangCodes.IndexOf(lang)] = newProjectDocInfo.DocumentGuid;
                                    }
                                }
                            }

                        }
                        i++;
                    }
                }
        }
        /// <summary>
        /// A bilingual file without identifiers can neither be imported nor used for an update, so
        /// this always returns false. It marks the file skipped and records the reason, prefixed by
        /// the current mode.
        /// </summary>
        protected override bool CanImportUpdateWithoutGuid(string fileName)
        {
            string prefix;
            if (this.importModeSP == ImportModeEnumSP.BilingualImport) prefix = "Import is not possible.";
            else prefix = "Update is not possible.";
            // Tasks and results are indexed by the file's position in items, so fileName must be
            // in items; IndexOf returns -1 otherwise and the indexing throws. The same holds for
            // every hook below that uses this pattern.
            this.documentImportTasks[this.items.IndexOf(fileName)].Skip = true;
            base.ImportResults[this.items.IndexOf(fileName)].Success = false;
            base.ImportResults[this.items.IndexOf(fileName)].exception = new Exception(string.Format("{0} This bilingual document comes from a version below 4.0 and does not contain a unique identifier.",prefix));
            return false;
        }
        /// <summary>
        /// A bilingual document that is not yet in the project is accepted only in BilingualImport
        /// mode.
        /// </summary>
        protected override bool CanImportToProject(string fileName)
        {
            if (this.importModeSP != ImportModeEnumSP.BilingualImport)
            {
                this.documentImportTasks[this.items.IndexOf(fileName)].Skip = true;
                base.ImportResults[this.items.IndexOf(fileName)].Success = false;
                base.ImportResults[this.items.IndexOf(fileName)].exception = new Exception("This bilingual document is not part of the project.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// A bilingual document that is already in the project is accepted only in BilingualUpdate
        /// mode.
        /// </summary>
        protected override bool CanUpdateFromBilingual(string fileName)
        {
            if (this.importModeSP != ImportModeEnumSP.BilingualUpdate)
            {
                this.documentImportTasks[this.items.IndexOf(fileName)].Skip = true;
                base.ImportResults[this.items.IndexOf(fileName)].Success = false;
                base.ImportResults[this.items.IndexOf(fileName)].exception = new Exception("This bilingual document is already part of the project.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks in order: the XLIFF source must equal the project source, the XLIFF target must
        /// be one of the requested targets, and the project must have that target. The first
        /// failure marks the file skipped and failed.
        /// </summary>
        protected override bool XliffLangPairIsCorrect(LanguagePair xliffLangPair, string fileName)
        {
            string error = null;
            if (xliffLangPair.Source.LangCode != this.serverProjectInfo.SourceLangCode)
                error= "XLIFF's source language does not match the source language of the project.";
            else
            {
                if( ! this.targetLangCodes.Contains(xliffLangPair.Target.LangCode))
                {
                    error = "Parameter targetlangcode is not null, or does not contain only the xliff's target language.";
                }
                else
                {
                      // Narrows the requested targets to the XLIFF's single target. For example,
                      // requested {de, fr} with an en-fr XLIFF becomes {fr}. This happens before
                      // the project check, so it stays in effect even when that check fails.
                      if (this.targetLangCodes.Count != 1)
                             this.targetLangCodes = new string[] { xliffLangPair.Target.LangCode };
                     if(this.serverProjectInfo.SourceLangCode != xliffLangPair.Source.LangCode ||
                        ! this.serverProjectInfo.TargetLangCodes.Contains (xliffLangPair.Target.LangCode))
                      {
                           error= String.Format("The XLIFF file's language pair ({0} - {1}) does not match any of the project's language pairs.",
                               xliffLangPair.Source.LangCode, xliffLangPair.Target.LangCode);
                      }
                }
            }

            if (error != null)
            {
                this.documentImportTasks[this.items.IndexOf(fileName)].Skip = true;
                base.ImportResults[this.items.IndexOf(fileName)].Success = false;
                base.ImportResults[this.items.IndexOf(fileName)].exception = new Exception(error);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Each identifier must be non-empty. In BilingualImport mode it must not already be in the
        /// project, and in update mode it must be. The first failing identifier marks the file
        /// skipped and returns false.
        /// </summary>
        protected override bool XliffGuidsAreCorrect(List<KeyValuePair<Guid, string>> guids, string fileName)
        {
            string existingName;
            string foundDocTargetLang;
            foreach (KeyValuePair<Guid, string> xliffGuid in guids)
            {
                if (xliffGuid.Key == Guid.Empty)
                {
                    string prefix;
                    if (this.importModeSP == ImportModeEnumSP.BilingualImport) prefix = "Import is not possible.";
                    else prefix = "Update is not possible.";
                    this.documentImportTasks[this.items.IndexOf(fileName)].Skip = true;
                    base.ImportResults[this.items.IndexOf(fileName)].Success = false;
                    base.ImportResults[this.items.IndexOf(fileName)].exception = new Exception(string.Format("{0} This bilingual document comes from a version below 4.0 and does not contain a unique identifier.",prefix));
                    return false;
                }

                //for "Import As" funtionality or regular import find if the guid is aready imported
                if (this.importModeSP == ImportModeEnumSP.BilingualImport)
                {
                    if (ProjectContainsTrDocument(xliffGuid.Key, out existingName, out foundDocTargetLang))
                    {
                        this.documentImportTasks[this.items.IndexOf(fileName)].Skip = true;
                        base.ImportResults[this.items.IndexOf(fileName)].Success = false;
                        base.ImportResults[this.items.IndexOf(fileName)].exception = new Exception("This bilingual document is already part of the project.");
                        return false;
                    }
                }
                else // only updates
                {
                    if (!ProjectContainsTrDocument(xliffGuid.Key, out existingName, out foundDocTargetLang))
                    {
                        this.documentImportTasks[this.items.IndexOf(fileName)].Skip = true;
                        base.ImportResults[this.items.IndexOf(fileName)].Success = false;
                        base.ImportResults[this.items.IndexOf(fileName)].exception = new Exception("This bilingual document is not part of the project.");
                        return false;
                    }
                }
            }
            // On success, importResult gets one entry per identifier, each with a one-slot
            // DocumentGuids array. ProcessAlternativeTargetLangs skips its work when importResult
            // is null.
            this.importResult = new DocumentImportResult[guids.Count];
            importResult.Initialize();
            for (int j = 0; j < importResult.Length; ++j)
            {
                this.importResult[j].DocumentGuids = new Guid[1];
            }
            return true;
        }

        /// <summary>
        /// XLIFF files exported from a corpus reference document are refused, each marked skipped
        /// and failed.
        /// </summary>
        protected override void HandleXliffReferenceDocSource(List<string> fileNames)
        {
            foreach (string fileName in fileNames)
            {
                this.documentImportTasks[this.items.IndexOf(fileName)].Skip = true;
                base.ImportResults[this.items.IndexOf(fileName)].Success = false;
                base.ImportResults[this.items.IndexOf(fileName)].exception = new Exception("This XLIFF file was created by rentaZo corpus document xliff export.");
            }
        }

        /// <summary>
        /// Each file with a structural error is marked skipped, with a message that it was not
        /// created by rentaZo.
        /// </summary>
        protected override void HandleXliffStructuralError(List<string> fileNames)
        {
            foreach (string fileName in fileNames)
            {
                this.documentImportTasks[this.items.IndexOf(fileName)].Skip = true;
                base.ImportResults[this.items.IndexOf(fileName)].Success = false;
                base.ImportResults[this.items.IndexOf(fileName)].exception = new Exception("This XLIFF file was not created by rentaZo.");
            }
        }
        /// <summary>
        /// The XmlException itself becomes the file's recorded failure.
        /// </summary>
        protected override void HandleXliffXmlSyntaxError(string fileName, int docCount, System.Xml.XmlException xmle)
        {
            this.documentImportTasks[this.items.IndexOf(fileName)].Skip = true;
            base.ImportResults[this.items.IndexOf(fileName)].Success = false;
            base.ImportResults[this.items.IndexOf(fileName)].exception = xmle;
        }
        /// <summary>
        /// Each key in the chosen file group has the form "name#id:#guid": the text before the
        /// marker is the file name, and the text after the five-character marker is parsed as the
        /// document guid. Import mode reads group 2 and takes the language from value slot 2;
        /// update mode reads group 4 and slot 4. Settings are added or updated per file name, and
        /// the method always returns true.
        /// </summary>
        protected override bool CreateMultipleXliffImportSettings(BiLingualImportInfo importInfo, Dictionary<Guid, string> duplicatedDocs, List<string> lDocsXliff)
        {
            if (this.importModeSP == ImportModeEnumSP.BilingualImport)
            {
                foreach (KeyValuePair<string, List<object>> b in ((List<Dictionary<string, List<object>>>)importInfo.FileGroups)[2])
                {
                    Guid gd = new Guid(b.Key.Substring(b.Key.IndexOf("#id:#") + 5));
                    string fName = b.Key.Substring(0, b.Key.IndexOf("#id:#"));
                    this.bilingualImportSettings.AddOrUpdateSettings(
                        fName,
                        new BiLingualImportSettings((b.Value[2] as Language).LangCode, false,gd));
                }
            }
            else
            {
                foreach (KeyValuePair<string, List<object>> b in ((List<Dictionary<string, List<object>>>)importInfo.FileGroups)[4])
                {
                    Guid gd = new Guid(b.Key.Substring(b.Key.IndexOf("#id:#") + 5));
                    string fName = b.Key.Substring(0, b.Key.IndexOf("#id:#"));
                    this.bilingualImportSettings.AddOrUpdateSettings(
                        fName,
                        new BiLingualImportSettings((b.Value[4] as Language).LangCode, false,gd));
                }
            }
            return true;
        }
        #endregion


        #region IDisposable Members

        /// <summary>
        /// Reaching this path means Dispose was never called.
        /// </summary>
        ~ServerProjectTranslationDocImportOnServerController()
        {
            dispose(false);
        }
        public void Dispose()
        {
            this.dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Sets disposed first, so a second call does nothing. An explicit dispose releases every
        /// held writer lock and then deletes workDir recursively. From the finalizer it throws
        /// before reaching the delete, so workDir stays on disk.
        /// </summary>
        private void dispose(bool disposing)
        {
            if (!this.disposed)
            {
                this.disposed = true;
                if (disposing)
                {
                    foreach (KeyValuePair<Guid, IDisposable> kv in this.documentLocksHeld)
                        kv.Value.Dispose();
                }
                else
                    throw new Exception("Explicitely dispose ServerProjectTranslationDocImportOnServerController objects! Remove this exception.");

                Directory.Delete(this.workDir, true);
            }
        }
        #endregion
    }
}
