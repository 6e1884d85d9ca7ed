#region Using

using System;
using System.IO;
using System.ComponentModel;
using System.Reflection;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Common.Data;
using RentaZo.Controls;
using RentaZo.Common.Remoting;
using RentaZo.DocConverterConfiguration;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory;
using RentaZo.Termbase.Common;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerDocument;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Client.ServerProject;
using RentaZo.Security;
using RentaZo.Translation;
using RentaZo.DocConverterFramework;
// The older document record: a project document's record is ProjectTranslationDocumentInfo.
using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo;

#endregion

namespace RentaZo.Project
{
	public static class ServerProjectDocOperationsHandler
	{
		public static void ServerProjectChangeExportPathHandler(BindingList<IExportableDocumentInfo> documents,
            IProjectInfo projectInfo)
		{
			// The form takes the documents' records and the project (it reads neither name nor path rules from it).
			ChangeExportPathForm frm = new ChangeExportPathForm(documents.Select(d => d.DocumentInfo).ToList(), projectInfo as ProjectDocument);
			frm.ShowDialog();
		}

		public static void ServerProjectSetExportPathHandler(IProjectInfo projectInfo)
		{
			ProjectExportPathRulesForm frm = new ProjectExportPathRulesForm(projectInfo);
			frm.ShowDialog();
		}

        public static void ServerProjectImportFolderStructureHandler(ExportPath.ExportPathRule projectFolderExportPathRule, out SortableBindingList<ImportableFile> importableFiles, 
            out ExportPath.ExportPathRule selectedExportPathRule, out string selectedFolder, out bool cancelled)
        {
            // The out values start as cancelled and empty, so callers get a defined result when
            // the dialog is closed without OK.
            importableFiles = null;
            selectedExportPathRule = null;
            selectedFolder = null;
            cancelled = true;
            
            ImportFolderStructureForm frm = new ImportFolderStructureForm(projectFolderExportPathRule, null); // null: every supported file type
            if (frm.ShowDialog() == DialogResult.OK)
            {
                // The folder dialog gives the file paths; each file gets the converter its extension points at.
                importableFiles = new SortableBindingList<ImportableFile>();
                foreach (string path in frm.ImportableFiles)
                    importableFiles.Add(new ImportableFile(path, null, DocumentConverterFactory.GetConverter(path)) { RootPath = frm.SelectedFolder });
                selectedExportPathRule = frm.SelectedExportPathRule;
                selectedFolder = frm.SelectedFolder;
                cancelled = false;
            }
            
        }

