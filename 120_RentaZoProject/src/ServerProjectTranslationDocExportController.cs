/*
 * Exports documents of an online server project through the shared export base class. Export
 * builds a controller and runs it, and the base class calls back into the overrides.
 * PrepareMbdFiles downloads the documents' .mbd files into the project directory, and
 * GetTranslationDocDataForExport downloads each document's translation data from the server.
 * getSupportedExportFormats limits the modes, and handleFinish removes the project directory
 * before the base finish runs. serverName, set once by the constructor, is the address used for
 * every remote call.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections.Specialized;
using RentaZo.Translation;
using RentaZo.Networking.Common.ServerDocument;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Common.Remoting;
using RentaZo.Common;
using IServerDocumentManager = RentaZo.Networking.Common.ServerDocument.IServerDocumentManager;

namespace RentaZo.Project
{
    public class ServerProjectTranslationDocExportController : ServerProjectTranslationDocExportControllerBase
    {
        string serverName;

		public static bool Export(
            Form ownerForm, 
            ServerProjectTranslationDocInfoCollection documents,
            ServerProjectInfo spInfo,
            ServerProjectDocument serverProjectDocument,
            string serverName,
            ExportModeEnum exportMode,
            TranslationDocExportController.ExportPathMode exportPathMode,
            TranslationDocExportController.AskFileNameBegavior askFileNameBehvior,
            BiLingualExportOption bilingExportOptions)
        {
            ServerProjectTranslationDocExportController controller = new ServerProjectTranslationDocExportController(
                ownerForm, 
                documents,
                spInfo,
                serverProjectDocument,
                serverName,
                exportMode, 
                exportPathMode, 
                askFileNameBehvior, 
                bilingExportOptions);
			controller.run();
			// Reports success if at least one file was exported.
			return controller.successFileCount > 0;
		}

        protected ServerProjectTranslationDocExportController(
            Form ownerForm, 
            ServerProjectTranslationDocInfoCollection documents,
            ServerProjectInfo spInfo,
            ServerProjectDocument serverProjectDocument,
            string serverName,
            ExportModeEnum exportMode,
            TranslationDocExportController.ExportPathMode exportPathMode,
            TranslationDocExportController.AskFileNameBegavior askFileNameBehvior,
            BiLingualExportOption bilingExportOptions)
            : base(ownerForm, documents, spInfo, serverProjectDocument, exportMode, exportPathMode, askFileNameBehvior, bilingExportOptions)
		{
            this.serverName = serverName;
        }

        protected override void PrepareMbdFiles()
        {
            // Files go into the project document's directory, which is created if missing.
            directoryOfMbdFiles = projectDocument.ProjectDirectory;

            if (!Directory.Exists(directoryOfMbdFiles))
            {
                Directory.CreateDirectory(directoryOfMbdFiles);
            }

            fileNamesOfMbdFiles = new StringCollection();
            StringCollection startFileNames = new StringCollection();
            // fileNamesOfMbdFiles gets one name per document in document order, repeats included,
            // while startFileNames keeps each name once, so a name shared by several documents is
            // downloaded only once.
            foreach (ServerProjectTranslationDocInfo sptdi in serverTranslationDocInfos)
            {
                fileNamesOfMbdFiles.Add(sptdi.Name + ".mbd");
                if (!startFileNames.Contains(sptdi.Name + ".mbd"))
                    startFileNames.Add(sptdi.Name + ".mbd");
            }

            // The download runs as step one; afterwards the progress form is started again and
            // relabelled for step two, the export itself.
            RemoteFileDownloader.ExecuteRemoteFileDownload(progressForm, ownerForm, serverName, serverProjectInfo.Name, serverProjectInfo.Guid,
                startFileNames, directoryOfMbdFiles, RentaZoResourceManager.Instance.GetString("ServerProjectExport.Caption.Step1"));

            progressForm.Start();
            progressForm.SafeSetHeaderText(RentaZoResourceManager.Instance.GetString("ServerProjectExport.Caption.Step2"));
        }
        protected override TranslationDocDataParts GetTranslationDocDataForExport(int fileIndex, Guid documentGuid)
        {
            IServerDocumentManager serverDocManager =
                (IServerDocumentManager)RemotingClientHelper.Instance.GetObject(
                    typeof(IServerDocumentManager), serverName, "ServerDocumentManager");

            // fileIndex selects the item whose name and target language label the progress output;
            // only the source, target and status parts of the data are passed on.
            TranslationDocData data = RentaZo.Project.ServerProjectDocOperations.DownloadTranslationDocData(serverDocManager, serverName, serverProjectInfo.Guid, 
                documentGuid, items[fileIndex].Name, items[fileIndex].TargetLangCode,
                progressForm);

            return new TranslationDocDataParts(data._source, data._target, data._translationStatusCollection);
        }

        protected override void getSupportedExportFormats(out ExportModeEnum[] exportModes, out string errorMessageIfNotSuported)
        {
            // Only these five modes are accepted; any other mode leads to the message below.
            exportModes = new ExportModeEnum[]{
                ExportModeEnum.Normal,
                ExportModeEnum.RentaZoBilingual,
                ExportModeEnum.XLIFF,
                ExportModeEnum.BilingualRTF,
                ExportModeEnum.TwoColumnRTF
            };
            errorMessageIfNotSuported = "Export type not supported. Only RentaZo bilingual export, Xliff export, Bilingual RTF export, Two-column RTF export, and regular export are supported for online server projects.";
        }

        protected override void handleFinish()
        {
            try
            {
                // The project directory holding the downloaded .mbd files is deleted recursively;
                // any error is swallowed so that the base finish still runs.
                Directory.Delete(projectDocument.ProjectDirectory, true);
            }
            catch { }
            base.handleFinish();
        }

	}
	
}
