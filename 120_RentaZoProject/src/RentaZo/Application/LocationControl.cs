/*
 * Options page where the user chooses where projects, the project recycle bin, resources (term
 * bases, translation memories, LiveDocs corpora, Muses, light resources) and temporary files live.
 * onInit fills the boxes from stored settings, and onApply checks them and stores them. Every path
 * box and browse button calls setChanged on an edit. The five resource boxes also set
 * txtPathChanged, which makes leaving the Resources tab or the page run
 * checkResourcePathsForNetwork; that asks before keeping a path on a network drive or one without
 * a drive letter. onApply checks each section in a fixed order, creates missing folders through
 * checkPath and returns false at the first refusal; it saves userAppData, AppPreferences and
 * LightResourcePath only when every section passes. Muse and light resource changes are kept as
 * pending paths, and their boxes turn red with a tooltip while a move is pending.
 */
using System;
using Bridarix.Utils.GUI;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using DevExpress.XtraBars;
using System.Reflection;
using RentaZo.Application;
using RentaZo.Common;
using Bridarix.Utils;
using RentaZo.TranslationMemory;
using RentaZo.Project;
using RentaZo.Utils.Gui;
using RentaZo.Utils.Gui.CommonControls;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Common.Telemetry.AppInsights;
using Microsoft.Extensions.DependencyInjection;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using RentaZo.Controls.Application.GlobalSettings;

namespace RentaZo.Application
{
    [DesignerCategory("UserControl")]
    public class LocationControl : RentaZo.Controls.ConfigPageBase2
    {
        /// <summary>
        /// Tags for the last radio button clicked in each pair. PROFILE also stands for the
        /// projects-folder option of the recycle bin pair, and NONE means no click yet.
        /// </summary>
        private const int NONE = 0;
        private const int CUSTOM = 1;
        private const int PROFILE = 2;

        /// <summary>
        /// Resolved from the dependency container on every access rather than cached; GetService
        /// yields null when no logger is registered.
        /// </summary>
        public static IRentazoTelemetryLogger TelemetryLogger =>
            MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();

        /// <summary>
        /// Assigned in onInit from UserApplicationData.Instance, so onApply and
        /// btnBrowseArchived_Click rely on onInit having run first.
        /// </summary>
        private RentaZo.Controls.Application.UserSettings.UserApplicationData userAppData;
        /// <summary>
        /// Last choice in the projects folder pair. onInit never sets it, so it stays NONE and the
        /// first click on either button calls setChanged, even on the button already checked.
        /// </summary>
        private int rbLast = NONE;
        /// <summary>
        /// Same as rbLast, for the recycle bin pair.
        /// </summary>
        private int rbLastArchived = NONE;
        private System.Windows.Forms.TextBox txtProjectsFolder;
        private System.Windows.Forms.RadioButton rbProfile;
        private System.Windows.Forms.TextBox txtCustomProjectPath;
        private System.Windows.Forms.RadioButton rbCustom;
        private System.ComponentModel.Container components;
        private System.Windows.Forms.Button buttonProjBrowse;
        private System.Windows.Forms.Button buttonTMBrowse;
        private System.Windows.Forms.TextBox txtTMPath;
        private System.Windows.Forms.Button buttonTBBrowse;
        private System.Windows.Forms.TextBox txtTBPath;
        private System.Windows.Forms.Label lblTMFolder;
        private System.Windows.Forms.Label lblTermBases;
        private HorizontalLine horizontalLine1;
        private System.Windows.Forms.Label lblLightResLocation;
        private System.Windows.Forms.TextBox txtLightResources;
        private System.Windows.Forms.Button buttonResourceBrowse;
        private System.Windows.Forms.Label lblLightResInfo;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtTempFolder;
        private System.Windows.Forms.Button buttonBrowseTempFolder;
        private HorizontalLine horizontalLine2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtCorpusPath;
        private System.Windows.Forms.Button buttonCorpusBrowse;
        private System.Windows.Forms.CheckBox cbCustomTempFolder;
        /// <summary>
        /// True only when the deployment mode is None; it gates loading, checking and storing of
        /// the light resource path.
        /// </summary>
        private bool enableLightResPath;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtMusePath;
        private System.Windows.Forms.Button buttonMuseBrowse;
        private TabPage tabProjects;
        private RadioButton rbFolderArchived;
        private TextBox txtProjectsFolderArchived;
        private Button btnBrowseArchived;
        private TextBox txtCustomArchivedPath;
        private RadioButton rbCustomArchived;
        private TabPage tabResources;
        private TabPage tabTemp;
        private GroupBox gbArchivedProjFolder;
        private GroupBox gbProjectsFolder;
        private TabControl tbLocation;
        /// <summary>
        /// Also true only when the deployment mode is None; when false, the constructor hides the
        /// temporary folder controls.
        /// </summary>
        private bool enableTempFolder = false;
        /// <summary>
        /// Set by any edit of the five resource path boxes. It is cleared by onInit, by a Yes in
        /// the network drive warning and by onApply once the resource checks pass. While it is set,
        /// leaving the Resources tab or the page runs the network checks again.
        /// </summary>
        private bool txtPathChanged = false;
        private TabPage tabHelp;
        /// <summary>
        /// Each box with a pending move has its own ToolTip, because showLocationChangeNotification
        /// calls RemoveAll, which would otherwise also clear the other box's tip.
        /// </summary>
        ToolTip toolTipLightResources = new ToolTip();
        ToolTip toolTipMuses = new ToolTip();
        /// <summary>
        /// Index of the tab the user is on. It starts at 0 (Projects), and index 1 is Resources
        /// because of the order in which the tabs are added.
        /// </summary>
        private int currentTab;

        public LocationControl()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            //
            // Texts overloading
            //
            ((ControlLocalizerBase)ControlLocalizer.Instance).SetAllTexts(Assembly.GetExecutingAssembly(), this);
            // userAppData stays null until onInit runs.
            userAppData = null;
            this.enableLightResPath = (RentaZo.Activator.Common.DeploymentMode.MultiUserDeploymentMode == RentaZo.Activator.Common.MultiUserDeploymentModes.None);
            if (!this.enableLightResPath)
            {
                // In multi-user mode the light resource controls stay visible but greyed out,
                // while the temp folder controls are hidden.
                disableLightResControls();
            }

            this.enableTempFolder = (RentaZo.Activator.Common.DeploymentMode.MultiUserDeploymentMode == RentaZo.Activator.Common.MultiUserDeploymentModes.None);
            if (!this.enableTempFolder)
            {
                disableTempFolderControls();
            }
            // These handlers run alongside the designer's txtTextChanged on the same boxes: that
            // one calls setChanged, this one feeds txtPathChanged. The project, archive and temp
            // boxes are not wired here, so editing them never starts the network checks.
            this.txtTMPath.TextChanged += new System.EventHandler(this.txtPath_TextChanged);
            this.txtTBPath.TextChanged += new System.EventHandler(this.txtPath_TextChanged);
            this.txtCorpusPath.TextChanged += new System.EventHandler(this.txtPath_TextChanged);
            this.txtMusePath.TextChanged += new System.EventHandler(this.txtPath_TextChanged);
            this.txtLightResources.TextChanged += new System.EventHandler(this.txtPath_TextChanged);

            // Hooked here rather than in the designer, so that a switch away from the Resources
            // tab can be vetoed while a path is declined.
            tbLocation.Selecting += tbLocation_Selecting;
        }

        /// <summary>
        /// The network checks run only when the user leaves the Resources tab after editing a path.
        /// If the user declines a path, the switch is cancelled, focus moves to that box and
        /// currentTab stays 1. In every other case currentTab takes the control's SelectedIndex.
        /// </summary>
        private void tbLocation_Selecting(object sender, TabControlCancelEventArgs e)
        {
            if (this.currentTab == 1 && this.txtPathChanged)
            {
                var txtBoxWithErrors = checkResourcePathsForNetwork();
                if (txtBoxWithErrors != null)
                {
                    e.Cancel = true;
                    txtBoxWithErrors.Focus();
                }
                else
                {
                    this.currentTab = (sender as TabControl).SelectedIndex;
                }
            }
            else
            {
                this.currentTab = (sender as TabControl).SelectedIndex;
            }
        }