		public static void ServerProjectStatisticsHandler(Form ownerForm, ServerProjectDetailedInfo spdi, List<ServerProjectTranslationDocInfo> documents, string serverAddress)
		{
			// From this server version on, statistics are computed by a dedicated controller; the
			// code below builds a temporary local project instead.
			if (ClientSessionManager.Instance.IsServerVersionMinimum(RentaZo.Networking.Client.ServerProject.SPModificationController.onlineDocumentStorageV2, serverAddress))
			{
				// The controller runs on the opened online project; the target language is the documents' own
				// when they share one (the whole project's scope compares it with each document's).
				ServerProjectDocument projectDoc = ManageOnlineProjectManager.Instance.GetOnlineProjectWithGuid(spdi.ServerProjectInfo.Guid);
				List<string> targetLangs = documents.Select(d => d.TargetLangCode).Distinct().ToList();
				StatisticsControllerForServerProject.ExecuteStatistics(ownerForm, projectDoc, documents, serverAddress, targetLangs.Count == 1 ? targetLangs[0] : null);
				return;
			}
			// The running project's TM settings are saved here because the temporary project
			// replaces them globally; the finally block restores them even if statistics fail.
			// (The application-wide project TM list is ProjectTMManager's now, the one statistics look up; its SetProjectInfos
			// gives it the new list, so the one kept here stays as it is.)
			TMProjectInfoCollection tmPrjInfosBackup = ProjectTMManager.Instance.GetProjectInfos();
			try
			{
				ProjectDocument prjdoc = new ProjectDocument(); // the older one took the TM manager; a project holds its own TM list now
				// The temporary project is never saved, so its name is only a placeholder.
				prjdoc.Name = "dummyserverprojectstat"; // Name won't even be used because we are not writing to the project document.
				prjdoc.InheritGlobalSettings();
				prjdoc.LanguagePair = spdi.ServerProjectInfo.LanguagePair;

				ServerProjectTranslationDocInfoCollection spTrDocInfos = new ServerProjectTranslationDocInfoCollection();
				foreach (ServerProjectTranslationDocInfo item in documents)
					spTrDocInfos.Add(item);

				List<TranslationDocInfo> docInfos = RentaZo.Networking.Client.ServerProject.ServerProjectDocOperations.GetDocumentInfosFromSPDocs(spTrDocInfos, serverAddress, spdi.ServerProjectInfo.Guid, null);
				foreach (TranslationDocInfo item in docInfos)
					prjdoc.TranslationInfos.Add(item);

				// (The server's infos of the project's TMs are read by TMFunctions.GetInfos now, which asks the server's
				// TM manager; the older IServerTranslationMemoryManager.GetGlobalInfos told the missing ones by a flag: here
				// the TMs the server no longer lists.)
				bool tmMissing;
				// Missing TMs only produce a warning, and statistics continue with the TMs that
				// are still registered.
				TMGlobalInfoCollection globalTMInfos = TMFunctions.GetInfos(serverAddress, spdi.ServerProjectTMs.GetGuids()) ?? new TMGlobalInfoCollection();
				tmMissing = globalTMInfos.Count < spdi.ServerProjectTMs.GetGuids().Length;
				if (tmMissing)
					MessageBox.Show(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.TMNoLongerRegisteredOnServer"));
				foreach (TMGlobalInfo ginfo in globalTMInfos)
				{
					// Global TMs are pointed at the server address so that lookups go to the
					// server.
					ginfo.Url = serverAddress;
					ginfo.TMType = TMType.Remote; // the older TransMem: a memory on the server
					// A project lists its TMs per target language now (statistics look them up by the document's): the TM
					// is listed for each target language of the documents.
					foreach (string targetLangCode in docInfos.Select(d => d.TargetLangCode).Distinct())
					{
						TMProjectInfo newTMPI = TMProjectInfo.CreateNewBasedOnGlobalInfo(string.Empty, string.Empty, ginfo, targetLangCode);
						prjdoc.TMProjectInfos.Add(newTMPI);
					}
				}
				
				// The first TM is made primary; EnsureHasPrimary then handles a list that is still
				// empty or has no primary.
				if (prjdoc.TMProjectInfos.Count > 0)
					prjdoc.TMProjectInfos[0].IsPrimary = true;
				TranslationMemoryManager.EnsureHasPrimary(prjdoc.TMProjectInfos);

				// (The older call took a false flag because global TMs have no field data to load; the current one takes none.)
				ProjectTMManager.Instance.SetProjectInfos(prjdoc.TMProjectInfos); //no TM field data for global tms

				StatisticsController.ExecuteStatisticsOnClient(ownerForm, prjdoc); // the older one took the TM manager
				prjdoc = null;
			}
			finally
			{
				// Restore running projects
				ProjectTMManager.Instance.SetProjectInfos(tmPrjInfosBackup);
			}		
		}


        // The handler of 160's export event (its arguments): the export controller takes the server project too now (the
        // opened online project), and the bilingual options dialog the project's source language, whether the documents
        // are of more than one target language, and the documents' records, of which the user may leave some out: those
        // are not exported.
        public static void ServerProjectExportDocumentsHandler(Form ownerForm, ServerProjectTranslationDocInfoCollection documents, ServerProjectDetailedInfo spdi, ExportModeEnumSP exportMode, ExportPathModeSP exportPathMode)
        {
            BiLingualExportOption bilingualExportOption = null;
            TranslationDocExportController.ExportModeEnum exportModeCPP;
            switch (exportMode)
            {
                case ExportModeEnumSP.Normal:
                    exportModeCPP = TranslationDocExportController.ExportModeEnum.Normal;
                    break;
                case ExportModeEnumSP.Bilingual:
                    // Determine whther suggest Word Autoinsert at bilingual.
                    bool hasNonWordTables = false;
                    // The Word auto-insert option is offered only when every document is an .rtf
                    // or .doc file; the first other extension stops the search.
                    foreach (ServerProjectTranslationDocInfo tdi in documents)
                    {
                        string docExt = Path.GetExtension(tdi.OriginalPath).ToLower(); ;
                        if ((docExt != ".rtf") && (docExt != ".doc"))
                        {
                            hasNonWordTables = true;
                            break;
                        }
                    }
                    // The second argument tells the form whether more than one document is being
                    // exported.
                    BiLingualExportOptionForm frm = new BiLingualExportOptionForm(spdi.ServerProjectInfo.LanguagePair.Source.LangCode, documents.Count > 1, false, hasNonWordTables,
                        documents.Cast<ServerProjectTranslationDocInfo>().Select(d => d.TargetLangCode).Distinct().Count() > 1,
                        documents.Cast<ServerProjectTranslationDocInfo>().Select(d => (IExportableDocumentInfo)ServerProjectDocumentRecord.Create(d.DocumentGuid, d, d.NumOfRows)).ToList());
                    { 
                        // Cancelling the options dialog ends the export before anything is
                        // written.
                        if (frm.ShowDialog() != DialogResult.OK)
                            return;
                        exportModeCPP = frm.Options.ExportMode;
                        bilingualExportOption = frm.Options;
                        HashSet<Guid> selectedDocGuids = new HashSet<Guid>(frm.ExportableDocumentInfos.Select(d => d.DocumentInfo.DocumentGuid));
                        for (int i = documents.Count - 1; i >= 0; i--)
                            if (!selectedDocGuids.Contains(documents[i].DocumentGuid))
                                documents.RemoveAt(i);
                    }
                    break;
                default:
                    // Only the normal and bilingual modes can be mapped; any other value throws.
                    throw new NotSupportedException();
            }
            TranslationDocExportController.ExportPathMode exportPathModeCPP;
            switch (exportPathMode)
            {
                case ExportPathModeSP.StoredPath:
                    exportPathModeCPP = TranslationDocExportController.ExportPathMode.StoredPath;
                    break;
                case ExportPathModeSP.Dialog:
                    exportPathModeCPP = TranslationDocExportController.ExportPathMode.Dialog;
                    break;
                default:
                    throw new NotSupportedException();
            }

            // The user is always asked for the file name, whatever path mode is chosen.
            ServerProjectTranslationDocExportController.Export(ownerForm, documents, spdi.ServerProjectInfo,
                ManageOnlineProjectManager.Instance.GetOnlineProjectWithGuid(spdi.ServerProjectInfo.Guid), spdi.ServerURL, exportModeCPP,
                exportPathModeCPP, TranslationDocExportController.AskFileNameBegavior.Always, bilingualExportOption);
        }


        public static void ServerProjectImportDocumentHandler(Form ownerForm, SPTranslationDocImportController.ImportModeEnumSP importMode, ServerProjectDetailedInfo projectDetailedInfo)
        {
            // The server import controller takes the server project (the opened online project) as the place it imports into,
            // and a target language: none, as the event carries none (every target language of the project); its import
            // modes are 160's, value for value.
            ServerProjectTranslationDocImportContoller.Execute(ownerForm, (ServerProjectTranslationDocImportContoller.ImportModeEnumSP)importMode,
                ManageOnlineProjectManager.Instance.GetOnlineProjectWithGuid(projectDetailedInfo.ServerProjectInfo.Guid), projectDetailedInfo, null);
        }
	}
}
