/*
 * Runs pre-translation of a server project. ExecuteSAPreTranslate builds a language pair from the
 * source language to each target language and asks the server whether every pair has
 * machine-translation plug-ins. It then shows the options form seeded from saved user settings. On
 * OK it saves the options, copies them together with per-TM and per-corpus settings into a
 * networking PretranslateOptions, picks document ids by scope, and calls Execute. Execute aborts
 * if any project TM lacks View rights, asks whether to continue if any corpus does, and finally
 * runs a PreTranslateJob with a progress form.
 */
namespace RentaZo.Project {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.Windows.Forms;

	using Bridarix.Utils;

	using RentaZo.Controls;

	using RentaZo.Networking.Common;

	using RentaZo.Networking.Common.ServerProject;

	using RentaZo.CoreStructures;

	using RentaZo.Project;

	using RentaZo.Common;
	using RentaZo.Common.ResFx;
	using RentaZo.Common.Remoting;

	using RentaZo.Security;

	using RentaZo.TranslationMemory;
	using RentaZo.TranslationMemory.Common;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.GUI.CorpusManager;
using RentaZo.ReferenceDocuments.CorpusManager;

	/// <summary>
	/// Represents an activity where the server project document is pre-translated.
	/// </summary>
	public class SPPretranslateController
	{
		/// <summary>
		/// These are set only in the constructor and read by Execute.
		/// </summary>
		private ServerProjectDocument serverProjectDoc;
		private PretranslateOptions options;
		private Guid[] docOrDivisionGuids;
		private Form ownerForm;
		private bool cancelled = false;

		/// <summary>
		/// Executes the pre-translation, with required user interaction.
		/// </summary>
		/// <param name="serverProjectDoc">Document to pre-translate.</param>
		public static void ExecuteSAPreTranslate(ServerProjectDocument serverProjectDoc, Guid[] selectedDocOrDivisionGuids, Form ownerForm, string currentTargetLangIsoCode)
		{
			if (serverProjectDoc == null) throw new ArgumentNullException("serverProjectDoc");
			// All returns true for an empty list, so a project with no target languages still gets
			// the MT option enabled. Otherwise a single pair whose plug-in array is null or empty
			// disables it.
			bool mashineTranslationSupported = false;
			List<LangCodePair> langCodePairs = new List<LangCodePair>();

			foreach (var targetLang in serverProjectDoc.TargetLangList)
			{
				langCodePairs.Add(new LangCodePair(serverProjectDoc.SourceLang.LangCode, targetLang.LangCode));
			}

			// The server's MT plug-ins for each pair tell it (as the current pre-translate form asks them).
			mashineTranslationSupported = langCodePairs.All(p => new ServerProject.SPPreTranslateRemoteHelper(new LanguagePair(p.SourceLangCode, p.TargetLangCode), serverProjectDoc).GetEveryMTPluginData()?.Length > 0);

			// The form starts from the last saved user settings, and the settings are saved again
			// only when the user confirms with OK.
			PreTranslateOptions preTranslateOptions = LocalPretranslateOptions.LoadUserSettings();
			using (SPPreTranslateForm form = new SPPreTranslateForm())
			{
				form.OptionsForPreTranslation = preTranslateOptions;
				form.EnableMashineTranslationOption(mashineTranslationSupported);
				// Cancelling the dialog does nothing: no controller is created and no job runs.
				if (form.ShowDialog() == DialogResult.OK)
				{
					preTranslateOptions = form.OptionsForPreTranslation;
					LocalPretranslateOptions.SaveUserSettings(preTranslateOptions);

					Networking.Common.ServerProject.PretranslateOptions options = new Networking.Common.ServerProject.PretranslateOptions();

					// The cast converts by underlying numeric value, so the two acceptance enums
					// must keep matching values.
					options.Acceptance = (RentaZo.Networking.Common.ServerProject.PreTranslateAcceptance)preTranslateOptions.Acceptance;
					options.OnlyUnambiguousMatches = preTranslateOptions.OnlyUnambiguousMatches;
					options.UseMT = preTranslateOptions.UseMT;

					options.CreateSnapShotBeforePretranslate = preTranslateOptions.CreateSnapShotBeforePretranslate;
					options.NoteToSnapShotBeforePretranslate = preTranslateOptions.NoteToSnapShotBeforePretranslate;

					options.CreateSnapShotAfterPretranslate = preTranslateOptions.CreateSnapShotAfterPretranslate;
					options.NoteToSnapShotAfterPretranslate = preTranslateOptions.NoteToSnapShotAfterPretranslate;

					options.ConfirmLockPretranslated = preTranslateOptions.ConfirmLockPretranslated;
					options.ConfirmLockUnambiguousMatchesOnly = preTranslateOptions.ConfirmLockUnambiguousMatchesOnly;
					options.LockPretranslated = preTranslateOptions.LockPretranslated;
					options.FinalTranslationState = preTranslateOptions.FinalTranslationState;

					// Per-TM settings are keyed by TM guid through the indexer, so a repeated guid
					// keeps only the last value. The corpus dictionary below follows the same
					// rule.
					options.ProjectTMSettings = serverProjectDoc.TMSettingsManager.ProjectTMDefaultSettings;
					options.TMSettingsForTMs = new Dictionary<Guid, TMSettings>();
					foreach (HeavyResourceInfo tm in serverProjectDoc.ServerProjectDetailedInfo.ServerProjectTMs)
					{
						options.TMSettingsForTMs[tm.Guid] = serverProjectDoc.TMSettingsManager[tm.Guid];
					}

					options.ProjectCorpusSettings = serverProjectDoc.CorpusSettingsManager.ProjectCorpusDefaultSettings;
					options.CorpusSettings = new Dictionary<Guid, RentaZo.ReferenceDocuments.Common.CorpusSettings>();
					foreach (HeavyResourceInfo crp in serverProjectDoc.ServerProjectDetailedInfo.ServerProjectRDs)
					{
						options.CorpusSettings[crp.Guid] = serverProjectDoc.CorpusSettingsManager[crp.Guid];
					}


					SPPretranslateController controller = null;
					// The all-documents scope ignores the selected ids and uses every document in the
					// current target language, or every document when no language is set.
					if (form.Scope == SPPreTranslateForm.Scopes.AllDocuments)
					{
						List<Guid> docOrDivisionGuids = new List<Guid>();
						if (currentTargetLangIsoCode == null)
						{
							foreach (ServerProjectTranslationDocInfo2 info in serverProjectDoc.ServerProjectDetailedInfo.Documents)
								docOrDivisionGuids.Add(info.DocumentGuid);
						}
						else
						{
							foreach (ServerProjectTranslationDocInfo2 info in serverProjectDoc.ServerProjectDetailedInfo.Documents)
							{
								// String == is an ordinal, case-sensitive comparison, so "de" does
								// not match "DE".
								if (info.TargetLangCode == currentTargetLangIsoCode)
									docOrDivisionGuids.Add(info.DocumentGuid);
							}
						}
						controller = new SPPretranslateController(serverProjectDoc, ownerForm, docOrDivisionGuids.ToArray(), options);

					}
					else
					{
						// A null selection throws here inside ToArray, before the constructor's
						// own null check is reached.
						controller = new SPPretranslateController(serverProjectDoc, ownerForm, selectedDocOrDivisionGuids.ToArray(), options);
					}


					controller.Execute();
				}
			}
		}


