using System;
using System.Collections.Generic;
using RentaZo.Project;
using RentaZo.Translation;
using System.Xml.Serialization;
using System.IO;
using RentaZo.Common;
using System.Windows.Forms;
using RentaZo.Networking.Common.ServerProject;
using System.Collections.Specialized;
using RentaZo.Networking.BLL.ServerDocument;
// The namespaces RentaZo.Common.ExportImportFilters, RentaZo.TranslationMemory.ProviderFramework, RentaZo.Termbase2 and
// RentaZo.AutomatedProcessingBase it named are in no part (they held nothing it uses).
using System.Security.Cryptography;
using RentaZo.Security.Server;
using RentaZo.Common.Job;
using ServerTranslationDocument = RentaZo.Networking.BLL.ServerDocument.ServerOnlineTranslationDocument; // the older name of the server's open document (ServerDocumentManager.OpenDocument)

namespace RentaZo.Networking.BLL.ServerProject
{
    /// <summary>
    /// Controller for exporting project's server translation documents.
    /// </summary>
    public class ServerProjectTranslationDocExportOnServerController : ServerProjectTranslationDocExportControllerBase, IDisposable
    {
        private const string docExportSubDirName = "Export";

        private bool disposed = false; // this class needs disposing explicitely

        /// <summary>
        /// Exports a server project translation documents on the server.
        /// </summary>
        public static ServerProjectTranslationDocExportOnServerController Execute(
            ExportModeEnum exportMode,
            ServerProjectInfo serverProjectInfo, ServerProjectTranslationDocInfoCollection docInfos,
            BiLingualExportOption biLingualExportOption)
        {
            return new ServerProjectTranslationDocExportOnServerController(exportMode, serverProjectInfo, docInfos, biLingualExportOption);
        }

        protected ServerProjectTranslationDocExportOnServerController(
            ExportModeEnum exportMode,
            ServerProjectInfo serverProjectInfo, ServerProjectTranslationDocInfoCollection docInfos,
            BiLingualExportOption biLingualExportOption)
            : base(null, // no parent needed since no error handling would take place 
                    docInfos, serverProjectInfo,
                    null,
                    exportMode, RentaZo.Project.TranslationDocExportController.ExportPathMode.None, // the older NoPath: the paths are made here (prepareTargetFilePaths)
                    RentaZo.Project.TranslationDocExportController.AskFileNameBegavior.Never, // the older CreateUniqueFileNames: no file dialog on the server
                    biLingualExportOption
                )
        {
            try
            {
                this.ExecInCallersThread = true;
                // run executes in this thread because ExecInCallersThread is set, so the export is
                // complete once the constructor returns.
                base.run();
            }
            catch (Exception)
            {
                // On failure the object is disposed before rethrowing, so the finalizer does not
                // throw for an object the caller never received.
                this.Dispose();
                throw;
            }
        }

        public string[] ExportFilePaths
        {
            get
            {
                // A copy is returned so callers cannot change the controller's own path array.
                return (string[])(targetFilePaths.Clone());
            }
        }

        private string getDocExportSubDir()
        {
            // Exports go into an Export subfolder of the project directory, e.g.
            // <projectDir>\Export\doc1.rtf.
            return Path.Combine(projectDocument.ProjectDirectory, docExportSubDirName);
        }

        #region Dispose/Destructor
        ~ServerProjectTranslationDocExportOnServerController()
        {
            dispose(false);
        }

        /// <summary>
        /// Disposes the controller.
        /// </summary>
        public void Dispose()
        {
            this.dispose(true);
            GC.SuppressFinalize(this);
        }

        private void dispose(bool disposing)
        {
            // The finalizer reaching here without Dispose having been called throws, which makes a
            // missing Dispose call show up.
            if (!disposed && !disposing)
                throw new Exception("Explicitely dispose ServerProjectTranslationDocExportOnServerController objects! Remove this exception.");

            disposed = true;
        }
        #endregion

        protected override void PrepareMbdFiles()
        {
            // The .mbd files are read straight from the server project directory, one per
            // document, named after the document, e.g. "Report" gives "Report.mbd".
            directoryOfMbdFiles = ServerProjectManager.Instance.GetProjectDir(serverProjectInfo.Name);
            fileNamesOfMbdFiles = new StringCollection();
            foreach (ServerProjectTranslationDocInfo serverProjectTranslationDocInfo in serverTranslationDocInfos)
            {
                fileNamesOfMbdFiles.Add(serverProjectTranslationDocInfo.Name + ".mbd");
            }
        }

