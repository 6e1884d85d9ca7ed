/*
 * Lets the user send a server project's documents as a machine-translation job and watch its jobs,
 * and separately fetches a project's archived e-mail history. The form opens two remote managers
 * for the given server URL, loads the options and job-list controls, and keeps submit enabled only
 * while the options are complete. On submit it checks the language pair against the server's
 * supported codes, builds an AsiaOnlineMTRequest from the controls and the chosen scope, and
 * switches to the job overview. The download controller starts a server job, then takes its result
 * either inline or from a server file.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Networking.Client;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.AsiaOnlineMT;
using RentaZo.Networking.Common.ServerProject;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Utils.Gui;
using RentaZo.Controls;
using RentaZo.Networking.Client.AsiaOnlineMT;

using RentaZo.Security;
using RentaZo.Activator.Common;

namespace RentaZo.Project
{
	#region -- AOOptionsForm --
	public partial class AOOptionsForm : Form {
		#region Constructor
		public AOOptionsForm(string serverUrl, Guid serverProjectGuid, Guid[] selectedDocumentGuids,
						Guid[] documentGuids, LanguagePair langPair) {

			InitializeComponent();
			// Inside the designer the constructor stops after layout, so no localization or remote
			// calls run there.
			if(Bridarix.Utils.DesignHelper.IsDesigning())
				return;

			// localize controls.
			RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

			// Both managers are created here because GetConfig below already calls the server
			// while the form is being built.
			this.serverProjectManager = RemotingObjectFactory.GetServerProjectManager(serverUrl, RentaZo.Common.Remoting.RemotingGuiBehavior.NoGui);
			this.asiaOnlineManager = RemotingObjectFactory.GetAsiaOnlineManager(serverUrl, RentaZo.Common.Remoting.RemotingGuiBehavior.NoGui);

			this.serverUrl = serverUrl;
			this.serverProjectGuid = serverProjectGuid;
			this.selectedDocumentGuids = selectedDocumentGuids;
			// A null or empty selection forces the all-documents scope and disables the other
			// choice, so a submit cannot pick the empty list; with null selected and 12 project
			// documents, all 12 are sent.
			if(selectedDocumentGuids == null || selectedDocumentGuids != null && selectedDocumentGuids.Length == 0) {
				rbAllDocuments.Checked = true;
				rbSelectedDocuments.Enabled = false;
			}
			this.documentGuids = documentGuids;
			this.langPair = langPair;

			this.aoWorkUnitsControl.Init(serverUrl, serverProjectGuid);

			AsiaOnlineConfig config = this.asiaOnlineManager.GetConfig();
			this.aoOptionsControl.Initialize(serverUrl, config);
			this.aoOptionsControl.SetLanguagePair(langPair);
			this.aoOptionsControl.SettingsChanged += aoOptionsControl_SettingsChanged;
			// At start the same rule as in the SettingsChanged handler decides whether the button
			// is enabled.
			aoOptionsControl_SettingsChanged(this, EventArgs.Empty);

			// if we don't have language pair do not show the language pair-based options tab.
			if(langPair == null || langPair.Source == null || langPair.Target == null)
				this.tabControl.TabPages.RemoveAt(0);
		}

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			// The size reached at load becomes the minimum, so the form can grow but not shrink
			// below its laid-out size.
			this.MinimumSize = this.Size;
		}
		#endregion

		#region Event handlers
		/// <summary>
		/// An event handler called whenever any of the options changes on the Asia Online options control.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void aoOptionsControl_SettingsChanged(object sender, EventArgs e) {
			// Submit needs at least one segment kind ticked, a domain combination and a project
			// id; e.g. edited rows ticked with a domain but no project id leaves the button
			// disabled.
			this.btnSubmit.Enabled = (this.aoOptionsControl.TranslateEditedRows || this.aoOptionsControl.TranslateNotStartedOnFragAssembledRows ||
				this.aoOptionsControl.TranslatePreTranslatedRows) &&
				this.aoOptionsControl.DomainCombination != null && this.aoOptionsControl.ProjectId.HasValue;
		}

		/// <summary>
		/// An event handler called when submit button is clicked.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnSubmit_Click(object sender, EventArgs e) {
			// Collect the language pair codes of which AO suppor MT for.
			List<int> aoLangPairCodes = this.asiaOnlineManager.GetSupportedAOLanguagePairCodes();
			// Take langpair of the currectly opened server project and get the AO code for that.
			int currentLangPairCode = this.asiaOnlineManager.LookingForAOLanguagepairCode(this.langPair.Source.LangCode, this.langPair.Target.LangCode);
			// If the currently opened languagepair is not supported by AO, the function does not let the user to submit a workunit.
			if(!aoLangPairCodes.Contains(currentLangPairCode)) {
				// langPair is complete here because the submit button sits on the first tab, which
				// the constructor removes when the pair lacks a source or target.
				MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("AsiaOnline.NotSupportedLanguagePair.Text"), RentaZoResourceManager.Instance.GetString("AsiaOnline.NotSupportedLanguagePair.Caption"), MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				return;
			}

			AsiaOnlineMTRequest job = new AsiaOnlineMTRequest();
			job.ServerProjectGuid = this.serverProjectGuid;
			// The radio state picks the list: all project documents, or only the ones selected
			// when the form was opened.
			job.DocumentGuids = (this.rbAllDocuments.Checked ? this.documentGuids : this.selectedDocumentGuids);
			job.ProcessingOptions = new AOProcessingOptions() {
				JobTimeout = this.aoOptionsControl.JobTimeout,
				CreateBeforeSnapshot = this.aoOptionsControl.CreateBeforeSnapshot,
				BeforeSnapshotComment = this.aoOptionsControl.BeforeSnapshotComment,
				CreateAfterSnapshot = this.aoOptionsControl.CreateAfterSnapshot,
				AfterSnapshotComment = this.aoOptionsControl.AfterSnapshotComment
			};
			// These flags are the same three the enable rule checks, so at least one of them is
			// true in a submitted job.
			job.ProcessingOptions.TranslatableContentOptions = new AOTranslatableContentOptions() {
				SendEditedSegments = this.aoOptionsControl.TranslateEditedRows,
				SendNotStartedOrFragAssSegments = this.aoOptionsControl.TranslateNotStartedOnFragAssembledRows,
				SendPreTranslatedSegments = this.aoOptionsControl.TranslatePreTranslatedRows,
				PreTransMatchRate = this.aoOptionsControl.MatchRate
			};
			job.ProcessingOptions.DomainCombination = this.aoOptionsControl.DomainCombination;
			// The project id is added only for servers at or above this version; older servers get
			// the request without it, though the button still required one.
			if(ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(6, 2, 14), this.serverUrl))
				job.ProcessingOptions.ProjectId = this.aoOptionsControl.ProjectId;
			try {
				// Only a double submission is caught and shown as a warning, after which the
				// overview is still shown; any other exception leaves the handler before the tab
				// switch.
				this.serverProjectManager.TranslateWithAsiaOnlineMT(job);
			} catch(AOLDuobleSubmissionException) {
				string cap = RentaZoResourceManager.Instance.GetString("AsiaOnline.AlreadySubmittedDocuments.Caption");
				string msg = RentaZoResourceManager.Instance.GetString("AsiaOnline.AlreadySubmittedDocuments.Message");
				MessageBox.Show(this, msg, cap, MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
			}

			// Index 1 is the job overview, present here since submit exists only when both tabs
			// remain; the list is then refreshed so the new job can appear.
			this.tabControl.SelectedIndex = 1;
			this.aoWorkUnitsControl.RefreshDisplayedWorkUnitList(true);
		}

		/// <summary>
		/// An event handler called when close button is clicked.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnClose_Click(object sender, EventArgs e) {
			this.Close();
		}

		protected override void OnKeyDown(KeyEventArgs e) {
			// KeyPreview is set in the layout, so F1 reaches the form even when a child control
			// has focus, and it is marked handled so the key goes no further.
			if(e.KeyData == Keys.F1) {
				this.ShowHelp();
				e.Handled = true;
				return;
			}

			base.OnKeyDown(e);
		}

		/// <summary>
		/// An event handler called when help button is clicked.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnHelp_Click(object sender, EventArgs e) {
			this.ShowHelp();
		}
		#endregion

		/// <summary>
		/// F1 and the help button both come here, so overriding this changes the page both open.
		/// </summary>
		protected virtual void ShowHelp() {
			HelpHelper.ShowHelp("Language-Studio-jobs.html");
		}
	}
	#endregion

	#region -- ArchivedEmailHistoryDownloadController --
	/// <summary>
	/// Gets the archived e-mail history of one server project through a server job, reading the
	/// server URL from the project document.
	/// </summary>
	internal class ArchivedEmailHistoryDownloadController : DownloadDataFromServerJobResultOrFileJob<RentaZo.Networking.Common.EMailNotification.ArchivedEmailHistoryInfoCollection> {
		private ServerProjectDocument projectDoc;
		public ArchivedEmailHistoryDownloadController(ServerProjectDocument projectDoc)
		  : base(projectDoc.ServerProjectDetailedInfo.ServerUrl) {
			this.projectDoc = projectDoc;
			this.JobInfo.Description = RentaZo.Common.RentaZoResourceManager.Instance.GetString("ArchivedEMailHistoryDownloadController.DowloadingHistoryInformation");
		}

		protected override RentaZo.Networking.Common.EMailNotification.ArchivedEmailHistoryInfoCollection getResultFromFile(Stream r) {
			ByteBufferWithStream bb = new ByteBufferWithStream(r, ByteBufferWithStream.Mode.Read);
			// The first callback sets the progress maximum to the entry count and the second adds
			// one per entry read, so progress climbs from 0 to that count.
			var container = new ArchivedEmailHistoryTransportContainer(bb, entryCount => this.JobInfo.MaxProgress = entryCount, () => this.JobInfo.CurrentProgress++);
			return new RentaZo.Networking.Common.EMailNotification.ArchivedEmailHistoryInfoCollection(container.ArchivedEmailHistoryInfoCollection);
		}

		protected override bool onHasServerJobResult(object jobResult, out RentaZo.Networking.Common.EMailNotification.ArchivedEmailHistoryInfoCollection result, out Guid serverFileId) {
			// The raw job result is decoded into a typed result that says whether the history came
			// inline or must be downloaded.
			var jobResultTyped = ByteBuffer.CreateAndCompactLoad((byte[])jobResult, bb => new GetArchivedEmailHistoryResult(bb));
			serverFileId = jobResultTyped.ServerFileId;
			// Inline history gives true with a filled result; otherwise result is null and
			// serverFileId names the file that getResultFromFile later parses.
			if(!jobResultTyped.HasToDownloadFromServer) {
				result = new RentaZo.Networking.Common.EMailNotification.ArchivedEmailHistoryInfoCollection(jobResultTyped.ArchivedHistory.ArchivedEmailHistoryInfoCollection);
				return true;
			} else {
				result = null;
				return false;
			}
		}

		/// <summary>
		/// A new remote manager is opened for the project's URL, and expectingJobResult is true so
		/// the job's result goes to onHasServerJobResult.
		/// </summary>
		protected override Guid startJobOnServer(out bool expectingJobResult) {
			IServerProjectManager server = RentaZo.Controls.RemotingObjectFactory.GetServerProjectManager(this.projectDoc.ServerProjectDetailedInfo.ServerUrl, RentaZo.Common.Remoting.RemotingGuiBehavior.NoGui);
			expectingJobResult = true;
			return server.BeginGetArchivedEmailHistory(this.projectDoc.ServerProjectInfo.Guid, new GetArchivedEmailHistoryRequest(true));
		}
	}
	#endregion

}
