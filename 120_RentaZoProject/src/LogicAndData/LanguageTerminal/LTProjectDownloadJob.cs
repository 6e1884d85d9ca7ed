using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.ContentService;
using RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
	/// <summary>
	/// Downloads a marketplace project's files into a folder (in no part of the first commit; written from its callers,
	/// the LT content sync jobs and LTServerImportController, which run it embedded and then import DownloadedFiles).
	/// Each uploaded file is fetched once from the content service; its languages map to the portal document ids of
	/// that file. A project given by its guid is listed first: a package project downloads its package, any other its
	/// documents.
	/// </summary>
	internal class LTProjectDownloadJob : JobBase
	{
		private rentazoProjectDocument[] documents;
		private readonly string projectGuid;
		private readonly projectSourceType sourceType;
		private readonly string targetFolder;

		public LTProjectDownloadJob(rentazoProjectDocument[] documents, string targetFolder)
		{
			this.documents = documents;
			this.targetFolder = targetFolder;
		}

		public LTProjectDownloadJob(string projectGuid, projectSourceType sourceType, string targetFolder)
		{
			this.projectGuid = projectGuid;
			this.sourceType = sourceType;
			this.targetFolder = targetFolder;
		}

		public List<DownloadedLTDocument> DownloadedFiles { get; } = new List<DownloadedLTDocument>();

		/// <summary>Set when every file is downloaded; a finished job is not run again.</summary>
		public bool IsFinished { get; private set; }

		public override void DoJob()
		{
			uploadedFile package = null;
			if (documents == null)
			{
				using (var lt = new AuthenticatedRentazoProjectServiceClient(CasSessionType.Application))
				{
					if (sourceType == projectSourceType.handoffPackage)
					{
						package = lt.getProjectPackage(projectGuid);
					}
					else
					{
						documents = lt.getProjectDocuments(projectGuid);
					}
				}
			}

			IContentService contentService = LTContentServiceProvider.GetContentService();
			if (package != null)
			{
				DownloadedFiles.Add(new DownloadedLTDocument { Path = download(contentService, package.uri, package.fileName) });
			}
			else
			{
				// One uploaded file serves all languages of the documents that share it.
				var files = (documents ?? new rentazoProjectDocument[0]).GroupBy(d => d.uploadedFileUUID).ToList();
				base.JobInfo.MaxProgress = files.Count;
				foreach (var file in files)
				{
					if (base.JobInfo.IsCancelled)
					{
						return;
					}

					var first = file.First();
					var downloaded = new DownloadedLTDocument { Path = download(contentService, first.uploadedFile.uri, first.fileName) };
					foreach (var doc in file)
					{
						downloaded.LanguageIdMapping[doc.language] = doc.rentazoUUID;
					}
					DownloadedFiles.Add(downloaded);
					base.JobInfo.CurrentProgress++;
				}
			}
			IsFinished = true;
		}

		/// <summary>Saves one content into the target folder under its own name, numbered when the name is taken.</summary>
		private string download(IContentService contentService, string contentUri, string fileName)
		{
			string name = Path.GetFileNameWithoutExtension(fileName);
			string extension = Path.GetExtension(fileName);
			string path = Path.Combine(targetFolder, fileName);
			for (int i = 1; File.Exists(path); i++)
			{
				path = Path.Combine(targetFolder, name + " (" + i + ")" + extension);
			}

			base.JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetString("LanguageTerminal.Download.File"), fileName));
			using (Stream content = contentService.RetrieveContent(contentUri))
			using (FileStream file = File.Create(path))
			{
				content.CopyTo(file);
			}
			return path;
		}
	}
}
