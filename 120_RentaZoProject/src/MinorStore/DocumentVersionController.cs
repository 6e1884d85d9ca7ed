/*
 * Manages version history for the documents of one project, which is either a local project
 * document or a server project document, chosen by the two factory methods. Documents of a local
 * type are handled in process, through a TranslationDocumentScope or LocalVersionHandler working
 * on the project directory. Other documents go to the server document manager, mostly as server
 * jobs that are registered with ClientJobManager and awaited, often behind a DelayedProgressForm.
 * Major-version lists fetched from the server are cached per document GUID, and creating or
 * reverting a minor version drops that entry so the next listing fetches again.
 * LocalVersionHistorySerializer writes and reads the stored document and version info, as protobuf
 * for server transfer or as a compact field sequence otherwise.
 */
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Framework;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;
using RentaZo.Networking.Common.Model.TranslationDocument.Converters;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.Versioning;
using RentaZo.Security;
using RentaZo.Translation;
using RentaZo.Translation.Storage;
using RentaZo.Translation.Versioning;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using Bridarix.Utils.Utils;
using RentaZo.Translation.Versioning.Converters;
using RentaZo.Controls.EditBox;
using TranslationRow = RentaZo.CoreStructures.TranslationRow; // not 147's old grid row RentaZo.Controls.TranslationRow

namespace RentaZo.Project.MinorStore
{
	public class DocumentVersionController
	{
		/// <summary>
		/// Set only by CreateLocal; a controller built by CreateRemote leaves it null.
		/// </summary>
		private ProjectDocument projectDocument;
		/// <summary>
		/// Set only by CreateRemote; a controller built by CreateLocal leaves it null.
		/// </summary>
		private ServerProjectDocument serverProjectDocument;
		/// <summary>
		/// In every server call, picks which of the two document fields supplies the server URL and
		/// the server project GUID.
		/// </summary>
		private bool isLocal;
		/// <summary>
		/// Resolved per server URL through GetObject and used for the job-based create, download
		/// and revert requests; listing and segment history go through RemotingObjectFactory
		/// instead.
		/// </summary>
		private readonly RemoteCachedObject<IServerDocumentManager> serverDocManager = new RemoteCachedObject<IServerDocumentManager>("ServerDocumentManager");
		/// <summary>
		/// Server major-version lists keyed by document GUID; ListMajorVersions creates each entry
		/// with a two-minute lifetime, and the create and revert paths remove the entry.
		/// </summary>
		private Dictionary<Guid, CachedObject<List<MajorVersionInfo>>> cachedDocVersions = new Dictionary<Guid, CachedObject<List<MajorVersionInfo>>>();

		/// <summary>
		/// Private so that instances come only from the factories, each of which sets exactly one
		/// of the two document fields.
		/// </summary>
		private DocumentVersionController()
		{
		}

		public static DocumentVersionController CreateLocal(ProjectDocument projectDocument)
		{
			if (projectDocument == null)
				throw new ArgumentNullException("projectDocument");

			return new DocumentVersionController()
			{
				projectDocument = projectDocument,
				isLocal = true
			};
		}

		public static DocumentVersionController CreateRemote(ServerProjectDocument serverProjectDocument)
		{
			if (serverProjectDocument == null)
				throw new ArgumentNullException("serverProjectDocument");

			return new DocumentVersionController()
			{
				serverProjectDocument = serverProjectDocument,
				isLocal = false
			};
		}