		/// <summary>
		/// The owner form may be null, and an empty id array is accepted; only a null project, null
		/// options or a null array are rejected.
		/// </summary>
		public SPPretranslateController(ServerProjectDocument serverProjectDoc, Form ownerForm, Guid[] docOrDivisionGuids, PretranslateOptions options)
		{
			if (serverProjectDoc == null) throw new ArgumentNullException("serverProjectDoc");
			if (options == null) throw new ArgumentNullException("options");
			if (docOrDivisionGuids == null)
				throw new ArgumentException("No document specified to use for pre-translation.");

			this.serverProjectDoc = serverProjectDoc;
			this.ownerForm = ownerForm;

			this.options = options;
			this.docOrDivisionGuids = docOrDivisionGuids;
		}

		/// <summary>
		/// Executes the pre-translation, with required user interaction.
		/// </summary>
		public void Execute()
		{
			IAuthorizationManager authMgr = RemotingObjectFactory.GetAuthorizationManager(serverProjectDoc.ServerProjectDetailedInfo.ServerUrl);
			IServerTranslationMemoryManager tmManager = RemotingObjectFactory.GetServerTranslationMemoryManager(serverProjectDoc.ServerProjectDetailedInfo.ServerUrl);

			// Global TM infos are fetched only so the names of TMs lacking rights can be shown in
			// the warning.
			TMServerInfos tmInfos = TMFunctions.ListRemoteTMs(serverProjectDoc.ServerURLForServerProject, serverProjectDoc.ServerProjectDetailedInfo.ServerProjectTMs.Select(x => x.Guid).ToArray());


			List<TMGlobalInfo> offending_tms = new List<TMGlobalInfo>();
			foreach (var tmInfo in serverProjectDoc.ServerProjectDetailedInfo.ServerProjectTMs)
			{
				// Each project TM without the View right is collected, looked up by guid with
				// resource type TM.
				if (!authMgr.HasRight(tmInfo.Guid, TranslationMemoryPCR.Permissions.View))
					offending_tms.Add(tmInfos.GlobalInfos[tmInfo.Guid, ResourceType.TM]);
			}

			// A missing TM right aborts the whole run. The names fill the {0} slot, one per
			// indented line; TMs "A" and "B" give "\n\tA\n\tB".
			if (offending_tms.Count > 0)
			{
				string message, tm_names;
				message = RentaZoResourceManager.Instance.GetString("Project.PreTranslateController.SA.TMRightProblems");
				tm_names = "";
				foreach (var tm in offending_tms)
					tm_names += "\n\t" + tm.Name;
				MessageBox.Show(ownerForm, string.Format(message, tm_names), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// Corpus permission checks
			List<CorpusInfo> offending_rds = ProjectCorpusManager.Instance.CheckPermissions(
				serverProjectDoc.ServerProjectDetailedInfo.ServerUrl,
				serverProjectDoc.ServerProjectDetailedInfo.ServerProjectRDs.Select(i => i.Guid).ToList(), CorpusPCR.Permissions.View);
			// Missing corpus rights are a soft failure: the user can continue with Yes, and a null
			// result counts as no problems.
			if (offending_rds != null && offending_rds.Count > 0)
			{
				string message = RentaZoResourceManager.Instance.GetString("Project.PreTranslateController.RDRightsProblem");
				if ( MessageBox.Show(ownerForm,
					string.Format(message, string.Join(", ", offending_rds.Select(ci => ci.Name).ToArray())),
					AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning)
					!= DialogResult.Yes)
					return;
			}

			// The short-timeout invocation context wraps only the job, and it is disposed once
			// ExecuteWithProgressForm returns.
			using (var tmCallContext = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Short))
			{
				PreTranslateJob job = new PreTranslateJob(ownerForm, serverProjectDoc.ServerProjectDetailedInfo.ServerUrl,
					serverProjectDoc.ServerProjectDetailedInfo.ServerProjectInfo.Guid, options, docOrDivisionGuids);
				job.ExecuteWithProgressForm();
			}
		}
	}
}
