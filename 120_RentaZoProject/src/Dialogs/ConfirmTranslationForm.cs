using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.LogicAndData;
using RentaZo.TranslationMemory.GUI.Import;

namespace RentaZo.Project
{
	/// <summary>
	/// Dialog: the options of Confirm and update (written from its callers, the local and server Confirm All controllers
	/// and the automated action settings; no part holds it).
	/// </summary>
	internal class ConfirmTranslationForm : Form
	{
		private static readonly ConfirmAndUpdateEnums.Statuses[] statusChoices =
		{
			ConfirmAndUpdateEnums.Statuses.Edited,
			ConfirmAndUpdateEnums.Statuses.PreTranslated,
			ConfirmAndUpdateEnums.Statuses.Confirmed,
			ConfirmAndUpdateEnums.Statuses.Reviewer1Confirmed,
			ConfirmAndUpdateEnums.Statuses.Proofread,
			ConfirmAndUpdateEnums.Statuses.Locked,
		};

		private static readonly ConfirmAndUpdateEnums.UpdateTMBehaviors[] updateTMChoices =
		{
			ConfirmAndUpdateEnums.UpdateTMBehaviors.UpdateWorkingTM,
			ConfirmAndUpdateEnums.UpdateTMBehaviors.UpdateMasterTM,
			ConfirmAndUpdateEnums.UpdateTMBehaviors.Never,
		};

		private readonly RentaZo.TranslationEnvironment.ProjectTemplate.ConfirmAndUpdateSettings actionSettings;
		private ConfirmTranslationSettings settings = new ConfirmTranslationSettings();

		private GroupBox gbScope;
		private RadioButton rbProject;
		private RadioButton rbSelectedDocuments;
		private GroupBox gbStatuses;
		private FlowLayoutPanel flpStatuses;
		private readonly List<CheckBox> statusBoxes = new List<CheckBox>();
		private Label lblUpdateTM;
		private ComboBox cbUpdateTM;
		private CheckBox cbUseProjectUser;
		private TextBox tbUserName;
		private Button btnOk;
		private Button btnCancel;

		/// <summary>
		/// Only kept: the form has no custom field values tab.
		/// </summary>
		public TMCustomPropertyValuesControl.GUIModes GUImode { get; set; }

		/// <summary>
		/// Languages whose memory the user may not update; the form checks no permission, so it stays empty.
		/// </summary>
		public List<string> LanguagesWithoutTMPermission { get; } = new List<string>();

		public ConfirmTranslationForm()
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			rbSelectedDocuments.Enabled = false;
			rbProject.Checked = true;
		}

		/// <summary>
		/// Server project: the selected documents scope is offered when documents are selected, and is then the default.
		/// </summary>
		public ConfirmTranslationForm(ClientServerProjectDetailedInfo projectInfo, string currentTargetLangIsoCode, ServerProjectTranslationDocInfoCollection2 affectedDocs)
			: this()
		{
			bool hasSelection = affectedDocs != null && affectedDocs.Count > 0;
			rbSelectedDocuments.Enabled = hasSelection;
			rbSelectedDocuments.Checked = hasSelection;
			rbProject.Checked = !hasSelection;
		}

		/// <summary>
		/// Automated action settings: OK writes the chosen options back into them.
		/// </summary>
		public ConfirmTranslationForm(RentaZo.TranslationEnvironment.ProjectTemplate.ConfirmAndUpdateSettings actionSettings)
			: this()
		{
			this.actionSettings = actionSettings;
			gbScope.Enabled = false;
			if (actionSettings != null)
			{
				Settings = new ConfirmTranslationSettings
				{
					Status = actionSettings.Status,
					UserNameBehavior = actionSettings.UserNameBehavior,
					DocumentRoleToUse = actionSettings.DocumentRoleToUse,
					DefaultUserName = actionSettings.DefaultUserName,
					UpdateTMRepository = actionSettings.UpdateTMRepository,
					UpdateTMBehavior = actionSettings.UpdateTMBehavior,
					RoleForConfirmation = actionSettings.RoleForConfirmation,
				};
			}
		}

		public Scope Scope
		{
			get { return rbSelectedDocuments.Checked ? Scope.SelectedDocuments : Scope.Project; }
		}

		/// <summary>
		/// Setting fills the controls; reading returns the same object with the controls' choices written into it.
		/// </summary>
		public ConfirmTranslationSettings Settings
		{
			get
			{
				ConfirmAndUpdateEnums.Statuses status = ConfirmAndUpdateEnums.Statuses.None;
				for (int i = 0; i < statusBoxes.Count; i++)
				{
					if (statusBoxes[i].Checked)
					{
						status |= statusChoices[i];
					}
				}
				settings.Status = status;
				settings.UpdateTMBehavior = updateTMChoices[Math.Max(0, cbUpdateTM.SelectedIndex)];
				settings.UpdateTMRepository = settings.UpdateTMBehavior != ConfirmAndUpdateEnums.UpdateTMBehaviors.Never;
				settings.UserNameBehavior = cbUseProjectUser.Checked
					? ConfirmAndUpdateEnums.UserNameBehaviors.UseProjectUser
					: ConfirmAndUpdateEnums.UserNameBehaviors.UseOriginal;
				settings.DefaultUserName = tbUserName.Text;
				return settings;
			}
			set
			{
				settings = value ?? new ConfirmTranslationSettings();
				for (int i = 0; i < statusBoxes.Count; i++)
				{
					statusBoxes[i].Checked = (settings.Status & statusChoices[i]) != 0;
				}
				int index = Array.IndexOf(updateTMChoices, settings.UpdateTMBehavior);
				cbUpdateTM.SelectedIndex = index < 0 ? 0 : index;
				cbUseProjectUser.Checked = settings.UserNameBehavior != ConfirmAndUpdateEnums.UserNameBehaviors.UseOriginal;
				tbUserName.Text = settings.DefaultUserName ?? string.Empty;
			}
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			if (actionSettings != null)
			{
				ConfirmTranslationSettings chosen = Settings;
				actionSettings.Status = chosen.Status;
				actionSettings.UserNameBehavior = chosen.UserNameBehavior;
				actionSettings.DefaultUserName = chosen.DefaultUserName;
				actionSettings.UpdateTMRepository = chosen.UpdateTMRepository;
				actionSettings.UpdateTMBehavior = chosen.UpdateTMBehavior;
			}
			DialogResult = DialogResult.OK;
		}

