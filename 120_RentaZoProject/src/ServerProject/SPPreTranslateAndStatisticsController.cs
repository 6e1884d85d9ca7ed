/*
 * Builds and starts a server-side pre-translation and/or statistics job for a server project, then
 * labels the statistics result when the job finishes. The static ExecuteSAPreTranslate shows the
 * pre-translate dialog, saves the chosen options, turns them into a transfer object with per-TM
 * and per-RD settings, and drops documents or divisions that have user assignments when the
 * project locks assigned documents. It then builds a controller through the first constructor and
 * calls Execute. Execute checks TM read rights and RD lookup rights before running the job inside
 * a long-timeout remoting context. The overrides startServerJob and onFinished use the flags,
 * scope and GUID sets fixed by the constructor to pick the server call and to build the result
 * title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Bridarix.Utils;

using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Migration;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.LogicAndData;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.Security;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using QuantityCalc = RentaZo.Project;


namespace RentaZo.Project.ServerProject
{

	/// <summary>
	/// Pre-translate and statistics controller for server projects.
	/// </summary>
	internal class SPPreTranslateAndStatisticsController : OldClientJobMonitoringServerJob
	{

		/// <summary>
		/// Set once in the constructor; every override uses it for the server URL, project GUID,
		/// document list and report refresh.
		/// </summary>
		private readonly ServerProjectDocument serverProjectDocument;
		/// <summary>
		/// Indicates that the controller was cancelled explicitly.
		/// </summary>
		private bool cancelled;

		#region Properties
		/// <summary>
		/// True only when the first constructor is used; startServerJob reads it to decide whether
		/// a pre-translation call is made.
		/// </summary>
		protected bool isPreTranslationRunning;
		/// <summary>
		/// True whenever statistics options were given to the first constructor, and always true
		/// with the second constructor; startServerJob combines it with the pre-translation flag.
		/// </summary>
		protected bool isStatisticsRunning;
		/// <summary>
		/// Only Project or Document are accepted; startServerJob's statistics path and onFinished's
		/// title both branch on it and throw for any other value.
		/// </summary>
		public QuantityCalc.Scope Scope;
		/// <summary>
		/// Set only by the first constructor and sent as is to the pre-translation calls; the
		/// statistics-only path uses getDocumentGuidsForStatistics instead.
		/// </summary>
		private Guid[] docOrDivisionGuids;

		// For the invocation of the server.
		private IServerProjectManager serverProjectManager;

		/// <summary>
		/// Transfer object filled in by ExecuteSAPreTranslate; it is sent to the server without
		/// further changes.
		/// </summary>
		private PretranslateOptions pretransOptions;

		/// <summary>
		/// May be null when no statistics follow pre-translation; it is turned into the network
		/// transfer object only when a statistics call is made.
		/// </summary>
		private readonly QuantityCalc.StatisticsOptions statisticsOptions;
		
		//Documents and divisions that should be pre-translated.
		private Dictionary<Guid, string> selectedDocOrDivisionNames;
		#endregion

		/// <summary>
		/// Performs pre-translate and statistics on a full project (from <b>Documents</b> primary button, or <b>Changed Documents or Divisions</b> button).
		/// </summary>
		/// <param name="ownerForm">The owner form of the operation.</param>
		/// <param name="serverProjectDoc">The project to pre-translate.</param>
		/// <param name="docOrDivisionGuids">The documents and divisions to pre-translate.</param>
		/// <param name="pretransOptions">Options for pre-translate.</param>
		/// <param name="statisticsOptions">Options for statistics. This can be null if no statistics needs to be calculated afterwards, though</param>
		public SPPreTranslateAndStatisticsController(
			System.Windows.Forms.Form ownerForm,
			ServerProjectDocument serverProjectDoc,
			Guid[] docOrDivisionGuids,
			PretranslateOptions pretransOptions,
			QuantityCalc.StatisticsOptions statisticsOptions = null) : base(ownerForm, serverProjectDoc.ServerURLForServerProject)
		{
			// serverProjectDoc is already dereferenced in the base constructor call, so a null
			// argument fails there before this check is reached.
			if (serverProjectDoc == null)
			{
				throw new ArgumentNullException("serverProjectDoc");
			}

			if (docOrDivisionGuids == null)
			{
				throw new ArgumentException("No document specified to use for pre-translation.");
			}

			if (pretransOptions == null)
			{
				throw new ArgumentNullException("pretransOptions");
			}

			// An empty array passes the null check; callers return early instead of constructing
			// the controller with no GUIDs.
			this.docOrDivisionGuids = docOrDivisionGuids;
			this.isPreTranslationRunning = true;
			// A null statisticsOptions argument means pre-translation only, and startServerJob
			// then takes the pre-translation branch.
			this.isStatisticsRunning = statisticsOptions != null;
			// Marked not resumable, which matches createJobState throwing NotSupportedException.
			this.JobIsNotResumable = true;

			// Set instance variables.	
			this.ownerForm = ownerForm;
			this.pretransOptions = pretransOptions;
			this.statisticsOptions = statisticsOptions;

			serverProjectDocument = serverProjectDoc;
			// The pre-translate path always reports at project scope, so onFinished builds the
			// project title.
			Scope = Scope.Project;
		}

		/// <summary>
		/// Performs a statistics calculation on a full project (from <b>Statistics</b> button).
		/// </summary>
		/// <param name="ownerForm">The owner form of the operation.</param>
		/// <param name="serverProjectDoc">The project to calculate statistics for.</param>
		/// <param name="scope">The scope of the statistics.</param>
		/// <param name="statisticsOptions">Options for statistics.</param>
		public SPPreTranslateAndStatisticsController(
			System.Windows.Forms.Form ownerForm,
			ServerProjectDocument serverProjectDoc,
			QuantityCalc.Scope scope,
			QuantityCalc.StatisticsOptions statisticsOptions) : base(ownerForm, serverProjectDoc.ServerURLForServerProject)
		{
			if (serverProjectDoc == null)
			{
				throw new ArgumentNullException("serverProjectDoc");
			}

			// Document scope takes the names of the current selection now, so later changes to the
			// selection do not affect this job; getDocumentGuidsForStatistics and onFinished both
			// read the keys.
			if (scope == QuantityCalc.Scope.Document)
			{
				selectedDocOrDivisionNames = serverProjectDoc.GetSelectedDocOrDivisionNames();
			}
			else if (scope != QuantityCalc.Scope.Project)
			{
				throw new ArgumentException("Unsupported scope.");
			}
			
			this.serverProjectDocument = serverProjectDoc;
			this.Scope = scope;
			this.statisticsOptions = statisticsOptions;
			// isPreTranslationRunning stays false here, so startServerJob can only take the
			// statistics-only branch.
			this.JobIsNotResumable = true;
			this.isStatisticsRunning = true;
		}

		/// <summary>
		/// Executes the job.
		/// </summary>
		public void Execute()
		{
			// Initialize the managers.
			IAuthorizationManager authMgr = RemotingObjectFactory.GetAuthorizationManager(this.serverProjectDocument.ServerProjectDetailedInfo.ServerUrl, RemotingGuiBehavior.Interactive);
			IServerTranslationMemoryManager tmMgr = RemotingObjectFactory.GetServerTranslationMemoryManager(this.serverProjectDocument.ServerProjectDetailedInfo.ServerUrl, RemotingGuiBehavior.Interactive);

			// Get the basic details of the server TMs.
			TMServerInfos tmInfos = TMFunctions.ListRemoteTMs(
				this.serverProjectDocument.ServerURLForServerProject, 
				this.serverProjectDocument.ServerProjectDetailedInfo.ServerProjectTMs.Select((x) => x.Guid).ToArray());

			// FIRST step: check TM access rights.
			List<TMGlobalInfo> tmsWithInvalidePermissions = new List<TMGlobalInfo>();
			// Each project TM without Read permission is collected, so the warning lists all of
			// them at once instead of stopping at the first.
			foreach (var tm in this.serverProjectDocument.ServerProjectDetailedInfo.ServerProjectTMs)
			{
				if (!authMgr.HasRight(tm.Guid, TranslationMemoryPCR.Permissions.Read))
				{
					tmsWithInvalidePermissions.Add(tmInfos.GlobalInfos.FindByGuid(tm.Guid));
				}
			}

			// Missing TM rights are a hard stop: the user only gets an OK button and the job is
			// not started.
			if (tmsWithInvalidePermissions.Count > 0)
			{
				string errTemplate = RentaZoResourceManager.Instance.GetString("Project.PreTranslateController.SA.TMRightProblems");
				string tmNames = "";
				foreach (TMGlobalInfo errorTm in tmsWithInvalidePermissions)
				{
					// Each name is put on its own tab-indented line; for TMs "A" and "B" the
					// inserted text is "\n\tA\n\tB".
					tmNames = tmNames + "\n\t" + errorTm.Name;
				}
				MessageBox.Show(this.ownerForm, string.Format(errTemplate, tmNames), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// SECOND step: check RD access rights.
			List<CorpusInfo> rdsWithInvalidePermissions = ProjectCorpusManager.Instance.CheckPermissions(
				this.serverProjectDocument.ServerProjectDetailedInfo.ServerUrl,
				this.serverProjectDocument.ServerProjectDetailedInfo.ServerProjectRDs.Select(i => i.Guid).ToList(),
				CorpusPCR.Permissions.Lookup);

			// Missing RD rights are only a warning; answering Yes continues without those RDs
			// being usable, and any other answer cancels. A null result from the permission check
			// counts as no problems.
			if ((rdsWithInvalidePermissions != null) && rdsWithInvalidePermissions.Count > 0)
			{
				string errTemplate = RentaZoResourceManager.Instance.GetString("Project.PreTranslateController.RDRightsProblem");
				if (MessageBox.Show(this.ownerForm, string.Format(errTemplate, String.Join(", ", rdsWithInvalidePermissions.Select(ci => ci.Name).ToArray())), AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
				{
					return;
				}
			}


			// The job runs inside this long-timeout invocation context, and the context is
			// disposed once ExecuteWithProgressForm returns.
			using (RemotingInvocationContext invocationContext = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Long))
			{
				// Create a server manager for the operation.
				this.serverProjectManager = RemotingObjectFactory.GetServerProjectManager(this.serverProjectDocument.ServerProjectDetailedInfo.ServerUrl, RemotingGuiBehavior.Interactive);

				// Execute pretranslate.
				this.ExecuteWithProgressForm();
			}
		}

		/// <summary>
		/// Executes <b>pre-translate</b> and <b>statistics</b> (from project's context menu).
		/// </summary>
		/// <param name="serverProjectDoc">The server project to pre-translate and generate statistics for.</param>
		/// <param name="selectedDocOrDivisionGuids">Documents and divisions in <i>serverProjectDoc</i>
		/// that are affected by the call.</param>
		public static void ExecuteSAPreTranslate(
			ServerProjectDocument serverProjectDoc,
			ServerProjectTranslationDocInfoCollection2 affectedDocs,
			Guid[] selectedDocOrDivisionGuids,
			Form ownerForm,
			string currentTargetLangIsoCode)
		{
			if (serverProjectDoc == null)
			{
				throw new ArgumentNullException("serverProjectDoc");
			}

			// One source/target pair is built per target language; with no target languages the
			// list is empty and machine translation is not offered.
			bool isMTSupported = false;
			List<LangCodePair> projectLangCodePairs = new List<LangCodePair>();
			foreach (var targetLang in serverProjectDoc.TargetLangList)
			{
				LangCodePair langCodePair = new LangCodePair(serverProjectDoc.SourceLang.LangCode, targetLang.LangCode);
				projectLangCodePairs.Add(langCodePair);
			}

			// The machine translation option is offered only if the server supports it for every
			// source and target pair of the project: each pair has a pre-translation plug-in in
			// the project's MT settings on the server.
			isMTSupported = projectLangCodePairs.Count > 0 && projectLangCodePairs.All(pair =>
				new SPPreTranslateRemoteHelper(new LanguagePair(pair.SourceLangCode, pair.TargetLangCode), serverProjectDoc).GetPreTranslationPluginIds()?.Count > 0);

			// Get previously used options (from Documents toolbar button or from user settings).
			PreTranslateOptions pretransOpt = LocalPretranslateOptions.LoadUserSettings();
			// The dialog starts from the statistics preferences last saved, the same way the
			// pre-translate options are loaded.
			QuantityCalc.StatisticsOptions statsOpt = StatisticsPreferences.Load();

            // The dialog is disposed on every path, including the early returns when every
            // selected item is locked.
            using (SPPreTranslateForm dlg = new SPPreTranslateForm())
            {
                // Show the pre-translate dialog.
                dlg.OptionsForPreTranslation = pretransOpt;
                dlg.OptionsForStatistics = statsOpt;
                // Only enables or disables the option in the dialog; whether MT is actually used
                // comes from pretransOpt.UseMT after the dialog closes.
                dlg.EnableMashineTranslationOption(isMTSupported);

                // Cancelling the dialog does nothing further: options are neither saved nor sent.
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // Update variables.
                    pretransOpt = dlg.OptionsForPreTranslation;
                    statsOpt = dlg.OptionsForStatistics;

                    // Save the current pretranslate options.
                    LocalPretranslateOptions.SaveUserSettings(pretransOpt);
                    StatisticsPreferences.Save(statsOpt);

                    // Create the options DTO.
                    PretranslateOptions pretransOptDTO = new PretranslateOptions();
                    // The enum cast converts by numeric value, so the local and network acceptance
                    // enums must keep the same underlying values.
                    pretransOptDTO.Acceptance = (RentaZo.Networking.Common.ServerProject.PreTranslateAcceptance)pretransOpt.Acceptance;
                    pretransOptDTO.OnlyUnambiguousMatches = pretransOpt.OnlyUnambiguousMatches;
                    pretransOptDTO.UseMT = pretransOpt.UseMT;
                    pretransOptDTO.CreateSnapShotBeforePretranslate = pretransOpt.CreateSnapShotBeforePretranslate;
                    pretransOptDTO.NoteToSnapShotBeforePretranslate = pretransOpt.NoteToSnapShotBeforePretranslate;
                    pretransOptDTO.CreateSnapShotAfterPretranslate = pretransOpt.CreateSnapShotAfterPretranslate;
                    pretransOptDTO.NoteToSnapShotAfterPretranslate = pretransOpt.NoteToSnapShotAfterPretranslate;
                    pretransOptDTO.ConfirmLockPretranslated = pretransOpt.ConfirmLockPretranslated;
                    pretransOptDTO.ConfirmLockUnambiguousMatchesOnly = pretransOpt.ConfirmLockUnambiguousMatchesOnly;
                    pretransOptDTO.LockPretranslated = pretransOpt.LockPretranslated;
                    pretransOptDTO.FinalTranslationStateEx = pretransOpt.FinalTranslationState;

                    // Prepare the TM settings for the translation memories.
                    // Project-level TM settings.
                    pretransOptDTO.ProjectTMSettings = serverProjectDoc.TMSettingsManager.ProjectTMDefaultSettings;

                    // TM-specific settings.
                    pretransOptDTO.TMSettingsForTMs = new Dictionary<Guid, TMSettings>();
                    // The dictionary indexer is used for assignment, so a TM GUID listed twice
                    // keeps the settings from its last occurrence and does not throw.
                    foreach (HeavyResourceInfo tmInfo in serverProjectDoc.ServerProjectDetailedInfo.ServerProjectTMs)
                    {
                        pretransOptDTO.TMSettingsForTMs[tmInfo.Guid] = serverProjectDoc.TMSettingsManager[tmInfo.Guid];
                    }


                    // Prepare the TM settings for the RDs.
                    // Project-level RD settings.
                    pretransOptDTO.ProjectCorpusSettings = serverProjectDoc.CorpusSettingsManager.ProjectCorpusDefaultSettings;

					// RD-specific settings.
                    pretransOptDTO.CorpusSettings = new Dictionary<Guid, CorpusSettings>();
                    foreach (HeavyResourceInfo rdInfo in serverProjectDoc.ServerProjectDetailedInfo.ServerProjectRDs)
                    {
                        pretransOptDTO.CorpusSettings[rdInfo.Guid] = serverProjectDoc.CorpusSettingsManager[rdInfo.Guid];
                    }

                    // Stays null unless the user asked for statistics; the null makes the
                    // controller run pre-translation only.
                    QuantityCalc.StatisticsOptions statsOpts = null;
                    if (dlg.PerformStatistics)
                    {
                        statsOpts = statsOpt;
                    }

                    SPPreTranslateAndStatisticsController preTransStats = null;

                    // Check if the documents are not locked.
                    bool lockedDocs = false;
                    // Collects the GUIDs that survive the lock filter; in the all-documents branch
                    // it holds only document GUIDs, never division GUIDs.
                    List<Guid> docsAndDivisions = new List<Guid>();
                    // The dialog's whole-project choice.
                    if (dlg.Scope == SPPreTranslateForm.Scopes.AllDocuments)
                    {
                        // Remove the locked documents from pre-translate.
                        foreach (ServerProjectTranslationDocInfo2 doc in serverProjectDoc.ServerProjectDetailedInfo.Documents)
                        {
                            // Don't pre-translate unselected target files.
                            if (currentTargetLangIsoCode != null
                                && doc.TargetLangCode != currentTargetLangIsoCode)
                                continue;

                            // When the project does not lock assigned documents, every document of
                            // the chosen target language is included without looking at
                            // assignments.
                            if (!serverProjectDoc.LockAssignedDocuments())
                            {
                                docsAndDivisions.Add(doc.DocumentGuid);
                                continue;
                            }

                            // An item counts as unassigned only if each assignment's exact runtime
                            // type is NoUserAssignmentInfo (subclasses do not count). All()
                            // returns true for an empty collection, so a document with no
                            // assignments is included.
                            if (doc.Divisions == null)
                            {
                                // Remove the doc when there are users assigned to it.
                                if (doc.Assignments.All(a => a.GetType().Equals(typeof(NoUserAssignmentInfo))))
                                {
                                    docsAndDivisions.Add(doc.DocumentGuid);
                                }
                                else
                                {
                                    lockedDocs = true;
                                }
                            }
                            else
                            {
                                // Remove the doc when there are no users assigned to its divisions.
                                if (doc.Divisions.All(d => d.WorkflowInfo.Assignments.All(a => a.GetType().Equals(typeof(NoUserAssignmentInfo)))))
                                {
                                    docsAndDivisions.Add(doc.DocumentGuid);
                                }
                                else
                                {
                                    lockedDocs = true;
                                }
                            }
                        }

                        // The warning appears whenever at least one document was skipped, even if
                        // others remain to be pre-translated.
                        if (lockedDocs)
                        {
                            string lockedDocsCap = RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.PreTranslateLockedDocuments.Caption");
                            string lockedDocsMess = RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.PreTranslateLockedDocuments.Message");
                            MessageBox.Show(ownerForm, lockedDocsMess, lockedDocsCap, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }

                        // Skipping construction here also avoids the constructor receiving an
                        // empty GUID array.
                        if (docsAndDivisions.Count == 0)
                        {
                            // Exit if all documents are locked.
                            return;
                        }

                        // With the whole-project choice the controller always reports at project
                        // scope, because the first constructor sets Scope.Project.
                        preTransStats = new SPPreTranslateAndStatisticsController(ownerForm, serverProjectDoc, docsAndDivisions.ToArray(), pretransOptDTO, statsOpts);
                    }
                    else
                    {
                        // Without locking, the selection GUIDs pass through unchanged; with
                        // locking, the selection is rebuilt below from affectedDocs only, so
                        // selected GUIDs that do not appear there are dropped.
                        if (serverProjectDoc.LockAssignedDocuments())
                        {
                            // Remove the locked divisions from pre-translate.
                            foreach (ServerProjectTranslationDocInfo2 doc in affectedDocs)
                            {
                                // A selected document is checked as a whole; its divisions are
                                // examined one by one only when the document itself is not
                                // selected.
                                if (selectedDocOrDivisionGuids.Contains(doc.DocumentGuid))
                                {
                                    if (doc.Divisions == null)
                                    {
                                        // Remove the doc when there are users assigned to it.
                                        if (doc.Assignments.All(a => a.GetType().Equals(typeof(NoUserAssignmentInfo))))
                                        {
                                            docsAndDivisions.Add(doc.DocumentGuid);
                                        }
                                        else
                                        {
                                            lockedDocs = true;
                                        }
                                    }
                                    else
                                    {
                                        // Remove the doc when there are no users assigned to its divisions.
                                        if (doc.Divisions.All(d => d.WorkflowInfo.Assignments.All(a => a.GetType().Equals(typeof(NoUserAssignmentInfo)))))
                                        {
                                            docsAndDivisions.Add(doc.DocumentGuid);
                                        }
                                        else
                                        {
                                            lockedDocs = true;
                                        }
                                    }
                                }
                                else if (doc.Divisions != null)
                                {
                                    // Each selected division is judged by its own assignments
                                    // alone, so one division can be kept while another division of
                                    // the same document is skipped.
                                    foreach (var div in doc.Divisions)
                                    {
                                        if (selectedDocOrDivisionGuids.Contains(div.StaticInfo.DivisionGuid))
                                        {
                                            // Remove the div when there are no users assigned to it.
                                            if (div.WorkflowInfo.Assignments.All(a => a.GetType().Equals(typeof(NoUserAssignmentInfo))))
                                            {
                                                docsAndDivisions.Add(div.StaticInfo.DivisionGuid);
                                            }
                                            else
                                            {
                                                lockedDocs = true;
                                            }
                                        }
                                    }
                                }
                            }
                            // The filtered list replaces the parameter; it may mix document and
                            // division GUIDs, and the server receives both kinds in one array.
                            selectedDocOrDivisionGuids = docsAndDivisions.ToArray();
                        }

                        // lockedDocs can only become true in the locking branch above, so without
                        // locking this warning never appears.
                        if (lockedDocs)
                        {
                            string lockedDocsCap = RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.PreTranslateLockedDocuments.Caption");
                            string lockedDocsMess = RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.PreTranslateLockedDocuments.Message");
                            MessageBox.Show(ownerForm, lockedDocsMess, lockedDocsCap, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }

                        // For example, if a single division was selected and it has a user
                        // assignment, the array is empty here and the method returns after the
                        // warning.
                        if (selectedDocOrDivisionGuids.Length == 0)
                        {
                            // Exit if all documents are locked.
                            return;
                        }

                        preTransStats = new SPPreTranslateAndStatisticsController(ownerForm, serverProjectDoc, selectedDocOrDivisionGuids, pretransOptDTO, statsOpts);
                    }

                    // Reached only after one of the two branches has built a controller, so
                    // preTransStats is not null here.
                    preTransStats.Execute();
                }
            }
		}

		/// <summary>
		/// Executes the <b>statistics</b> calculation (from project's <b>Statistics</b> button).
		/// </summary>
		/// <param name="projectDoc">The server project to calculate statistics for.</param>
		public static void ExecuteStatistics(Form ownerForm, ServerProjectDocument projectDoc)
		{
			if (projectDoc == null)
			{
				throw new ArgumentNullException("projectDoc");
			}

			// Statistics for this entry point are handled entirely by the statistics dialog in
			// server-project mode; no controller is created here.
			using (StatisticsForm dlg = new StatisticsForm())
			{
				dlg.SetServerProjectMode(projectDoc);
				dlg.ShowDialog(ownerForm);
			}
		}

		#region ICheckableJob Members
		/// <summary>
		/// Runs right checks for pre-translate and statistics.
		/// </summary>
		/// <returns></returns>
		public bool RunChecks()
		{
			// First let's check TM access rights
			List<TMGlobalInfo> tmsWithInvalidePermissions = new List<TMGlobalInfo>();
			// Runs the same TM and RD checks as Execute, but reports the result through its return
			// value instead of stopping a run, and it uses a statistics-specific message key for
			// the TM warning.
			IAuthorizationManager authMgr = RemotingObjectFactory.GetAuthorizationManager(this.serverProjectDocument.ServerURLForServerProject, RemotingGuiBehavior.Interactive);
			TMServerInfos tmInfos = TMFunctions.ListRemoteTMs(this.serverProjectDocument.ServerURLForServerProject, this.serverProjectDocument.ServerProjectDetailedInfo.ServerProjectTMs.Select((x) => x.Guid).ToArray());
			foreach (var tm in this.serverProjectDocument.ServerProjectDetailedInfo.ServerProjectTMs)
			{
				if (!authMgr.HasRight(tm.Guid, TranslationMemoryPCR.Permissions.Read))
					tmsWithInvalidePermissions.Add(tmInfos.GlobalInfos.FindByGuid(tm.Guid));
			}
			// Returns false before the RD check, so the user sees at most one TM warning and no RD
			// prompt in that case.
			if (tmsWithInvalidePermissions.Count > 0)
			{
				string errTemplate = RentaZoResourceManager.Instance.GetString("Project.StatisticsController.SA.TMRightProblems");
				string tmNames = "";
				foreach (TMGlobalInfo errorTm in tmsWithInvalidePermissions)
					tmNames = tmNames + "\n\t" + errorTm.Name;
				MessageBox.Show(ownerForm, string.Format(errTemplate, tmNames), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			// Second let's check RD access rights.
			List<CorpusInfo> rdsWithInvalidePermissions = ProjectCorpusManager.Instance.CheckPermissions(
				serverProjectDocument.ServerProjectDetailedInfo.ServerUrl,
				serverProjectDocument.ServerProjectDetailedInfo.ServerProjectRDs.Select(i => i.Guid).ToList(),
				CorpusPCR.Permissions.Lookup);

			// A Yes answer lets the checks pass despite RD problems; every other answer, including
			// closing the box, returns false.
			if ((rdsWithInvalidePermissions != null) && rdsWithInvalidePermissions.Count > 0)
			{
				string errTemplate = RentaZoResourceManager.Instance.GetString("Project.PreTranslateController.RDRightsProblem");
				if (MessageBox.Show(ownerForm, string.Format(errTemplate, String.Join(", ", rdsWithInvalidePermissions.Select(ci => ci.Name).ToArray())), AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
				{
					return false;
				}
			}

			// Bye!
			return true;
		}
		#endregion ICheckabkeJob Members

		#region OldClientJobMonitoringServerJob members
		/// <summary>
		/// Both constructors set JobIsNotResumable, and no resumable job state exists for this job.
		/// </summary>
		protected override ResumableJobStateBaseOld createJobState()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// jobResult is reset first so a run with no server result leaves no value from an earlier
		/// run.
		/// </summary>
		protected override void onFinished()
		{
			jobResult = null;

			// With no server result there is no title to build and the report controller is not
			// refreshed.
			if (serverJobResult == null)
			{
				return;
			}

			jobResult = serverJobResult;

			// Prepare the title for the statistics.
			// We can't load the statistics result since our panel has to do this.
			StatisticsResult.StatInfo statResult = (StatisticsResult.StatInfo)jobResult;

			// The server result is cast to a statistics info object without a type check, so any
			// non-null result must be of that type or the cast throws.
			if (Scope == QuantityCalc.Scope.Project)
			{
				statResult.HeaderInfo.Title = string.Format(
					RentaZoResourceManager.Instance.GetString("Project.StatTitleProject"),
					this.serverProjectDocument.ServerProjectDetailedInfo.Name);
			}
			else if (Scope == QuantityCalc.Scope.Document)
			{
				// Lists each selected document as "[lang]Name" and each selected division as
				// "[lang] [first-last] Name", separated by ", ".
				StringBuilder title = new StringBuilder();
				foreach (var doc in this.serverProjectDocument.ServerProjectDetailedInfo.Documents)
				{
					if (this.selectedDocOrDivisionNames.Keys.Contains(doc.DocumentGuid))
					{
						if (title.Length == 0)
						{
							title.Append("[" + doc.TargetLangCode + "]" + doc.Name);
						}
						else
						{
							title.Append(", [" + doc.TargetLangCode + "]" + doc.Name);
						}
					}

					// Divisions are checked even when their document is selected, so a title can
					// name a document and also one of its divisions.
					if (doc.IsDivided)
					{
						foreach (var div in doc.Divisions)
						{
							if (this.selectedDocOrDivisionNames.Keys.Contains(div.DivisionGuid))
							{
								if (title.Length == 0)
								{
									// Row indexes are shown 1-based; a division with FirstRowIndex
									// 0 and LastRowIndex 49 in a German target document "Doc"
									// appears as "[de] [1-50] Doc".
									title.Append("[" + doc.TargetLangCode + "] [" + (div.DynamicInfo.FirstRowIndex + 1) + "-" + (div.DynamicInfo.LastRowIndex + 1) + "] " + doc.Name);
								}
								else
								{
									title.Append(", [" + doc.TargetLangCode + "] [" + (div.DynamicInfo.FirstRowIndex + 1) + "-" + (div.DynamicInfo.LastRowIndex + 1) + "] " + doc.Name);
								}
							}
						}
					}
				}

				// In Document scope the title's element names are all found by looking up keys of
				// selectedDocOrDivisionNames; GUIDs not present in the project's document list
				// contribute nothing.
				statResult.HeaderInfo.Title = string.Format(
					RentaZoResourceManager.Instance.GetString("Project.StatTitleDocument"),
					title.ToString());
			}
			else
			{
				throw new InvalidOperationException("Scope is not supported.");
			}

			// Runs only after the title has been set on the result, so the refreshed report uses
			// the new title.
			this.serverProjectDocument.RefreshReportController();
		}

		/// <summary>
		/// Returns the server job GUID from whichever Begin call applies, or Guid.Empty when
		/// neither flag is set.
		/// </summary>
		protected override Guid startServerJob()
		{
			// Get the server project manager.
			IServerProjectManager serverProjMgr = RemotingObjectFactory.GetServerProjectManager(this.serverProjectDocument.ServerURLForServerProject, RemotingGuiBehavior.Interactive);
			var version = ClientSessionManager.Instance.GetServerVersion(this.serverProjectDocument.ServerURLForServerProject);

			// The combined call is made only when the server version is not below 7.0.0; on an
			// older server with both flags set, the next branch runs pre-translation only and no
			// statistics are requested.
			if (isPreTranslationRunning && isStatisticsRunning && !version.IsPointVersionLessThan(new RentaZoVersion(7, 0, 0)))
			{
				// Run both pre-translation and statistics in one run.
				return serverProjMgr.BeginPretranslationAndStatistics(
					this.serverProjectDocument.ServerProjectDetailedInfo.ServerProjectInfo.Guid,
						this.docOrDivisionGuids,
						this.pretransOptions,
						this.createStatisticsOptionsDto(this.statisticsOptions));
			}
			else if (isPreTranslationRunning)
			{
				// Run only pre-translation.
				return serverProjMgr.BeginPretranslation(this.serverProjectDocument.ServerProjectDetailedInfo.ServerProjectInfo.Guid, this.docOrDivisionGuids, this.pretransOptions);
			}
			else if (isStatisticsRunning)
			{
				// Statistics-only runs come from the second constructor, so the GUIDs are derived
				// from Scope here rather than taken from docOrDivisionGuids, which that
				// constructor leaves unset.
				return serverProjMgr.BeginStatistics(
					this.serverProjectDocument.ServerProjectDetailedInfo.ServerProjectInfo.Guid,
					getDocumentGuidsForStatistics(),
					createStatisticsOptionsDto(statisticsOptions));
			}
			else
			{
				// Neither flag set gives an empty GUID; both constructors set at least one flag,
				// so this is reached only if the flags are changed afterwards.
				return Guid.Empty;
			}
		}

		/// <summary>
		/// A null argument throws; in the statistics-only path this is where a null
		/// statisticsOptions given to the second constructor first fails.
		/// </summary>
		private RentaZo.Networking.Common.ServerProject.StatisticsOptions createStatisticsOptionsDto(QuantityCalc.StatisticsOptions so)
		{
			if (so == null)
			{
				throw new ArgumentNullException("so");
			}

			// Any word count mode other than the program's own mode maps to the Trados algorithm;
			// every other setting is copied one to one into the network option names.
			return new RentaZo.Networking.Common.ServerProject.StatisticsOptions()
			{
				Algorithm = so.WordCountMode == RentaZo.CoreStructures.WordCountModes.RentaZo ? StatisticsAlgorithm.RentaZo : StatisticsAlgorithm.Trados,
				Analysis_Homogenity = so.Homogeneity,
				Analysis_ProjectTMs = so.Analysis,
				Analysis_DetailsByTM = so.AnalysisBySource,
				IncludeLockedRows = so.IncludeLockedRows,
				ShowCounts = so.ShowCounts,
				ShowCounts_IncludeTargetCount = so.CountTarget,
				ShowCounts_StatusReport = so.StatusReport,
				ShowCounts_IncludeWhitespacesInCharCount = so.IncludeWhitespaceCharCounts,
				ShowResultsPerFile = so.ResultsPerDocument,
				TagCharWeight = so.TagCharWeight,
				TagWordWeight = so.TagWordWeight,
				RepetitionPreferenceOver100 = so.RepetitionPreferenceOver100,
				DisableCrossFileRepetition = so.DisableCrossFileRepetition
			};
		}

		/// <summary>
		/// Document scope sends the keys of the selection taken at construction, which can include
		/// division GUIDs; Project scope sends project documents, filtered by the current target
		/// language when one is set.
		/// </summary>
		private Guid[] getDocumentGuidsForStatistics()
		{
			List<Guid> docGuids = new List<Guid>();
			if (Scope == QuantityCalc.Scope.Document)
			{
				foreach (var g in selectedDocOrDivisionNames.Keys)
				{
					docGuids.Add(g);
				}
			}
			else if (Scope == QuantityCalc.Scope.Project)
			{
				List<ServerProjectTranslationDocInfo2> docs = new List<ServerProjectTranslationDocInfo2>();
				// A null current target language means all target languages, so every document in
				// the project is included.
				if (serverProjectDocument.CurrentTargetLangCode == null)
				{
					foreach (var doc in serverProjectDocument.ServerProjectDetailedInfo.Documents)
					{
						docs.Add(doc);
					}
				}
				else
				{
					foreach (var doc in serverProjectDocument.ServerProjectDetailedInfo.Documents)
					{
						if (doc.TargetLangCode == serverProjectDocument.CurrentTargetLangCode)
							docs.Add(doc);
					}
				}

				foreach (var d in docs)
				{
					docGuids.Add(d.DocumentGuid);
				}
			}
			else
			{
				throw new InvalidOperationException("Scope is not supported.");
			}

			// The order follows the dictionary keys or the project's document list; an empty array
			// is returned if nothing matches the current target language.
			return docGuids.ToArray();
		}
		#endregion
	}

}
