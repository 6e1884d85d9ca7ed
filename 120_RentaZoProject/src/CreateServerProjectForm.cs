/*
 * Runs a wizard that gathers settings for a new server project, then creates that project on the
 * server at serverAddress. The general, workflow and job distribution pages are created up front,
 * while two page-change rules create the languages page or the content source page, depending on
 * the general page's ConnectToContentSource choice. On finish, onFinish calls
 * createServerProjectInfo to copy the page values into projectInfo, then createServerProject runs
 * a modification job behind a progress form. After the job succeeds, it can also import initial
 * content and records the new project's GUID.
 */
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.Wizard;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using RentaZo.Project.ServerProject;
using RentaZo.Security;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace RentaZo.Project
{
	/// <summary>
	/// Callers read CreatedProjectGuid and CreatedProjectName after the dialog closes.
	/// </summary>
	public class CreateServerProjectForm : WizardForm
	{
		private NspContentSourceControl pContentSource;

		private NspGeneralInfoControl pGeneralInfo;

		private NspJobDistributionControl pJobDistributionControl;

		private NspLanguagesControl pLanguageInfo;

		private NspProjectTypeAndWorkflowControl pProjectWorkflow;

		/// <summary>
		/// Filled in by createServerProjectInfo on finish; CreatedProjectName reads its Name.
		/// </summary>
		private ClientServerProjectDetailedInfo projectInfo;

		/// <summary>
		/// Passed to every page constructor and used for the session lookup, the creation job and
		/// the import.
		/// </summary>
		private string serverAddress;

		private IContainer components;

		private CheckBox cbOpenProjectAfrerCreatingIt;

		/// <summary>
		/// Assigned only at the end of a successful createServerProject, so it keeps its default
		/// value of Guid.Empty if the job fails or the wizard is cancelled.
		/// </summary>
		public Guid CreatedProjectGuid
		{
			get;
			private set;
		}

		public string CreatedProjectName
		{
			get
			{
				// Any result other than OK, such as a cancelled wizard, yields null.
				if (base.DialogResult == DialogResult.OK)
				{
					return this.projectInfo.Name;
				}
				return null;
			}
		}

		public CreateServerProjectForm(string serverAddress)
		{
			this.InitializeComponent();
			// This runs before the designer check, so texts are set at design time too. Everything
			// after the check is skipped in the designer, which leaves the pages and projectInfo
			// unset there.
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			if (Bridarix.Utils.DesignHelper.IsDesigning())
			{
				return;
			}
			base.HelpUrl = "New-rentaZo-project-online.html";
			this.serverAddress = serverAddress;
			// If this changes the check state, the CheckedChanged handler writes the same value
			// back to the user setting.
			this.cbOpenProjectAfrerCreatingIt.Checked = RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.OpenOnlineProjectAfterCreatingIt;
			this.projectInfo = new ClientServerProjectDetailedInfo();
			this.createPageChangeRules();
			this.createPages();
		}

		/// <summary>
		/// Written from its caller (the older project list, ManageProjectsControl, creating a server project for a
		/// marketplace project): the general page opens filled in with the marketplace project's name and details.
		/// </summary>
		public CreateServerProjectForm(string serverAddress, RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.projectInfo ltProjectInfo)
			: this(serverAddress)
		{
			// In the designer the chained constructor returned before creating pGeneralInfo, so
			// copying the fields there would fail on a null page.
			if (ltProjectInfo == null || Bridarix.Utils.DesignHelper.IsDesigning())
			{
				return;
			}
			this.pGeneralInfo.ProjectName = ltProjectInfo.projectName;
			this.pGeneralInfo.Description = ltProjectInfo.description;
			this.pGeneralInfo.Client = ltProjectInfo.client;
			this.pGeneralInfo.Subject = ltProjectInfo.subject;
		}

		/// <summary>
		/// Runs each time a page is shown, so pages pick up choices made on earlier pages even
		/// after the user goes back and changes them.
		/// </summary>
		protected override void onAfterDisplayPage()
		{
			base.onAfterDisplayPage();
			if (base.CurrentPage == this.pLanguageInfo)
			{
				this.configureLanguageInfoPage();
				return;
			}
			if (base.CurrentPage == this.pContentSource)
			{
				this.configureContentSourcePage();
				return;
			}
			if (base.CurrentPage == this.pProjectWorkflow)
			{
				// Package creation is offered only for projects without a content source
				// connection; createServerProjectInfo applies the same restriction.
				this.pProjectWorkflow.SetPackageCreationAllowed(!this.pGeneralInfo.ConnectToContentSource);
				return;
			}
			if (base.CurrentPage == this.pJobDistributionControl)
			{
				// The job distribution defaults depend on the package choice made on the previous
				// page.
				this.pJobDistributionControl.SetDefaults(this.pProjectWorkflow.AllowPackageCreation, this.serverAddress);
			}
		}

		protected override async Task<bool> onBeforeNext()
		{
			bool flag = await Task.FromResult<bool>(true);
			return flag;
		}

		/// <summary>
		/// Returns false when the creation job reported an exception. ResetChanged runs only after
		/// success, so the newly created info starts with no pending changes.
		/// </summary>
		protected override bool onFinish()
		{
			this.createServerProjectInfo();
			if (!this.createServerProject())
			{
				return false;
			}
			this.projectInfo.ServerProjectInfo.ResetChanged();
			return true;
		}

		private void cbOpenProjectAfrerCreatingIt_CheckedChanged(object sender, EventArgs e)
		{
			// The setting is saved on every toggle, even if the wizard is later cancelled.
			RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.OpenOnlineProjectAfterCreatingIt = this.cbOpenProjectAfrerCreatingIt.Checked;
		}

		private void configureLanguageInfoPage()
		{
			// Both lists are reset each time the page is shown, so nothing is kept from an earlier
			// visit.
			this.pLanguageInfo.AllowedSourceLangCodes = null;
			this.pLanguageInfo.AllowedTargetLangCodes = null;
		}

		private void configureContentSourcePage()
		{
		}

		private void createPageChangeRules()
		{
			// The two rules test opposite values of ConnectToContentSource, so only one of them
			// applies for a given choice. Their delegates are the only places where pLanguageInfo
			// and pContentSource are created, and createServerProjectInfo reads whichever one
			// matches that choice.
			base.AddPageChangeRule(new WizardPageChangeRule(() => this.pGeneralInfo, () => !this.pGeneralInfo.ConnectToContentSource, () => this.pLanguageInfo, () => this.pGeneralInfo, delegate()
			{
				this.pLanguageInfo = new NspLanguagesControl(this.serverAddress);
			}));
			base.AddPageChangeRule(new WizardPageChangeRule(() => this.pGeneralInfo, () => this.pGeneralInfo.ConnectToContentSource, () => this.pContentSource, () => this.pGeneralInfo, delegate()
			{
				// Its OptionsChanged event is wired to OnPageChanged, the same way as the workflow
				// page.
				this.pContentSource = new NspContentSourceControl(this.serverAddress, false);
				this.pContentSource.OptionsChanged += new EventHandler(this.OnPageChanged);
			}));
		}

		private void createPages()
		{
			// These three pages are always part of the wizard; the languages and content source
			// pages are created only by the rules.
			this.pGeneralInfo = new NspGeneralInfoControl(this.serverAddress, true);
			this.pProjectWorkflow = new NspProjectTypeAndWorkflowControl();
			this.pProjectWorkflow.OptionsChanged += new EventHandler(this.OnPageChanged);
			this.pJobDistributionControl = new NspJobDistributionControl();
			this.AddPage(this.pGeneralInfo);
			this.AddPage(this.pProjectWorkflow);
			this.AddPage(this.pJobDistributionControl);
		}

		private bool createServerProject()
		{
			ServerPackageOptions packageOptions = null;
			// When package creation is off, null is passed as PackageHubSettingsChanges.
			if (this.pProjectWorkflow.AllowPackageCreation)
			{
				packageOptions = new ServerPackageOptions(this.pJobDistributionControl.PackageResourceIncludeTypes.ConvertToServerPackageContentOptions(), ServerPackageUpdateDeliveryOptions.GetDefault());
			}
			ServerProjectModificationJob serverProjectModificationJob = new ServerProjectModificationJob(this, this.projectInfo.ServerProjectInfo, this.projectInfo.ServerUrl, default(ProjectCreationType))
			{
				SourceConnectionChanges = this.projectInfo.ContentSourceConnectionInfo,
				PackageHubSettingsChanges = packageOptions,
				ChangeTrackingSettings = this.pProjectWorkflow.ChangeTrackingSettings
			};
			// WaitForProgressFormClosed blocks until the job's progress form closes, so JobInfo is
			// read only after the job has finished.
			serverProjectModificationJob.ExecuteWithProgressForm();
			serverProjectModificationJob.WaitForProgressFormClosed();
			if (serverProjectModificationJob.JobInfo.HadException)
			{
				return false;
			}
			// The import runs only after the creation job has finished without an exception. It
			// uses the project GUID reported by the job.
			if (this.pGeneralInfo.ConnectToContentSource && this.pContentSource.ImportInitialContent)
			{
				ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose<IGuiContextProgressForm>(new ServerProjectImportFromCCController(this.serverAddress, serverProjectModificationJob.ServerProjectGuid, false), this);
			}
			this.CreatedProjectGuid = serverProjectModificationJob.ServerProjectGuid;
			return true;
		}

		private void createServerProjectInfo()
		{
			// The languages come from the content source page when it is connected, and from the
			// languages page otherwise. The user SID comes from the session registered for
			// serverAddress.
			this.projectInfo.ServerProjectInfo = new ServerProjectInfo(this.pGeneralInfo.ProjectName, this.pGeneralInfo.ConnectToContentSource ? this.pContentSource.SourceLangCode : this.pLanguageInfo.SourceLangCode, this.pGeneralInfo.ConnectToContentSource ? this.pContentSource.TargetLangCodes.ToArray() : this.pLanguageInfo.TargetLangCodes.ToArray(), ClientSessionManager.Instance.GetServerInfo(this.serverAddress).UserSid, Guid.Empty, null, default(ServerProjectViewMode))
			{
				Description = this.pGeneralInfo.Description,
				ProjectID = this.pGeneralInfo.ProjectId,
				Domain = this.pGeneralInfo.Domain,
				Subject = this.pGeneralInfo.Subject,
				ClientID = this.pGeneralInfo.Client,
				RecordDocumentVersionHistory = this.pGeneralInfo.RecordDocumentVersion,
				AllowPackageCreation = (!this.pGeneralInfo.ConnectToContentSource && this.pProjectWorkflow.AllowPackageCreation),
				AllowOverlappingWorkflow = (!this.pProjectWorkflow.AllowPackageCreation && this.pProjectWorkflow.AllowOverlappingWorkflow),
				Deadline = DateTime.UtcNow,
				CanSplitJoin = this.pJobDistributionControl.CanSplitJoin,
				CreateOfflineTMTBCopies = this.pJobDistributionControl.CreateOfflineTMTBAtCheckout,
				CheckoutIsDisabled = this.pJobDistributionControl.CheckoutIsDisabled,
				IncludePreview = this.pJobDistributionControl.IncludePreview,
				IncludeSkeleton = this.pJobDistributionControl.IncludeSkeleton,
				EnableBilingualExportInLocalCopy = this.pJobDistributionControl.EnableBilingualExportInLocalCopy,
				EnableComm = this.pJobDistributionControl.EnableCommunication,
				MTPluginsDisabled = this.pProjectWorkflow.MTPluginsDisabled,
				DisableLocalCopyMTChange = this.pProjectWorkflow.DisableLocalCopyMTChange,
				TBPluginsDisabled = this.pProjectWorkflow.TBPluginsDisabled,
				TMPluginsDisabled = this.pProjectWorkflow.TMPluginsDisabled,
				PreventDeliveryOnQAError = this.pProjectWorkflow.PreventDeliveryOnQAError,
				StrictSubLangMatching = false,
				StrictSubLangMatchingLiveDocs = false,
				StrictSubLangMatchingTM = false,
				SourceTextEditingIsAllowed = this.pJobDistributionControl.SourceEditingIsAllowed,
				SegmentLockingAllowed = this.pJobDistributionControl.SegmentLockingAllowed
			};
			// Without a content source, ContentSourceConnectionInfo is not assigned here, and
			// createServerProject passes it to the job as SourceConnectionChanges as it stands.
			if (this.pGeneralInfo.ConnectToContentSource)
			{
				this.projectInfo.ContentSourceConnectionInfo = new ServerProjectContentSourceConnectionInfo(this.pContentSource.SourceConnectionInfo);
			}
			this.projectInfo.ServerUrl = this.serverAddress;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The checkbox is placed on pnlGradient, which is inherited from WizardForm, and anchored
		/// bottom-left so it stays in the footer when the form is resized.
		/// </summary>
		private void InitializeComponent()
		{
			this.cbOpenProjectAfrerCreatingIt = new CheckBox();
			this.SuspendLayout();
			this.pnlGradient.Controls.Add(this.cbOpenProjectAfrerCreatingIt);
			this.cbOpenProjectAfrerCreatingIt.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.cbOpenProjectAfrerCreatingIt.Location = new Point(8, 373);
			this.cbOpenProjectAfrerCreatingIt.Name = "cbOpenProjectAfrerCreatingIt";
			this.cbOpenProjectAfrerCreatingIt.Size = new Size(232, 17);
			this.cbOpenProjectAfrerCreatingIt.TabIndex = 7;
			this.cbOpenProjectAfrerCreatingIt.Text = "Open project after creating it";
			this.cbOpenProjectAfrerCreatingIt.UseVisualStyleBackColor = true;
			this.cbOpenProjectAfrerCreatingIt.CheckedChanged += new EventHandler(this.cbOpenProjectAfrerCreatingIt_CheckedChanged);
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.ClientSize = new Size(688, 466);
			base.Name = "CreateServerProjectForm";
			this.Text = "New rentaZo project";
			this.ResumeLayout(false);
		}
	}
}