		private void cbUseProjectUser_CheckedChanged(object sender, EventArgs e)
		{
			tbUserName.Enabled = cbUseProjectUser.Checked;
		}

		private void InitializeComponent()
		{
			this.gbScope = new GroupBox();
			this.rbProject = new RadioButton();
			this.rbSelectedDocuments = new RadioButton();
			this.gbStatuses = new GroupBox();
			this.flpStatuses = new FlowLayoutPanel();
			this.lblUpdateTM = new Label();
			this.cbUpdateTM = new ComboBox();
			this.cbUseProjectUser = new CheckBox();
			this.tbUserName = new TextBox();
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();

			this.gbScope.Location = new System.Drawing.Point(8, 8);
			this.gbScope.Name = "gbScope";
			this.gbScope.Size = new System.Drawing.Size(380, 70);
			this.gbScope.Text = "Scope";
			this.rbProject.AutoSize = true;
			this.rbProject.Location = new System.Drawing.Point(12, 20);
			this.rbProject.Name = "rbProject";
			this.rbProject.Text = "Project";
			this.rbSelectedDocuments.AutoSize = true;
			this.rbSelectedDocuments.Location = new System.Drawing.Point(12, 43);
			this.rbSelectedDocuments.Name = "rbSelectedDocuments";
			this.rbSelectedDocuments.Text = "Selected documents";
			this.gbScope.Controls.Add(this.rbProject);
			this.gbScope.Controls.Add(this.rbSelectedDocuments);

			this.gbStatuses.Location = new System.Drawing.Point(8, 84);
			this.gbStatuses.Name = "gbStatuses";
			this.gbStatuses.Size = new System.Drawing.Size(380, 70);
			this.gbStatuses.Text = "Confirm segments with status";
			this.flpStatuses.Dock = DockStyle.Fill;
			this.flpStatuses.Name = "flpStatuses";
			foreach (ConfirmAndUpdateEnums.Statuses status in statusChoices)
			{
				CheckBox box = new CheckBox();
				box.AutoSize = true;
				box.Name = "cb" + status;
				box.Text = status.ToString();
				this.statusBoxes.Add(box);
				this.flpStatuses.Controls.Add(box);
			}
			this.gbStatuses.Controls.Add(this.flpStatuses);

			this.lblUpdateTM.AutoSize = true;
			this.lblUpdateTM.Location = new System.Drawing.Point(8, 166);
			this.lblUpdateTM.Name = "lblUpdateTM";
			this.lblUpdateTM.Text = "Update memory";
			this.cbUpdateTM.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbUpdateTM.Location = new System.Drawing.Point(140, 162);
			this.cbUpdateTM.Name = "cbUpdateTM";
			this.cbUpdateTM.Size = new System.Drawing.Size(248, 21);
			this.cbUpdateTM.Items.AddRange(new object[] { "Working TM", "Master TM", "Do not update" });
			this.cbUpdateTM.SelectedIndex = 0;

			this.cbUseProjectUser.AutoSize = true;
			this.cbUseProjectUser.Location = new System.Drawing.Point(8, 194);
			this.cbUseProjectUser.Name = "cbUseProjectUser";
			this.cbUseProjectUser.Text = "Set user name";
			this.cbUseProjectUser.CheckedChanged += new EventHandler(this.cbUseProjectUser_CheckedChanged);
			this.tbUserName.Enabled = false;
			this.tbUserName.Location = new System.Drawing.Point(140, 192);
			this.tbUserName.Name = "tbUserName";
			this.tbUserName.Size = new System.Drawing.Size(248, 20);

			this.btnOk.Location = new System.Drawing.Point(220, 226);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(80, 23);
			this.btnOk.Text = "&OK";
			this.btnOk.Click += new EventHandler(this.btnOk_Click);
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(308, 226);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 23);
			this.btnCancel.Text = "Cancel";

			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(396, 258);
			this.Controls.Add(this.gbScope);
			this.Controls.Add(this.gbStatuses);
			this.Controls.Add(this.lblUpdateTM);
			this.Controls.Add(this.cbUpdateTM);
			this.Controls.Add(this.cbUseProjectUser);
			this.Controls.Add(this.tbUserName);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConfirmTranslationForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Confirm and update";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