		/// <summary>
		/// Returns true only when a minor version was actually created. A local controller with a
		/// local, non-view document that has history bumps the version inside a document scope; a
		/// local controller with a server-type document does nothing and returns false. Any other
		/// case runs a server job. Example: a local document with MajorVersion 0 has no history,
		/// falls through and returns false.
		/// </summary>
		public bool CreateMinor(DocumentInfo docInfo, MinorVersionCreateParams createParams)
		{
			if (docInfo == null)
				throw new ArgumentNullException("docInfo");
			if (createParams == null)
				throw new ArgumentNullException("createParams");

			if (isLocal && DocumentTypes.IsLocal(docInfo.TranslationDocumentType))
			{
				if (docInfo.IsView == false)
				{
					if (HasVersionHistory(docInfo))
					{
						using (TranslationDocumentScope scope = new TranslationDocumentScope(projectDocument.TranslationInfos[docInfo.DocumentGuid], projectDocument))
						{
							scope.Document.IncreaseMinorVersion(createParams);
						}
						return true;
					}
				}
			}
			else if (isLocal && DocumentTypes.IsServer(docInfo.TranslationDocumentType))
			{
				// Minor versions for server-type documents are not created from a local project
				// here; the caller only sees false.
				return false;
			}
			else
			{
				if (HasVersionHistory(docInfo))
				{
					string url = isLocal ? projectDocument.ServerURLForServerProject : serverProjectDocument.ServerURLForServerProject;
					Guid sGuid = isLocal ? projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid : serverProjectDocument.ServerProjectGuid;
					Guid jobId = serverDocManager.GetObject(url).BeginCreateDocumentMinorVersion(
						new CreateMinorVersionRequest()
						{
							Comment = createParams.Comment,
							CreateReason = createParams.CreateReason,
							Details = createParams.Details,
							Tag = createParams.Tag,
							DocumentGuid = docInfo.DocumentGuid,
							ServerProjectGuid = sGuid
						});
					// Registers the job, blocks until it finishes and then ends it; the cached
					// version list is removed afterwards so that the next ListMajorVersions call
					// fetches the new state.
					ClientJobManager.Instance.RegisterServerJob(url, jobId, false);
					ClientJobManager.Instance.WaitForJobToFinish(jobId, false, true);
					ClientJobManager.Instance.EndJob(jobId);
					cachedDocVersions.Remove(docInfo.DocumentGuid);
					return true;
				}
			}

			return false;
		}

		public bool HasVersionHistory(ProjectTranslationDocumentInfo docInfo)
		{
			return HasVersionHistory(docInfo.DocumentInfo);
		}

		/// <summary>
		/// Views never have history; any other document has history once its major version is at
		/// least 1. Example: MajorVersion 0 gives false, and 3 gives true.
		/// </summary>
		public bool HasVersionHistory(DocumentInfo docInfo)
		{
			if (docInfo == null)
				throw new ArgumentNullException("docInfo");

			if (docInfo.IsView)
				return false;
			else
				return docInfo.MajorVersion > 0;
		}

		/// <summary>
		/// Returns the content of one minor version, or null when the document has no history or
		/// its open document has no versioning. Views of a local type throw. Server-type documents
		/// are downloaded, with or without a progress form.
		/// </summary>
		internal TranslationDocumentCore LoadMinorVersion(DocumentInfo docInfo, int majorVersion, int minorVersion, bool executeAsync = true)
		{
			if (docInfo == null)
				throw new ArgumentNullException("docInfo");

			if (DocumentTypes.IsLocal(docInfo.TranslationDocumentType))
			{
				if (docInfo.IsView == false)
				{
					if (HasVersionHistory(docInfo))
					{
						using (TranslationDocumentScope scope = new TranslationDocumentScope(projectDocument.TranslationInfos[docInfo.DocumentGuid], projectDocument))
						{
							if (scope.Document.HasVersioning)
								return LocalVersionHandler.LoadMinorVersion(projectDocument.ProjectDirectory, scope.Document.DocumentGuid, majorVersion, minorVersion).DocumentCore;
							else
								return null;
						}
					}
				}
				else
				{
					throw new NotSupportedException("This operation is not valid for views.");
				}
			}
			else
			{
				if (executeAsync)
				{
					// Filled inside the lambda, so the download result is taken out of the
					// progress form's Do call through the closure.
					TranslationDocumentCore data = null;
					var pf = new DelayedProgressForm(Form.ActiveForm, RentaZoResourceManager.Instance.GetString("Project.DocumentVersion.DownloadingFromServerProgress"));
					pf.Do(() => { data = loadMinorVersionFromServer(docInfo, majorVersion, minorVersion, pf); });

					return data;
				}
				else
				{
					// Runs the download directly with no progress form; the null pf makes the
					// progress update in the download callback a no-op.
					return loadMinorVersionFromServer(docInfo, majorVersion, minorVersion, null);
				}
			}

			return null;
		}

