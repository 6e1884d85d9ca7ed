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
			foreach ( ServerProjectTranslationDocInfo docInfo in this.projectInfo.ServerProjectTranslationDocs )
				if ( docInfo.InfoState == InfoState.Added )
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
			if ( !ClientSessionManager.SAInstance.IsServerVersionMinimum( onlineDocumentStorageIntroducedVersion, SAController.ServerAddress ) )
			{
				base.appendProgressLine( RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), 
					"SPModificationController.ApplySPChanges" ) );
				base.appendProgressLine( RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "Common.Applying" ) );
				projectManager.SetDetailedProjectInfo(projectInfo);
				base.setProgressLastLineText( RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "Common.Done" ) );
			}
		}

		protected override void finalizeOperationInBackgroundThread()
		{
			if ( ClientSessionManager.SAInstance.IsServerVersionMinimum( onlineDocumentStorageIntroducedVersion, SAController.ServerAddress ) )
			{
				base.appendProgressLine( RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), 
					"SPModificationController.ApplySPChanges" ) );
				base.appendProgressLine( RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "Common.Applying" ) );
				
				// The blocking call can outlast a remote call timeout on long applies, so the
				// operation is started and then polled every 300 ms. The loop only ends when the
				// server reports that it has finished.
				if ( ClientSessionManager.SAInstance.IsServerVersionMinimum( onlineDocumentStorageV2, SAController.ServerAddress ) )
				{
					Guid operationGuid = projectManager.BeginSetDetailedProjectInfo( projectInfo );
					do
					{
						System.Threading.Thread.Sleep(300);
					} while( !projectManager.GetIsSetDetailedProjectInfoFinished( operationGuid ) );
				}
				else
				{
					projectManager.SetDetailedProjectInfo(projectInfo);
				}

				base.setProgressLastLineText( RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "Common.Done" ) );
			}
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
			uploadFile( projectInfo.ServerProjectInfo.Guid, projectInfo.ServerProjectInfo.Name,
				Path.GetFileName( docInfo.BilingPath ), docInfo.BilingPath );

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

		private void uploadFile( Guid serverProjectGuid, string projectName,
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

					if ( ClientSessionManager.SAInstance.IsServerVersionMinimum( new RentaZoVersion( 3, 2, 10 ), SAController.ServerAddress ) )
					{
						// Each chunk gets up to three tries when the server does not reply. The
						// counter resets after every chunk that succeeds.
						int nAttemptsLeft = 3;
						long filePosition = 0;
						Guid pendingOperationGuid = projectManager.UploadFileStart2( serverProjectGuid, projectName, docname );
						bytesRead = fs.Read( buffer, 0, buffer.Length );
						while ( 0 < bytesRead )
						{
							try
							{
								// The file offset is sent with each chunk, so the server can place
								// a resent chunk correctly.
								projectManager.UploadFileBytes( pendingOperationGuid, buffer, bytesRead, filePosition );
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

						projectManager.UploadFileEnd( pendingOperationGuid );
					}
					else if ( ClientSessionManager.SAInstance.IsServerVersionMinimum( new RentaZoVersion( 2, 3, 3 ), SAController.ServerAddress ) )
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

					fs.Close(); fs = null;
				}
			}
		}


		IServerProjectManager projectManager;
		ServerProjectDetailedInfo projectInfo;

		private System.IO.FileStream fs;
	}
}
