/*
 * Three client jobs that each start work on a server, wait for that server job to finish, then
 * download and process its output. The skeleton job asks for documents with skeletons, waits,
 * downloads to a temporary file and unpacks the skeletons into each document's storage directory
 * under the local project folder, once per directory. The HTML export job asks for documents
 * without skeletons, version store or preview, downloads them into a temporary stream and writes
 * one XHTML table per document into a chosen directory, then exposes the sorted file names. The
 * deleted-documents job starts a server listing and, once it finishes, reads the list either
 * inline from the result bytes or from a separate download, picking protobuf or BinaryFormatter by
 * server version. Cancellation is checked between the steps of each job, which then returns early.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.Utils;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.Converters;
using RentaZo.Networking.Common.ServerProject.Models;
using RentaZo.Security;
using RentaZo.Translation;
using RentaZo.Translation.Versioning;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using ProtoBuf;

namespace RentaZo.Project.ServerProject
{
	/// <summary>
	/// Downloads the skeletons of the given server project documents and stores them in the local
	/// project directory, reporting three global progress steps.
	/// </summary>
	internal class DownloadServerProjectSkeletonsJob<TGuiContext> : JobBaseWithExecutionContext<TGuiContext> where TGuiContext: IGuiContext
	{
		/// <summary>
		/// Supplies the server URL, the server project guid and the local ProjectDirectory used to
		/// build destination paths.
		/// </summary>
		private readonly ServerProjectDocument projectDocument;
		private readonly List<ServerProjectTranslationDocInfo2> docs;

		public DownloadServerProjectSkeletonsJob(ServerProjectDocument projectDocument, IEnumerable<ServerProjectTranslationDocInfo2> docs)
		{
			this.projectDocument = projectDocument;
			// The sequence is copied to a list because it is enumerated more than once: once for
			// the request guids in DoJob and again for Count in storeSkeletonsInProject.
			this.docs = docs.ToList();
			JobInfo.Description = RentaZoResourceManager.Instance.GetString("DownloadServerProjectSkeletonsJob.Description");
		}

		public override void DoJob()
		{
			JobInfo.MaxGlobalProgress = 3;
			IServerDocumentManager documentManager = RemotingObjectFactory.GetServerDocumentManager(projectDocument.ServerURLForServerProject, RentaZo.Common.Remoting.RemotingGuiBehavior.Standard);
			// The returned guid names the server job; the same guid is used to wait for it and
			// then to download its output file.
			Guid jobGuid = documentManager.BeginGetDocuments(projectDocument.ServerProjectGuid, new DownloadDocumentsRequest {DocumentGuids = docs.Select(m => m.DocumentGuid).ToArray(), IncludeSkeletons = true});
			JobInfo.LogInfoLocalized(ExceptionMessageSources.GeneralExceptionMessage, "DownloadServerProjectSkeletonsJob.Preparing");
			// Blocks until the server job has finished, so the download below only starts once the
			// file exists on the server.
			ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, projectDocument.ServerURLForServerProject, jobGuid, false, true);
			JobInfo.CurrentGlobalProgress++;
			// After a cancel nothing is downloaded and the project directory is left untouched.
			if(jobInfo.IsCancelled)
			{
				return;
			}
			string downloadedFilePath;
			// The temporary file path is used only inside this using block, and the skeletons are
			// copied out of it before the block ends.
			using(TempPathHelper.GetTempFileForScope(out downloadedFilePath))
			{
				JobInfo.LogInfoLocalized(ExceptionMessageSources.GeneralExceptionMessage, "DownloadServerProjectSkeletonsJob.Downloading");
				ClientUploaderDownloader.DownloadFile(projectDocument.ServerURLForServerProject, jobGuid, downloadedFilePath, jobInfo);
				if(jobInfo.IsCancelled)
				{
					return;
				}
				JobInfo.CurrentGlobalProgress++;
				// The global progress is advanced after the wait and after the download, so it
				// ends at 2 of 3.
				storeSkeletonsInProject(projectDocument, downloadedFilePath, docs);
			}
		}

		/// <summary>
		/// Walks the downloaded transport file entry by entry and copies each document's skeletons
		/// into its storage directory. Progress maximum is the number of requested documents, but
		/// progress only advances for a new directory: with two entries sharing one directory
		/// because they differ only in target language, it reaches 1 of 2.
		/// </summary>
		private void storeSkeletonsInProject(ServerProjectDocument projectDocument, string downloadedFilePath, IEnumerable<ServerProjectTranslationDocInfo2> docs)
		{
			JobInfo.CurrentProgress = 0;
			JobInfo.MaxProgress = docs.Count();
			// HashSet.Add returns false for a path already seen, which is how the loop below skips
			// a second copy into the same directory.
			HashSet<string> directoriesAlreadyCheckedAndUnzipped = new HashSet<string>();
			using(FileStream str = new FileStream(downloadedFilePath, FileMode.Open, FileAccess.Read))
			using(BinaryTransportImporter importer = new BinaryTransportImporter(str))
			{
				foreach(BinaryTransportImporter.DocumentEntry doc in importer)
				{
					// The destination comes from the entry's own document info combined with the
					// local project directory, not from the requested docs list.
					var destDirPath = doc.DocumentInfo.GetDocumentStorageDirectoryPath(projectDocument.ProjectDirectory);
					//there can be more documents with the same name (in case of different target langs), the skeleton should be downloaded and saved just once for each document
					if(!directoriesAlreadyCheckedAndUnzipped.Add(destDirPath)) continue;
					
					importer.CopySkeletons(doc.DocumentInfo, destDirPath);
					JobInfo.CurrentProgress++;

					// Cancellation is checked only after a copy, so a cancel leaves the skeletons
					// already copied in place.
					if(JobInfo.IsCancelled)
					{
						return;
					}
				}
			}
		}
	}

	/// <summary>
	/// Exports the given server documents as standalone XHTML files into a directory, one file per
	/// document, and after it runs lists the file names it wrote.
	/// </summary>
	internal class ExportDocumentAsHtmlJob : JobBaseWithExecutionContext<RentaZo.Controls.Job.IGuiContextProgressForm>
	{
		private readonly string serverUrl;
		private readonly IEnumerable<ServerProjectTranslationDocInfo2> documents;
		private readonly Guid projectId;
		private readonly IEnumerable<RentaZo.Languages.Language> targetLangs;
		private readonly string directory;
		private readonly string sourceLang;
		private readonly string projectName;
		/// <summary>
		/// Maps each document guid to its output file name with extension; a downloaded document
		/// missing from it makes the indexer throw KeyNotFoundException.
		/// </summary>
		private readonly Dictionary<Guid, string> documentsNameDict;
		
		/// <summary>
		/// Set only after every downloaded document has been written; if the job is cancelled
		/// before that, it stays null.
		/// </summary>
		public IEnumerable<string> FileNames { get; private set; }

		public ExportDocumentAsHtmlJob(string serverUrl, ServerProjectInfo projectInfo, IEnumerable<ServerProjectTranslationDocInfo2> documents, Dictionary<Guid, string> documentsNameDict, IEnumerable<RentaZo.Languages.Language> targetLangs, string directory)
		{
			this.serverUrl = serverUrl;
			this.documents = documents;
			this.documentsNameDict = documentsNameDict;
			this.projectId = projectInfo.Guid;
			this.targetLangs = targetLangs;
			this.directory = directory;
			this.sourceLang = projectInfo.SourceLangCode;
			this.projectName = projectInfo.Name;
			JobInfo.Description = string.Format("{0}: ", RentaZo.Common.RentaZoResourceManager.Instance.GetString("ServerProject.ExportDocAsHTML.JobDescription")); 
		}
		
		public override void DoJob()
		{
			// Two units per document: the first half covers the server job and the download, the
			// second half one unit per written file. With 3 documents the maximum is 6, it jumps
			// to 3 after the download, then goes 4, 5, 6.
			JobInfo.MaxGlobalProgress = documents.Count() * 2;
			IServerDocumentManager documentManager = RemotingObjectFactory.GetServerDocumentManager(serverUrl, RentaZo.Common.Remoting.RemotingGuiBehavior.Standard);
			// Only rows are needed for the export, so skeletons, version store and preview are all
			// excluded from the request.
			Guid jobGuid = documentManager.BeginGetDocuments(projectId, new DownloadDocumentsRequest
			{
				DocumentGuids = documents.Select(d => d.DocumentGuid).ToArray(),
				IncludeSkeletons = false,
				IncludeVersionStore = false,
				IncludePreview = false
			});
			ClientJobManager.Instance.RegisterServerJob(serverUrl, jobGuid, false);
			// The lambda lets the wait end early when the user cancels this client job.
			ClientJobManager.Instance.WaitForJobToFinish(jobGuid, false, false, () => JobInfo.IsCancelled);
			if(JobInfo.IsCancelled)
			{
				return;
			}
			using(TempFileStream str = TempFileStream.Create(Bridarix.Utils.TempPathHelper.GetTempFileNameC()))
			{
				JobInfo.LogInfoLocalized(ExceptionMessageSources.GeneralExceptionMessage, "ServerProject.ExportDocAsHTML.JobLogInfoDownloading");
				// The stream is written from its current position, so it is rewound afterwards so
				// the importer reads from the first byte.
				ClientUploaderDownloader.DownloadStream(serverUrl, jobGuid, str, null, true);
				str.Seek(0, SeekOrigin.Begin);
				JobInfo.CurrentGlobalProgress = JobInfo.MaxGlobalProgress / 2;
				using(BinaryTransportImporter importer = new BinaryTransportImporter(str))
				{
					var fileNameList = new List<string>(); 
					foreach (BinaryTransportImporter.DocumentEntry doc in importer)
					{
						// Single throws if the requested documents contain zero or several entries
						// with this guid, so the list must hold each guid exactly once.
						var docInfo = documents.Single(d => d.DocumentGuid == doc.DocumentInfo.DocumentGuid);
						string nameWithExt = documentsNameDict[doc.DocumentInfo.DocumentGuid];
						// Paths are joined with a backslash, so a name that repeats an existing
						// one overwrites that file.
						var path = string.Format("{0}\\{1}", directory, nameWithExt);
						JobInfo.LogInfoLocalized(ExceptionMessageSources.GeneralExceptionMessage, "ServerProject.ExportDocAsHTML.JobLogInfo", nameWithExt);
						saveHtml(doc.Rows, docInfo, path);
						fileNameList.Add(nameWithExt);
						// After the nth file the progress is half the maximum plus n.
						JobInfo.CurrentGlobalProgress = JobInfo.MaxGlobalProgress / 2 + (fileNameList.Count());
					}						
					// Sorted with the default string comparer, independent of the order in which
					// the server packed the documents.
					fileNameList.Sort();
					FileNames = fileNameList;
				}
			}
		}

		/// <summary>
		/// Builds the page in five parts and writes them in order: head with inline CSS, project
		/// details, table header, one row per segment, and a footer that also closes the table
		/// opened in the header part.
		/// </summary>
		private void saveHtml(List<CoreStructures.TranslationRowImpl> rows, ServerProjectTranslationDocInfo2 docInfo, string path)
		{
			// Render HTML
			var assembly = System.Reflection.Assembly.GetExecutingAssembly();
			// The stylesheet is an embedded resource of this assembly and is copied into a style
			// element, so each exported file carries its own styling.
			var str = assembly.GetManifestResourceStream("RentaZo.Project.ServerProject.ExportDocAsHtml.ExportHtml.css");
			var reader = new System.IO.StreamReader(str);
			string css = reader.ReadToEnd();
			reader.Close();
			var sbHtmlHead = new System.Text.StringBuilder();
			sbHtmlHead.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
			sbHtmlHead.AppendLine("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">");
			sbHtmlHead.AppendLine("<html xmlns=\"http://www.w3.org/1999/xhtml\"><head>\r\n<meta http-equiv=\"content-type\" content=\"application/xhtml+xml; charset=UTF-8\" />");
			sbHtmlHead.Append("<title>");
			// The title pairs the document name with its target language code, which tells apart
			// files that share a document name.
			var title = string.Format("{0} ({1})", docInfo.Name, docInfo.TargetLangCode);
			sbHtmlHead.Append(title);
			sbHtmlHead.AppendLine("</title>");
			sbHtmlHead.AppendLine("<style type=\"text/css\">");
			sbHtmlHead.AppendLine(css);
			sbHtmlHead.AppendLine("</style>");
			sbHtmlHead.AppendLine("</head>");
			sbHtmlHead.AppendLine("<body>");
			var sbHtmlFoot = new System.Text.StringBuilder();
			sbHtmlFoot.AppendLine("</table>");
			sbHtmlFoot.AppendLine("</body>");
			sbHtmlFoot.AppendLine("</html>");
			var sbProject = new System.Text.StringBuilder();
			sbProject.AppendLine("<h1>");
			sbProject.AppendLine(docInfo.Name);
			sbProject.AppendLine("</h1>");
			sbProject.AppendLine("<p>");
			sbProject.AppendLine("<span class=\"greycolumn\">");
			sbProject.Append(string.Format("{0}: ",RentaZo.Common.RentaZoResourceManager.Instance.GetString("ServerProject.ExportDocAsHTML.Project")));
			sbProject.AppendLine("</span>");
			sbProject.AppendLine("<span>");
			sbProject.Append(projectName);
			sbProject.AppendLine("</span>");
			sbProject.AppendLine("</p>");
			sbProject.AppendLine("<p>");
			sbProject.AppendLine("<span class=\"greycolumn\">");
			sbProject.Append(string.Format("{0}: ", RentaZo.Common.RentaZoResourceManager.Instance.GetString("ServerProject.ExportDocAsHTML.AssignedTo")));
			sbProject.AppendLine("</span>");
			sbProject.AppendLine("<span>");
			// Each assigned role that has an id adds its name and an English role label, one after
			// another in the same span with no separator.
			if (docInfo.WorkflowInfo.TranslatorId != null)
			{
				sbProject.Append(string.Format("{0} ({1})", docInfo.TranslatorName, "Translator")); 
			}						
			if (docInfo.WorkflowInfo.Reviewer1Id != null)
			{
				sbProject.Append(string.Format("{0} ({1})", docInfo.Reviewer1Name, "Reviewer 1")); 
			}						
			if (docInfo.WorkflowInfo.Reviewer2Id != null)
			{
				sbProject.Append(string.Format("{0} ({1})", docInfo.Reviewer2Name, "Reviewer 2")); 
			}
			sbProject.AppendLine("</span>");
			sbProject.AppendLine("</p>");
			sbProject.AppendLine("<p class=\"lastinlist\">");
			sbProject.AppendLine("<span class=\"greycolumn\">");
			sbProject.Append(string.Format("{0}: ", RentaZo.Common.RentaZoResourceManager.Instance.GetString("ServerProject.ExportDocAsHTML.ProgressStatus")));
			sbProject.AppendLine("</span>");
			sbProject.AppendLine("<span>");
			// The format keeps at most one decimal, so 66.666 shows as 66.7% and 50 as 50%.
			sbProject.Append(string.Format("{0:0.#}%", docInfo.ProgressInfo.PercentCompletedSegments)); 										
			sbProject.AppendLine("</span>");
			sbProject.AppendLine("</p>");
			var sbTarget = new System.Text.StringBuilder();
			sbTarget.AppendLine("<table width=\"100%\">");
			sbTarget.AppendLine("<tr>");
			sbTarget.AppendLine("<th width=\"5%\">");
			sbTarget.AppendLine("ID");
			sbTarget.AppendLine("</th>");
			sbTarget.AppendLine("<th width=\"40%\">");
			// Both language headers show the display name built from the language code, the source
			// one from the project and the target one from the document.
			var lang = new RentaZo.Languages.Language(sourceLang);
			sbTarget.AppendLine(lang.DisplayName);
			sbTarget.AppendLine("</th>");
			sbTarget.AppendLine("<th width=\"40%\">");
			lang = new RentaZo.Languages.Language(docInfo.TargetLangCode);
			sbTarget.AppendLine(lang.DisplayName);
			sbTarget.AppendLine("</th>");
			sbTarget.AppendLine("<th width=\"7%\">");
			sbTarget.AppendLine(string.Format("{0}",RentaZo.Common.RentaZoResourceManager.Instance.GetString("ServerProject.ExportDocAsHTML.Status")));
			sbTarget.AppendLine("</th>");
			sbTarget.AppendLine("<th width=\"8%\">");
			sbTarget.AppendLine(string.Format("{0}", RentaZo.Common.RentaZoResourceManager.Instance.GetString("ServerProject.ExportDocAsHTML.Comment")));
			sbTarget.AppendLine("</th>");
			sbTarget.AppendLine("</tr>");
			var sbRows = new System.Text.StringBuilder();
			int i = 0;
			foreach (var row in rows)
			{
				sbRows.AppendLine("<tr>");
				sbRows.AppendLine("<td>");
				sbRows.Append("<span class=\"greycolumn\">");
				// The pre-increment makes the ID column count from 1, in the order the importer
				// returns the rows.
				sbRows.Append(++i);
				sbRows.Append("</span>");
				sbRows.AppendLine("</td>");
				// Source
				sbRows.AppendLine("<td>");
				// Source and target segments are rendered with inline tags in short form.
				var source = Translation.Versioning.HtmlDiffExporter.SegmentToStringForHtml(row.Source, writeInlineTagVerbose: false);
				sbRows.Append(source);
				sbRows.AppendLine("</td>");
				// Target
				sbRows.AppendLine("<td>");
				var target = Translation.Versioning.HtmlDiffExporter.SegmentToStringForHtml(row.Target, writeInlineTagVerbose: false);
				sbRows.Append(target);
				sbRows.AppendLine("</td>");
				// Matchrate
				sbRows.AppendLine("<td>");
				// Match rate, translation state and lock all share the status cell; a zero match
				// rate is left out, so such a row starts with the state label.
				if (row.Decoration.MatchRate > 0)
				{						
					sbRows.Append(string.Format("{0}%" , row.Decoration.MatchRate));
				}
				// State
				switch (row.Decoration.TranslationState)
				{
					case (ushort)TranslationStates.PartiallyEdited:
						sbRows.Append(string.Format("{0}", RentaZo.Common.RentaZoResourceManager.Instance.GetString("ServerProject.ExportDocAsHTML.TranslationStates.PartiallyEdited")));
						break;
					case (ushort)TranslationStates.NotStarted:
						sbRows.Append(string.Format("{0}", RentaZo.Common.RentaZoResourceManager.Instance.GetString("ServerProject.ExportDocAsHTML.TranslationStates.NotStarted"))); 
						break;
					case (ushort)TranslationStates.ManuallyConfirmed:
						sbRows.Append(string.Format("{0}", RentaZo.Common.RentaZoResourceManager.Instance.GetString("ServerProject.ExportDocAsHTML.TranslationStates.ManuallyConfirmed"))); 
						break;
					case (ushort)TranslationStates.AssembledFromFragments:
						sbRows.Append(string.Format("{0}", RentaZo.Common.RentaZoResourceManager.Instance.GetString("ServerProject.ExportDocAsHTML.TranslationStates.AssembledFromFragments"))); 
						break;
					case (ushort)TranslationStates.MachineTranslated:
						sbRows.Append(string.Format("{0}", RentaZo.Common.RentaZoResourceManager.Instance.GetString("ServerProject.ExportDocAsHTML.TranslationStates.MachineTranslated"))); 
						break;
					case (ushort)TranslationStates.PreTranslated:
						sbRows.Append(string.Format("{0}", RentaZo.Common.RentaZoResourceManager.Instance.GetString("ServerProject.ExportDocAsHTML.TranslationStates.PreTranslated")));
						break;
					case (ushort)TranslationStates.Proofread:
						sbRows.Append(string.Format("{0}", RentaZo.Common.RentaZoResourceManager.Instance.GetString("ServerProject.ExportDocAsHTML.TranslationStates.Proofread"))); 
						break;
					case (ushort) TranslationStates.Rejected:
						sbRows.Append(string.Format("{0}", RentaZo.Common.RentaZoResourceManager.Instance.GetString("ServerProject.ExportDocAsHTML.TranslationStates.Rejected"))); 
						break;
					case (ushort) TranslationStates.Reviewer1Confirmed:
						sbRows.Append(string.Format("{0}", RentaZo.Common.RentaZoResourceManager.Instance.GetString("ServerProject.ExportDocAsHTML.TranslationStates.Reviewer1Confirmed")));
						break;
				}
				// A locked row gets its label on a new line after any match rate and state.
				if (row.Decoration.Locked)
				{
					sbRows.Append("<br/>");
					sbRows.Append(string.Format("{0}", RentaZo.Common.RentaZoResourceManager.Instance.GetString("ServerProject.ExportDocAsHTML.TranslationState.Locked")));
				}						
				sbRows.AppendLine("</td>");
				// Comment
				sbRows.AppendLine("<td>");
				sbRows.Append("<span class=\"greycolumn\">");
				// Deleted comments are skipped, and each remaining comment text is HTML-encoded
				// and followed by a line break.
				foreach (var comment in row.Decoration.Comments.Where(c => !c.IsDeleted))
				{						
					sbRows.Append(System.Net.WebUtility.HtmlEncode(comment.Text));
					sbRows.Append("<br/>");											
				}
				sbRows.Append("</span>");
				sbRows.AppendLine("</td>");
				sbRows.AppendLine("</tr>");
			}
			// StreamWriter with only a path writes UTF-8 without a byte order mark, which matches
			// the charset in the header, and overwrites an existing file.
			using(var sw = new System.IO.StreamWriter(path))
			{
				sw.Write(sbHtmlHead);
				sw.Write(sbProject);
				sw.Write(sbTarget);
				sw.Write(sbRows);
				sw.Write(sbHtmlFoot);
				sw.Close();
			}
		}
	}
	
	/// <summary>
	/// Fetches the list of deleted translation documents of a server project by monitoring a server
	/// job, with a progress form shown to the user.
	/// </summary>
	internal class ListDeletedTranslationDocumentsClientJob : ClientJobMonitoringServerJob<IGuiContextProgressForm>
	{
		private readonly Guid serverProjectGuid;
		private readonly IServerProjectManager serverProjectManager;

		/// <summary>
		/// Private so the job is only created through Execute, which also runs it and hands back
		/// the result.
		/// </summary>
		private ListDeletedTranslationDocumentsClientJob(string serverUrl, Guid serverProjectGuid) : base(serverUrl, true)
		{
			this.serverUrl = serverUrl;
			this.serverProjectGuid = serverProjectGuid;
			serverProjectManager = RemotingObjectFactory.GetServerProjectManager(serverUrl, RentaZo.Common.Remoting.RemotingGuiBehavior.Standard);
			jobInfo.Description = RentaZoResourceManager.Instance.GetString("ListDeletedTranslationDocumentsClientJob.Description");
		}

		/// <summary>
		/// Runs the job under a progress form owned by parentForm and returns the collection; the
		/// as cast yields null if Result holds anything else.
		/// </summary>
		public static ServerProjectTranslationDocInfoCollection2 Execute(System.Windows.Forms.Form parentForm, string serverUrl, Guid serverProjectGuid)
		{
			ListDeletedTranslationDocumentsClientJob job = new ListDeletedTranslationDocumentsClientJob(serverUrl, serverProjectGuid);
			ClientJobExecuter.ExecuteWithProgressForm(job, parentForm);
			return job.Result as ServerProjectTranslationDocInfoCollection2;
		}

		/// <summary>
		/// Only starts the listing and returns the server job guid; the result is read later in
		/// onFinished.
		/// </summary>
		protected override Guid startServerJob()
		{
			jobInfo.LogInfo(CommonProgressTexts.Preparing);
			return serverProjectManager.BeginListDeletedTranslationDocuments(new ListDeletedTranslationDocumentsRequest(serverProjectGuid));
		}

		/// <summary>
		/// Turns the finished server job's result into the deleted-documents collection. A cancel
		/// before or during the download gives an empty collection rather than null.
		/// </summary>
		protected override void onFinished()
		{
			if(JobInfo.IsCancelled)
			{
				Result = new ServerProjectTranslationDocInfoCollection2();
				return;
			}
			// The server version decides both how the result bytes are read here and how a
			// downloaded list is deserialized below.
			bool isProtobufSerialized = ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.EliminateBinaryFormatterPart11_2, serverUrl);
			var listResult = ByteBuffer.CreateAndCompactLoad((byte[])serverJobResult, b => new ListDeletedTranslationDocumentsResult(b, isProtobufSerialized));
			// When the result says so, the list is fetched as a separate server file identified by
			// ServerFileId instead of being read from the result itself.
			if(listResult.HasToDownloadFromServer)
			{
				using(System.IO.MemoryStream str = new System.IO.MemoryStream())
				{
					ClientUploaderDownloader.DownloadStream(serverUrl, listResult.ServerFileId, str, JobInfo);
					if(JobInfo.IsCancelled)
					{
						Result = new ServerProjectTranslationDocInfoCollection2();
						return;
					}
					// Rewound because the download leaves the position at the end of the stream.
					str.Seek(0, System.IO.SeekOrigin.Begin);
					// Servers at or above this minimum version send a protobuf DTO, which is
					// converted to the collection type; older ones send a BinaryFormatter payload.
					if(ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.EliminateBinaryFormatterPart11_2, serverUrl))
					{
						Result = Serializer.Deserialize<ServerProjectTranslationDocInfoCollectionDto>(str).ToTranslationDocInfoCollection2();
					}
					else
					{
						System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = Bridarix.Utils.Serialization.KnownTypesSerializationBinder.Instance };
						Result = (ServerProjectTranslationDocInfoCollection2)formatter.Deserialize(str);
					}
				}
			}
			else
			{
				// Otherwise the deleted documents arrived inside the result itself.
				Result = listResult.DeletedDocuments;
			}

			jobInfo.LogInfo(CommonProgressTexts.Finished);
		}
	}
}
