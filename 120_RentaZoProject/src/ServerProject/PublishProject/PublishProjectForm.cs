using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using RentaZo.Project.ServerProject.PackageHub;
using RentaZo.Security;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;

namespace RentaZo.Project.ServerProject.PublishProject
{
	/// <summary>
	/// Written from its callers (no part holds it): the dialog that publishes a project on a server.
	/// For a local project (POVHandoffCtrl, ManageProjectsControl) the user picks the server, and the
	/// server project is created from the local project's details with a ServerProjectModificationJob
	/// (ProjectCreationType.PublishProject). For a package (SDL, Transit, WorldServer server import
	/// controllers) the server is the controller's; the form passes the chosen name and options to the
	/// controller's Initialize and runs its import job. OK means the project was created; Cancel with
	/// CreateLocalProjectInstead set means the user asked to open the package locally instead.
	/// </summary>
	public partial class PublishProjectForm : Form
	{
		private readonly ProjectInfo localProjectInfo;

		/// <summary>Sets done when the form runs a package controller's import (PublishProjectForm.Packages.cs).</summary>
		partial void publishPackage(string name, PackageResourceIncludeTypes includeTypes, ChangeTrackingDocumentSettings changeTracking, ref bool? done);

		private readonly ServerConnectControl serverConnectControl = new ServerConnectControl();
		private readonly TextBox tbName = new TextBox();
		private readonly CheckedListBox clbOptions = new CheckedListBox();
		private readonly PackageResourcesControl packageResourcesControl = new PackageResourcesControl();
		private readonly CheckBox cbImportTM = new CheckBox();
		private readonly CheckBox cbImportTB = new CheckBox();
		private readonly FlowLayoutPanel panel = new FlowLayoutPanel();
		private readonly Button btnOK = new Button();
		private readonly Button btnCancel = new Button();
		private readonly Button btnLocal = new Button();

		/// <summary>The server chosen for a local project.</summary>
		private string serverAddress;

		/// <summary>The project options of the controllers' Initialize, in its parameter order.</summary>
		private static readonly string[] optionNames =
		{
			"Disable machine translation plug-ins",
			"Do not allow MT changes in local copies",
			"Disable termbase plug-ins",
			"Disable TM plug-ins",
			"Prevent delivery on QA errors",
			"Enable communication",
			"Allow package creation",
			"Allow overlapping workflow",
			"Allow splitting and joining",
			"Include skeleton",
			"Include preview",
			"Create offline TM/TB copies",
			"Disable checkout",
			"Allow editing source text",
			"Allow segment locking",
		};
		private const int AllowPackageCreationOption = 6;

		/// <summary>True when the user chose to create a local project from the package instead.</summary>
		public bool CreateLocalProjectInstead { get; private set; }

		/// <summary>
		/// Publishes the local project of projectDir. The folder and the document context are what the
		/// upload of the local documents would read; that step is in no part, so only the server
		/// project is created from projectInfo.
		/// </summary>
		public PublishProjectForm(ProjectInfo projectInfo, string projectDir, RentaZo.Translation.IProjectContext projectContext)
		{
			localProjectInfo = projectInfo ?? throw new ArgumentNullException(nameof(projectInfo));
			initializeLayout(projectInfo.CoreInfo.Name, true, null);
		}

		/// <summary>
		/// Returns null (after showing why) when the project file is missing or too old to publish;
		/// otherwise the form for that local project.
		/// </summary>
		public static PublishProjectForm CreateFormWithVersionCheck(string projectFilePath)
		{
			if (!ProjectDocument.IsProjectFoundAndVersionValid(projectFilePath))
				return null;
			ProjectInfo projectInfo = ProjectDocument.LoadProjectInfo(projectFilePath);
			if (projectInfo == null)
				return null;
			return new PublishProjectForm(projectInfo, System.IO.Path.GetDirectoryName(projectFilePath), null);
		}

