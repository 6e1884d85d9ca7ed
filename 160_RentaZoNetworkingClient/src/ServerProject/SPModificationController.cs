using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Threading;
using Belikov.GenuineChannels.GenuineExceptions;
using RentaZo.Common;
using RentaZo.Common.Data;
using RentaZo.Common.Remoting; 
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Security;
using RentaZo.Activator.Common;
using RentaZo.Common.Job;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using System.Linq;

namespace RentaZo.Networking.Client.ServerProject
{
	/// <summary>
	/// Applies a project's changes on the server and uploads every document marked Added. The
	/// constructor blocks until the progress form closes.
	/// </summary>
	public class SPModificationController : MultiFileAsyncProcessingBase< ServerProjectTranslationDocInfo >
	{
		/// <summary>
		/// Servers from this version apply the project info after the uploads instead of before
		/// them.
		/// </summary>
		public static RentaZoVersion onlineDocumentStorageIntroducedVersion = new RentaZoVersion( 2, 4, 0 );

		/// <summary>
		/// Servers from this version apply the project info as a background operation that the
		/// client polls.
		/// </summary>
		public static RentaZoVersion onlineDocumentStorageV2 = new RentaZoVersion( 3, 0, 33 );

		public static void Execute( Form ownerForm, IServerProjectManager projectManager, ServerProjectDetailedInfo projectInfo )
		{
			new SPModificationController( ownerForm, projectManager, projectInfo );
		}

		private SPModificationController( Form ownerForm, IServerProjectManager projectManager, ServerProjectDetailedInfo projectInfo )
			: base( ownerForm )
		{
			// Prepare with the files
			this.projectManager = projectManager;
			this.projectInfo = projectInfo;
			this.items = new List< ServerProjectTranslationDocInfo >();
			// The document list is null until the client sets it (062's record): then there is nothing to upload. The older
			// state Added is New now.
			if ( this.projectInfo.ServerProjectTranslationDocs != null )
			foreach ( ServerProjectTranslationDocInfo docInfo in this.projectInfo.ServerProjectTranslationDocs )
				if ( docInfo.InfoState == InfoState.New )
					items.Add( docInfo );

			progressCaption = RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "SPModificationController.ApplySPChanges" );
			base.run();
			base.waitForClosingProgressForm();
		}

		protected override long calculateMaxProgress()
		{
			// The total is one step per document, matching getFileProgress, while chunks move a
			// separate per-file bar.
			return items.Count;
		}

		protected override long getFileProgress(
			int fileIndex,
			ServerProjectTranslationDocInfo item )
		{
			// After that file was uploaded, increase only by 1
			return 1;
		}

