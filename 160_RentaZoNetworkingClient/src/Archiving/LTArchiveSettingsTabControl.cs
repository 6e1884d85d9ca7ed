/*
 * Settings tab page for how auto-archiving treats projects connected to Language Terminal. setData
 * reads the stored removal policy from the archive settings into the embedded control. Each
 * SettingsChanged event writes the chosen strategy back into the inherited data object and
 * refreshes the save button.
 */
namespace RentaZo.Networking.Client.Archiving;
using System;
using Bridarix.Utils.GUI;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.Controls.Settings;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.LanguageTerminal;
using RentaZo.Networking.Common.ServerConfig.AutoArchiveProject;
using RentaZo.Utils.Gui;

public class LTArchiveSettingsTabControl : ArchivingPageTabBase {
  public LTArchiveSettingsTabControl() {
    this.InitializeComponent();


    // The resource text is assigned after SetAllTexts, so it replaces whatever QuestionText the
    // localizer or designer set.
    ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
    this.ltArchiveSettingsControl.QuestionText =
      RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.Tabs.Archives.LTConnectedQuestion");
  }

  protected override void setData(AutoArchiveSettings data) {
    // A stored value that cannot be deserialized yields Generation0Disconnect instead of failing.
    this.ltArchiveSettingsControl.Strategy =
      EnumFutureCompatibleSerialization.TryDeseralizeWithFallback(
        data.LTProjectConnectionRemovalPolicy,
        LTProjectConnectionRemovalPolicy.Generation0Disconnect);
  }

  private void ltArchiveSettingsControl1_SettingsChanged(object sender, EventArgs e) {
    // The setting is stored in serialized form, which is the same form that setData deserializes.
    this.data.LTProjectConnectionRemovalPolicy =
      EnumFutureCompatibleSerialization.Serialize(this.ltArchiveSettingsControl.Strategy);
    this.RefreshSaveButton();
  }

  protected override Button SaveButton
    => this.btnSave;

  protected override void Dispose(bool disposing) {
    if (disposing && this.components != null) {
      this.components.Dispose();
    }

    base.Dispose(disposing);
  }

  private void InitializeComponent() {
    this.btnSave = new Button();
    this.label1 = new Label();
    this.ltArchiveSettingsControl = new LTArchiveSettingsControl();
    this.tlpContent = new TableLayoutPanel();
    this.tlpContent.SuspendLayout();
    this.SuspendLayout();

    this.btnSave.Location = new Point(354, 215);
    this.btnSave.Name = "btnSave";
    this.btnSave.Size = new Size(96, 24);
    this.btnSave.TabIndex = 13;
    this.btnSave.Text = "&Save";
    this.btnSave.UseVisualStyleBackColor = true;
    this.btnSave.Click += this.btnSave_Click;

    this.label1.BackColor = Color.DarkBlue;
    this.tlpContent.SetColumnSpan(this.label1, 2);
    this.label1.Dock = DockStyle.Fill;
    this.label1.Font = new Font("Microsoft Sans Serif", 14.25f, FontStyle.Regular, GraphicsUnit.Point, 238);
    this.label1.ForeColor = Color.White;
    this.label1.Location = new Point(3, 5);
    this.label1.Name = "label1";
    this.label1.Size = new Size(447, 32);
    this.label1.TabIndex = 14;
    this.label1.Text = "Language Terminal";
    this.label1.TextAlign = ContentAlignment.MiddleLeft;
    this.tlpContent.SetColumnSpan(this.ltArchiveSettingsControl, 2);
    this.ltArchiveSettingsControl.Dock = DockStyle.Fill;
    this.ltArchiveSettingsControl.Location = new Point(3, 40);
    this.ltArchiveSettingsControl.Name = "ltArchiveSettingsControl";
    this.ltArchiveSettingsControl.QuestionText =
      "When archiving projects that are connected to Language Terminal, what should happen to their counterparts?";
    this.ltArchiveSettingsControl.Size = new Size(447, 169);
    this.ltArchiveSettingsControl.TabIndex = 15;
    this.ltArchiveSettingsControl.SettingsChanged += this.ltArchiveSettingsControl1_SettingsChanged;

    this.tlpContent.ColumnCount = 2;
    this.tlpContent.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
    this.tlpContent.ColumnStyles.Add(new ColumnStyle());
    this.tlpContent.Controls.Add(this.label1, 0, 0);
    this.tlpContent.Controls.Add(this.ltArchiveSettingsControl, 0, 1);
    this.tlpContent.Controls.Add(this.btnSave, 1, 2);
    this.tlpContent.Dock = DockStyle.Fill;
    this.tlpContent.Location = new Point(0, 0);
    this.tlpContent.Name = "tlpContent";
    this.tlpContent.Padding = new Padding(0, 5, 0, 0);
    this.tlpContent.RowCount = 3;
    this.tlpContent.RowStyles.Add(new RowStyle());
    this.tlpContent.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
    this.tlpContent.RowStyles.Add(new RowStyle());
    this.tlpContent.Size = new Size(453, 242);
    this.tlpContent.TabIndex = 16;

    base.AutoScaleDimensions = new SizeF(6f, 13f);
    base.AutoScaleMode = AutoScaleMode.Font;
    base.Controls.Add(this.tlpContent);
    base.Name = "LTArchiveSettingsTabControl";
    base.Size = new Size(453, 242);
    this.tlpContent.ResumeLayout(false);
    this.ResumeLayout(false);
  }

  private IContainer components;

  private Button btnSave;

  private Label label1;

  private LTArchiveSettingsControl ltArchiveSettingsControl;

  private TableLayoutPanel tlpContent;
}