		private void initializeLayout(string projectName, bool chooseServer, Control packagePage)
		{
			Text = "Publish project on server";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			ShowInTaskbar = false;
			ClientSize = new Size(480, 560);

			panel.Dock = DockStyle.Fill;
			panel.FlowDirection = FlowDirection.TopDown;
			panel.WrapContents = false;
			panel.AutoScroll = true;
			panel.Padding = new Padding(8);

			if (chooseServer)
			{
				panel.Controls.Add(new Label { Text = "Server:", AutoSize = true });
				serverConnectControl.Width = 440;
				serverConnectControl.ShowMyComputer = false;
				serverConnectControl.ShowLanguageTerminal = false;
				serverConnectControl.RemoteEnabled = true;
				serverConnectControl.ServerSelected += serverConnectControl_ServerSelected;
				panel.Controls.Add(serverConnectControl);
			}

			panel.Controls.Add(new Label { Text = "Name on server:", AutoSize = true });
			tbName.Width = 440;
			tbName.Text = projectName;
			tbName.TextChanged += (s, e) => updateButtons();
			panel.Controls.Add(tbName);

			clbOptions.Width = 440;
			clbOptions.Height = 230;
			clbOptions.CheckOnClick = true;
			clbOptions.Items.AddRange(optionNames);
			clbOptions.ItemCheck += (s, e) =>
			{
				if (e.Index == AllowPackageCreationOption)
					packageResourcesControl.Enabled = e.NewValue == CheckState.Checked;
			};
			panel.Controls.Add(clbOptions);

			packageResourcesControl.Enabled = false;
			panel.Controls.Add(packageResourcesControl);

			if (packagePage != null)
				panel.Controls.Add(packagePage);
			else if (!chooseServer)
			{
				cbImportTM.Text = "Import the package's translation memories";
				cbImportTB.Text = "Import the package's termbases";
				cbImportTM.AutoSize = cbImportTB.AutoSize = true;
				panel.Controls.Add(cbImportTM);
				panel.Controls.Add(cbImportTB);
			}

			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 40 };
			btnCancel.Text = "Cancel";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnOK.Text = "Publish";
			btnOK.Click += btnOK_Click;
			buttons.Controls.Add(btnCancel);
			buttons.Controls.Add(btnOK);
			if (!chooseServer)
			{
				btnLocal.Text = "Create local project instead";
				btnLocal.AutoSize = true;
				btnLocal.Click += (s, e) =>
				{
					CreateLocalProjectInstead = true;
					DialogResult = DialogResult.Cancel;
					Close();
				};
				buttons.Controls.Add(btnLocal);
			}
			AcceptButton = btnOK;
			CancelButton = btnCancel;

			Controls.Add(panel);
			Controls.Add(buttons);
			updateButtons();
		}

		private bool serverConnectControl_ServerSelected(string address)
		{
			// Only a server whose version can take published projects is kept.
			if (RentaZoApp.Instance.CheckClientServerPMCompatibility(address, PMCompatibilityVersionChecker.Operation.PublishProjects))
				serverAddress = address;
			else
				serverAddress = null;
			updateButtons();
			return serverAddress != null;
		}

		private void updateButtons()
		{
			// A local project needs a chosen server; a package controller brings its own.
			btnOK.Enabled = (localProjectInfo == null || !string.IsNullOrWhiteSpace(serverAddress)) && !string.IsNullOrWhiteSpace(tbName.Text);
		}

		private bool option(int index)
		{
			return clbOptions.GetItemChecked(index);
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			string name = tbName.Text.Trim();
			PackageResourceIncludeTypes includeTypes = packageResourcesControl.IncludeTypes;
			ChangeTrackingDocumentSettings changeTracking = ChangeTrackingDocumentSettings.Default;
			bool done;
			bool? packageDone = null;
			publishPackage(name, includeTypes, changeTracking, ref packageDone);
			if (packageDone.HasValue)
				done = packageDone.Value;
			else
			{
				// A failed creation leaves the dialog open, so the user can try again.
				if (!publishLocalProject(name, includeTypes, changeTracking))
					return;
				done = true;
			}

			// A package job runs once: when it failed, the dialog closes with Cancel and the caller
			// removes what the job created.
			DialogResult = done ? DialogResult.OK : DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Creates the server project from the local project's name, languages and details, with the
		/// chosen options, as the other server project creations do (ServerProjectModificationJob).
		/// </summary>
		private bool publishLocalProject(string name, PackageResourceIncludeTypes includeTypes, ChangeTrackingDocumentSettings changeTracking)
		{
			var core = localProjectInfo.CoreInfo;
			var serverProjectInfo = new ServerProjectInfo
			{
				Name = name,
				SourceLangCode = core.SourceLangCode,
				TargetLangCodes = core.TargetLangCodes.ToArray(),
				LocalProjectGuid = core.ID,
				Description = core.Description,
				ProjectID = core.ProjectID,
				Domain = core.Domain,
				Subject = core.Subject,
				ClientID = core.ClientID,
				Deadline = DateTime.UtcNow,
				RecordDocumentVersionHistory = true,
				MTPluginsDisabled = option(0),
				DisableLocalCopyMTChange = option(1),
				TBPluginsDisabled = option(2),
				TMPluginsDisabled = option(3),
				PreventDeliveryOnQAError = option(4),
				EnableComm = option(5),
				AllowPackageCreation = option(6),
				AllowOverlappingWorkflow = option(7),
				CanSplitJoin = option(8),
				IncludeSkeleton = option(9),
				IncludePreview = option(10),
				CreateOfflineTMTBCopies = option(11),
				CheckoutIsDisabled = option(12),
				SourceTextEditingIsAllowed = option(13),
				SegmentLockingAllowed = option(14),
			};
			var job = new ServerProjectModificationJob(this, serverProjectInfo, serverAddress, ProjectCreationType.PublishProject)
			{
				PackageHubSettingsChanges = option(6)
					? new RentaZo.Networking.Common.PackageHub.ServerPackageOptions(includeTypes.ConvertToServerPackageContentOptions(),
						RentaZo.Networking.Common.PackageHub.ServerPackageUpdateDeliveryOptions.GetDefault())
					: null,
				ChangeTrackingSettings = changeTracking,
			};
			return job.ExecuteWithProgressForm() is DocumentImportResult;
		}
	}
}
