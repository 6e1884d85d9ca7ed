using System;
using System.Collections.Generic;
using RentaZo.ApplicationFramework;
using RentaZo.Project.MinorStore;
using RentaZo.Translation;

namespace RentaZo.Project
{
	/// <summary>
	/// The local project document as the scope manager and the project's batch operations see it
	/// (ProjectDocument implements it); the common part is RentaZo.Common's IProjectDocument.
	/// </summary>
	public interface IProjectDocument : RentaZo.Common.IProjectDocument
	{
		ProjectTranslationDocumentInfoCollection TranslationInfos { get; }
		ProjectTranslationDocumentInfoCollection ViewInfos { get; }
		string SourceLangCode { get; }
		List<string> TargetLangCodes { get; }
		DocumentVersionController VersionController { get; }
		ProjectTranslationDocumentInfo GetTranslationDocumentOrViewInfo(Guid documentGuid);
		TranslationDocument OpenTranslationDocument(ProjectTranslationDocumentInfo di, bool skipSetupMT = false);
		void SaveDocument(Document doc);
		void CloseDocument(Document DocumentToClose);
		Guid ProjectGuid { get; }
		string ProjectName { get; }
		string CreatedBy { get; }
		string CurrentTargetLangCode { get; }
		RentaZo.Common.LanguagePair CurrentLanguagePair { get; }
		bool StrictSubLangMatchingLiveDocs { get; set; }
		RentaZo.TranslationMemory.Common.TMSettings TMDefaultSettings { get; }
		RentaZo.TranslationMemory.TMSettingsManager TMSettingsManager { get; }
		RentaZo.TranslationMemory.Common.TMProjectInfoCollection TMProjectInfos { get; }
		RentaZo.ReferenceDocuments.Common.CorpusCollection RDProjectInfos { get; }
		RentaZo.Project.LogicAndData.POVReports.ReportsManager ReportController { get; }
		RentaZo.ReferenceDocuments.Common.IUserNameProvider GetUserNamePovider();
		RentaZo.Common.ResFx.ResourceRef GetSingleResource(string resourceType, string objectId);
	}
}