		protected override void prepareOperationInBackgroundThread()
		{
			// this step was moved to finalizeOperation for the new online document storage
			if ( !ClientSessionManager.Instance.IsServerVersionMinimum( onlineDocumentStorageIntroducedVersion, SAController.ServerAddress ) )
			{
				base.appendProgressLine( RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), 
					"SPModificationController.ApplySPChanges" ) );
				base.appendProgressLine( RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "Common.Applying" ) );
				applyProjectInfo();
				base.setProgressLastLineText( RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "Common.Done" ) );
			}
		}

		protected override void finalizeOperationInBackgroundThread()
		{
			if ( ClientSessionManager.Instance.IsServerVersionMinimum( onlineDocumentStorageIntroducedVersion, SAController.ServerAddress ) )
			{
				base.appendProgressLine( RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), 
					"SPModificationController.ApplySPChanges" ) );
				base.appendProgressLine( RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "Common.Applying" ) );
				
				// The blocking call can outlast a remote call timeout on long applies, so the
				// operation is started and then polled every 300 ms. The loop only ends when the
				// server reports that it has finished.
				if ( ClientSessionManager.Instance.IsServerVersionMinimum( onlineDocumentStorageV2, SAController.ServerAddress ) )
				{
					// The current contract's apply is a server job (BeginModifyServerProject), which the client job manager
					// follows until it has finished (the older polling of GetIsSetDetailedProjectInfoFinished).
					applyProjectInfo();
				}
				else
				{
					applyProjectInfo();
				}

				base.setProgressLastLineText( RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "Common.Done" ) );
			}
			// The uploaded files are taken into the project once it holds the project info (a new project has its guid
			// only then): see handInUploadedFiles.
			handInUploadedFiles();
		}

		/// <summary>
		/// Sends the project info with its TM, TB and user lists by the current contract's modification request (the
		/// older SetDetailedProjectInfo sent the whole record) and waits for that server job. A list the client has not
		/// set (TMs/TBs null) is sent as null, which leaves it as it is; the users are sent with the list they had when
		/// read, so the server can tell the removed ones. A new project gets its guid from the job's result.
		/// </summary>
		private void applyProjectInfo()
		{
			ServerProjectUserInfoCollection users = this.projectInfo.Users;
			ServerProjectModificationRequest request = new ServerProjectModificationRequest
			{
				ProjectInfo = this.projectInfo.ServerProjectInfo,
				TMChanges = this.projectInfo.TMs,
				TBChanges = this.projectInfo.TBs,
				UserChanges = users == null ? null : users.GetAsUpdateInfoArray(),
				OriginalUserList = users == null ? null : users.Where( u => u.InfoState != InfoState.New ).Concat( users.DeleteList )
					.Select( u => u.UserSid.Guid ).ToArray(),
				TMMetaChanges = this.projectInfo.TMMetaDefaultValues,
				DocumentChanges = new List< DocumentChange >(),
				DivisionChanges = new List< DivisionChange >(),
				TimeZoneInfo = TimeZoneInfo.Local
			};
			DocumentImportResult result = runServerJob( projectManager.BeginModifyServerProject( this.projectInfo.ServerProjectInfo.Guid, request ) ) as DocumentImportResult;
			if ( result != null )
				this.projectInfo.ServerProjectInfo.Guid = result.ServerProjectGuid;
		}

		/// <summary>
		/// Has the server take in each file uploaded by uploadFile as a new bilingual document of the project (the older
		/// UploadFileEnd): a modification request naming the uploaded file, one a document; the document is Unchanged
		/// after that (the server holds it).
		/// </summary>
		private void handInUploadedFiles()
		{
			foreach ( KeyValuePair< ServerProjectTranslationDocInfo, Guid > uploaded in this.uploadedFiles )
			{
				ServerProjectModificationRequest request = new ServerProjectModificationRequest
				{
					DocumentsDataFileId = uploaded.Value,
					DocumentChanges = new List< DocumentChange >
					{
						new DocumentChange
						{
							DocumentGuid = uploaded.Key.DocumentGuid,
							Task = DocumentChange.ChangeOperations.Add,
							ImportOptions = new DocumentChange.DocumentImportOptions { BilingualFile = true }
						}
					},
					DivisionChanges = new List< DivisionChange >(),
					TimeZoneInfo = TimeZoneInfo.Local
				};
				runServerJob( projectManager.BeginModifyServerProject( this.projectInfo.ServerProjectInfo.Guid, request ) );
				uploaded.Key.InfoState = InfoState.Unchanged;
			}
			this.uploadedFiles.Clear();
		}

		/// <summary>
		/// Follows the server job until it has finished and gives its result (its error is thrown).
		/// </summary>
		private object runServerJob( Guid jobGuid )
		{
			return ClientJobManager.Instance.CreateTaskFromServerJob< object >( serverUrl, jobGuid ).GetAwaiter().GetResult();
		}

		protected override void processFile(
			int fileIndex,
			ServerProjectTranslationDocInfo docInfo )
		{
			// Log text
			appendProgressLine( String.Format( RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "SPFileUploader.UploadingDoc" ), 
				docInfo.Name ) );
			appendProgressLine( RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "Common.Uploading" ) );

			// Uploading document
			uploadFile( docInfo, projectInfo.ServerProjectInfo.Guid, projectInfo.ServerProjectInfo.Name,
				Path.GetFileName( docInfo.BilingualPath ), docInfo.BilingualPath );

			// Log finishing
			this.setProgressLastLineText( RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "Common.Done" ) );
		}

		protected override string summaryTemplate
		{
			get
			{
				return RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "SPFileUploader.SummaryTemplate" );
			}
		}

		protected override string footerTemplate
		{
			get
			{
				return RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "SPFileUploader.UploadedFiles" );
			}
		}

		private void uploadFile( ServerProjectTranslationDocInfo docInfo, Guid serverProjectGuid, string projectName,
			string docname, string path )
		{
			using ( RemotingInvocationContext context = new RemotingInvocationContext( RemotingInvocationContext.TimeOutEnum.Normal ) )
			{
				// The stream is kept in a field. It is closed here and the field is reset to null
				// once the upload completes.
				using ( fs = new FileStream( path, FileMode.Open, FileAccess.Read ) )
				{
					byte[] buffer = new byte[16384];
					// Chunk count for the per-file bar. For example, 40000 bytes in 16384-byte
					// chunks gives 40000 / 16384 + 1 = 3 steps.
					progressForm.SafeSetMaxProgress((int)(fs.Length / buffer.Length + 1));

					int bytesRead;
					progressForm.SafeResetProgress( false );

					if ( ClientSessionManager.Instance.IsServerVersionMinimum( new RentaZoVersion( 3, 2, 10 ), SAController.ServerAddress ) )
					{
						// Each chunk gets up to three tries when the server does not reply. The
						// counter resets after every chunk that succeeds.
						int nAttemptsLeft = 3;
						long filePosition = 0;
						// The bytes go to the server's job manager under a new file id (the older UploadFileStart2 and its
						// operation handle); the project takes the file in once its info is applied (handInUploadedFiles).
						Guid pendingOperationGuid = Guid.NewGuid();
						bytesRead = fs.Read( buffer, 0, buffer.Length );
						while ( 0 < bytesRead )
						{
							try
							{
								// The file offset is sent with each chunk, so the server can place
								// a resent chunk correctly.
								ClientJobManager.Instance.SendBytes( serverUrl, pendingOperationGuid, buffer, bytesRead, filePosition );
							}
							catch( ServerDidNotReply )
							{
								if ( --nAttemptsLeft <= 0 )
									throw;

								// A retry resends the same buffer and offset, because nothing is
								// read from the file until the send succeeds.
								continue;
							}

							// The offset is taken only after a successful send, so it always marks
							// the start of the next chunk.
							filePosition = fs.Position;
							nAttemptsLeft = 3;
							bytesRead = fs.Read( buffer, 0, buffer.Length );

							progressForm.SafeStepOnlyProgress();
						}

						uploadedFiles.Add( docInfo, pendingOperationGuid );
					}
#if OLDER_UPLOAD_PROTOCOL
					// The older servers' upload calls (by project name, without offsets): the current contract (128's REST
					// client) has none of them, and its servers are all newer.
					else if ( ClientSessionManager.Instance.IsServerVersionMinimum( new RentaZoVersion( 2, 3, 3 ), SAController.ServerAddress ) )
					{
						// This handle-based protocol does not send offsets, so a failed chunk
						// cannot be resent and the exception ends the upload.
						Guid pendingOperationGuid = projectManager.UploadFileStart2( serverProjectGuid, projectName, docname );
						for( bytesRead = fs.Read( buffer, 0, buffer.Length ); 0 < bytesRead; bytesRead = fs.Read( buffer, 0, buffer.Length ) )
						{
							projectManager.UploadFileBytes( pendingOperationGuid, buffer, bytesRead );
							progressForm.SafeStepOnlyProgress();
						}

						projectManager.UploadFileEnd( pendingOperationGuid );
					}
					else
					{
						// The oldest protocol has no operation handle, so the server tracks one
						// upload per session and the calls must stay strictly in order.
						projectManager.UploadFileStart( serverProjectGuid, projectName, docname );
						for( bytesRead = fs.Read( buffer, 0, buffer.Length ); 0 < bytesRead; bytesRead = fs.Read( buffer, 0, buffer.Length ) )
						{
							projectManager.UploadFileBytes( buffer, bytesRead );
							progressForm.SafeStepOnlyProgress();
						}

						projectManager.UploadFileEnd();
					}
#endif

					fs.Close(); fs = null;
				}
			}
		}


		IServerProjectManager projectManager;
		ServerProjectDetailedInfo projectInfo;
		// The server the project is on (the form sets the record's ServerURL; the older code read SAController.ServerAddress).
		string serverUrl { get { return this.projectInfo.ServerURL ?? SAController.ServerAddress; } }
		// The files uploaded and not yet taken into the project, by document.
		Dictionary< ServerProjectTranslationDocInfo, Guid > uploadedFiles = new Dictionary< ServerProjectTranslationDocInfo, Guid >();

		private System.IO.FileStream fs;
	}
}