		/// <summary>
		/// Starts a get-version job, waits for it, then copies the result bytes from the job into a
		/// memory stream, rewinds it and imports one document entry from the binary transport
		/// format.
		/// </summary>
		private TranslationDocumentCore loadMinorVersionFromServer(DocumentInfo docInfo, int majorVersion, int minorVersion, DelayedProgressForm pf)
		{
			string url = isLocal ? projectDocument.ServerURLForServerProject : serverProjectDocument.ServerURLForServerProject;
			Guid spGuid = isLocal ? projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid : serverProjectDocument.ServerProjectGuid;
			Guid jobId = serverDocManager.GetObject(url).BeginGetDocumentVersion(
				new GetDocumentVersionRequest()
				{
					ServerProjectGuid = spGuid,
					DocumentGuid = docInfo.DocumentGuid,
					MajorVersion = majorVersion,
					MinorVersion = minorVersion
				});
			ClientJobManager.Instance.RegisterServerJob(url, jobId, false);
			ClientJobManager.Instance.WaitForJobToFinish(jobId, false, false);

			Stream stream = new MemoryStream();
			try
			{
				UploaderDownloader.Download(
					(buffer, getBytesSize, fileSize, offset) =>
					{
						// Each callback reads the bytes at the current offset from the finished
						// job, writes them at that same offset and reports progress as offset out
						// of fileSize.
						int bytes = ClientJobManager.Instance.GetBytes(jobId, out buffer, out fileSize, offset);
						stream.Seek(offset, SeekOrigin.Begin);
						stream.Write(buffer, 0, bytes);
						pf?.ProgressForm.SafeSetProgressesAndMaxProgress((int)fileSize, (int)offset);
						return bytes;
					},
					() => false);
				// Rewinds so the importer reads the downloaded data from its first byte.
				stream.Seek(0, SeekOrigin.Begin);

				using (BinaryTransportImporter importer = new BinaryTransportImporter(stream))
				{
					// Single requires the transport to hold exactly one entry and throws
					// otherwise.
					var singleEntry = importer.Single();
					return new TranslationDocumentCore(singleEntry.DocumentInfo, singleEntry.Rows, null);
				}
			}
			finally
			{
				// Disposes the buffer even when the download or the import throws.
				if (stream != null)
					stream.Dispose();
			}
		}

		/// <summary>
		/// Returns null for documents without history. Local types are read from the project
		/// directory on each call; server types are served from the per-document cache and fetched
		/// again only when that entry is missing or expired.
		/// </summary>
		internal List<MajorVersionInfo> ListMajorVersions(DocumentInfo docInfo)
		{
			if (docInfo == null)
				throw new ArgumentNullException("docInfo");

			if (!HasVersionHistory(docInfo))
				return null;

			if (DocumentTypes.IsLocal(docInfo.TranslationDocumentType))
			{
				return LocalVersionHandler.ListMajorVersions(projectDocument.ProjectDirectory, docInfo.DocumentGuid);
			}
			else
			{
				if (!cachedDocVersions.ContainsKey(docInfo.DocumentGuid) || cachedDocVersions[docInfo.DocumentGuid].IsExpired())
				{
					string url = isLocal ? projectDocument.ServerURLForServerProject : serverProjectDocument.ServerURLForServerProject;
					Guid spguid = isLocal ? projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid : serverProjectDocument.ServerProjectGuid;

					List<MajorVersionInfo> versionHistory = null;
					// The list call runs under a short remoting timeout behind a progress form.
					new DelayedProgressForm(RentaZoResourceManager.Instance.GetString("Project.DocumentVersion.DownloadingFromServerProgress")).Do(() =>
					{
						using (RemotingInvocationContext remCtx = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Short))
						{
							versionHistory = RemotingObjectFactory.GetServerDocumentManager(url).ListMajorVersions(spguid, docInfo.DocumentGuid);
						}
					});

					// The cache entry is created only the first time; later refreshes keep it and
					// replace its Data.
					if (!cachedDocVersions.ContainsKey(docInfo.DocumentGuid))
						cachedDocVersions[docInfo.DocumentGuid] = new CachedObject<List<MajorVersionInfo>>(TimeSpan.FromMinutes(2));

					// A null answer from the server is stored as well, so callers get null for
					// that document as well.
					if (versionHistory == null)
						cachedDocVersions[docInfo.DocumentGuid].Data = null;
					else
						cachedDocVersions[docInfo.DocumentGuid].Data = versionHistory;
				}
				return cachedDocVersions[docInfo.DocumentGuid].Data;
			}
		}

