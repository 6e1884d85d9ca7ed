/*
 * Lets the user edit an ArchiveProjectSettings object in place, and supplies that class and its
 * defaults. The constructor builds and localizes the controls, then loads the settings into them.
 * From then on every event handler writes the user's change straight back to the same object, so
 * the caller reads the result from the instance it passed in. The chosen storage location decides
 * whether the folder box and browse button can be used. The file-name editor offers a fixed list
 * of placeholders, with sample values resolved for the first project.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Networking.Common.ServerConfig.AutoArchiveProject;
using RentaZo.Networking.Common.ServerProject.ArchiveProject;


namespace RentaZo.Project.ServerProject.ArchiveProject
{
	public class ArchiveLocationWizardPage : UserControl
	{
		public ArchiveLocationWizardPage(ArchiveProjectSettings config)
		{
			this.InitializeComponent();
			// Runs after InitializeComponent, because the controls must exist before their texts
			// can be set.
			Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			this.setConfiguration(config);
		}

		private void setConfiguration(ArchiveProjectSettings config)
		{
			// Must come before the Checked and Text assignments below. Those raise the handlers,
			// which read and write this.config.
			this.config = config;
			this.rbDefaultLocation.Checked = config.LocationType == ArchiveProjectSettings.StoreArchiveAt.ServerArchiveStore;
			this.rbThisComputer.Checked = config.LocationType == ArchiveProjectSettings.StoreArchiveAt.ThisComputer;
			this.tbRootFolder.Text = config.RootFolder;
			this.initPlaceholder();
			this.refreshControls();
		}

		private void initPlaceholder()
		{
			// Placeholder sample values come from the first project only. First throws
			// InvalidOperationException if Projects is empty.
			PlaceholderResolver placeholderResolver = ArchiveProjectFileNameHelper.Instance.GetPlaceholderResolverForProject(this.config.Projects.First<ProjectData>());
			// Builds one descriptor per entry of placeholderTypes, in list order. Each holds the
			// enum name as identifier, a localized label and description, and the resolved value
			// for the first project.
			IEnumerable<PlaceholderDescriptor> plcPlaceholders
				= from ph in ArchiveLocationWizardPage.placeholderTypes
				  select new PlaceholderDescriptor(ph.ToString(),
												   ArchiveLocationPlaceholderTypeHelper.GetLocalizedUIString(ph),
												   ArchiveLocationPlaceholderTypeHelper.GetLocalizedDescription(ph),
												   placeholderResolver[ph]);

			// The current naming rule becomes the editor's starting text.
			this.phcFileName.Initialize(this.config.ArchiveName, plcPlaceholders);
			// Ha több projektet akarunk archiválni egyszerre, nem lehet fájlnevekben a sablonnak cserélendő szavakat
			// használni, mert nem tudunk minden projekthez különböző nevet választani
			this.phcFileName.SetReplacePlaceholders(this.config.Projects.Length == 1);
		}

		private void refreshControls()
		{
			// Reads config rather than the radio buttons, so each handler stores LocationType
			// before calling this.
			if (this.config.LocationType == ArchiveProjectSettings.StoreArchiveAt.ServerArchiveStore)
			{
				this.tbRootFolder.Enabled = false;
				this.btnSelectFolder.Enabled = false;
			}
			else
			{
				this.tbRootFolder.Enabled = true;
				this.btnSelectFolder.Enabled = true;
			}
		}

		private void rbDefaultLocation_CheckedChanged(object sender, EventArgs e)
		{
			// Switching the choice raises both radio handlers, one for the unchecked button and
			// one for the checked one. Both derive the same value: clicking rbThisComputer yields
			// ThisComputer from each.
			this.config.LocationType = (this.rbDefaultLocation.Checked ? ArchiveProjectSettings.StoreArchiveAt.ServerArchiveStore 
				: ArchiveProjectSettings.StoreArchiveAt.ThisComputer);
			this.refreshControls();
		}

		private void rbThisComputer_CheckedChanged(object sender, EventArgs e)
		{
			this.config.LocationType = (this.rbThisComputer.Checked ? ArchiveProjectSettings.StoreArchiveAt.ThisComputer 
				: ArchiveProjectSettings.StoreArchiveAt.ServerArchiveStore);
			this.refreshControls();
		}

		private void tbRootFolder_TextChanged(object sender, EventArgs e)
		{
			// RootFolder is stored even while the server store is selected, so a disabled box
			// still keeps its path.
			this.config.RootFolder = this.tbRootFolder.Text;
		}

		private void btnSelectFolder_Click(object sender, EventArgs e)
		{
			using (RentaZo.Utils.Gui.CommonControls.OpenFolderDialog openFolderDialog = new RentaZo.Utils.Gui.CommonControls.OpenFolderDialog())
			{
				if (openFolderDialog.ShowDialog(this) == DialogResult.OK)
				{
					// Setting Text raises tbRootFolder_TextChanged, which stores the path in
					// config. Cancelling leaves the old path unchanged.
					this.tbRootFolder.Text = openFolderDialog.SelectedPath;
				}
			}
		}

		private void phcFileName_NamingRuleChanged(object sender, EventArgs e)
		{
			// The whole naming rule is copied each time the control reports a change.
			this.config.ArchiveName = this.phcFileName.NamingRule;
		}

		protected override void Dispose(bool disposing)
		{
			// InitializeComponent never assigns components, so the null check keeps disposal from
			// throwing.
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The handlers are wired here, so they fire only after this runs. phcFileName gets the
		/// fixed ".mqarch" postfix and int.MaxValue as its length limit.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new Label();
			this.rbDefaultLocation = new RadioButton();
			this.rbThisComputer = new RadioButton();
			this.panel1 = new Panel();
			this.phcFileName = new PlaceholderControl();
			this.label2 = new Label();
			this.btnSelectFolder = new Button();
			this.tbRootFolder = new TextBox();
			this.panel1.SuspendLayout();
			base.SuspendLayout();
			this.label1.AutoSize = true;
			this.label1.Location = new Point(3, 10);
			this.label1.Margin = new Padding(3, 10, 3, 0);
			this.label1.Name = "label1";
			this.label1.Size = new Size(275, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Choose what rentaZo should do:";
			this.rbDefaultLocation.AutoSize = true;
			this.rbDefaultLocation.Location = new Point(15, 36);
			this.rbDefaultLocation.Name = "rbDefaultLocation";
			this.rbDefaultLocation.Size = new Size(464, 17);
			this.rbDefaultLocation.TabIndex = 1;
			this.rbDefaultLocation.TabStop = true;
			this.rbDefaultLocation.Text = "Archive projects on server (the system administrator can change the default location)";
			this.rbDefaultLocation.UseVisualStyleBackColor = true;
			this.rbDefaultLocation.CheckedChanged += new EventHandler(this.rbDefaultLocation_CheckedChanged);
			this.rbThisComputer.AutoSize = true;
			this.rbThisComputer.Location = new Point(15, 68);
			this.rbThisComputer.Name = "rbThisComputer";
			this.rbThisComputer.Size = new Size(142, 17);
			this.rbThisComputer.TabIndex = 2;
			this.rbThisComputer.TabStop = true;
			this.rbThisComputer.Text = "Archive projects on server and download archives here:";
			this.rbThisComputer.UseVisualStyleBackColor = true;
			this.rbThisComputer.CheckedChanged += new EventHandler(this.rbThisComputer_CheckedChanged);
			this.panel1.Controls.Add(this.phcFileName);
			this.panel1.Controls.Add(this.label2);
			this.panel1.Controls.Add(this.btnSelectFolder);
			this.panel1.Controls.Add(this.tbRootFolder);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.rbThisComputer);
			this.panel1.Controls.Add(this.rbDefaultLocation);
			this.panel1.Dock = DockStyle.Fill;
			this.panel1.Location = new Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(620, 374);
			this.panel1.TabIndex = 3;
			this.phcFileName.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.phcFileName.Location = new Point(24, 152);
			this.phcFileName.MaxLength = 2147483647;
			this.phcFileName.Name = "phcFileName";
			this.phcFileName.Postfix = ".mqarch";
			this.phcFileName.Size = new Size(572, 44);
			this.phcFileName.TabIndex = 6;
			this.phcFileName.NamingRuleChanged += new EventHandler(this.phcFileName_NamingRuleChanged);
			this.label2.AutoSize = true;
			this.label2.Location = new Point(3, 136);
			this.label2.Name = "label2";
			this.label2.Size = new Size(88, 13);
			this.label2.TabIndex = 5;
			this.label2.Text = "Archive file name";
			this.btnSelectFolder.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.btnSelectFolder.Location = new Point(558, 89);
			this.btnSelectFolder.Name = "btnSelectFolder";
			this.btnSelectFolder.Size = new Size(38, 23);
			this.btnSelectFolder.TabIndex = 4;
			this.btnSelectFolder.Text = "...";
			this.btnSelectFolder.UseVisualStyleBackColor = true;
			this.btnSelectFolder.Click += new EventHandler(this.btnSelectFolder_Click);
			this.tbRootFolder.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.tbRootFolder.Location = new Point(33, 91);
			this.tbRootFolder.Name = "tbRootFolder";
			this.tbRootFolder.Size = new Size(519, 20);
			this.tbRootFolder.TabIndex = 3;
			this.tbRootFolder.TextChanged += new EventHandler(this.tbRootFolder_TextChanged);
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(this.panel1);
			base.Name = "ArchiveLocationWizardPage";
			base.Size = new Size(620, 374);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			base.ResumeLayout(false);
		}

		/// <summary>
		/// The list order sets the order in which placeholders are offered in the file-name editor.
		/// </summary>
		private static readonly List<ArchiveLocationPlaceholderType> placeholderTypes = new List<ArchiveLocationPlaceholderType>
		{
			// Older names pointed at 062's placeholders; ProjectCreationDate, MQVersion, Username, Activitytype,
			// Analysis and NVTs have no counterpart there (the archive names expand none of them), so they are not offered.
			ArchiveLocationPlaceholderType.ProjectName,
			ArchiveLocationPlaceholderType.Project,
			ArchiveLocationPlaceholderType.Client,
			ArchiveLocationPlaceholderType.SrcLangIso2,
			ArchiveLocationPlaceholderType.Subject,
			ArchiveLocationPlaceholderType.TrgLangListIso2,
			ArchiveLocationPlaceholderType.Year,
			ArchiveLocationPlaceholderType.Month,
			ArchiveLocationPlaceholderType.Day
		};

		private ArchiveProjectSettings config;

		private IContainer components;

		private Label label1;

		private RadioButton rbDefaultLocation;

		private RadioButton rbThisComputer;

		private Panel panel1;

		private PlaceholderControl phcFileName;

		private Label label2;

		private Button btnSelectFolder;

		private TextBox tbRootFolder;
	}
	/// <summary>
	/// A plain holder of archive options, read and changed directly through public fields by the
	/// wizard page.
	/// </summary>
	public class ArchiveProjectSettings
	{
		public ArchiveProjectSettings.StoreArchiveAt LocationType;

		public string RootFolder;

		public string ArchiveName;

		public string[] SearchExpressions;

		public ProjectData[] Projects;


		/// <summary>
		/// Builds the starting settings: the server store, the user's last-used root folder and the
		/// given projects. Only that folder is user-specific.
		/// </summary>
		public static ArchiveProjectSettings GetDefaultSettings(ProjectData[] projects)
		{
			ArchiveProjectSettings archiveProjectSettings = new ArchiveProjectSettings();
			archiveProjectSettings.LocationType = ArchiveProjectSettings.StoreArchiveAt.ServerArchiveStore;
			archiveProjectSettings.RootFolder = UserApplicationData.Instance.LastUsedProjectArchiveRootFolder;
			// The name pattern comes from the placeholder strings, giving
			// ProjectName-SrcLangIso2-TrgLangListIso2-Year_Month-Day with the tokens in those
			// positions.
			archiveProjectSettings.ArchiveName = string.Format("{0}-{1}-{2}-{3}_{4}-{5}", new object[]
			{
					ArchiveLocationPlaceholderTypeHelper.GetPlaceholderString(ArchiveLocationPlaceholderType.ProjectName),
					ArchiveLocationPlaceholderTypeHelper.GetPlaceholderString(ArchiveLocationPlaceholderType.SrcLangIso2),
					ArchiveLocationPlaceholderTypeHelper.GetPlaceholderString(ArchiveLocationPlaceholderType.TrgLangListIso2),
					ArchiveLocationPlaceholderTypeHelper.GetPlaceholderString(ArchiveLocationPlaceholderType.Year),
					ArchiveLocationPlaceholderTypeHelper.GetPlaceholderString(ArchiveLocationPlaceholderType.Month),
					ArchiveLocationPlaceholderTypeHelper.GetPlaceholderString(ArchiveLocationPlaceholderType.Day)
			 });
			archiveProjectSettings.Projects = projects;
			// An empty array rather than null, so consumers can enumerate it without a check.
			archiveProjectSettings.SearchExpressions = new string[0];
			return archiveProjectSettings;
		}

		/// <summary>
		/// ServerArchiveStore is 0, so a settings object built with new defaults to it.
		/// </summary>
		public enum StoreArchiveAt
		{
			ServerArchiveStore,
			ThisComputer
		}
	}
}
