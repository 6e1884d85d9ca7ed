/*
 * Creates a hand-off delivery for a server project and either uploads it for processing on the
 * server or, when the server or session can't be reached, leaves it as a .mqback file. Prepare
 * checks and filters the documents and sets offlineDelivery; only when offline does it hand over
 * to the base preparation with a target file name. DoJob builds the package through the base job,
 * copies it into the project's Delivery packages folder, sets the documents' workflow status,
 * raises the delivery sequence and saves. When online, it then uploads the package and waits for
 * the server job's result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.Utils;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Project.LogicAndData.Package;
using RentaZo.Security;
using RentaZo.Security.Client;
using RentaZo.Translation;
using RentaZo.Translation.Data;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationMemory.Common;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.Project.LogicAndData.HandoffDelivery {

	/// <summary>
	/// Creates a handoff delivery for a server project and uploads it to the server,
	/// or saves it as a package file when the server cannot be reached.
	/// </summary>
	public class ServerHandoffCreateDeliveryController : HandoffCreateDeliveryController {
		private readonly string serverUrl;
		/// <summary>
		/// When true, the document list is cut down to the items left after the checker runs, and
		/// an empty list cancels the delivery.
		/// </summary>
		private readonly bool deliverForwardAndSkipProblematicItems;

		/// <summary>
		/// Set in Prepare. It decides whether DoJob writes to the named package file or to a temp
		/// file, and whether it uploads.
		/// </summary>
		private bool offlineDelivery;

		public ServerHandoffCreateDeliveryController( IList<ProjectTranslationDocumentInfo> documents, ProjectDocument projectDoc, bool deliverForwardAndSkipProblematicItems ) : base( documents, projectDoc ) {
			// Uses the server URL of the package being delivered if there is one, otherwise the
			// project's. It is used for the session lookup, the upload and the processing.
			this.serverUrl = packageToDeliver?.ServerUrl ?? this.projectDocument.ProjectInfo.CoreInfo.ServerURL;
			this.deliverForwardAndSkipProblematicItems = deliverForwardAndSkipProblematicItems;
			this.JobInfo.Description = RentaZoResourceManager.Instance.GetString( "PackageDeliveryController.Description" );
		}

		public override bool Prepare( IWin32Window ownerForm ) {
			var deliveryChecker = new ServerHandoffDeliveryChecker(
				ownerForm, this.projectDocument.TranslationInfos.ToDictionary( d => d.DocumentGuid, d => d.WorkflowInfo.Role ), this.deliverForwardAndSkipProblematicItems
			);

			var items = this.documents.Select( d => new ServerHandoffDeliveryItem() {
				DocumentGuid = d.DocumentGuid, SegmentStatistics = d.DocumentInfo.SegmentStatistics
			} ).ToList();

			// A failed check returns false so no job runs; the checker also decides whether the
			// delivery goes back to the previous actor.
			if ( !deliveryChecker.CheckDeliveryItems( items ) ) {
				return false;
			}
			this.returnToPreviousActor = deliveryChecker.ReturnToPreviousActor;

			if ( this.deliverForwardAndSkipProblematicItems ) {
				var documentsToDeliver = new HashSet<Guid>( items.Select( d => d.DocumentGuid ) );
				// Iterates backwards so RemoveAt doesn't shift entries not yet visited.
				for ( int i = this.documents.Count - 1; i >= 0; i-- ) {
					if ( !documentsToDeliver.Contains( this.documents[ i ].DocumentGuid ) ) {
						this.documents.RemoveAt( i );
					}
				}
				if ( this.documents.Count == 0 ) {
					return false;
				}
			}


			// Without known server info the delivery goes offline without contacting the server.
			var tryServerInfo = ClientSessionManager.Instance.GetServerInfo( this.serverUrl );

			if ( tryServerInfo is null ) {
				offlineDelivery = true;
			} else {
				try {
					var msgDlg = new DelayedProgressForm( ownerForm as ParentForm, "" );
					// Pings the server and validates the session with GUI prompts suppressed. A
					// communication error switches to offline delivery; any other exception
					// propagates.
					msgDlg.Do( () => {
						var authProvider = MSDependencyContainer.Instance.ServiceProvider.GetService<IRemotingObjectFactory>()
							.GetAuthenticationProvider( this.serverUrl, RentaZo.Common.Remoting.RemotingGuiBehavior.SuppressAll );
						authProvider.Ping();
						RentaZo.Security.ClientSessionManager.Instance.ValidateAndGetUserSession( this.serverUrl, RentaZo.Common.Remoting.RemotingGuiBehavior.SuppressAll );
					} );
					this.offlineDelivery = false;
				} catch ( Exception e ) {
					if ( RentaZo.Common.Application.ExceptionHandlerHelper.IsServerCommunicationError( e, true, false ) ) {
						offlineDelivery = true;
					} else {
						throw;
					}
				}
			}

			// Offline, the package is named "<project name> - <sequence>.mqback", for example
			// "Alpha - 3.mqback", and the base Prepare runs with that name. Online, Prepare
			// returns true without a file name.
			if ( this.offlineDelivery ) {
				// If both server and the user is on-line, we won't need this file.
				this.targetFilePath = GetReturnPackageFileName();
				return base.Prepare( ownerForm );
			}
			return true;
		}

		private string GetReturnPackageFileName() {
			var projectName = packageToDeliver?.MasterProjectName ?? projectDocument.ProjectInfo.CoreInfo.MasterProjectName;
			var sequence = packageToDeliver?.DeliverySequence ?? projectDocument.ProjectInfo.ServerHandoffInfo.DeliverySequence;

			return $"{projectName} - {sequence}.mqback";
		}

		public override void DoJob() {
			// Online, TempPathHelper supplies a temporary targetFilePath for this scope. Offline,
			// the using receives null, which C# allows, and the name set in Prepare is kept.
			using ( offlineDelivery ? null : TempPathHelper.GetTempFileForScope( out this.targetFilePath ) ) {
				base.DoJob();
				if ( base.JobInfo.IsCancelled ) {
					return;
				}

				// The copy takes its name before the sequence is raised below, so it carries the
				// sequence of this delivery.
				var forwardPackagePath = Path.Combine( projectDocument.ProjectDirectory, "Delivery packages", GetReturnPackageFileName() );
				Directory.CreateDirectory( Path.GetDirectoryName( forwardPackagePath ) );
				File.Copy( this.targetFilePath, forwardPackagePath );


				foreach ( var doc in this.documents ) {
					// Every delivered document gets workflow status 7000, and its workflow info is
					// saved.
					doc.WorkflowStatus = 7000;
					projectDocument.StorageService.SaveDocumentWorkflowInfo( doc.DocumentInfo, doc.WorkflowInfo, null );
				}

				// The sequence is raised on the same source that GetReturnPackageFileName reads,
				// the package if there is one, otherwise the project, so the next delivery gets
				// the next number.
				if ( this.packageToDeliver != null ) {
					this.packageToDeliver.DeliverySequence++;
				} else {
					this.projectDocument.ProjectInfo.ServerHandoffInfo.DeliverySequence++;
				}

				this.projectDocument.AutoSave();

				if ( !this.offlineDelivery ) {
					// Upload
					this.JobInfo.LogInfoLocalized( ExceptionMessageSources.Invariant, "DeliverDocuments.Handoff.Server.UploadingPackage" );
					// The upload is stored under a fresh guid, which BeginProcessDelivery receives
					// so the server can find the file.
					var tempFileId = Guid.NewGuid();
					ClientUploaderDownloader.UploadFile( this.serverUrl, tempFileId, this.targetFilePath, this.JobInfo );

					var serverProjectGuid = packageToDeliver?.MasterProjectGuid ?? this.projectDocument.ProjectInfo.CoreInfo.MasterProjectGuid;

					// Server part
					this.JobInfo.LogInfoLocalized( ExceptionMessageSources.Invariant, "DeliverDocuments.Handoff.Server.ProcessingPackage" );
					var uploadThenProcessDeliveryJobId = RentaZo.Controls.RemotingObjectFactory.GetServerProjectManager(
						this.serverUrl, RentaZo.Common.Remoting.RemotingGuiBehavior.Standard )
						.BeginProcessDelivery( serverProjectGuid, tempFileId );

					// Blocks until the server job finishes; its result is cast to
					// ServerDeliveryContent and its outcome is logged to this job.
					var result = (ServerDeliveryContent)ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish( this,
						this.serverUrl, uploadThenProcessDeliveryJobId );

					// Result part here
					result.ParseResult( this.JobInfo );
				}
			}
		}
	}
}