		/// <summary>
		/// For a local type this is the DocVersion of the document opened in a scope. For a server
		/// type it is the entry with the highest MajorVersion, e.g. versions 1, 3 and 2 give 3; an
		/// empty list gives null through FirstOrDefault.
		/// </summary>
		public MajorVersionInfo GetDocumentCurrentVersion(DocumentInfo docInfo)
		{
			if (docInfo == null)
				throw new ArgumentNullException("docInfo");

			if (!HasVersionHistory(docInfo))
				return null;

			if (DocumentTypes.IsLocal(docInfo.TranslationDocumentType))
			{
				using (TranslationDocumentScope scope = new TranslationDocumentScope(projectDocument.TranslationInfos[docInfo.DocumentGuid], projectDocument))
				{
					return scope.Document.DocVersion;
				}
			}
			else
			{
				List<MajorVersionInfo> versionHistory = ListMajorVersions(docInfo);
				if (versionHistory == null)
					return null;
				return versionHistory.OrderByDescending(mvi => mvi.MajorVersion).FirstOrDefault();
			}
		}

		/// <summary>
		/// Returns every stored version of one row, found by its segment id. Local documents ask
		/// their accessor using the row's index; server documents download the list through a
		/// server job.
		/// </summary>
		internal List<TranslationRow> GetRowVersionHistory(DocumentInfo docInfo, Guid rowId)
		{
			if (!HasVersionHistory(docInfo))
				return null;

			if (DocumentTypes.IsLocal(docInfo.TranslationDocumentType))
			{
				using (TranslationDocumentScope scope = new TranslationDocumentScope(projectDocument.TranslationInfos[docInfo.DocumentGuid], projectDocument))
				{
					int rowIndex;
					scope.Document.GetRowBySegmentId(rowId, out rowIndex);
					return scope.Document.Accessor.GetRowVersionHistory(rowIndex);
				}
			}
			else
			{
				List<TranslationRow> data = null;
				new DelayedProgressForm(RentaZoResourceManager.Instance.GetString("Project.DocumentVersion.DownloadingFromServerProgress")).Do(() =>
				{
					string url = isLocal ? projectDocument.ServerURLForServerProject : serverProjectDocument.ServerURLForServerProject;
					Guid spguid = isLocal ? projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid : serverProjectDocument.ServerProjectGuid;
					// The deserializer depends on the server version: servers at or above
					// EliminateBinaryFormatterPart11_4 send a protobuf TranslationRowListDto that
					// is converted to model rows, and older servers use SerializationHelper.
					Func<MemoryStream, List<TranslationRow>> desirializeFunc = ClientSessionManager.Instance.IsServerVersionMinimum(
						ServerMinVersions.EliminateBinaryFormatterPart11_4, url)
						? (Func<MemoryStream, List<TranslationRow>>)((ms) =>
						          {
							          // Rewinds the downloaded stream before protobuf reads it.
							          ms.Position = 0;
							          List<TranslationRow> converted = ProtoBuf.Serializer.Deserialize<Networking.Common.Model.TranslationDocument.TranslationRowListDto>(ms).ToModel();
							          return converted;
						          })
						: (ms) => (List<TranslationRow>)SerializationHelper.DeserializeFromMemory(ms);

					Guid jobID = RemotingObjectFactory.GetServerDocumentManager(url).BeginGetSegmentVersions(
									new GetSegmentVersionHistoryRequest()
									{
										ServerProjectGuid = spguid,
										DocumentGuid = docInfo.DocumentGuid,
										RowGuid = rowId
									});
					data = ServerJobExecuter.ExecuteAndJobDownloadResults(jobID, url, false, null, desirializeFunc);
				});
				return data;
			}
		}

		/// <summary>
		/// A local controller first closes the document and its related views. A local-type
		/// document is then reverted in a scope and saved, and views throw; a server-type document
		/// is reverted by a server job behind a progress form.
		/// </summary>
		public void RevertDocumentMinorVersion(DocumentInfo docInfo, int minorVersionToRevert)
		{
			if (isLocal)
				projectDocument.CloseDocumentAndRelatedViews(projectDocument.TranslationInfos[docInfo.DocumentGuid]);

			if (DocumentTypes.IsLocal(docInfo.TranslationDocumentType))
			{
				if (docInfo.IsView == false)
				{
					if (HasVersionHistory(docInfo))
					{
						using (TranslationDocumentScope scope = new TranslationDocumentScope(projectDocument.TranslationInfos[docInfo.DocumentGuid], projectDocument))
						{
							scope.Document.RevertToMinorVersion(minorVersionToRevert);
							// Saving writes the reverted content back to storage.
							scope.Document.SaveDocument(null);
						}
					}
				}
				else
				{
					throw new NotSupportedException("This operation is not valid for views.");
				}
			}
			else
			{
				// Removed before the job starts, so any listing after the revert goes back to the
				// server.
				cachedDocVersions.Remove(docInfo.DocumentGuid);
				new DelayedProgressForm(RentaZoResourceManager.Instance.GetString("Project.DocumentVersion.RevertToPreviousMinor")).Do(() =>
				{
					string url = isLocal ? projectDocument.ServerURLForServerProject : serverProjectDocument.ServerURLForServerProject;
					Guid spGuid = isLocal ? projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid : serverProjectDocument.ServerProjectGuid;
					Guid jobId = serverDocManager.GetObject(url).BeginRevertToMinorVersion(
						new RevertToMinorVersionRequest()
						{
							ServerProjectGuid = spGuid,
							DocumentGuid = docInfo.DocumentGuid,
							MinorVersion = minorVersionToRevert
						});
					ClientJobManager.Instance.RegisterServerJob(url, jobId, false);
					ClientJobManager.Instance.WaitForJobToFinish(jobId, false, false);
				});
			}
		}

