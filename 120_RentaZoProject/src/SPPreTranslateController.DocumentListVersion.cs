/*
 * Starts a server-side pre-translation of server project documents from the client.
 * ExecuteSAPreTranslate checks whether the server offers machine translation for every language
 * pair and shows the options dialog. It then builds PretranslateOptions from the dialog and the
 * project's TM and corpus settings, picks the documents and hands them to a new controller.
 * Execute checks TM read rights and corpus lookup rights, stops or asks the user, and then runs a
 * PreTranslateJob with a progress form. waitForJobFinish and its progress handler follow a server
 * job by id and then end or cancel it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using RentaZo.Networking.Common.ServerProject;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Data;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Security;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.Common.Remoting;

namespace RentaZo.Project
{
	public class SPPreTranslateController 
	{
		private ServerProjectDocument serverProjectDoc;
		private PretranslateOptions options;
		private List<ServerProjectTranslationDocInfo> documents;
		private Form ownerForm;
		private bool cancelled;
		private ProgressForm pForm;

		public static void ExecuteSAPreTranslate(ServerProjectDocument serverProjectDoc, List<ServerProjectTranslationDocInfo> saSelectedDocs, Form ownerForm, string currentTargetLangIsoCode)
		{
			if (serverProjectDoc == null)
				throw new ArgumentNullException("serverProjectDoc");

			//Is it supported by the server?
			bool mtIsSupportedByServer = false;
			// MT is probed only on servers at 4.2.0 or later; on older servers the flag stays
			// false and the dialog receives false.
			if (ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(4, 2, 0), serverProjectDoc.ServerProjectDetailedInfo.ServerUrl))
			{
				List<LanguagePair> languagePairs = new List<LanguagePair>();
				foreach (RentaZo.Languages.Language targetLang in serverProjectDoc.TargetLangList)
				{
					languagePairs.Add(new LanguagePair(serverProjectDoc.SourceLang, targetLang));
				}

				IServerProjectManager manager = (IServerProjectManager)RemotingClientHelper.Instance.GetObject(typeof(IServerProjectManager), serverProjectDoc.ServerProjectDetailedInfo.ServerUrl, "ServerProjectManager");
				// Every source–target pair must report at least one MT plugin. A null result makes
				// ?.Length > 0 false, so one pair without data turns MT off. With no target
				// languages, All returns true.
				mtIsSupportedByServer = languagePairs.All(p => new ServerProject.SPPreTranslateRemoteHelper(p, serverProjectDoc).GetEveryMTPluginData()?.Length > 0);
			}

			SPPreTranslateForm form = new SPPreTranslateForm { ServerProjectDocument = serverProjectDoc, OptionsForPreTranslation = LocalPretranslateOptions.LoadUserSettings() }; form.EnableMashineTranslationOption(mtIsSupportedByServer);
			if (form.ShowDialog() == DialogResult.OK)
			{
				PretranslateOptions options = new PretranslateOptions();
				options.Acceptance = (RentaZo.Networking.Common.ServerProject.PreTranslateAcceptance)form.OptionsForPreTranslation.Acceptance;
				// The mode comes from the user's eager pre-translation preference, not from the
				// dialog: eager gives Destructive, otherwise Incremental.
				options.Mode = Common.Application.UserApplicationData.Instance.PreTransEager ? PreTranslateMode.Destructive : PreTranslateMode.Incremental;
				options.OnlyUnambiguousMatches = form.OptionsForPreTranslation.OnlyUnambiguousMatches;
				options.UseMT = form.OptionsForPreTranslation.UseMT;
				options.ProjectTMSettings = serverProjectDoc.TMSettingsManager.ProjectTMDefaultSettings;
				// Each project TM's current client-side settings are copied, keyed by its Guid, so
				// the job carries them along.
				options.TMSettingsForTMs = new Dictionary<Guid, TMSettings>();
				foreach (Networking.Common.HeavyResourceInfo res in serverProjectDoc.ServerProjectDetailedInfo.ServerProjectTMs)
					options.TMSettingsForTMs[res.Guid] = serverProjectDoc.TMSettingsManager[res.Guid];
				options.ProjectCorpusSettings = serverProjectDoc.CorpusSettingsManager.ProjectCorpusDefaultSettings;
				// Corpus settings are collected the same way, one entry per project reference
				// corpus Guid.
				options.CorpusSettings = new Dictionary<Guid, CorpusSettings>();
				foreach (Networking.Common.HeavyResourceInfo res in serverProjectDoc.ServerProjectDetailedInfo.ServerProjectRDs)
					options.CorpusSettings[res.Guid] = serverProjectDoc.CorpusSettingsManager[res.Guid];

				List<ServerProjectTranslationDocInfo> selectedDocs;
				// The all-documents scope keeps only documents in the current target language and
				// rebuilds them with just Guid, name and language. Otherwise the caller's
				// selection is used as given.
				if (form.Scope == SPPreTranslateForm.Scopes.AllDocuments)
				{
					selectedDocs = new List<ServerProjectTranslationDocInfo>();
					foreach (ServerProjectTranslationDocInfo2 docInfo in serverProjectDoc.ServerProjectDetailedInfo.Documents)
					{
						if (docInfo.TargetLangCode == currentTargetLangIsoCode)
							selectedDocs.Add(new ServerProjectTranslationDocInfo(docInfo.DocumentGuid, docInfo.Name, docInfo.TargetLangCode, null, null, null, false, false));
					}
				}
				else
					selectedDocs = saSelectedDocs;

				SPPreTranslateController controller = new SPPreTranslateController(serverProjectDoc, ownerForm, selectedDocs, options);
				controller.Execute();
			}
		}

		public SPPreTranslateController(ServerProjectDocument serverProjectDoc, Form ownerForm, List<ServerProjectTranslationDocInfo> documents, PretranslateOptions options)
		{
			if (serverProjectDoc == null)
				throw new ArgumentNullException("serverProjectDoc");
			if (options == null)
				throw new ArgumentNullException("options");
			// Only null is rejected; an empty list passes and reaches the job as an empty Guid
			// array.
			if (documents == null)
				throw new ArgumentException("No document specified to use for pre-translation.");

			this.serverProjectDoc = serverProjectDoc;
			this.ownerForm = ownerForm;
			this.options = options;
			this.documents = documents;
		}

		public void Execute()
		{
			//Check for TM read permissions:
			IAuthorizationManager am = (IAuthorizationManager)RemotingClientHelper.Instance.GetObject(typeof(IAuthorizationManager), 
				serverProjectDoc.ServerProjectDetailedInfo.ServerUrl, "SecurityManager");
			IServerTranslationMemoryManager tmMgr = (IServerTranslationMemoryManager)RemotingClientHelper.Instance.GetObject(typeof(IServerTranslationMemoryManager),
				serverProjectDoc.ServerProjectDetailedInfo.ServerUrl, "ServerTranslationMemoryManager");

			List<TMGlobalInfo> tmsWithProblems = new List<TMGlobalInfo>();
			// Details for all project TMs are fetched in one call, so names can be looked up for
			// any TM that lacks read rights.
			TMGlobalInfoCollection tmInfos = TMFunctions.ListRemoteTMs(serverProjectDoc.ServerProjectDetailedInfo.ServerUrl, serverProjectDoc.ServerProjectDetailedInfo.ServerProjectTMs.Select(x => x.Guid).ToArray()).GlobalInfos;
			foreach (Networking.Common.HeavyResourceInfo tmInfo in serverProjectDoc.ServerProjectDetailedInfo.ServerProjectTMs)
			{
				if (!am.HasRight(tmInfo.Guid, TranslationMemoryPCR.Permissions.Read))
					tmsWithProblems.Add(tmInfos[tmInfo.Guid, ResourceType.Server]);
			}
			// A single TM without read rights stops the whole run. The message lists every such TM
			// name on its own tab-indented line.
			if (tmsWithProblems.Count > 0)
			{
				string message = Common.RentaZoResourceManager.Instance.GetString("Project.PreTranslateController.SA.TMRightProblems");
				string tms = "";
				foreach (TMGlobalInfo tmInfo in tmsWithProblems)
					tms += "\n\t" + tmInfo.Name;
				MessageBox.Show(ownerForm, string.Format(message, tms), Common.AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			//Check for RD read permission
			List<CorpusInfo> rdsWithProblems = ClientCorpusManager.Instance.CheckPermissions(serverProjectDoc.ServerProjectDetailedInfo.ServerUrl,
				new List<Guid>(serverProjectDoc.ServerProjectDetailedInfo.ServerProjectRDs.Select(i => i.Guid)),
				CorpusPCR.Permissions.Lookup);
			// Missing corpus lookup rights only warn. Answering Yes continues the pre-translation,
			// and any other answer aborts it.
			if (rdsWithProblems != null && rdsWithProblems.Count > 0)
			{
				string message = RentaZoResourceManager.Instance.GetString("Project.PreTranslateController.RDRightsProblem");
				if (MessageBox.Show(ownerForm, string.Format(message,
					string.Join(", ", rdsWithProblems.Select(ci => ci.Name).ToArray())),
                    AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
					return;
			}

			// A context made with TimeOutEnum.None is held for the job's run and disposed in
			// finally, even if the job throws.
			RemotingInvocationContext context = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.None);
			try
			{
				// Only the document Guids are passed to the job; names and languages are dropped.
				PreTranslateJob job = new PreTranslateJob(ownerForm, serverProjectDoc.ServerProjectDetailedInfo.ServerUrl, serverProjectDoc.ServerProjectDetailedInfo.ServerProjectInfo.Guid, options, documents.Select(d => d.DocumentGuid).ToArray());
				job.ExecuteWithProgressForm();
			}
			finally
			{
				context.Dispose();
			}
		}

		/// <summary>
		/// Passed to WaitForJobToFinish as its cancellation check.
		/// </summary>
		private bool getIsCancelled()
		{
			return cancelled;
		}
		
		/// <summary>
		/// Waits for the server job with this id and optionally mirrors its progress. Afterwards it
		/// cancels the job if cancelled is set, or else ends it and returns EndJob's result, so a
		/// cancelled wait returns null.
		/// </summary>
		protected object waitForJobFinish(Guid jobId, bool followProgress)
		{
			object ret = null;

			if (followProgress)
				ClientJobManager.Instance.SubsribeToJobChange(jobId, remoteServerJobProgressChanged);
			try
			{
				ClientJobManager.Instance.WaitForJobToFinish(jobId, true, true, getIsCancelled);
			}
			finally
			{
				// Unsubscribing inside finally removes the handler even when waiting throws.
				if (followProgress)
					ClientJobManager.Instance.UnsubscribeFromJobChange(jobId, remoteServerJobProgressChanged);

				// The job is always either cancelled or ended here, also after an exception, so it
				// is never left open.
				if (cancelled) //Close the job
					ClientJobManager.Instance.CancelJob(jobId);
				else
					ret = ClientJobManager.Instance.EndJob(jobId);
			}

			return ret;
		}

		/// <summary>
		/// Copies the job's maximum and current progress, both for the current item and overall, to
		/// the progress form on each job change.
		/// </summary>
		private void remoteServerJobProgressChanged(JobInfo jobInfo)
		{
			pForm.SafeSetMaxProgress(jobInfo.MaxProgress);
			pForm.SafeSetMaxProgressForAll(jobInfo.MaxGlobalProgress);
			pForm.SafeSetBothProgresses(jobInfo.CurrentProgress, jobInfo.CurrentGlobalProgress);
		}
	}
}
