/*
 * Finds documents in local-copy projects whose skeleton files are not in the project but can be
 * fetched from the server, and downloads them. GetSkeletonsIfMissing checks the session, starts a
 * server job for the missing documents, runs it synchronously, downloads its result into a
 * temporary file and imports the skeletons into each document's storage directory. It returns
 * false whenever it stops early or the server cannot be reached, and true only once the import has
 * run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.Utils;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Security;
using RentaZo.Security.Client;
using RentaZo.Translation;
using Bridarix.Utils;

namespace RentaZo.Project.Synchronization
{
	internal class LocalCopySkeletonFetcher
	{
		internal static bool IsAnyDocumentMissingSkeleton(ProjectDocument projectDoc, IEnumerable<DocumentInfo> documents)
		{
			if(!projectDoc.IsLocalCopyProject)
			{
				return false;
			}

			// Views never count, and projects that are not local copies never need a download.
			return documents.Where(docHasMissingButObtainableSkeleton).Any();
		}

		internal static bool GetSkeletonsIfMissing(ProjectDocument projectDoc, IEnumerable<DocumentInfo> documents, IProgressContext progressContext)
		{
			if(!projectDoc.IsLocalCopyProject)
			{
				return false;
			}

			// Materialized once because the list is tested, turned into GUIDs and passed to the
			// import.
			var missing = documents.Where(docHasMissingButObtainableSkeleton).ToArray();
			if(!missing.Any())
			{
				return false;
			}

			progressContext?.LogInfoLocalized(ExceptionMessageSources.Other, "TranslationDocExporter.DownloadingNecessaryFiles");

			if(!connectToServer(projectDoc))
			{
				return false;
			}

			var serverJob = Guid.Empty;
			if(!beginGetFiles(projectDoc, missing.Select(d => d.DocumentGuid).ToArray(), ref serverJob))
			{
				return false;
			}

			// The job must finish before its output file can be downloaded.
			ServerJobExecuter.ExecuteSync(serverJob, projectDoc.ServerURLForServerProject, false);

			string downloadedFilePath;
			// The temporary file exists only within this scope, so the import has to finish inside
			// it.
			using(TempPathHelper.GetTempFileForScope(out downloadedFilePath))
			{
				ClientUploaderDownloader.DownloadFile(projectDoc.ServerURLForServerProject, serverJob, downloadedFilePath, progressContext as RentaZo.Common.Job.JobInfo, true);
				storeSkeletonsInProject(projectDoc, downloadedFilePath, missing);
			}

			return true;
		}

		private static void storeSkeletonsInProject(ProjectDocument projectDoc, string downloadedFilePath, IEnumerable<DocumentInfo> missing)
		{
			using(var importer = new BinaryTransportImporter(downloadedFilePath))
			{
				// Documents sharing a storage directory share skeletons, so each directory is
				// copied once.
				var handled = new HashSet<string>();
				foreach(var doc in missing)
				{
					if(handled.Add(doc.StaticInfo.StorageDirectoryName))
					{
						var success = importer.CopySkeletons(doc, doc.GetDocumentStorageDirectoryPath(projectDoc.ProjectDirectory));
						if(success)
						{
							// On success every translation in the project that uses this directory
							// is flagged and saved, including documents that were not in the
							// missing list.
							foreach(var otherDoc in projectDoc.TranslationInfos.Where(otherDoc => otherDoc.DocumentInfo.StaticInfo.StorageDirectoryName == doc.StaticInfo.StorageDirectoryName))
							{
								((IDocInfoSkeletonFlagAccessor)otherDoc.DocumentInfo.StaticInfo).SetHasSkeletonFlag();
								projectDoc.StorageService.SaveDocumentProperties(otherDoc.DocumentInfo);
							}
						}
					}
				}
			}
		}

		private static bool beginGetFiles(ProjectDocument projectDoc, Guid[] missingDocGuids, ref Guid serverJob)
		{
			var serverDocumentManager = RentaZo.Controls.RemotingObjectFactory.GetServerDocumentManager(projectDoc.ServerURLForServerProject, RemotingGuiBehavior.Interactive);
			try
			{
				serverJob = serverDocumentManager.BeginGetDocumentSkeletonsForExport(projectDoc.ServerProjectGuid.Value, new GetDocumentSkeletonsForExportRequest
				{
					DocumentGuids = missingDocGuids
				});
				return true;
			}
			catch(Exception e)
			{
				// Only server-unavailable errors become false; any other exception reaches the
				// caller.
				if(RentaZo.Common.Application.ExceptionHandler.IsServerUnavaliableException(e))
				{
					return false;
				}
				throw;
			}
		}

		private static bool connectToServer(ProjectDocument projectDoc)
		{
			try
			{
				((ClientSessionManagerLogic)ClientSessionManager.Instance).ValidateAndGetUserSession(projectDoc.ServerURLForServerProject, RemotingGuiBehavior.Silent, SessionLookupMode.None);
				if(!((ClientSessionManagerLogic)ClientSessionManager.Instance).HasValidActiveSession(projectDoc.ServerURLForServerProject))
				{
					return false;
				}
			}
			catch
			{
				return false;
			}

			return true;
		}

		private static bool docHasMissingButObtainableSkeleton(DocumentInfo d)
		{
			if(d.IsView)
			{
				return false;
			}

			// True only when the skeletons are absent from the project and flagged as downloadable
			// from the server.
			return !((IDocInfoSkeletonFlagAccessor)d.StaticInfo).SkeletonFilesExistAndAreAvailableInProject && ((IDocInfoSkeletonFlagAccessor)d.StaticInfo).SkeletonFilesExistButShouldBeDownloadedFromServer;
		}
	}
}