		/// <summary>
		/// Works only for local projects. With minorNew equal to -1 the document as it stands is
		/// shown and diffed against minorOld; any other minorNew builds a separate preview of
		/// version major.minorNew, loads it read-only and diffs that against minorOld.
		/// </summary>
		public void ShowDocumentWithVersionTracking(ProjectTranslationDocumentInfo myDocInfo, int major, int minorOld, int minorNew)
		{
			if (!isLocal)
				throw new NotSupportedException("This operation is supported for local project only.");

			// Example: minorNew -1 gives false, so no preview info is built; minorNew 4 gives
			// true.
			bool isTrackingToLatest = minorNew != -1;

			// Close existing instances of this document and diff views of the selected version combination
			projectDocument.CloseAllVersionDifViewsForDocument(myDocInfo);

			// If another document representation is already open in read write mode, 
			// first close it to ensure that version view is its single content holder.
			// If the version view is also read-only always create a fresh instance.
			if (myDocInfo.Document != null)
			{
				// An open old-version instance is dropped, so ShowTranslationDocument creates a
				// new one.
				if (myDocInfo.Document.IsReadOnlyOldVersion)
					myDocInfo.Document = null;
				else if (isTrackingToLatest)
				{
					MainWindowManager.Instance.OnCloseDocument(myDocInfo.Document, false);
					myDocInfo.Document = null; // Reopened below; made read-only after it is shown
				}
			}

			// Read before myDocInfo may be replaced by the preview info; compared with major later
			// to give the second argument of RebuildDocumentAccessorAndSetReadOnly.
			int oldMajor = myDocInfo.MajorVersion;

			// Create read only version of the document
			if (isTrackingToLatest)
			{
				// Create an empty version of the tracked document info with its own static info 
				// (with a unique document id) and the preview's dynamic info (version, name, etc)
				DocumentInfo previewDocInfo =
					new DocumentInfo(
						myDocInfo.DocumentInfo.StaticInfo,
						new DocumentDynamicInfo(myDocInfo.DocumentInfo.Name),
						new SegmentCounts(), new DocumentComments(), null
						, DocumentAnalyzedSize.CreateNotAvailable());
				// The preview's dynamic info carries the requested version, while storage-related
				// constants are copied from the tracked document.
				previewDocInfo.DynamicInfo.MajorVersion = major;
				previewDocInfo.DynamicInfo.MinorVersion = minorNew;
				previewDocInfo.InheritStorageRelatedConstants(myDocInfo.DocumentInfo);
				myDocInfo = new ProjectTranslationDocumentInfo(previewDocInfo, myDocInfo.WorkflowInfo);
			}
			// HTML preview is turned off while the document is shown, and the finally block
			// restores the saved setting even if showing throws.
			var htmlPreviewEnabled = MQLayoutSettings.Instance.HtmlPreviewEnabled;
			MQLayoutSettings.Instance.HtmlPreviewEnabled = false;

			// Finally show the document and at least the new version (which is in read-write mode)
			try
			{
				(GlobalServiceManager.Instance.BaseServices.Application.CurrentProject as ProjectDocument)
					.ShowTranslationDocument(myDocInfo, activate: true, refreshResources: true);
			}
			finally
			{
				MQLayoutSettings.Instance.HtmlPreviewEnabled = htmlPreviewEnabled;
			}

			// The instance that ShowTranslationDocument attached to myDocInfo, which is either the
			// preview or the existing document.
			TranslationDocument previewDoc = myDocInfo.Document;
			if (isTrackingToLatest)
			{
				// As of 6.7, this is indeed not a document which is which is fully read-only: 
				// it has a read-write accessor but its edit controls are suspended. This allows us
				// to respond to them, e.g. update a superscript combobox without additional complications.
				myDocInfo.DocumentInfo.DBDocumentID = -2;
				// Loads the requested new minor version and rebuilds the preview's accessor from
				// it in read-only mode.
				TranslationDocumentCore previewVersion = LoadMinorVersion(myDocInfo.DocumentInfo, major, minorNew);
				previewDoc.RebuildDocumentAccessorAndSetReadOnly(previewVersion, oldMajor > major);

				((previewDoc.DocumentControl as TranslationControl)).InitTranslationGrid();
			}

			// The older minor version becomes the tracking base; the view switches to the
			// minor-version diff state and is fully redrawn.
			TranslationDocumentCore oldVersion = LoadMinorVersion(myDocInfo.DocumentInfo, major, minorOld);
			(previewDoc.DocumentControl as TranslationControl).ChangeTrackingViewState = TrackChangesViewStates.ShowMinorVersionDiff;
			previewDoc.Accessor.SetMinorVersionTrackingBase(oldVersion);
			(previewDoc.DocumentControl as TranslationControl).ForceUpdateFullView();
			if (isTrackingToLatest)
			{
				// Raised only for the preview, whose document info was replaced above.
				previewDoc.FireDisplayNameChanged();
			}
		}
	}

	/// <summary>
	/// The non-server format is a fixed sequence: name, target language code, static info, dynamic
	/// info, status counts, version info and comments; Deserialize has to read it in the same
	/// order.
	/// </summary>
	public class LocalVersionHistorySerializer : IVersionHistorySerializer
	{
		public String FileName
		{
			get { return "majorVersionStore.info"; }
		}

		public void Serialize(ExtendedDocumentInfo info, Stream destination, bool clientToServer = false)
		{
			// Server transfer uses the protobuf DTO of the whole info instead of the compact
			// fields.
			if (clientToServer)
			{
				var bb = new ByteBufferWithStream(destination, ByteBufferWithStream.Mode.Write);
				bb.WriteProtobuf(info.ToDto());
			}
			else
			{
				var bb = new ByteBufferWithStream(destination, ByteBufferWithStream.Mode.Write);
				bb.WriteString(info.DynamicInfo.DocumentName);
				bb.WriteString(info.StaticInfo.TargetLangCode);

				info.StaticInfo.CompactSave(bb);
				info.DynamicInfo.CompactSave(bb);
				info.StatusCounts.CompactSave(bb);
				bb.WriteBinary(info.DocVersion);
				info.Comments.CompactSave(bb);
			}
		}

		/// <summary>
		/// Mirrors Serialize; the docGuid argument supplies the document GUID in both formats.
		/// </summary>
		public ExtendedDocumentInfo Deserialize(Stream source, Guid docGuid, bool fromServer = false)
		{
			if (fromServer)
			{
				var bb = new ByteBufferWithStream(source, ByteBufferWithStream.Mode.Read);
				var dto = bb.ReadProtobuf<RentaZo.Translation.Versioning.Models.ExtendedDocumentInfoDto>();
				// The GUID passed by the caller replaces the one held in the DTO.
				dto.StaticInfo.DocumentGuid = docGuid;

				return dto.ToModel();
			}
			else
			{
				var bb = new ByteBufferWithStream(source, ByteBufferWithStream.Mode.Read);
				string documentName = bb.ReadString();
				string targetLangCode = bb.ReadString();

				// Each constructor here reads its own fields from bb, so these calls must stay in
				// the order Serialize wrote them.
				DocumentStaticInfo staticInfo = new DocumentStaticInfo(docGuid, targetLangCode, bb);
				DocumentDynamicInfo dynInfo = new DocumentDynamicInfo(documentName, bb);
				SegmentCounts statusCounts = new SegmentCounts(bb);
				MajorVersionInfo docVersion = bb.ReadBinary<MajorVersionInfo>();
				// Comments are read only when bytes remain after the version info; a stream that
				// ends before them loads with null comments.
				DocumentComments comments = source.Position < source.Length
					? new DocumentComments(bb)
					: null;

				return new ExtendedDocumentInfo(
					new DocumentInfo(staticInfo, dynInfo, statusCounts, comments, null, null),
					docVersion);
			}
		}
	}
}
