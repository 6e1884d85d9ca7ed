/*
 * Runs a statistics pass for an online server project on the server and shows it in a statistics
 * dialog. The static entry point checks the project. The constructor then stores the project,
 * server address, documents and target language, and opens a StatisticsForm modally with this
 * controller. CalculateStatistics first checks on the server that the user may look up every
 * project TM, and stops with a warning if any TM fails. Otherwise it runs
 * CalculateStatisticsInBackground, either through the base progress runner or directly. That
 * method copies the dialog's settings into the server's options, builds a document or language
 * scope, starts a server job, waits for it and titles the result in statInfo, which
 * CalculateStatistics then returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.Data;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Common.Application;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Security;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Project
{
	/// <summary>
	/// Controls statistics gathering for server projects.
	/// </summary>
	public class StatisticsControllerForServerProject : FormStatisticsController
	{
		/// <summary>
		/// Creates statistics controller.
		/// </summary>
		/// <param name="ownerForm">Owner form.</param>
		/// <param name="projectDoc">ProjectDocument for which we want to calc statistics.</param>
		/// <param name="documents">Documents for which we want to calc statistics.</param>
		/// <param name="serverAddress">Address of the server on which the documents are.</param>
		/// <param name="currentTargetLangIsoCode">The current target language of the doc.</param>
		public static void ExecuteStatistics(Form ownerForm, ServerProjectDocument projectDoc,
			List<ServerProjectTranslationDocInfo> documents,
			string serverAddress,
			string currentTargetLangIsoCode)
		{
			// The check is made here because the constructor reads
			// projectDoc.ServerProjectDetailedInfo before any check of its own.
			if (projectDoc == null)
			{
				throw new ArgumentNullException( "projectDoc" );
			}

			// The instance is not kept: the constructor itself shows the dialog modally, so this
			// call returns only after the dialog is closed.
			new StatisticsControllerForServerProject( ownerForm, projectDoc, documents, serverAddress, currentTargetLangIsoCode );
		}

		/// <summary>
		/// Only online document projects with at least one document are accepted; documents must
		/// not be null, since its Count is read before anything is stored.
		/// </summary>
		protected StatisticsControllerForServerProject( Form ownerForm, ServerProjectDocument projectDoc,
			List<ServerProjectTranslationDocInfo> documents,
			string serverAddress,
			string currentTargetLangIsoCode
			)
			: base( ownerForm, null, null, false )
		{
			if (!projectDoc.ServerProjectDetailedInfo.ServerProjectInfo.IsOnlineDocumentProject)
			{
				throw new InvalidOperationException("Can perform statistics on online server projects only.");
			}

			if (documents.Count == 0)
			{
				throw new ArgumentException("Cannot perform statistics on zero documents.", "documents");
			}

			this.serverProjectDocument = projectDoc;
			this.serverAddress = serverAddress;
			this.documents = documents;
			this.TargetLangIsoCode = currentTargetLangIsoCode;

			this.form = new StatisticsForm( this );
			// From here on the inherited ownerForm field refers to the statistics dialog instead
			// of the caller's form.
			this.ownerForm = this.form;
			// Blocks until the user closes the dialog.
			form.ShowDialog( ownerForm );
		}

		private ServerProjectDocument serverProjectDocument;
		private string serverAddress;
		/// <summary>
		/// Written by CalculateStatisticsInBackground and read by CalculateStatistics once the run
		/// has finished.
		/// </summary>
		private StatisticsResult.StatInfo statInfo;
		private List<ServerProjectTranslationDocInfo> documents;
		/// <summary>
		/// Sent to the server as the scope when Scope is ProjectForSelectedLanguages.
		/// </summary>
		public string TargetLangIsoCode;

		//===========================================================================================
		/// <summary>
		/// Calculates the statistics.
		/// </summary>
		/// <param name="runInCallersThread">Specifies if the caller wants no GUI, and to run in its own thread.</param>
		/// <returns>Statistics result.</returns>
		public override StatisticsResult.StatInfo CalculateStatistics( bool runInCallersThread )
		{
			progressForm = null;
			this.resetProgress( true );

			try
			{
				List<TMGlobalInfo> tmInfosWithNoAccess = new List<TMGlobalInfo>();

				// The rights check is made by the remote object published as "SecurityManager" on
				// the same server that holds the project.
				IAuthorizationManager authMgrServerSide = (IAuthorizationManager)RemotingClientHelper.Instance.GetObject(
					typeof(IAuthorizationManager),
					this.serverAddress,
					"SecurityManager");

				// The server lists the project's TMs (their global infos) in one call, as the built
				// ServerProject/SPStatisticsController reads them.
				TMServerInfos tmInfos = RentaZo.TranslationMemory.TMFunctions.ListRemoteTMs(
					this.serverAddress,
					serverProjectDocument.ServerProjectDetailedInfo.ServerProjectTMs.Select(x => x.Guid).ToArray());

				// Each TM without the Lookup permission is collected; its display info is taken
				// from the listed global infos, keyed by the TM's guid and the TM resource type.
				foreach (HeavyResourceInfo hr in serverProjectDocument.ServerProjectDetailedInfo.ServerProjectTMs)
				{
					if (!authMgrServerSide.HasRight( hr.Guid, TranslationMemoryPCR.Permissions.Lookup ))
					{
						tmInfosWithNoAccess.Add( tmInfos.GlobalInfos[ hr.Guid, ResourceType.TM ] );
					}
				}

				// If even one TM is inaccessible, nothing is calculated: the user gets a warning
				// and null is returned without touching the cancelled flag.
				if (tmInfosWithNoAccess.Count > 0)
				{
					string message = RentaZoResourceManager.Instance.GetString("Project.StatisticsController.SA.TMRightProblems");
					string tmNames = "";

					// For TMs named A and B this builds "\n\tA\n\tB", which is passed as the
					// single format argument of the resource message.
					foreach (TMGlobalInfo ti in tmInfosWithNoAccess) tmNames += "\n\t" + ti.Name;

					System.Windows.Forms.MessageBox.Show(string.Format(message, tmNames),
						AppDefines.AppName,
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning);

					return null;
				}
				
				// With runInCallersThread true, the calculation runs synchronously in this thread
				// and no progress window is used.
				if (!runInCallersThread)
				{
					execInBackgroundWithProgress( new SimpleProcessingDelegate( CalculateStatisticsInBackground ),
						RentaZoResourceManager.Instance.GetString("Project.Statistics") );
				}
				else
				{
					CalculateStatisticsInBackground();
				}


			}
			catch ( Exception x )
			{
				// Any failure marks the run cancelled so null is returned. Interactive apps pass
				// the wrapped exception to ExceptionHandler, while non-interactive ones rethrow it
				// with the friendly message and the original as inner exception.
				cancelled = true;
				string userFriendlyMsg = RentaZoResourceManager.Instance.GetString( "Project.StatisticsController.CalculateStatistics.Text" );
				if (!GlobalApplicationData.RunningInNonInteractiveEnvironment)
				{
					RentazoAppException wrapper = new RentazoAppException( userFriendlyMsg, x );
					ExceptionHandler.Instance.Process( wrapper );
				}
				else
				{
					throw new Exception(userFriendlyMsg, x);
				}
			}

			// A run that finished uncancelled may still return null when the job wait produced no
			// result.
			if (!cancelled) return this.statInfo;
			return null;
		}

		/// <summary>
		/// Used internally and in derived classes.
		/// Performs statistics calculations safely.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
			Justification = "We have to catch exceptions to be able to display them in a message box.")]
		protected override void CalculateStatisticsInBackground()
		{
			// Statistics are run by the server project manager on the same server that was used
			// for the rights check.
			IServerProjectManager serverProjectManager = (IServerProjectManager)
				RemotingClientHelper.Instance.GetObject(
				typeof( IServerProjectManager ),
				this.serverAddress,
				"ServerProjectManager" );

			// The options the server's statistics call takes (RentaZo.Project's own StatisticsOptions are the dialog's).
			RentaZo.Networking.Common.ServerProject.StatisticsOptions options = new RentaZo.Networking.Common.ServerProject.StatisticsOptions();
			// Only the UseWordCount counting type maps to the RentaZo algorithm; every other type
			// selects Trados.
			options.Algorithm = this.wordCountingOptions.Type == WordCountingOptions.StatCountType.UseWordCount ? StatisticsAlgorithm.RentaZo : StatisticsAlgorithm.Trados;
			options.Analysis_Homogenity = this.Homogenity;
			options.Analysis_ProjectTMs = this.Analysis;
			options.Analysis_DetailsByTM = this.AnalysisBySource;
			options.IncludeLockedRows = this.IncludeLockedRows;
			options.ShowCounts_IncludeWhitespacesInCharCount = this.IncludeWhitespacesInCharCount;
			options.ShowCounts = this.ShowCounts;
			options.ShowCounts_IncludeTargetCount = this.IncludeTarget;
			options.ShowCounts_StatusReport = this.StatusReport;
			options.ShowResultsPerFile = this.ShowResultsForEachFile;
			options.ProjectTMSettings = this.serverProjectDocument.TMSettingsManager.ProjectTMDefaultSettings;
			options.TMSettingsForTMs = new Dictionary<Guid,TMSettings>();
			// Every project TM gets its own settings from the project's TM settings manager, keyed
			// by guid, so a repeated guid keeps only the last assignment.
			foreach ( HeavyResourceInfo tmInfo in serverProjectDocument.ServerProjectDetailedInfo.ServerProjectTMs )
			{
				options.TMSettingsForTMs[ tmInfo.Guid ] = this.serverProjectDocument.TMSettingsManager[ tmInfo.Guid ];
			}

			ServerProjectTranslationDocInfo[] docsForStatistics;
			ProjectDocumentScope statScope;
			// The stored documents are copied into an array, and the scope is the project guid
			// plus their document guids; j starts at -1 so the pre-increment fills slot 0 first.
			if (this.Scope == Scope.SelectedDocuments)
			{
				docsForStatistics = new ServerProjectTranslationDocInfo[this.documents.Count];
				int j = -1;
				foreach (ServerProjectTranslationDocInfo d in this.documents)
				{
					docsForStatistics[++j] = d;
				}
				statScope = new ProjectDocumentScope(serverProjectDocument.ServerProjectDetailedInfo.ServerProjectInfo.Guid, docsForStatistics.Select(d => d.DocumentGuid));
			}
			else if (this.Scope == Scope.ProjectForSelectedLanguages)
			{
				// The project's documents of the current target language: the current server takes the
				// language as the scope and lists them itself (as the built SPStatisticsController does).
				docsForStatistics = new ServerProjectTranslationDocInfo[0];
				// The array is left empty, so no file names are used for the title in this branch.
				statScope = new ProjectDocumentScope(serverProjectDocument.ServerProjectDetailedInfo.ServerProjectInfo.Guid, new string[] { this.TargetLangIsoCode });
			}
			else
			{
				throw new InvalidOperationException("Scope is not supported.");
			}
			
			// The returned job id is registered with the client job manager for this server before
			// waiting, and the job's result is cast to StatInfo.
			Guid jobid = serverProjectManager.BeginStatistics(
				statScope,
				options
				);
			ClientJobManager.Instance.RegisterServerJob(this.serverAddress, jobid, false);
			statInfo = (StatisticsResult.StatInfo)waitForJobFinish( jobid, true, true );
			// On a null result statInfo stays null and no title is set.
			if (statInfo == null)
			{
				return;
			}
			
			if (this.Scope == Scope.ProjectForSelectedLanguages)
			{
				// Project-wide results are titled with the project's name.
				statInfo.HeaderInfo.Title = String.Format(
							RentaZoResourceManager.Instance.GetString( "Project.StatTitleProject" ),
							serverProjectDocument.ServerProjectDetailedInfo.Name 
							);
			}
			else
			{
				if (this.Scope == Scope.SelectedDocuments)
				{
					StringBuilder filenames = new StringBuilder();
					// The names are joined with ", ", so documents a.doc and b.doc give "a.doc,
					// b.doc" in the document title.
					if (docsForStatistics.Length > 0)
					{
						filenames.Append(docsForStatistics[0].Name);
					}
					
					for (int i = 1; i < docsForStatistics.Length; i++)
					{
						filenames.Append(", " + docsForStatistics[i].Name);
					}
					
					statInfo.HeaderInfo.Title = String.Format(
						RentaZoResourceManager.Instance.GetString( "Project.StatTitleDocument" ),
						filenames.ToString()
						);
				}
				else
				{
					throw new InvalidOperationException("Scope is not supported.");
				}
			}
		}
	}
}