        private void txtPath_TextChanged(object sender, EventArgs e)
        {
            this.txtPathChanged = true;
        }

        /// <summary>
        /// Hides the temp folder section, including horizontalLine2, which sits on the Resources
        /// tab.
        /// </summary>
        private void disableTempFolderControls()
        {
            this.horizontalLine2.Visible = this.cbCustomTempFolder.Visible = this.txtTempFolder.Visible = this.buttonBrowseTempFolder.Visible = this.label4.Visible = this.label5.Visible = false;
        }

        private void disableLightResControls()
        {
            this.buttonResourceBrowse.Enabled = this.lblLightResInfo.Enabled = this.txtLightResources.Enabled = this.lblLightResLocation.Enabled = false;
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LocationControl));
            this.buttonProjBrowse = new System.Windows.Forms.Button();
            this.txtProjectsFolder = new System.Windows.Forms.TextBox();
            this.rbProfile = new System.Windows.Forms.RadioButton();
            this.txtCustomProjectPath = new System.Windows.Forms.TextBox();
            this.rbCustom = new System.Windows.Forms.RadioButton();
            this.buttonTMBrowse = new System.Windows.Forms.Button();
            this.txtTMPath = new System.Windows.Forms.TextBox();
            this.buttonTBBrowse = new System.Windows.Forms.Button();
            this.txtTBPath = new System.Windows.Forms.TextBox();
            this.lblTMFolder = new System.Windows.Forms.Label();
            this.lblTermBases = new System.Windows.Forms.Label();
            this.horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
            this.lblLightResLocation = new System.Windows.Forms.Label();
            this.txtLightResources = new System.Windows.Forms.TextBox();
            this.buttonResourceBrowse = new System.Windows.Forms.Button();
            this.lblLightResInfo = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.txtTempFolder = new System.Windows.Forms.TextBox();
            this.buttonBrowseTempFolder = new System.Windows.Forms.Button();
            this.horizontalLine2 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
            this.cbCustomTempFolder = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtCorpusPath = new System.Windows.Forms.TextBox();
            this.buttonCorpusBrowse = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.txtMusePath = new System.Windows.Forms.TextBox();
            this.buttonMuseBrowse = new System.Windows.Forms.Button();
            this.tbLocation = new System.Windows.Forms.TabControl();
            this.tabProjects = new System.Windows.Forms.TabPage();
            this.gbArchivedProjFolder = new System.Windows.Forms.GroupBox();
            this.rbCustomArchived = new System.Windows.Forms.RadioButton();
            this.txtCustomArchivedPath = new System.Windows.Forms.TextBox();
            this.btnBrowseArchived = new System.Windows.Forms.Button();
            this.rbFolderArchived = new System.Windows.Forms.RadioButton();
            this.txtProjectsFolderArchived = new System.Windows.Forms.TextBox();
            this.gbProjectsFolder = new System.Windows.Forms.GroupBox();
            this.tabResources = new System.Windows.Forms.TabPage();
            this.tabTemp = new System.Windows.Forms.TabPage();
            this.tbLocation.SuspendLayout();
            this.tabProjects.SuspendLayout();
            this.gbArchivedProjFolder.SuspendLayout();
            this.gbProjectsFolder.SuspendLayout();
            this.tabResources.SuspendLayout();
            this.tabTemp.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonProjBrowse
            // 
            this.buttonProjBrowse.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.buttonProjBrowse.Location = new System.Drawing.Point(640, 20);
            this.buttonProjBrowse.Name = "buttonProjBrowse";
            this.buttonProjBrowse.Size = new System.Drawing.Size(24, 20);
            this.buttonProjBrowse.TabIndex = 3;
            this.buttonProjBrowse.Text = "...";
            this.buttonProjBrowse.Click += new System.EventHandler(this.buttonBrowseProject_Click);
            // 
            // txtProjectsFolder
            // 
            this.txtProjectsFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.txtProjectsFolder.Location = new System.Drawing.Point(176, 44);
            this.txtProjectsFolder.Name = "txtProjectsFolder";
            this.txtProjectsFolder.Size = new System.Drawing.Size(464, 20);
            this.txtProjectsFolder.TabIndex = 5;
            this.txtProjectsFolder.TextChanged += new System.EventHandler(this.txtTextChanged);
            // 
            // rbProfile
            // 
            this.rbProfile.Checked = true;
            this.rbProfile.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.rbProfile.Location = new System.Drawing.Point(12, 44);
            this.rbProfile.Name = "rbProfile";
            this.rbProfile.Size = new System.Drawing.Size(162, 20);
            this.rbProfile.TabIndex = 4;
            this.rbProfile.TabStop = true;
            this.rbProfile.Text = "User &profile +";
            this.rbProfile.Click += new System.EventHandler(this.rbProfile_Click);
            // 
            // txtCustomProjectPath
            // 
            this.txtCustomProjectPath.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.txtCustomProjectPath.Location = new System.Drawing.Point(176, 20);
            this.txtCustomProjectPath.Name = "txtCustomProjectPath";
            this.txtCustomProjectPath.Size = new System.Drawing.Size(464, 20);
            this.txtCustomProjectPath.TabIndex = 2;
            this.txtCustomProjectPath.TextChanged += new System.EventHandler(this.txtTextChanged);
            // 
            // rbCustom
            // 
            this.rbCustom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.rbCustom.Location = new System.Drawing.Point(12, 20);
            this.rbCustom.Name = "rbCustom";
            this.rbCustom.Size = new System.Drawing.Size(162, 20);
            this.rbCustom.TabIndex = 1;
            this.rbCustom.Text = "C&ustom folder";
            this.rbCustom.Click += new System.EventHandler(this.rbCustom_Click);
            // 
            // buttonTMBrowse
            // 
            this.buttonTMBrowse.Location = new System.Drawing.Point(648, 10);
            this.buttonTMBrowse.Name = "buttonTMBrowse";
            this.buttonTMBrowse.Size = new System.Drawing.Size(24, 20);
            this.buttonTMBrowse.TabIndex = 8;
            this.buttonTMBrowse.Text = "...";
            this.buttonTMBrowse.Click += new System.EventHandler(this.buttonTMBrowse_Click);
            // 
            // txtTMPath
            // 
            this.txtTMPath.Location = new System.Drawing.Point(184, 10);
            this.txtTMPath.Name = "txtTMPath";
            this.txtTMPath.Size = new System.Drawing.Size(464, 20);
            this.txtTMPath.TabIndex = 7;
            this.txtTMPath.TextChanged += new System.EventHandler(this.txtTextChanged);
            // 
            // buttonTBBrowse
            // 
            this.buttonTBBrowse.Location = new System.Drawing.Point(648, 34);
            this.buttonTBBrowse.Name = "buttonTBBrowse";
            this.buttonTBBrowse.Size = new System.Drawing.Size(24, 20);
            this.buttonTBBrowse.TabIndex = 11;
            this.buttonTBBrowse.Text = "...";
            this.buttonTBBrowse.Click += new System.EventHandler(this.buttonTBBrowse_Click);
            // 
            // txtTBPath
            // 
            this.txtTBPath.Location = new System.Drawing.Point(184, 34);
            this.txtTBPath.Name = "txtTBPath";
            this.txtTBPath.Size = new System.Drawing.Size(464, 20);
            this.txtTBPath.TabIndex = 10;
            this.txtTBPath.TextChanged += new System.EventHandler(this.txtTextChanged);
            // 
            // lblTMFolder
            // 
            this.lblTMFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTMFolder.Location = new System.Drawing.Point(4, 10);
            this.lblTMFolder.Name = "lblTMFolder";
            this.lblTMFolder.Size = new System.Drawing.Size(180, 23);
            this.lblTMFolder.TabIndex = 6;
            this.lblTMFolder.Text = "Translation &memories";
            // 
            // lblTermBases
            // 
            this.lblTermBases.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTermBases.Location = new System.Drawing.Point(4, 34);
            this.lblTermBases.Name = "lblTermBases";
            this.lblTermBases.Size = new System.Drawing.Size(180, 24);
            this.lblTermBases.TabIndex = 9;
            this.lblTermBases.Text = "Term &bases";
            // 
            // lblLightResLocation
            // 
            this.lblLightResLocation.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLightResLocation.Location = new System.Drawing.Point(4, 132);
            this.lblLightResLocation.Name = "lblLightResLocation";
            this.lblLightResLocation.Size = new System.Drawing.Size(180, 24);
            this.lblLightResLocation.TabIndex = 16;
            this.lblLightResLocation.Text = "&Light resources";
            // 
            // txtLightResources
            // 
            this.txtLightResources.Location = new System.Drawing.Point(184, 132);
            this.txtLightResources.Name = "txtLightResources";
            this.txtLightResources.Size = new System.Drawing.Size(464, 20);
            this.txtLightResources.TabIndex = 17;
            this.txtLightResources.TextChanged += new System.EventHandler(this.txtTextChanged);
            // 
            // buttonResourceBrowse
            // 
            this.buttonResourceBrowse.Location = new System.Drawing.Point(648, 132);
            this.buttonResourceBrowse.Name = "buttonResourceBrowse";
            this.buttonResourceBrowse.Size = new System.Drawing.Size(24, 20);
            this.buttonResourceBrowse.TabIndex = 18;
            this.buttonResourceBrowse.Text = "...";
            this.buttonResourceBrowse.Click += new System.EventHandler(this.buttonResourceBrowse_Click);
            // 
            // lblLightResInfo
            // 
            this.lblLightResInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLightResInfo.Location = new System.Drawing.Point(184, 160);
            this.lblLightResInfo.Name = "lblLightResInfo";
            this.lblLightResInfo.Size = new System.Drawing.Size(488, 36);
            this.lblLightResInfo.TabIndex = 19;
            this.lblLightResInfo.Text = "When you change a path above, rentaZo moves the existing resources to the new locati" +
    "on after you start it the next time.";
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(184, 62);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(488, 68);
            this.label4.TabIndex = 25;
            this.label4.Text = resources.GetString("label4.Text");
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(4, 34);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(180, 24);
            this.label5.TabIndex = 22;
            this.label5.Text = "Locatio&n";
            // 
            // txtTempFolder
            // 
            this.txtTempFolder.Location = new System.Drawing.Point(184, 34);
            this.txtTempFolder.Name = "txtTempFolder";
            this.txtTempFolder.Size = new System.Drawing.Size(464, 20);
            this.txtTempFolder.TabIndex = 23;
            this.txtTempFolder.TextChanged += new System.EventHandler(this.txtTextChanged);
            // 
            // buttonBrowseTempFolder
            // 
            this.buttonBrowseTempFolder.Location = new System.Drawing.Point(648, 306);
            this.buttonBrowseTempFolder.Name = "buttonBrowseTempFolder";
            this.buttonBrowseTempFolder.Size = new System.Drawing.Size(24, 20);
            this.buttonBrowseTempFolder.TabIndex = 24;
            this.buttonBrowseTempFolder.Text = "...";
            this.buttonBrowseTempFolder.Click += new System.EventHandler(this.buttonBrowseTempFolder_Click);
            // 
            // horizontalLine2
            // 
            this.horizontalLine2.Location = new System.Drawing.Point(0, 204);
            this.horizontalLine2.Name = "horizontalLine2";
            this.horizontalLine2.Size = new System.Drawing.Size(672, 8);
            this.horizontalLine2.TabIndex = 20;
            // 
            // cbCustomTempFolder
            // 
            this.cbCustomTempFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbCustomTempFolder.Location = new System.Drawing.Point(4, 10);
            this.cbCustomTempFolder.Name = "cbCustomTempFolder";
            this.cbCustomTempFolder.Size = new System.Drawing.Size(584, 24);
            this.cbCustomTempFolder.TabIndex = 21;
            this.cbCustomTempFolder.Text = "Use custom &temporary folder";
            this.cbCustomTempFolder.UseVisualStyleBackColor = true;
            this.cbCustomTempFolder.CheckedChanged += new System.EventHandler(this.cbCustomTempFolder_CheckedChanged);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(4, 58);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(180, 24);
            this.label1.TabIndex = 12;
            this.label1.Text = "Li&veDocs corpora";
            // 
            // horizontalLine1
            // 
            this.horizontalLine1.Location = new System.Drawing.Point(0, 86);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(672, 8);
            this.horizontalLine1.TabIndex = 15;
            // 
            // txtCorpusPath
            // 
            this.txtCorpusPath.Location = new System.Drawing.Point(184, 58);
            this.txtCorpusPath.Name = "txtCorpusPath";
            this.txtCorpusPath.Size = new System.Drawing.Size(464, 20);
            this.txtCorpusPath.TabIndex = 13;
            this.txtCorpusPath.TextChanged += new System.EventHandler(this.txtTextChanged);
            // 
            // buttonCorpusBrowse
            // 
            this.buttonCorpusBrowse.Location = new System.Drawing.Point(648, 58);
            this.buttonCorpusBrowse.Name = "buttonCorpusBrowse";
            this.buttonCorpusBrowse.Size = new System.Drawing.Size(24, 20);
            this.buttonCorpusBrowse.TabIndex = 14;
            this.buttonCorpusBrowse.Text = "...";
            this.buttonCorpusBrowse.Click += new System.EventHandler(this.buttonCorpusBrowse_Click);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(4, 98);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(180, 24);
            this.label2.TabIndex = 26;
            this.label2.Text = "Mu&ses";
            // 
            // txtMusePath
            // 
            this.txtMusePath.Location = new System.Drawing.Point(184, 98);
            this.txtMusePath.Name = "txtMusePath";
            this.txtMusePath.Size = new System.Drawing.Size(464, 20);
            this.txtMusePath.TabIndex = 27;
            this.txtMusePath.TextChanged += new System.EventHandler(this.txtTextChanged);
            // 
            // buttonMuseBrowse
            // 
            this.buttonMuseBrowse.Location = new System.Drawing.Point(648, 98);
            this.buttonMuseBrowse.Name = "buttonMuseBrowse";
            this.buttonMuseBrowse.Size = new System.Drawing.Size(24, 20);
            this.buttonMuseBrowse.TabIndex = 28;
            this.buttonMuseBrowse.Text = "...";
            this.buttonMuseBrowse.Click += new System.EventHandler(this.buttonMuseBrowse_Click);
            // 
            // tbLocation
            // 
            this.tbLocation.Controls.Add(this.tabProjects);
            this.tbLocation.Controls.Add(this.tabResources);
            this.tbLocation.Controls.Add(this.tabTemp);
            this.tbLocation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbLocation.Location = new System.Drawing.Point(0, 0);
            this.tbLocation.Name = "tbLocation";
            this.tbLocation.SelectedIndex = 0;
            this.tbLocation.Size = new System.Drawing.Size(678, 408);
            this.tbLocation.TabIndex = 0;
            // 
            // tabProjects
            // 
            this.tabProjects.Controls.Add(this.gbArchivedProjFolder);
            this.tabProjects.Controls.Add(this.gbProjectsFolder);
            this.tabProjects.Location = new System.Drawing.Point(4, 22);
            this.tabProjects.Name = "tabProjects";
            this.tabProjects.Padding = new System.Windows.Forms.Padding(3);
            this.tabProjects.Size = new System.Drawing.Size(670, 382);
            this.tabProjects.TabIndex = 0;
            this.tabProjects.Text = "Projects";
            this.tabProjects.UseVisualStyleBackColor = true;
            // 
            // gbArchivedProjFolder
            // 
            this.gbArchivedProjFolder.Controls.Add(this.rbCustomArchived);
            this.gbArchivedProjFolder.Controls.Add(this.txtCustomArchivedPath);
            this.gbArchivedProjFolder.Controls.Add(this.btnBrowseArchived);
            this.gbArchivedProjFolder.Controls.Add(this.rbFolderArchived);
            this.gbArchivedProjFolder.Controls.Add(this.txtProjectsFolderArchived);
            this.gbArchivedProjFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.gbArchivedProjFolder.Location = new System.Drawing.Point(0, 88);
            this.gbArchivedProjFolder.Name = "gbArchivedProjFolder";
            this.gbArchivedProjFolder.Size = new System.Drawing.Size(672, 80);
            this.gbArchivedProjFolder.TabIndex = 6;
            this.gbArchivedProjFolder.TabStop = false;
            this.gbArchivedProjFolder.Text = "Recycle Bin folder";
            // 
            // rbCustomArchived
            // 
            this.rbCustomArchived.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.rbCustomArchived.Location = new System.Drawing.Point(16, 24);
            this.rbCustomArchived.Name = "rbCustomArchived";
            this.rbCustomArchived.Size = new System.Drawing.Size(162, 20);
            this.rbCustomArchived.TabIndex = 7;
            this.rbCustomArchived.Text = "Custom &folder";
            this.rbCustomArchived.Click += new System.EventHandler(this.rbCustomArchived_Click);
            // 
            // txtCustomArchivedPath
            // 
            this.txtCustomArchivedPath.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.txtCustomArchivedPath.Location = new System.Drawing.Point(180, 24);
            this.txtCustomArchivedPath.Name = "txtCustomArchivedPath";
            this.txtCustomArchivedPath.Size = new System.Drawing.Size(464, 20);
            this.txtCustomArchivedPath.TabIndex = 8;
            this.txtCustomArchivedPath.TextChanged += new System.EventHandler(this.txtTextChanged);
            // 
            // btnBrowseArchived
            // 
            this.btnBrowseArchived.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.btnBrowseArchived.Location = new System.Drawing.Point(644, 24);
            this.btnBrowseArchived.Name = "btnBrowseArchived";
            this.btnBrowseArchived.Size = new System.Drawing.Size(24, 20);
            this.btnBrowseArchived.TabIndex = 9;
            this.btnBrowseArchived.Text = "...";
            this.btnBrowseArchived.Click += new System.EventHandler(this.btnBrowseArchived_Click);
            // 
            // rbFolderArchived
            // 
            this.rbFolderArchived.Checked = true;
            this.rbFolderArchived.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.rbFolderArchived.Location = new System.Drawing.Point(16, 48);
            this.rbFolderArchived.Name = "rbFolderArchived";
            this.rbFolderArchived.Size = new System.Drawing.Size(162, 20);
            this.rbFolderArchived.TabIndex = 10;
            this.rbFolderArchived.TabStop = true;
            this.rbFolderArchived.Text = "Projects fol&der +";
            this.rbFolderArchived.Click += new System.EventHandler(this.rbFolderArchived_Click);
            // 
            // txtProjectsFolderArchived
            // 
            this.txtProjectsFolderArchived.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.txtProjectsFolderArchived.Location = new System.Drawing.Point(180, 48);
            this.txtProjectsFolderArchived.Name = "txtProjectsFolderArchived";
            this.txtProjectsFolderArchived.Size = new System.Drawing.Size(464, 20);
            this.txtProjectsFolderArchived.TabIndex = 11;
            this.txtProjectsFolderArchived.TextChanged += new System.EventHandler(this.txtTextChanged);
            // 
            // gbProjectsFolder
            // 
            this.gbProjectsFolder.Controls.Add(this.rbCustom);
            this.gbProjectsFolder.Controls.Add(this.txtCustomProjectPath);
            this.gbProjectsFolder.Controls.Add(this.buttonProjBrowse);
            this.gbProjectsFolder.Controls.Add(this.txtProjectsFolder);
            this.gbProjectsFolder.Controls.Add(this.rbProfile);
            this.gbProjectsFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.gbProjectsFolder.Location = new System.Drawing.Point(0, 12);
            this.gbProjectsFolder.Name = "gbProjectsFolder";
            this.gbProjectsFolder.Size = new System.Drawing.Size(672, 76);
            this.gbProjectsFolder.TabIndex = 1;
            this.gbProjectsFolder.TabStop = false;
            this.gbProjectsFolder.Text = "Projects folder";
            // 
            // tabResources
            // 
            this.tabResources.Controls.Add(this.lblTMFolder);
            this.tabResources.Controls.Add(this.label2);
            this.tabResources.Controls.Add(this.buttonTBBrowse);
            this.tabResources.Controls.Add(this.txtMusePath);
            this.tabResources.Controls.Add(this.txtTBPath);
            this.tabResources.Controls.Add(this.buttonMuseBrowse);
            this.tabResources.Controls.Add(this.buttonTMBrowse);
            this.tabResources.Controls.Add(this.label1);
            this.tabResources.Controls.Add(this.txtTMPath);
            this.tabResources.Controls.Add(this.txtCorpusPath);
            this.tabResources.Controls.Add(this.lblTermBases);
            this.tabResources.Controls.Add(this.buttonCorpusBrowse);
            this.tabResources.Controls.Add(this.horizontalLine1);
            this.tabResources.Controls.Add(this.buttonResourceBrowse);
            this.tabResources.Controls.Add(this.txtLightResources);
            this.tabResources.Controls.Add(this.lblLightResLocation);
            this.tabResources.Controls.Add(this.lblLightResInfo);
            this.tabResources.Controls.Add(this.horizontalLine2);
            this.tabResources.Location = new System.Drawing.Point(4, 22);
            this.tabResources.Name = "tabResources";
            this.tabResources.Padding = new System.Windows.Forms.Padding(3);
            this.tabResources.Size = new System.Drawing.Size(670, 382);
            this.tabResources.TabIndex = 1;
            this.tabResources.Text = "Resources";
            this.tabResources.UseVisualStyleBackColor = true;
            // 
            // tabTemp
            // 
            this.tabTemp.Controls.Add(this.cbCustomTempFolder);
            this.tabTemp.Controls.Add(this.txtTempFolder);
            this.tabTemp.Controls.Add(this.label4);
            this.tabTemp.Controls.Add(this.label5);
            this.tabTemp.Location = new System.Drawing.Point(4, 22);
            this.tabTemp.Name = "tabTemp";
            this.tabTemp.Padding = new System.Windows.Forms.Padding(3);
            this.tabTemp.Size = new System.Drawing.Size(670, 382);
            this.tabTemp.TabIndex = 2;
            this.tabTemp.Text = "Temporary folder";
            this.tabTemp.UseVisualStyleBackColor = true;
            // 
            // LocationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.tbLocation);
            this.Controls.Add(this.buttonBrowseTempFolder);
            this.Name = "LocationControl";
            this.Size = new System.Drawing.Size(678, 408);
            this.tbLocation.ResumeLayout(false);
            this.tabProjects.ResumeLayout(false);
            this.gbArchivedProjFolder.ResumeLayout(false);
            this.gbArchivedProjFolder.PerformLayout();
            this.gbProjectsFolder.ResumeLayout(false);
            this.gbProjectsFolder.PerformLayout();
            this.tabResources.ResumeLayout(false);
            this.tabResources.PerformLayout();
            this.tabTemp.ResumeLayout(false);
            this.tabTemp.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Unlocks the custom box and its browse button and locks the profile-relative box.
        /// setChanged fires only when the choice moves to CUSTOM from something else, so repeated
        /// clicks on the same button count once.
        /// </summary>
        private void rbCustom_Click(object sender, System.EventArgs e)
        {
            txtCustomProjectPath.Enabled = true;
            buttonProjBrowse.Enabled = true;
            txtProjectsFolder.Enabled = false;
            if (rbCustom.Checked == true && rbLast != CUSTOM)
            {
                setChanged();
                rbLast = CUSTOM;
            }
        }

        /// <summary>
        /// Mirror of rbCustom_Click: locks the custom side and records PROFILE.
        /// </summary>
        private void rbProfile_Click(object sender, System.EventArgs e)
        {
            txtCustomProjectPath.Enabled = false;
            buttonProjBrowse.Enabled = false;
            txtProjectsFolder.Enabled = true;
            if (rbProfile.Checked == true && rbLast != PROFILE)
            {
                setChanged();
                rbLast = PROFILE;
            }
        }

        /// <summary>
        /// Reads the stored locations into the boxes and returns true in every path. Each Text
        /// assignment fires txtTextChanged and txtPath_TextChanged, so loading itself calls
        /// setChanged.
        /// </summary>
        protected override bool onInit()
        {
            userAppData = RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance;

            // paths of projects
            if (userAppData.ProjectsCustomPath == "")
            {
                // An empty custom path means profile mode: the box shows only the folder name,
                // which onApply resolves below the user's Personal folder. A null custom path
                // fails this test and takes the custom branch.
                rbCustom.Checked = false;
                rbProfile.Checked = true;
                txtProjectsFolder.Text = userAppData.ProjectsFolder;
                txtCustomProjectPath.Enabled = false;
                buttonProjBrowse.Enabled = false;
            }
            else 
            {
                rbCustom.Checked = true;
                rbProfile.Checked = false;
                txtCustomProjectPath.Text = userAppData.ProjectsCustomPath;
                txtProjectsFolder.Enabled = false;
                buttonProjBrowse.Enabled = true;
            }

            // paths of archived projects
            if (string.IsNullOrEmpty(userAppData.ArchivedProjectsCustomPath) && string.IsNullOrEmpty(userAppData.ArchivedProjectsFolder))
            {
                // When neither recycle bin setting exists, both are seeded with the default folder
                // name from GetTrickyString and saved at once, so the branch below finds a folder
                // name.
                userAppData.ArchivedProjectsFolder =
                    RentaZoResourceManager.Instance.GetTrickyString("UserApplicationData.DefaultArchivedProjectsFolderName", null);
                userAppData.ArchivedProjectsCustomPath = "";
                userAppData.saveUserAppData();
            }

            // An empty or null custom path selects the projects-folder option; unlike the projects
            // pair, this test treats null as empty.
            if (string.IsNullOrEmpty(userAppData.ArchivedProjectsCustomPath))
            {
                rbCustomArchived.Checked = false;
                rbFolderArchived.Checked = true;
                txtProjectsFolderArchived.Text = userAppData.ArchivedProjectsFolder;
                txtCustomArchivedPath.Enabled = false;
                btnBrowseArchived.Enabled = false;
            }
            else
            {
                rbCustomArchived.Checked = true;
                rbFolderArchived.Checked = false;
                txtCustomArchivedPath.Text = userAppData.ArchivedProjectsCustomPath;
                txtProjectsFolderArchived.Enabled = false;
                btnBrowseArchived.Enabled = true;
            }

            // paths of resources
            txtTBPath.Text = ((IClientApplication)ClientApplication.Instance).AppPreferences.TBPath;
            // Resource paths come from the client application's preferences; onApply later writes
            // them through AppPreferences.Instance.
            txtTMPath.Text = ((IClientApplication)ClientApplication.Instance).AppPreferences.TMPath;
            txtCorpusPath.Text = ((IClientApplication)ClientApplication.Instance).AppPreferences.CorpusPath;
            txtMusePath.Text = ((IClientApplication)ClientApplication.Instance).AppPreferences.MusePath;

            if (this.enableLightResPath)
            {
                // A pending, not yet moved path wins over the current one, so reopening the page
                // after an apply shows the target folder, and updateResourceLocationControl then
                // marks it red.
                this.txtLightResources.Text = string.IsNullOrEmpty(LightResourcePath.Instance.PendingLocalResourcePath) ? LightResourcePath.Instance.GetLocalResourcePathOrDefault() : LightResourcePath.Instance.PendingLocalResourcePath;
            }
            updateResourceLocationControl();

            // When the custom temp folder is off, the box is cleared; if the user turns the option
            // on, cbCustomTempFolder_CheckedChanged refills it from CustomTempFolder.
            if (((IClientApplication)ClientApplication.Instance).AppPreferences.UseCustomTempFolder)
            {
                this.cbCustomTempFolder.Checked = true;
                this.txtTempFolder.Text = ((IClientApplication)ClientApplication.Instance).AppPreferences.CustomTempFolder;
                this.txtTempFolder.Enabled = true;
                this.buttonBrowseTempFolder.Enabled = true;
            }
            else
            {
                this.cbCustomTempFolder.Checked = false;
                this.txtTempFolder.Text = "";
                this.txtTempFolder.Enabled = false;
                this.buttonBrowseTempFolder.Enabled = false;
            }
            // Filling the boxes is no edit of a resource path.
            this.txtPathChanged = false;
            return true;
        }

        /// <summary>
        /// Returns true when the folder exists or can be created, so a passing check can leave a
        /// new empty folder behind even if onApply fails later. An empty path warns with the
        /// message formatted with an empty argument; a failure in GetFullPath or CreateDirectory
        /// warns with the path. For example, a missing "D:\New\Tm" is created together with its
        /// parents.
        /// </summary>
        private bool checkPath(string s)
        {
            string errorText = string.Format(RentaZoResourceManager.Instance.GetString("Project.InvalidDirectory.Text"), "");
            string caption = RentaZoResourceManager.Instance.GetString("Project.InvalidDirectory.Caption");

            if (string.IsNullOrEmpty(s))
            {
                System.Windows.Forms.MessageBox.Show(this.ParentForm, errorText, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (!Directory.Exists(s))
            {
                try
                {
                    // Creation and the error message use the resolved full path; a relative input
                    // resolves against the process's current directory.
                    s = Path.GetFullPath(s);
                    Directory.CreateDirectory(s);
                }
                catch
                {
                    errorText = string.Format(RentaZoResourceManager.Instance.GetString("Project.InvalidDirectory.Text"), s);
                    System.Windows.Forms.MessageBox.Show(this.ParentForm, errorText, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            return true;
        }




        /// <summary>A path from the root of a system without drive letters ("/home/...") is on this machine; "//server" is not.</summary>
        internal static bool IsFromThisMachinesRoot(string path)
        {
            // Always false where the separator is a backslash, so on Windows only drive-letter
            // paths pass. The path must not be empty, because path[0] is read without a check. For
            // example, "/home/u/tm" gives true and "//srv/tm" gives false.
            return Path.DirectorySeparatorChar == '/' && path[0] == '/' && !path.StartsWith("//");
        }

        /// <summary>
        /// Returns true to keep the box's path and false when the user declines it; empty text
        /// passes silently. A path counts as a drive path when it starts with a letter, has a colon
        /// second or is rooted on this machine. Any other path, such as "\\server\share\tm", skips
        /// DriveInfo and goes straight to the warning, as does a path whose drive reports Network.
        /// </summary>
        private bool checkNetworkDrive(TextBox txt)
        {
            bool isDrive = true;
            DriveInfo di = null;
            if (string.IsNullOrEmpty(txt.Text))
            {
                return true;
            }
            if (!Char.IsLetter(txt.Text[0]) && (txt.Text.Length < 2 || txt.Text[1] != ':') && !IsFromThisMachinesRoot(txt.Text))
            {
                isDrive = false;
            }

            if (isDrive)
            {
                try
                {
                    // Writes the full path back into the box; if the text changes, TextChanged
                    // fires again, calling setChanged and setting txtPathChanged. If GetFullPath
                    // throws, the path is accepted without a warning.
                    txt.Text = Path.GetFullPath(txt.Text);
                }
                catch
                {
                    return true;
                }
            }

            if (isDrive)
            {
                // DriveInfo is built from the normalized path, so "d:\tm" is judged by drive D.
                di = new DriveInfo(txt.Text);
            }

            if (!isDrive || di.DriveType == DriveType.Network)
            {
                string caption = RentaZoResourceManager.Instance.GetString("Project.LocationControl.NoNetworkDrive.Caption");
                string text = RentaZoResourceManager.Instance.GetString("Project.LocationControl.NoNetworkDrive.Message");
                // The default button is No, so pressing Enter declines. Yes keeps the path and
                // clears txtPathChanged, so the checks run again only after a new edit; No returns
                // focus to the box.
                DialogResult r = System.Windows.Forms.MessageBox.Show(this.ParentForm, text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2, 0, "http://vendor.example");
                if (r == DialogResult.Yes)
                {
                    this.txtPathChanged = false;
                    return true;
                }
                else
                {
                    txt.Focus();
                    return false; 
                }
            }

            return true;
        }

        /// <summary>
        /// Checks whether the resource paths are on a network drive, and if so asks the user whether to keep them.
        /// Returns the first text box whose path the user declined, or null otherwise.
        /// </summary>
        private TextBox checkResourcePathsForNetwork()
        {
            // This order decides which declined box is reported: TM, TB, corpora, Muses, then
            // light resources. Checking stops at the first refusal, so the user is not asked about
            // later boxes.
            if (!checkNetworkDrive(this.txtTMPath))
            {
                return this.txtTMPath;
            }
            if (!checkNetworkDrive(this.txtTBPath))
            {
                return this.txtTBPath;
            }
            if (!checkNetworkDrive(this.txtCorpusPath))
            {
                return this.txtCorpusPath;
            }
            if (!checkNetworkDrive(this.txtMusePath))
            {
                return this.txtMusePath;
            }
            // The light resource box is checked only when the deployment mode enables it.
            if (this.enableLightResPath && !checkNetworkDrive(this.txtLightResources))
            {
                return this.txtLightResources;
            }
            return null;
        }

        /// <summary>
        /// Leaving the page runs the resource network checks again only after an edit. A refusal
        /// keeps the user on the page and skips the base validation.
        /// </summary>
        protected override bool validateLeavePage()
        {
            if(this.txtPathChanged)
            {
                var txtBoxWithErrors = checkResourcePathsForNetwork();
                if (txtBoxWithErrors != null)
                {
                    return false;
                }
                else
                {
                    return base.validateLeavePage();
                }
            }
            else
            {
                return base.validateLeavePage();
            }
        }

        /// <summary>
        /// Checks and stores each location in this order: light resources, projects, recycle bin,
        /// term bases, TMs, corpora, Muses, the light resource network check, then the temp folder.
        /// Any refusal returns false at once. Values already assigned to userAppData or
        /// AppPreferences stay in memory, but the three Save calls at the end run only when every
        /// section passes.
        /// </summary>
        protected override bool onApply()
        {
            if (this.enableLightResPath)
            {
                txtLightResources.Text = IOHelper.RemoveEndPathSeparator(txtLightResources.Text);

                // The comparison ignores case, so "d:\res" against a current "D:\Res" counts as
                // unchanged and skips the folder checks.
                bool resourcePathChanged = string.Compare(txtLightResources.Text, LightResourcePath.Instance.GetLocalResourcePathOrDefault(), StringComparison.OrdinalIgnoreCase) != 0;
                if (resourcePathChanged)
                {
                    try
                    {
                        // A missing target is created now. An existing target that holds any file
                        // or subfolder needs confirmation; declining puts the current path back in
                        // the box and refreshes the pending-move marker.
                        if (!Directory.Exists(txtLightResources.Text))
                        {
                            Directory.CreateDirectory(txtLightResources.Text);
                        }
                        else if (Directory.GetFiles(txtLightResources.Text).Length > 0 ||
                            Directory.GetDirectories(txtLightResources.Text).Length > 0)
                        {
                            string caption = RentaZoResourceManager.Instance.GetString("Project.LocationControl.LightResourceFolderNotEmpty.Caption");
                            string text = RentaZoResourceManager.Instance.GetString("Project.LocationControl.LightResourceFolderNotEmpty.Text");
                            DialogResult r = System.Windows.Forms.MessageBox.Show(this.ParentForm, text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                            if (r != DialogResult.Yes)
                            {
                                txtLightResources.Text = LightResourcePath.Instance.GetLocalResourcePathOrDefault();
                                updateResourceLocationControl();
                                return false;
                            }
                        }
                    }
                    catch
                    {
                        // Any exception while creating or listing the folder, such as access
                        // denied, ends apply with a warning.
                        string caption = RentaZoResourceManager.Instance.GetString("Project.LocationControl.LightResourceFolderCreateFailed.Caption");
                        string text = RentaZoResourceManager.Instance.GetString("Project.LocationControl.LightResourceFolderCreateFailed.Text");
                        System.Windows.Forms.MessageBox.Show(this.ParentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }

            }

            // project folder
            if (rbProfile.Checked == true)
            {
                // Profile mode resolves the folder name below the Personal folder, so Documents
                // plus "Projects" gives Documents\Projects. Only the name is stored, and the
                // custom path is cleared. Path.Combine returns the box text alone when that text
                // is rooted.
                if (!checkPath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), txtProjectsFolder.Text)))
                {
                    return false;
                }

                userAppData.ProjectsFolder = txtProjectsFolder.Text;
                userAppData.ProjectsCustomPath = "";
            }
            else
            {
                if (!checkPath(txtCustomProjectPath.Text))
                {
                    return false;
                }

                // Custom mode stores the absolute form, writes it back into the box and clears the
                // profile folder name.
                txtCustomProjectPath.Text = Path.GetFullPath(txtCustomProjectPath.Text);
                userAppData.ProjectsCustomPath = txtCustomProjectPath.Text;
                userAppData.ProjectsFolder = "";
            }

            // archived projects
            if (rbFolderArchived.Checked == true)
            {
                // The recycle bin may not be a registered project's folder. The comparison trims
                // trailing backslashes and ignores case, so "C:\P\Bin\" matches a project at
                // "c:\p\bin".
                var newArchivedProjectPath = Path.Combine(userAppData.ProjectsPath, txtProjectsFolderArchived.Text);
                if (ProjectRegisty.projectList.Any(p =>
                    p.ProjectFolderFullPath.TrimEnd('\\').Equals(newArchivedProjectPath.TrimEnd('\\'),
                        StringComparison.OrdinalIgnoreCase)))
                {
                    var middle = RentaZoResourceManager.Instance
                        .GetString("Project.LocationControl.Browse.ArchivedProject.InvalidPath.AlreadyExistingProjectFolder");
                    var caption = RentaZoResourceManager.Instance
                        .GetString("Project.LocationControl.Browse.ArchivedProject.InvalidPath.Caption");
                    System.Windows.Forms.MessageBox.Show(this.ParentForm, middle, caption, MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return false;
                }

                // checkPath creates the combined folder when it is missing; only the name is
                // stored.
                if (!checkPath(Path.Combine(userAppData.ProjectsPath, txtProjectsFolderArchived.Text)))
                {
                    return false;
                }

                userAppData.ArchivedProjectsFolder = txtProjectsFolderArchived.Text;
                userAppData.ArchivedProjectsCustomPath = "";
            }
            else
            {
                // For a custom bin, the full path must differ from the projects path, and the
                // typed text must differ from every registered project folder. Both refusals also
                // call setChanged.
                if (!checkPath(txtCustomArchivedPath.Text))
                {
                    return false;
                }
                var newArchivedProject = Path.GetFullPath(txtCustomArchivedPath.Text);
                if (newArchivedProject.Equals(userAppData.ProjectsPath, StringComparison.OrdinalIgnoreCase))
                {
                    var middle = RentaZoResourceManager.Instance
                        .GetString("Project.LocationControl.Browse.ArchivedProject.InvalidPath.ProjectFolderIsTheSame");
                    var caption = RentaZoResourceManager.Instance
                        .GetString("Project.LocationControl.Browse.ArchivedProject.InvalidPath.Caption");
                    System.Windows.Forms.MessageBox.Show(this.ParentForm, middle, caption, MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    this.setChanged();
                    return false;
                }

                if (ProjectRegisty.projectList.Any(p =>
                    p.ProjectFolderFullPath.TrimEnd('\\').Equals(txtCustomArchivedPath.Text.TrimEnd('\\'),
                        StringComparison.OrdinalIgnoreCase)))
                {
                    var middle = RentaZoResourceManager.Instance
                        .GetString("Project.LocationControl.Browse.ArchivedProject.InvalidPath.AlreadyExistingProjectFolder");
                    var caption = RentaZoResourceManager.Instance
                        .GetString("Project.LocationControl.Browse.ArchivedProject.InvalidPath.Caption");
                    System.Windows.Forms.MessageBox.Show(this.ParentForm, middle, caption, MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    this.setChanged();
                    return false;
                }

                // checkPath runs a second time before the box is normalized to its full path.
                if (!checkPath(txtCustomArchivedPath.Text))
                {
                    return false;
                }

                txtCustomArchivedPath.Text = Path.GetFullPath(txtCustomArchivedPath.Text);
                userAppData.ArchivedProjectsCustomPath = txtCustomArchivedPath.Text;
                userAppData.ArchivedProjectsFolder = "";
            }

            // term bases
            if (!checkPath(txtTBPath.Text))
            {
                return false;
            }
            // Term bases, TMs, corpora and Muses each go through the same steps: checkPath, which
            // may create the folder, then the network drive prompt, then normalizing to a full
            // path before the value is stored.
            if (!checkNetworkDrive(txtTBPath))
            {
                return false;
            }
            txtTBPath.Text = Path.GetFullPath(txtTBPath.Text);

            AppPreferences.Instance.TBPath = txtTBPath.Text;

            // tms
            if (!checkPath(txtTMPath.Text))
            {
                return false;
            }
            if (!checkNetworkDrive(txtTMPath))
            {
                return false;
            }
            txtTMPath.Text = Path.GetFullPath(txtTMPath.Text);

            // The TM engine collection is given the normalized folder before the preference is
            // set.
            TMEngineCollection.UpdateNGTMsLocation(txtTMPath.Text);
            AppPreferences.Instance.TMPath = txtTMPath.Text;

            // corpora
            if (!checkPath(txtCorpusPath.Text))
            {
                return false;
            }
            if (!checkNetworkDrive(txtCorpusPath))
            {
                return false;
            }
            txtCorpusPath.Text = Path.GetFullPath(txtCorpusPath.Text);
            AppPreferences.Instance.CorpusPath = txtCorpusPath.Text;



            // muses
            txtMusePath.Text = IOHelper.RemoveEndPathSeparator(txtMusePath.Text);
            
            if (!checkPath(txtMusePath.Text))
            {
                return false;
            }
            if (!checkNetworkDrive(txtMusePath))
            {
                return false;
            }
            txtMusePath.Text = Path.GetFullPath(txtMusePath.Text);
            // PendingMusePath becomes null when the path equals the current MusePath ignoring case
            // (for example "d:\muses" against "D:\Muses"); otherwise it is the new path. MusePath
            // itself is not changed here.
            AppPreferences.Instance.PendingMusePath = string.Compare(txtMusePath.Text, AppPreferences.Instance.MusePath, StringComparison.OrdinalIgnoreCase) == 0 ? null : txtMusePath.Text;



            if (this.enableLightResPath)
            {
                // Light resources get only the network check here, since the start of onApply
                // already created or confirmed the folder. The pending path follows the same
                // null-when-unchanged rule as Muses.
                if (!checkNetworkDrive(txtLightResources))
                {
                    return false;
                }
                LightResourcePath.Instance.PendingLocalResourcePath = string.Compare(txtLightResources.Text, LightResourcePath.Instance.GetLocalResourcePathOrDefault(), StringComparison.OrdinalIgnoreCase) == 0 ? null : txtLightResources.Text;
            }

            // All resource checks have passed at this point, so the flag is cleared before the
            // temp folder section, which can still return false.
            this.txtPathChanged = false;

            //Temp folder
            if (this.cbCustomTempFolder.Checked)
            {
                // The trimmed text must be a valid absolute path, and a missing folder is created
                // only after the user answers Yes.
                txtTempFolder.Text = txtTempFolder.Text.Trim();
                if (!IOHelper.IsAbsolutePathValid(txtTempFolder.Text))
                {
                    string caption = RentaZoResourceManager.Instance.GetString("Project.LocationControl.InvalidTempFolder.Caption");
                    string text = RentaZoResourceManager.Instance.GetString("Project.LocationControl.InvalidTempFolder.Text");
                    System.Windows.Forms.MessageBox.Show(this.ParentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    txtTempFolder.Focus();
                    return false;
                }
                else
                {
                    if (!Directory.Exists(txtTempFolder.Text))
                    {
                        string caption = RentaZoResourceManager.Instance.GetString("Project.LocationControl.TempFolderNoExist.Caption");
                        string text = RentaZoResourceManager.Instance.GetString("Project.LocationControl.TempFolderNoExist.Text");
                        DialogResult r = System.Windows.Forms.MessageBox.Show(this.ParentForm, text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (r == DialogResult.No)
                            return false;
                        try
                        {
                            Directory.CreateDirectory(txtTempFolder.Text);
                        }
                        catch
                        {
                            caption = RentaZoResourceManager.Instance.GetString("Project.LocationControl.TempFolderCreateFailed.Caption");
                            text = RentaZoResourceManager.Instance.GetString("Project.LocationControl.TempFolderCreateFailed.Text");
                            System.Windows.Forms.MessageBox.Show(this.ParentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                    }
                }
            }
            AppPreferences.Instance.UseCustomTempFolder = cbCustomTempFolder.Checked;
            if (cbCustomTempFolder.Checked)
            {
                // The assignment inside the call stores CustomTempFolder and passes the same text
                // to TempPathHelper. When the option is off, CustomTempFolder keeps its old value,
                // which cbCustomTempFolder_CheckedChanged uses to refill the box.
                TempPathHelper.SetBaseTempPath(AppPreferences.Instance.CustomTempFolder = txtTempFolder.Text);
            }
            else
            {
                TempPathHelper.SetDefaultTempPath();
            }

            // Saving happens only here, after every check has passed;
            // updateResourceLocationControl then shows the red marker for any pending Muse or
            // light resource move.
            userAppData.saveUserAppData();
            AppPreferences.Save();
            LightResourcePath.Save();

            updateResourceLocationControl();
            return true;

        }



                #region Event Handlers
        /// <summary>
        /// Every browse handler follows the same pattern: the dialog opens at the box's current
        /// text, and only OK writes the chosen folder and calls setChanged; Cancel leaves the box
        /// untouched.
        /// </summary>
        private void buttonBrowseProject_Click(object sender, System.EventArgs e)
        {
            using (OpenFolderDialog od = new OpenFolderDialog())
            {
                od.InitialFolder = txtCustomProjectPath.Text;

                string s = RentaZoResourceManager.Instance.GetString("Project.LocationControl.Browse.Project.Description");
                if (od.ShowDialog(this, s) == DialogResult.OK)
                {
                    txtCustomProjectPath.Text = od.SelectedPath;
                    setChanged();
                }
            }
        }

        private void buttonTMBrowse_Click(object sender, System.EventArgs e)
        {
            using (OpenFolderDialog od = new OpenFolderDialog())
            {
                od.InitialFolder = txtTMPath.Text;

                string s = RentaZoResourceManager.Instance.GetString("Project.LocationControl.Browse.TM.Description");
                if (od.ShowDialog(this, s) == DialogResult.OK)
                {
                    txtTMPath.Text = od.SelectedPath;
                    setChanged();
                }
            }
        }

        private void buttonTBBrowse_Click(object sender, System.EventArgs e)
        {
            using (OpenFolderDialog od = new OpenFolderDialog())
            {
                od.InitialFolder = txtTBPath.Text;

                string s = RentaZoResourceManager.Instance.GetString("Project.LocationControl.Browse.TB.Description");
                if (od.ShowDialog(this, s) == DialogResult.OK)
                {
                    txtTBPath.Text = od.SelectedPath;
                    setChanged();
                }
            }
        }

        private void buttonCorpusBrowse_Click(object sender, System.EventArgs e)
        {
            using (OpenFolderDialog od = new OpenFolderDialog())
            {
                od.InitialFolder = txtCorpusPath.Text;

                string s = RentaZoResourceManager.Instance.GetString("Project.LocationControl.Browse.Corpus.Description");
                if (od.ShowDialog(this, s) == DialogResult.OK)
                {
                    txtCorpusPath.Text = od.SelectedPath;
                    setChanged();
                }
            }
        }

        /// <summary>
        /// The browse button is disabled when enableLightResPath is false.
        /// </summary>
        private void buttonResourceBrowse_Click(object sender, System.EventArgs e)
        {
            using (OpenFolderDialog od = new OpenFolderDialog())
            {
                od.InitialFolder = txtLightResources.Text;

                string s = RentaZoResourceManager.Instance.GetString("Project.LocationControl.Browse.LightResources.Description");
                if (od.ShowDialog(this, s) == DialogResult.OK)
                {
                    txtLightResources.Text = od.SelectedPath;
                    setChanged();
                }
            }
        }

        /// <summary>
        /// The designer wires this to every path box, including the project, archive and temp
        /// boxes, so any edit calls setChanged.
        /// </summary>
        private void txtTextChanged(object sender, EventArgs e)
        {
            setChanged();
        }

        /// <summary>
        /// The Muse marker always refreshes; the light resource marker refreshes only when that
        /// path is enabled.
        /// </summary>
        private void updateResourceLocationControl()
        {
            this.showLocationChangeNotification(txtMusePath, RentaZo.Controls.Application.GlobalSettings.AppPreferences.Instance.PendingMusePath, this.toolTipMuses, "Project.LocationControl.MuseFolderChanged.Note");
            if (this.enableLightResPath)
            {
                this.showLocationChangeNotification(txtLightResources, RentaZo.Controls.ResFx.LightResourcePath.Instance.PendingLocalResourcePath, this.toolTipLightResources, "Project.LocationControl.LightResourceFolderChanged.Note");
            }

        }
        /// <summary>
        /// An empty or null pending path restores the normal window color and removes all tips from
        /// that box's ToolTip. Otherwise the box turns red and shows the localized note stored
        /// under noteKey.
        /// </summary>
        private void showLocationChangeNotification(System.Windows.Forms.TextBox txtBox, string locationChangedPath, ToolTip tp, string noteKey)
        {
            if (string.IsNullOrEmpty(locationChangedPath))
            {
                txtBox.BackColor = System.Drawing.SystemColors.Window;
                tp.RemoveAll();
                return;
            }
            else
            {
                txtBox.BackColor = Color.Red;
                tp.SetToolTip(txtBox, RentaZo.Common.RentaZoResourceManager.Instance.GetString(noteKey));
                return;
            }
        }
        private void buttonBrowseTempFolder_Click(object sender, EventArgs e)
        {
            using (OpenFolderDialog od = new OpenFolderDialog())
            {
                od.InitialFolder = txtTempFolder.Text;

                string s = RentaZoResourceManager.Instance.GetString("Project.LocationControl.Browse.TempFolder.Description");
                if (od.ShowDialog(this, s) == DialogResult.OK)
                {
                    txtTempFolder.Text = od.SelectedPath;
                    setChanged();
                }
            }
        }

        /// <summary>
        /// Every toggle calls setChanged, including the one onInit makes when it loads a checked
        /// setting. An empty box is refilled from the stored CustomTempFolder; text already in the
        /// box is kept.
        /// </summary>
        private void cbCustomTempFolder_CheckedChanged(object sender, EventArgs e)
        {
            if (cbCustomTempFolder.Checked)
            {
                txtTempFolder.Enabled = true;

                if (string.IsNullOrEmpty(this.txtTempFolder.Text))
                {
                    this.txtTempFolder.Text = ((IClientApplication)ClientApplication.Instance).AppPreferences.CustomTempFolder;
                }

                buttonBrowseTempFolder.Enabled = true;
            }
            else
            {
                txtTempFolder.Enabled = false;
                buttonBrowseTempFolder.Enabled = false;
            }
            setChanged();
        }

        /// <summary>
        /// A Muse folder picked here must be empty. A non-empty pick shows a warning and leaves the
        /// box and the change state as they were.
        /// </summary>
        private void buttonMuseBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFolderDialog od = new OpenFolderDialog())
            {
                od.InitialFolder = txtMusePath.Text;

                string s = RentaZoResourceManager.Instance.GetString("Project.LocationControl.Muse.Corpus.Description");
                if (od.ShowDialog(this, s) == DialogResult.OK)
                {
                    bool folderEmpty = ResourcePathChanger.IsDirectoryEmpty(od.SelectedPath);
                    if (folderEmpty)
                    {
                        txtMusePath.Text = od.SelectedPath;
                        setChanged();
                    }
                    else
                    {
                        var middle = RentaZoResourceManager.Instance
                            .GetString("Project.LocationControl.MuseFolderNotEmpty.Text");
                        var caption = RentaZoResourceManager.Instance
                            .GetString("Project.LocationControl.MuseFolderNotEmpty.Caption");
                        System.Windows.Forms.MessageBox.Show(this.ParentForm, middle, caption, MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                    }
                }
            }
        }

        /// <summary>
        /// Rejects the projects path itself, comparing exact strings ignoring case; onApply checks
        /// the full path again and also compares the typed text with the registered project
        /// folders.
        /// </summary>
        private void btnBrowseArchived_Click(object sender, System.EventArgs e)
        {
            using (OpenFolderDialog od = new OpenFolderDialog())
            {
                od.InitialFolder = txtCustomArchivedPath.Text;

                string s = RentaZoResourceManager.Instance.GetString("Project.LocationControl.Browse.ArchivedProject.Description");
                if (od.ShowDialog(this, s) == DialogResult.OK)
                {
                    if (string.Equals(od.SelectedPath, this.userAppData.ProjectsPath, StringComparison.InvariantCultureIgnoreCase))
                    {
                        var errorMessage =
                            RentaZoResourceManager.Instance.GetString("Project.LocationControl.Browse.ArchivedProject.InvalidPath");
                        var caption = RentaZoResourceManager.Instance.GetString("Project.LocationControl.Browse.ArchivedProject.InvalidPath.Caption");
                        System.Windows.Forms.MessageBox.Show(this.ParentForm, errorMessage, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    txtCustomArchivedPath.Text = od.SelectedPath;
                    setChanged();
                }
            }
        }

        /// <summary>
        /// Same pattern as rbCustom_Click, tracked in rbLastArchived.
        /// </summary>
        private void rbCustomArchived_Click(object sender, EventArgs e)
        {
            txtCustomArchivedPath.Enabled = true;
            btnBrowseArchived.Enabled = true;
            txtProjectsFolderArchived.Enabled = false;
            if (rbCustomArchived.Checked && rbLastArchived != CUSTOM)
            {
                setChanged();
                rbLastArchived = CUSTOM;
            }
        }

        /// <summary>
        /// Selecting the projects-folder option records PROFILE in rbLastArchived.
        /// </summary>
        private void rbFolderArchived_Click(object sender, EventArgs e)
        {
            txtCustomArchivedPath.Enabled = false;
            btnBrowseArchived.Enabled = false;
            txtProjectsFolderArchived.Enabled = true;
            if (rbFolderArchived.Checked && rbLastArchived != PROFILE)
            {
                setChanged();
                rbLastArchived = PROFILE;
            }
        }


        #endregion
    }
}
