/*
 * Runs server-side statistics for a server project as a monitored server job. ExecuteStatistics
 * only opens StatisticsForm in server-project mode. The constructor fixes the scope and, for
 * selected documents, takes a snapshot of their names. RunChecks should be called before the job
 * starts: it stops on missing TM View rights and asks the user about missing corpus rights. The
 * base class calls startServerJob to send the options and document ids and get back a server job
 * guid, then onFinished to title the returned statistics. The job cannot be resumed, so
 * createJobState throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Bridarix.Utils;
using Bridarix.Utils.GUI;

using RentaZo.Common;
using RentaZo.Common.Utils;

using RentaZo.Controls;
using RentaZo.Controls.Job;

using RentaZo.CoreStructures;

using RentaZo.Networking.Common;

using RentaZo.Networking.Common.ServerProject;

using RentaZo.Project;


using RentaZo.Security;

using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;


using RentaZo.TranslationMemory.GUI;

using RentaZo.ReferenceDocuments;

using RentaZo.ReferenceDocuments.Common;

using RentaZo.ReferenceDocuments.CorpusManager;

namespace RentaZo.Project.ServerProject
{
	/// <summary>
	/// Controls the "Statistics" function, called only from Server Project translation.
	/// </summary>
	public class ServerProjectStatisticsController : OldClientJobMonitoringServerJob
	{
		/// <summary>
		/// Document we are doing statistics on.
		/// </summary>
		public Scope Scope;

		/// <summary>
		/// Both are set once in the constructor.
		/// </summary>
		private readonly StatisticsOptions statisticsOptions;
		private readonly ServerProjectDocument serverProjectDocument;

		/// <summary>
		/// Filled only for the SelectedDocuments scope. Its keys are the ids sent to the server and
		/// the filter used to build the result title.
		/// </summary>
		private Dictionary<Guid, string> selectedDocOrDivisionNames = null;

		/// <summary>
		/// Executes the statistics after displaying a form asking about statistics options.
		/// </summary>
		/// <param name="ownerForm">Owner form for the statistics form.</param>
		/// <param name="projectDoc">Project that the documents belong to.</param>
		public static void ExecuteStatistics(Form ownerForm, ServerProjectDocument projectDoc)
		{
			if (projectDoc == null) throw new ArgumentNullException("projectDoc");

			using (StatisticsForm form = new StatisticsForm())
			{
				form.SetServerProjectMode(projectDoc);
				form.ShowDialog(ownerForm);
			}
		}

		public ServerProjectStatisticsController(Form ownerForm, Scope scope, ServerProjectDocument projectDoc, StatisticsOptions statisticsOptions)
			: base(ownerForm, projectDoc.ServerURLForServerProject)

		{
			if (projectDoc == null) throw new ArgumentNullException("projectDoc");

			// Only SelectedDocuments and Document are accepted; any other scope throws before any
			// field is set.
			if (scope == Scope.SelectedDocuments)
			{
				selectedDocOrDivisionNames = projectDoc.GetSelectedDocOrDivisionNames();
			}
			else if (scope != Scope.Document)
			{
				throw new ArgumentException("Unsupported scope.");
			}

			this.serverProjectDocument = projectDoc;
			this.Scope = scope;
			this.statisticsOptions = statisticsOptions;

			//  old client's statistics job not resumable
			JobIsNotResumable = true;
		}

		/// <summary>
		/// Runs required checks before doing the statistics.
		/// </summary>
		/// <returns>True if statistics can be executed.</returns>
		public bool RunChecks()
		{
			var offending_tms = new List<TMGlobalInfo>();

			IAuthorizationManager authMgr = RemotingObjectFactory.GetAuthorizationManager(serverProjectDocument.ServerURLForServerProject);

			TMServerInfos tmInfos = TMFunctions.ListRemoteTMs(serverProjectDocument.ServerURLForServerProject, serverProjectDocument.ServerProjectDetailedInfo.ServerProjectTMs.Select(x => x.Guid).ToArray());

			foreach (var tmInfo in serverProjectDocument.ServerProjectDetailedInfo.ServerProjectTMs)
			{
				// The lookup here is FindByGuid, while pre-translation indexes GlobalInfos by guid
				// and resource type.
				if (!authMgr.HasRight(tmInfo.Guid, TranslationMemoryPCR.Permissions.View))
					offending_tms.Add(tmInfos.GlobalInfos.FindByGuid(tmInfo.Guid));
			}

			// Any TM without View rights stops the statistics, with the TM names listed one per
			// indented line.
			if (offending_tms.Count > 0)
			{
				string message, tm_names;
				message = RentaZoResourceManager.Instance.GetString("Project.StatisticsController.SA.TMRightProblems");
				tm_names = "";
				foreach (var tm in offending_tms)
					tm_names += "\n\t" + tm.Name;
				MessageBox.Show(ownerForm, string.Format(message, tm_names), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			// Corpus permission checks
			List<CorpusInfo> offending_rds = ProjectCorpusManager.Instance.CheckPermissions(
				serverProjectDocument.ServerProjectDetailedInfo.ServerUrl,
				serverProjectDocument.ServerProjectDetailedInfo.ServerProjectRDs.Select(i => i.Guid).ToList(), CorpusPCR.Permissions.View);
			// The corpus check reuses the pre-translate message key, and answering Yes lets the
			// statistics continue despite missing rights.
			if (offending_rds != null && offending_rds.Count > 0)
			{
				string message = RentaZoResourceManager.Instance.GetString("Project.PreTranslateController.RDRightsProblem");
				if (MessageBox.Show(ownerForm,
					string.Format(message, string.Join(", ", offending_rds.Select(ci => ci.Name).ToArray())),
					AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Called by the base job class to start the run; the guid it returns identifies the server
		/// job.
		/// </summary>
		protected override Guid startServerJob()
		{
			Networking.Common.ServerProject.StatisticsOptions options = new Networking.Common.ServerProject.StatisticsOptions();
			// Every word-count mode other than RentaZo maps to the Trados algorithm.
			options.Algorithm = this.statisticsOptions.WordCountMode == WordCountModes.RentaZo ? StatisticsAlgorithm.RentaZo : StatisticsAlgorithm.Trados;
			options.Analysis_Homogenity = this.statisticsOptions.Homogeneity;
			options.Analysis_ProjectTMs = this.statisticsOptions.Analysis;
			options.Analysis_DetailsByTM = this.statisticsOptions.AnalysisBySource;
			options.IncludeLockedRows = this.statisticsOptions.IncludeLockedRows;
			options.ShowCounts = this.statisticsOptions.ShowCounts;
			options.ShowCounts_IncludeTargetCount = this.statisticsOptions.CountTarget;
			options.ShowCounts_StatusReport = this.statisticsOptions.StatusReport;
			options.ShowCounts_IncludeWhitespacesInCharCount = this.statisticsOptions.IncludeWhitespaceCharCounts;
			options.ShowResultsPerFile = this.statisticsOptions.ResultsPerDocument;
			options.TagCharWeight = this.statisticsOptions.TagCharWeight;
			options.TagWordWeight = this.statisticsOptions.TagWordWeight;

			List<Guid> docOrDivisionGuids = new List<Guid>();
			if (this.Scope == Scope.SelectedDocuments)
			{
				foreach (Guid guid in selectedDocOrDivisionNames.Keys)
				{
					docOrDivisionGuids.Add(guid);
				}
			}
			else if (this.Scope == Scope.Document)
			{
				List<ServerProjectTranslationDocInfo2> docs = new List<ServerProjectTranslationDocInfo2>();
				// With no current target language, every project document is included; otherwise
				// only documents with exactly that target code are included.
				if (serverProjectDocument.CurrentTargetLangCode == null)
				{
					foreach (ServerProjectTranslationDocInfo2 info in serverProjectDocument.ServerProjectDetailedInfo.Documents)
						docs.Add(info);
				}
				else
				{
					foreach (ServerProjectTranslationDocInfo2 info in serverProjectDocument.ServerProjectDetailedInfo.Documents)
					{
						if (info.TargetLangCode == serverProjectDocument.CurrentTargetLangCode)
							docs.Add(info);
					}
				}
				foreach (ServerProjectTranslationDocInfo2 info in docs)
				{
					docOrDivisionGuids.Add(info.DocumentGuid);
				}
			}
			else
			{
				// Scope is a public field, so it can change after construction; any value other
				// than the two handled ones fails here.
				throw new InvalidOperationException("Scope is not supported.");
			}

			IServerProjectManager manager = RemotingObjectFactory.GetServerProjectManager(this.serverProjectDocument.ServerURLForServerProject);
			return manager.BeginStatistics(this.serverProjectDocument.ServerProjectDetailedInfo.ServerProjectInfo.Guid, docOrDivisionGuids.ToArray(), options);
		}

		protected override void onFinished()
		{
			// jobResult is cleared first, so a null server result leaves no result at all.
			jobResult = null;
			if (serverJobResult == null)
				return;

			jobResult = this.serverJobResult;
			// The cast expects a StatInfo; any other result type throws InvalidCastException.
			StatisticsResult.StatInfo statisticsInfo = (StatisticsResult.StatInfo)this.jobResult;

			if (this.Scope == Scope.Document)
			{
				statisticsInfo.HeaderInfo.Title = string.Format( RentaZoResourceManager.Instance.GetString("Project.StatTitleProject"), serverProjectDocument.ServerProjectDetailedInfo.Name);
			}
			else if (this.Scope == Scope.SelectedDocuments)
			{
				// Selected documents are listed in project document order, so documents A in "de"
				// and B in "fr" give "[de]A, [fr]B".
				StringBuilder sb = new StringBuilder();
				foreach (ServerProjectTranslationDocInfo2 docInfo in serverProjectDocument.ServerProjectDetailedInfo.Documents)
				{
					if (selectedDocOrDivisionNames.Keys.Contains(docInfo.DocumentGuid))
					{
						if (sb.Length == 0)
							sb.Append("[" + docInfo.TargetLangCode + "]" +docInfo.Name);
						else
							sb.Append(", [" + docInfo.TargetLangCode + "]" + docInfo.Name);
					}
				}
				statisticsInfo.HeaderInfo.Title = string.Format(RentaZoResourceManager.Instance.GetString("Project.StatTitleDocument"), sb.ToString());	
			}
			else
				throw new InvalidOperationException("Scope is not supported.");
		}
		/// <summary>
		/// The job is marked not resumable, so no job state is ever supplied and this throws.
		/// </summary>
		protected override Common.Job.ResumableJobStateBaseOld createJobState()
		{
			throw new NotSupportedException();
		}
	}
}