        /// <summary>
        /// Prepares the names and paths for the exported files.
        /// </summary>
        /// <returns>True if the user cancelled the file selection.</returns>
        protected override bool prepareTargetFilePaths()
        {
            // The array is sized from items while the loop runs over serverTranslationDocInfos, so
            // the two counts have to match.
            targetFilePaths = new string[items.Count];
            string fileBasePath = getDocExportSubDir();
            // CreateDirectory does nothing if the folder already exists, so repeated exports reuse
            // it and files of the same name end up in the same place.
            Directory.CreateDirectory(fileBasePath);

            for (int i = 0; i < serverTranslationDocInfos.Count; i++)
            {
                string extension;
                if (IsExportModeBilingual)
                {
                    if (exportMode == ExportModeEnum.TwoColumnRTF) // the older Rtf (the two-column RTF)
                    {
                        extension = "rtf";
                    }
                    else
                    {
                        extension = GetExtensionForBilingual();
                    }
                }
                else
                {
                    // GetExtension includes the dot, e.g. ".docx", and ChangeExtension accepts it
                    // with or without the dot.
                    extension = Path.GetExtension(serverTranslationDocInfos[i].OriginalPath);
                }

                // make the file path from the name and the extension
                targetFilePaths[i] = Path.ChangeExtension(Path.Combine(fileBasePath, serverTranslationDocInfos[i].Name), extension);
            }

            // Files are never chosen interactively here, so this never reports a cancel.
            return false;
        }

        /// <summary>
        /// Gets the project's translation document ready for export.
        /// </summary>
        /// <param name="fileIndex">The translation document index.</param>
        /// <returns>Translation document and its path.</returns>
        protected override TranslationDocDataParts GetTranslationDocDataForExport(int fileIndex, Guid documentGuid)
        {
            ServerTranslationDocument serverDocument = ServerDocumentManager.Instance.OpenDocument(serverProjectInfo.Guid, documentGuid);

            TranslationDocDataParts translationParts;
            // The parts are cloned under a read lock with a 60-second timeout, so the export works
            // on a snapshot and does not hold the lock while writing.
            using (serverDocument.AcquireReadLock(60000))
            {
                translationParts = new TranslationDocDataParts(
                    serverDocument.Document._data._source.Clone(),
                    serverDocument.Document._data._target.Clone(),
                    serverDocument.Document._data._translationStatusCollection.Clone());
            }
            return translationParts;
        }

        protected override void getSupportedExportFormats(out ExportModeEnum[] exportModes, out string errorMessageIfNotSuported)
        {
            exportModes = new ExportModeEnum[]
            {
                ExportModeEnum.Normal,
                ExportModeEnum.RentaZoBilingual, // the older McBiLingualTable (.mbd)
                ExportModeEnum.XLIFF,
                ExportModeEnum.TwoColumnRTF, // the older Rtf
                ExportModeEnum.XLIFF // the older XliffMtiSelfCleaning: the built modes hold one XLIFF export
            };

            errorMessageIfNotSuported = "Export type not supported. Only RentaZo bilingual export, Xliff export, and regular export are supported for online server projects.";
        }

        // throws exception if there are tag errors
        protected override void prepareDocumentForExport(TranslationDocument doc, int fileIndex)
        {
            // BACK COMPATIBILITY/BUGFIX
            // Older versions of RentaZo did not check to incorrect tags. Incorrect tags still mighat have made it in to the contents.
            // We do the full check and allow export only if all tags are okay
            if (exportMode == ExportModeEnum.Normal)
            {
                for (int i = 0; i < doc.FullRowCount; i++)
                {
                    // Every row up to FullRowCount is checked and all faulty rows are recorded
                    // before the throw, so the result lists every tag error and not just the
                    // first.
                    int errorCount = doc.Accessor[i].Decoration.ErrorCount;
                    if (errorCount != 0)
                    {
                        if (exportResults[fileIndex].TagErrorSegmentIndexes == null)
                        {
                            exportResults[fileIndex].TagErrorSegmentIndexes = new List<int>();
                        }
                        exportResults[fileIndex].HasTagErrors = true;
                        exportResults[fileIndex].TagErrorSegmentIndexes.Add(i);
                    }
                }

                if (exportResults[fileIndex].HasTagErrors)
                {
                    // Throwing a noncritical exception stops the export of this document after its
                    // tag error indexes have already been stored.
                    AsyncProcessingBase.ProcessingNoncriticalException.Throw("The document contains tag errors, and cannot be exported.");
                }

                // Since the export retains only what is in the target, we have to take those segments that are
                // not confirmed, and overwrite them with the source.
                for (int i = 0; i < doc.Accessor.RowCount; i++)
                {
                    // Every row that is not confirmed gets its source text copied into the target,
                    // on this cloned document only.
                    if (doc.Accessor[i].Decoration.TranslationState != RentaZo.CoreStructures.TranslationStates.ManuallyConfirmed)
                    {
                        doc.Accessor.SetTarget(i, doc.Accessor[i].Source);
                    }
                }
            }
        }
    }
}
