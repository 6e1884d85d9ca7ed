using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.Languages;
using RentaZo.Networking.Common.CMSGateway;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
	/// <summary>
	/// Creates a project from a project template: the user picks a template (of this computer, or
	/// of the server given), names the project, sets its details and languages (preset from the
	/// template) and the documents to import. On OK, CreateProjectParams and DocSourceParams
	/// describe the project to create; the callers run the creation.
	/// A null or "local client" server address lists the templates of this computer.
	/// </summary>
	public class NewProjectFromTemplateForm : Form
	{
		private const string TemplateResourceType = "ProjectTemplate";

		private readonly string serverAddress;
		private readonly string templateUrl;
		private List<ResourceInfo> templates = new List<ResourceInfo>();
		private Guid templateGuid;
		private ProjectTemplateData selectedTemplateData;
		private readonly List<string> filePaths = new List<string>();
		private bool isOnlyOneFolderStructureGiven;
		private string baseFolder;
		private ProjectCreateFormCMSGatewayContext cmsGatewayContext;

		private CreateProjectFromTemplateParams createProjectParams;
		private CreateProjectFromTemplateDocSourceParams docSourceParams;

		public event Bridarix.Utils.Delegates.SimpleDelegate CreateWithoutTemplate;

		public NewProjectFromTemplateForm(string serverAddress)
		{
			this.serverAddress = serverAddress;
			// Templates of this computer are kept under the empty URL.
			this.templateUrl = string.IsNullOrEmpty(serverAddress) || Defines.IsMyComputerUrl(serverAddress) ? string.Empty : serverAddress;
			InitializeComponent();
			if (DesignHelper.IsDesigning())
			{
				return;
			}
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			cbSourceLanguage.DisplayMember = "LongName";
			cbSourceLanguage.Items.AddRange(Language.SourceLanguages.Cast<object>().ToArray());
			clbTargetLanguages.DisplayMember = "LongName";
			clbTargetLanguages.Items.AddRange(Language.TargetLanguages.Cast<object>().ToArray());
			lnkCreateWithoutTemplate.Visible = false;
		}

		/// <summary>
		/// Written from its caller (the older project list, ManageProjectsControl, creating a server project for a
		/// marketplace project): the form opens filled in with the marketplace project's name, details and languages.
		/// </summary>
		public NewProjectFromTemplateForm(string serverAddress, RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService.projectInfo ltProjectInfo)
			: this(serverAddress)
		{
			if (ltProjectInfo == null || DesignHelper.IsDesigning())
			{
				return;
			}
			tbName.Text = ltProjectInfo.projectName;
			tbDescription.Text = ltProjectInfo.description;
			tbClient.Text = ltProjectInfo.client;
			tbSubject.Text = ltProjectInfo.subject;
			setLanguages(ltProjectInfo.srcLang, ltProjectInfo.targetLanguages);
		}

		/// <summary>
		/// The template to select when the form opens; Guid.Empty leaves the first one selected.
		/// </summary>
		public Guid TemplateGuid
		{
			get { return templateGuid; }
			set
			{
				templateGuid = value;
				selectTemplate(value);
			}
		}

		/// <summary>
		/// Shows the link that gives up the template and creates the project without one.
		/// </summary>
		public void SetLinkVisibility(bool visible)
		{
			lnkCreateWithoutTemplate.Visible = visible;
		}

		/// <summary>
		/// Sets the documents to import. A single folder is imported with its folder structure.
		/// Returns false (after telling the user) when none of the paths exists.
		/// </summary>
		public bool InitializeFiles(List<string> files)
		{
			List<string> existing = (files ?? new List<string>()).Where(f => File.Exists(f) || Directory.Exists(f)).ToList();
			if (existing.Count == 0)
			{
				MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("NewProjectFromTemplateForm.NoImportableFiles"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			addPaths(existing);
			return true;
		}

		/// <summary>
		/// The project takes its documents from the gateway's translation jobs; the languages
		/// follow the jobs.
		/// </summary>
		public void SetCMSGatewayData(ProjectCreateFormCMSGatewayContext cmsGatewayContext)
		{
			this.cmsGatewayContext = cmsGatewayContext;
			if (cmsGatewayContext == null)
			{
				return;
			}
			setLanguages(cmsGatewayContext.SourceLangCode, cmsGatewayContext.TargetLangCodes);
			lbFiles.Enabled = false;
			btnAddFiles.Enabled = false;
			btnRemoveFiles.Enabled = false;
		}

		internal CreateProjectFromTemplateParams CreateProjectParams => createProjectParams;

		internal CreateProjectFromTemplateDocSourceParams DocSourceParams => docSourceParams;

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (DesignHelper.IsDesigning())
			{
				return;
			}
			loadTemplates();
		}

		private void loadTemplates()
		{
			try
			{
				using (new CursorChanger(Cursors.WaitCursor))
				{
					templates = templateUrl.Length == 0
						? RentaZo.Common.ResFx.ResourceManager.Instance.ListResources(TemplateResourceType, (ResourceFilterInfo)null)
						: ClientResourceManager.Instance.GetServerResourceManager(templateUrl).ListResources(TemplateResourceType, (ResourceFilterInfo)null, ListingAccessLevel.ListOnly);
				}
			}
			catch (Exception ex)
			{
				RentaZo.Controls.Application.ExceptionHandler.Instance.ProcessException(ex, true);
				templates = new List<ResourceInfo>();
			}
			templates = templates.OrderBy(t => t.Name, StringComparer.CurrentCultureIgnoreCase).ToList();
			lbTemplates.BeginUpdate();
			lbTemplates.Items.Clear();
			foreach (ResourceInfo template in templates)
			{
				lbTemplates.Items.Add(template.Name);
			}
			lbTemplates.EndUpdate();
			if (templateGuid != Guid.Empty)
			{
				selectTemplate(templateGuid);
			}
			if (lbTemplates.SelectedIndex < 0 && lbTemplates.Items.Count > 0)
			{
				lbTemplates.SelectedIndex = 0;
			}
			updateOkButton();
		}

		private void selectTemplate(Guid guid)
		{
			int index = templates.FindIndex(t => t.Guid == guid);
			if (index >= 0)
			{
				lbTemplates.SelectedIndex = index;
			}
		}

		private ResourceInfo selectedTemplate => lbTemplates.SelectedIndex >= 0 && lbTemplates.SelectedIndex < templates.Count ? templates[lbTemplates.SelectedIndex] : null;

		private void lbTemplates_SelectedIndexChanged(object sender, EventArgs e)
		{
			ResourceInfo template = selectedTemplate;
			selectedTemplateData = null;
			tbTemplateDescription.Text = template?.Description ?? string.Empty;
			if (template != null)
			{
				templateGuid = template.Guid;
				selectedTemplateData = loadTemplateData(template);
				// The gateway's languages stand; otherwise the template's are proposed.
				if (selectedTemplateData?.ProjectLanguages != null && cmsGatewayContext == null)
				{
					setLanguages(selectedTemplateData.ProjectLanguages.SourceLanguage, selectedTemplateData.ProjectLanguages.TargetLanguages?.ToArray());
				}
			}
			updateOkButton();
		}

		/// <summary>
		/// Fetches the template's latest data (from the server for a server template) and reads it.
		/// </summary>
		private ProjectTemplateData loadTemplateData(ResourceInfo template)
		{
			try
			{
				using (new CursorChanger(Cursors.WaitCursor))
				{
					if (templateUrl.Length != 0 && !ClientResourceManager.Instance.GetLatestProjectTemplateWithAutoShownProgress(templateUrl, template.Guid, false, false))
					{
						return null;
					}
					ClientResourceManager.Instance.OpenResource(templateUrl, TemplateResourceType, template.Guid);
					try
					{
						return ClientResourceManager.Instance.GetData(templateUrl, TemplateResourceType, template.Guid).Data as ProjectTemplateData;
					}
					finally
					{
						ClientResourceManager.Instance.CloseResource(templateUrl, template.Guid);
					}
				}
			}
			catch (Exception ex)
			{
				RentaZo.Controls.Application.ExceptionHandler.Instance.ProcessException(ex, true);
				return null;
			}
		}

		private void setLanguages(string sourceLangCode, string[] targetLangCodes)
		{
			if (!string.IsNullOrEmpty(sourceLangCode))
			{
				foreach (Language language in cbSourceLanguage.Items)
				{
					if (string.Equals(language.LangCode, sourceLangCode, StringComparison.OrdinalIgnoreCase))
					{
						cbSourceLanguage.SelectedItem = language;
						break;
					}
				}
			}
			if (targetLangCodes != null)
			{
				for (int i = 0; i < clbTargetLanguages.Items.Count; i++)
				{
					string code = ((Language)clbTargetLanguages.Items[i]).LangCode;
					clbTargetLanguages.SetItemChecked(i, targetLangCodes.Any(t => string.Equals(t, code, StringComparison.OrdinalIgnoreCase)));
				}
			}
			updateOkButton();
		}

		private void addPaths(IEnumerable<string> paths)
		{
			List<string> pathList = paths.ToList();
			// A single folder keeps its structure; files of several places are imported flat.
			if (pathList.Count == 1 && Directory.Exists(pathList[0]) && filePaths.Count == 0)
			{
				isOnlyOneFolderStructureGiven = true;
				baseFolder = pathList[0];
				filePaths.AddRange(Directory.GetFiles(pathList[0], "*", SearchOption.AllDirectories));
			}
			else
			{
				isOnlyOneFolderStructureGiven = false;
				baseFolder = null;
				foreach (string path in pathList)
				{
					if (Directory.Exists(path))
					{
						filePaths.AddRange(Directory.GetFiles(path, "*", SearchOption.AllDirectories));
					}
					else
					{
						filePaths.Add(path);
					}
				}
			}
			List<string> distinct = filePaths.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
			filePaths.Clear();
			filePaths.AddRange(distinct);
			refreshFileList();
		}

		private void refreshFileList()
		{
			lbFiles.BeginUpdate();
			lbFiles.Items.Clear();
			foreach (string path in filePaths)
			{
				lbFiles.Items.Add(path);
			}
			lbFiles.EndUpdate();
		}

		private void btnAddFiles_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Multiselect = true;
				dialog.CheckFileExists = true;
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					addPaths(dialog.FileNames);
				}
			}
		}

		private void btnRemoveFiles_Click(object sender, EventArgs e)
		{
			foreach (string path in lbFiles.SelectedItems.Cast<string>().ToList())
			{
				filePaths.Remove(path);
			}
			if (filePaths.Count == 0)
			{
				isOnlyOneFolderStructureGiven = false;
				baseFolder = null;
			}
			refreshFileList();
		}

		private void lnkCreateWithoutTemplate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Hide();
			CreateWithoutTemplate?.Invoke();
		}

		private void anyInput_Changed(object sender, EventArgs e)
		{
			updateOkButton();
		}

		private void clbTargetLanguages_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// The check state changes only after this event: it is read again once it has.
			BeginInvoke((MethodInvoker)updateOkButton);
		}

		private void updateOkButton()
		{
			btnOK.Enabled = selectedTemplate != null && tbName.Text.Trim().Length > 0 && cbSourceLanguage.SelectedItem != null && clbTargetLanguages.CheckedItems.Count > 0;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			ResourceInfo template = selectedTemplate;
			string projectName = tbName.Text.Trim();
			if (template == null || projectName.Length == 0)
			{
				DialogResult = DialogResult.None;
				return;
			}
			if (projectName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
			{
				MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("NewProjectFromTemplateForm.InvalidProjectName"), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				DialogResult = DialogResult.None;
				return;
			}
			if (selectedTemplateData == null)
			{
				selectedTemplateData = loadTemplateData(template);
				if (selectedTemplateData == null)
				{
					DialogResult = DialogResult.None;
					return;
				}
			}
			string sourceLanguage = ((Language)cbSourceLanguage.SelectedItem).LangCode;
			List<string> targetLanguages = clbTargetLanguages.CheckedItems.Cast<Language>().Select(l => l.LangCode).ToList();
			// A server template carries its server, so the creation knows it is not one of this computer.
			if (templateUrl.Length != 0 && template.RemoteInfo == null)
			{
				template.RemoteInfo = new RemoteResourceInfo(templateUrl);
			}
			createProjectParams = new CreateProjectFromTemplateParams(projectName, tbClient.Text.Trim(), tbProject.Text.Trim(), tbSubject.Text.Trim(), tbDomain.Text.Trim(), tbDescription.Text.Trim(),
				sourceLanguage, targetLanguages, template, selectedTemplateData, dtpDeadline.Checked ? (DateTime?)dtpDeadline.Value.ToUniversalTime() : null);
			if (cmsGatewayContext != null)
			{
				// The gateway's translation jobs, as the caller chose them, with their languages.
				List<CGTranslationJob> jobs = (cmsGatewayContext.SelectedTranslationJobIds ?? new int[0]).Select(id => new CGTranslationJob
				{
					ConnectionId = cmsGatewayContext.ConnectionId,
					TranslationJobId = id,
					SourceLang = cmsGatewayContext.SourceLangCode,
				}).ToList();
				docSourceParams = new CreateProjectFromTemplateDocSourceParams(new ServerProjectCGConnectionInfo { Id = cmsGatewayContext.ConnectionId }, jobs);
			}
			else
			{
				docSourceParams = new CreateProjectFromTemplateDocSourceParams(new List<string>(filePaths), isOnlyOneFolderStructureGiven, baseFolder);
			}
			DialogResult = DialogResult.OK;
		}

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components = null;
		private Label lblTemplates;
		private ListBox lbTemplates;
		private TextBox tbTemplateDescription;
		private Label lblName;
		private TextBox tbName;
		private Label lblClient;
		private TextBox tbClient;
		private Label lblProject;
		private TextBox tbProject;
		private Label lblDomain;
		private TextBox tbDomain;
		private Label lblSubject;
		private TextBox tbSubject;
		private Label lblDescription;
		private TextBox tbDescription;
		private Label lblDeadline;
		private DateTimePicker dtpDeadline;
		private Label lblSourceLanguage;
		private ComboBox cbSourceLanguage;
		private Label lblTargetLanguages;
		private CheckedListBox clbTargetLanguages;
		private Label lblFiles;
		private ListBox lbFiles;
		private Button btnAddFiles;
		private Button btnRemoveFiles;
		private LinkLabel lnkCreateWithoutTemplate;
		private Button btnOK;
		private Button btnCancel;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lblTemplates = new Label();
			this.lbTemplates = new ListBox();
			this.tbTemplateDescription = new TextBox();
			this.lblName = new Label();
			this.tbName = new TextBox();
			this.lblClient = new Label();
			this.tbClient = new TextBox();
			this.lblProject = new Label();
			this.tbProject = new TextBox();
			this.lblDomain = new Label();
			this.tbDomain = new TextBox();
			this.lblSubject = new Label();
			this.tbSubject = new TextBox();
			this.lblDescription = new Label();
			this.tbDescription = new TextBox();
			this.lblDeadline = new Label();
			this.dtpDeadline = new DateTimePicker();
			this.lblSourceLanguage = new Label();
			this.cbSourceLanguage = new ComboBox();
			this.lblTargetLanguages = new Label();
			this.clbTargetLanguages = new CheckedListBox();
			this.lblFiles = new Label();
			this.lbFiles = new ListBox();
			this.btnAddFiles = new Button();
			this.btnRemoveFiles = new Button();
			this.lnkCreateWithoutTemplate = new LinkLabel();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			// 
			// lblTemplates
			// 
			this.lblTemplates.AutoSize = true;
			this.lblTemplates.Location = new System.Drawing.Point(12, 12);
			this.lblTemplates.Name = "lblTemplates";
			this.lblTemplates.Text = "&Template:";
			// 
			// lbTemplates
			// 
			this.lbTemplates.Location = new System.Drawing.Point(12, 30);
			this.lbTemplates.Name = "lbTemplates";
			this.lbTemplates.Size = new System.Drawing.Size(260, 264);
			this.lbTemplates.TabIndex = 0;
			this.lbTemplates.SelectedIndexChanged += new EventHandler(this.lbTemplates_SelectedIndexChanged);
			// 
			// tbTemplateDescription
			// 
			this.tbTemplateDescription.Location = new System.Drawing.Point(12, 300);
			this.tbTemplateDescription.Multiline = true;
			this.tbTemplateDescription.Name = "tbTemplateDescription";
			this.tbTemplateDescription.ReadOnly = true;
			this.tbTemplateDescription.Size = new System.Drawing.Size(260, 90);
			this.tbTemplateDescription.TabStop = false;
			// 
			// lblName .. tbDescription: the project details
			// 
			int y = 30;
			addField(this.lblName, "lblName", "&Name:", this.tbName, "tbName", ref y, 1);
			addField(this.lblClient, "lblClient", "&Client:", this.tbClient, "tbClient", ref y, 2);
			addField(this.lblProject, "lblProject", "&Project:", this.tbProject, "tbProject", ref y, 3);
			addField(this.lblDomain, "lblDomain", "&Domain:", this.tbDomain, "tbDomain", ref y, 4);
			addField(this.lblSubject, "lblSubject", "&Subject:", this.tbSubject, "tbSubject", ref y, 5);
			addField(this.lblDescription, "lblDescription", "D&escription:", this.tbDescription, "tbDescription", ref y, 6);
			this.tbName.TextChanged += new EventHandler(this.anyInput_Changed);
			// 
			// lblDeadline, dtpDeadline
			// 
			this.lblDeadline.AutoSize = true;
			this.lblDeadline.Location = new System.Drawing.Point(284, y + 3);
			this.lblDeadline.Name = "lblDeadline";
			this.lblDeadline.Text = "Dead&line:";
			this.dtpDeadline.Location = new System.Drawing.Point(380, y);
			this.dtpDeadline.Name = "dtpDeadline";
			this.dtpDeadline.ShowCheckBox = true;
			this.dtpDeadline.Checked = false;
			this.dtpDeadline.Format = DateTimePickerFormat.Custom;
			this.dtpDeadline.CustomFormat = "yyyy-MM-dd HH:mm";
			this.dtpDeadline.Size = new System.Drawing.Size(200, 20);
			this.dtpDeadline.TabIndex = 7;
			y += 28;
			// 
			// lblSourceLanguage, cbSourceLanguage
			// 
			this.lblSourceLanguage.AutoSize = true;
			this.lblSourceLanguage.Location = new System.Drawing.Point(284, y + 3);
			this.lblSourceLanguage.Name = "lblSourceLanguage";
			this.lblSourceLanguage.Text = "So&urce language:";
			this.cbSourceLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbSourceLanguage.Location = new System.Drawing.Point(380, y);
			this.cbSourceLanguage.Name = "cbSourceLanguage";
			this.cbSourceLanguage.Size = new System.Drawing.Size(200, 21);
			this.cbSourceLanguage.TabIndex = 8;
			this.cbSourceLanguage.SelectedIndexChanged += new EventHandler(this.anyInput_Changed);
			y += 28;
			// 
			// lblTargetLanguages, clbTargetLanguages
			// 
			this.lblTargetLanguages.AutoSize = true;
			this.lblTargetLanguages.Location = new System.Drawing.Point(284, y + 3);
			this.lblTargetLanguages.Name = "lblTargetLanguages";
			this.lblTargetLanguages.Text = "T&arget languages:";
			this.clbTargetLanguages.CheckOnClick = true;
			this.clbTargetLanguages.Location = new System.Drawing.Point(380, y);
			this.clbTargetLanguages.Name = "clbTargetLanguages";
			this.clbTargetLanguages.Size = new System.Drawing.Size(200, 94);
			this.clbTargetLanguages.TabIndex = 9;
			this.clbTargetLanguages.ItemCheck += new ItemCheckEventHandler(this.clbTargetLanguages_ItemCheck);
			// 
			// lblFiles, lbFiles, btnAddFiles, btnRemoveFiles
			// 
			this.lblFiles.AutoSize = true;
			this.lblFiles.Location = new System.Drawing.Point(12, 400);
			this.lblFiles.Name = "lblFiles";
			this.lblFiles.Text = "Documents to &import:";
			this.lbFiles.HorizontalScrollbar = true;
			this.lbFiles.Location = new System.Drawing.Point(12, 418);
			this.lbFiles.Name = "lbFiles";
			this.lbFiles.SelectionMode = SelectionMode.MultiExtended;
			this.lbFiles.Size = new System.Drawing.Size(476, 95);
			this.lbFiles.TabIndex = 10;
			this.btnAddFiles.Location = new System.Drawing.Point(496, 418);
			this.btnAddFiles.Name = "btnAddFiles";
			this.btnAddFiles.Size = new System.Drawing.Size(84, 23);
			this.btnAddFiles.TabIndex = 11;
			this.btnAddFiles.Text = "A&dd...";
			this.btnAddFiles.Click += new EventHandler(this.btnAddFiles_Click);
			this.btnRemoveFiles.Location = new System.Drawing.Point(496, 447);
			this.btnRemoveFiles.Name = "btnRemoveFiles";
			this.btnRemoveFiles.Size = new System.Drawing.Size(84, 23);
			this.btnRemoveFiles.TabIndex = 12;
			this.btnRemoveFiles.Text = "&Remove";
			this.btnRemoveFiles.Click += new EventHandler(this.btnRemoveFiles_Click);
			// 
			// lnkCreateWithoutTemplate
			// 
			this.lnkCreateWithoutTemplate.AutoSize = true;
			this.lnkCreateWithoutTemplate.Location = new System.Drawing.Point(12, 530);
			this.lnkCreateWithoutTemplate.Name = "lnkCreateWithoutTemplate";
			this.lnkCreateWithoutTemplate.TabIndex = 13;
			this.lnkCreateWithoutTemplate.TabStop = true;
			this.lnkCreateWithoutTemplate.Text = "Create project without template";
			this.lnkCreateWithoutTemplate.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkCreateWithoutTemplate_LinkClicked);
			// 
			// btnOK
			// 
			this.btnOK.Enabled = false;
			this.btnOK.Location = new System.Drawing.Point(424, 525);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 14;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(505, 525);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 15;
			this.btnCancel.Text = "Cancel";
			// 
			// NewProjectFromTemplateForm
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(594, 560);
			this.Controls.AddRange(new Control[] {
				this.lblTemplates, this.lbTemplates, this.tbTemplateDescription,
				this.lblName, this.tbName, this.lblClient, this.tbClient, this.lblProject, this.tbProject,
				this.lblDomain, this.tbDomain, this.lblSubject, this.tbSubject, this.lblDescription, this.tbDescription,
				this.lblDeadline, this.dtpDeadline, this.lblSourceLanguage, this.cbSourceLanguage,
				this.lblTargetLanguages, this.clbTargetLanguages,
				this.lblFiles, this.lbFiles, this.btnAddFiles, this.btnRemoveFiles,
				this.lnkCreateWithoutTemplate, this.btnOK, this.btnCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewProjectFromTemplateForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "New project from template";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private static void addField(Label label, string labelName, string labelText, TextBox textBox, string textBoxName, ref int y, int tabIndex)
		{
			label.AutoSize = true;
			label.Location = new System.Drawing.Point(284, y + 3);
			label.Name = labelName;
			label.Text = labelText;
			textBox.Location = new System.Drawing.Point(380, y);
			textBox.Name = textBoxName;
			textBox.Size = new System.Drawing.Size(200, 20);
			textBox.TabIndex = tabIndex;
			y += 28;
		}

		#endregion
	}
}
