using System;
using System.Collections.Generic;
using RentaZo.Common.ResFx;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;

namespace RentaZo.Project
{
	public partial class ServerProjectDocument
	{
		/// <summary>
		/// Whether documents with assigned users are kept out of a pre-translation (SPPreTranslateAndStatisticsController).
		/// Written from its caller: assigned documents are handed out and locked only in a distributed project that
		/// creates packages, the case in which PackageAssignmentHelper finds assignments in progress.
		/// </summary>
		public bool LockAssignedDocuments()
		{
			return ServerProjectInfo.AllowPackageCreation && ServerProjectInfo.IsDistributed;
		}

		/// <summary>
		/// Fetches the project's event log from the server once (EventLogEntryDownloadController), as the
		/// e-mail history is fetched. Written from its callers (SPEventLogsViewModel), like the two below.
		/// </summary>
		public void EnsureEventLogEntriesAreSet()
		{
			if (ServerProjectDetailedInfo.EventLogEntries == null)
			{
				EventLogEntryDownloadController eventLogEntryDownloadController = new EventLogEntryDownloadController(this);
				ClientJobExecuter.ExecuteNoProgressForm(eventLogEntryDownloadController, DocumentControl.ParentForm);
				ServerProjectDetailedInfo.EventLogEntries = (EventLogEntryCollection)eventLogEntryDownloadController.Result;
			}
		}

		/// <summary>
		/// Dismisses the given event log entries of the project on the server.
		/// </summary>
		public void DismissEventLogEntries(List<Guid> entryGuids)
		{
			IServerProjectManager serverProjectManager = RemotingObjectFactory.GetServerProjectManager(ServerProjectDetailedInfo.ServerUrl, RemotingGuiBehavior.Modal);
			serverProjectManager.DismissProjectEventLogEntries(new DismissEventLogEntryRequest(serverProjectGuid, entryGuids));
		}

		/// <summary>
		/// Drops the fetched event log, so the next EnsureEventLogEntriesAreSet fetches it again.
		/// </summary>
		public void InvalidateEventLogEntries()
		{
			ServerProjectDetailedInfo.EventLogEntries = null;
		}

		/// <summary>
		/// The owner the server project's progress views (SPProgressViewModel, SPProgressDocumentViewModel,
		/// SPProgressDocumentItem) name under the alias LSO for their localizable strings. No part holds it and
		/// no caller uses a member of it: only its name is written.
		/// </summary>
		public class LocalizableStringOwner
		{
		}

		/// <summary>
		/// Loads the light resources that the server assigns to the project into the project's
		/// registries (opening the document: <paramref name="affectedResourceTypes"/> null), or loads
		/// again the registries of the resource types named there (a package import changed them).
		/// The settings managers are opened on the first load. No part holds it: written from its
		/// callers (opening the document, the package import, the source files page) on the registry
		/// helper and the setters beside it, and the object ids the refresh functions use.
		/// </summary>
		public void InitOrReInitProjectResources(ISet<string> affectedResourceTypes)
		{
			List<string> targets = GetProjectAllTargetLangCodes();
			void init(ProjectResourceRegistry registry, Action<ProjectResourceRegistry> set, string resourceTypeName, IEnumerable<string> objectIds)
			{
				if (registry == null || affectedResourceTypes == null || affectedResourceTypes.Contains(resourceTypeName))
					InitOrReInitProjectResourceRegistry(registry, set, resourceTypeName, objectIds);
			}
			init(SegmentationRuleResources, setSegmentationRuleResources, "SegRules", GetProjectSourceAndAllTargetCodes());
			init(VeldeViklationRuleResources, setVeldeViklationRuleResources, "VeldeVik", targets);
			init(NonTranslatableRuleResources, setNonTranslatableRuleResources, "NonTrans", null);
			init(IgnoreListsResources, setIgnoreListsResources, "IgnoreLists", targets);
			init(ExportPathRuleResources, setExportPathRuleResources, "PathRules", new[] { "File", "Folder" });
			init(QAConfigResources, setQAConfigResources, "QASettings", targets);
			init(MTSettingsResources, setMTSettingsResources, "MTSettings", targets);
			init(LQAModelResources, setLQAModelResources, "LQA", null);
			init(FontSubstitutionResources, setFontSubstitutionResources, "FontSubstitution", null);
			init(TMSettingsResources, setTMSettingsResources, "TMSettings", RentaZo.TranslationMemory.TMSettingsManager.GetObjectIDsFromTMGuids(ServerProjectDetailedInfo.ServerProjectTMs.GetGuids()));
			init(CorpusSettingsResources, setCorpusSettingsResources, "CorpusSettings", RentaZo.ReferenceDocuments.CorpusSettingsManager.GetObjectIDsFromCorpusGuids(ServerProjectDetailedInfo.ServerProjectRDs.GetGuids()));

			if (TMSettingsManager == null)
			{
				TMSettingsManager = new RentaZo.TranslationMemory.TMSettingsManager();
				TMSettingsManager.OpenAllResources(TMSettingsResources, RentaZo.TranslationMemory.TMSettingsManager.ProjectTMSettingsId);
				CorpusSettingsManager = new RentaZo.ReferenceDocuments.CorpusSettingsManager();
				CorpusSettingsManager.OpenAllResources(CorpusSettingsResources, RentaZo.ReferenceDocuments.CorpusSettingsManager.ProjectCorpusSettingsId);
				ExportPathRulesManager = new RentaZo.Project.LogicAndData.ExportPath.ExportPathRulesManager();
				ExportPathRulesManager.OpenAllResources(ExportPathRuleResources, null);
				FontSubstitutionSettingsManager = new RentaZo.Controls.FontSubstitution.FontSubstitutionSettingsManager(FontSubstitutionResources);
			}
		}
	}
}
