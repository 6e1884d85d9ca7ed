using System;
using System.Collections.Generic;
using RentaZo.ApplicationFramework;
using RentaZo.Project;
using RentaZo.Project.ServerProject.ConnectServerProject;
using AppPreferences = RentaZo.Controls.Application.GlobalSettings.AppPreferences;

namespace RentaZo.Application
{
	/// <summary>
	/// What the project's screens and jobs ask of the application object (RentaZoApp).
	/// </summary>
	public interface IClientApplication
	{
		ProjectDocument CurrentProjectDocument { get; set; }
		AppPreferences AppPreferences { get; }
		MainWindowManager WindowManager { get; }
		void ShowDashboard();
		bool NewProjectWithResult(bool fromTemplate, string[] filesToImport = null, ProjectCreateFormContext context = null);
		bool OnNewProject(string[] filesToImport = null);
		bool OnNewOnlineProject(string serverAddress);
		bool OnImportPackage(string serverAddress);
		void OpenProject(string path);
		void SaveProject(ProjectDocument document);
		bool TryCloseCurrentlyOpenProject(bool askForConfirmation = false);
		void OnOpenServerProject(string serverAddress, Guid projectId, List<Guid> selectDocumentIds = null, Guid? reportId = null);
		void OnOpenCheckedOutProjectForManagement(Guid localCopyId, string serverAddress, Guid serverProjectId);
		ExistingLocalCopyOptions CheckExistingLocalCopyProjects(string serverUrl, Guid serverProjectGuid, string userName, bool checkOutAsPackage);
		void AutomaticCheckOutCopy(string serverAddress, Guid projectGuid);
		bool ConnectServerProjectWithResult(ConnectServerProjectWorker worker);
		bool ConnectServerProjectWithResult(ConnectServerProjectFormParams checkoutParams, bool checkExistingLocalCopies = true);
		void SelectServerAdministrator(string serverAddress);
		void SelectServerAdministratorAndSelectPage(string serverAddress, string pageName);
		void ShowTMDirectEditDocument(RentaZo.TranslationMemory.DirectEditOpenParam deParam);
		void ShowTBDirectEditDocument(RentaZo.Termbase.GUI.DirectEdit.DirectEditOpenParam deParam);
		bool ShowCorpusEditDocument(Guid corpusGuid, Guid documentGuid, int rowIndex);
		bool ShowTranslationDocument(Guid documentGuid, int rowIndex);
	}
}
