using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Common.Remoting;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using RentaZo.Project.ContentSource;
using RentaZo.Project.ServerProject;

namespace RentaZo.Project.LogicAndData.ContentSource
{
	/// <summary>
	/// The server project's side of a content sync (in no part of the first commit; written from its caller,
	/// LTServerContentSyncJob, beside the local project's <see cref="LocalContentSyncImportHelper"/>): the fetched
	/// files are imported (or reimported over the documents they replace) into the server project through the
	/// server import path, and the documents of removed content are removed from the project on the server.
	/// </summary>
	internal class ServerContentSyncImportHelper : ContentSyncImportHelper
	{
		private readonly ServerProjectDocument projectDocument;

		/// <summary>Whether the import settings window is shown for every import or only when the files need it.</summary>
		public CpFilterConfigurationWindowPolicy FilterConfigurationWindowPolicy { get; set; }

		/// <summary>Whether the import settings window is shown under the policy for an import with these new files.</summary>
		internal static bool ShowsConfigurationWindow(CpFilterConfigurationWindowPolicy policy, NewContentInfo[] newContentInfos)
		{
			return policy == CpFilterConfigurationWindowPolicy.ShowAlways
				|| (policy == CpFilterConfigurationWindowPolicy.ShowOnlyForNewFiles && newContentInfos != null && newContentInfos.Length > 0);
		}

		public ServerContentSyncImportHelper(IJob embeddingJob, ServerProjectDocument projectDocument)
			: base(embeddingJob)
		{
			this.projectDocument = projectDocument;
		}

		/// <summary>Removes the given documents and their preview/reference documents from the server project.</summary>
		public override void DeleteRemovedContent(Guid[] removedDocs)
		{
			var documents = projectDocument.ServerProjectDetailedInfo.Documents;
			var docsToDelete = new List<Guid>();
			foreach (Guid docGuid in removedDocs)
			{
				docsToDelete.Add(docGuid);
				foreach (var child in documents.GetChildDocuments(documents[docGuid]))
					docsToDelete.Add(child.DocumentGuid);
			}
			var request = new ServerProjectModificationRequest
			{
				DocumentChanges = docsToDelete.Distinct().Select(g => new DocumentChange { DocumentGuid = g, Task = DocumentChange.ChangeOperations.Remove }).ToList()
			};
			string server = projectDocument.ServerURLForServerProject;
			Guid jobId = RemotingObjectFactory.GetServerProjectManager(server, RemotingGuiBehavior.DefaultBehavior)
				.BeginModifyServerProject(projectDocument.ServerProjectGuid, request, ProjectCreationType.Basic);
			ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish((JobBase)embeddingJob, server, jobId);
		}

		public override NewContentInfo[] ImportNewContent(NewContentInfo[] newContentInfos)
		{
			ImportAndReimportContent(newContentInfos, new ChangedContentInfo[0]);
			return newContentInfos;
		}

		public override void ReimportChangedContent(ChangedContentInfo[] changedContentInfos)
		{
			ImportAndReimportContent(new NewContentInfo[0], changedContentInfos);
		}

		/// <summary>
		/// Imports new files and reimports changed ones in one job; returns the import results, or null when
		/// nothing could be prepared (or the user cancelled the settings window).
		/// </summary>
		public List<ImportResultMeta> ImportAndReimportContent(NewContentInfo[] newContentInfos, ChangedContentInfo[] changedContentInfos)
		{
			var importSettings = getImportAndReimportSettingsForSupportedFiles(newContentInfos, changedContentInfos);
			var importJob = new ServerContentDocumentImportJob(projectDocument)
			{
				ShowImportConfigForm = ShowsConfigurationWindow(FilterConfigurationWindowPolicy, newContentInfos)
			};
			if (!importJob.Prepare(importSettings))
				return null;

			ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(embeddingJob, importJob, true, true, true);
			result.ReimportDocumentGuids = importJob.ImportResultMetas
				.Where(r => r.ImportAction == ImportResultMeta.ImportActions.Reimport)
				.SelectMany(r => r.TargetLangGuidMapping.Select(m => m.Value)).ToArray();
			result.NewDocumentGuids = importJob.ImportResultMetas
				.Where(r => r.ImportAction == ImportResultMeta.ImportActions.Import)
				.SelectMany(r => r.TargetLangGuidMapping.Select(m => m.Value)).ToArray();
			result.ImportReports = importJob.Reports;
			return importJob.ImportResultMetas;
		}
	}
}
