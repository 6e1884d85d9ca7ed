/*
 * A wizard page that gathers a server project's name and descriptive metadata (client, project,
 * domain, subject, description) plus two checkboxes for version history and a content-source
 * connection. Each text box is sanitized when it loses focus, and the name is also key-filtered
 * and trimmed. ValidatePage is the gate that lets the wizard proceed: it rejects an empty or
 * invalid name and, when a server address was supplied, a name already used on that server.
 * Callers read the results back through the public properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using Bridarix.Utils;

using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.Resources;
using RentaZo.Common.Utils;
using RentaZo.Controls;
using RentaZo.Controls.Wizard;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Utils.Gui;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Common.Remoting;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Project
{
  public class NspGeneralInfoControl : WizardPageControl
  {
    /// <summary>
    /// Carries the FilenameFilter decision from KeyDown to the following KeyPress of the same
    /// keystroke.
    /// </summary>
    bool allowKey;
    bool isContentConnected;
    private IContainer components;
    private TextBox txtDomain;
    private Label lblDomain;
    private Label lblDescription;
    private TextBox txtDescription;
    private Label lblSubject;
    private TextBox txtProjectId;
    private Label lblProjectId;
    private TextBox txtProjectName;
    private Label label9;
    private Label lblProjectName;
    private CheckBox cbRecordVersionHistory;
    private CheckBox cbConnectToContentSource;
    private TextBox txtSubject;
    private TextBox txtClient;
    private Label lblClient;
    /// <summary>
    /// Cancelled when the hosting form starts closing and disposed together with this control.
    /// </summary>
    private readonly CancellationTokenSource formClosingCancellation = new CancellationTokenSource();
    /// <summary>
    /// Stays empty in the designer or when the caller passes no address, which turns off the
    /// server-side duplicate-name check.
    /// </summary>
    private readonly string serverAddress = string.Empty;

    public NspGeneralInfoControl(string serverAddress, bool canConnectToContentSource)
    {
      InitializeComponent();

      // In the designer the constructor stops here, so texts are not localized and the Leave
      // sanitizers are not attached.
      if (DesignHelper.IsDesigning())
      {
        return;
      }

      this.serverAddress = serverAddress;

      ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
      // Shown only when the caller allows it and the strongest activated edition ranks at or above
      // EnterpriseTranslator; otherwise the box stays hidden and unchecked.
      cbConnectToContentSource.Visible = canConnectToContentSource && ActivationHandler.GetStrongestEdition(new RentaZo.Activator.Common.Product(RentaZo.Activator.Common.Product.ProductTypes.prRentaZo)).EditionType >= RentaZo.Activator.Common.Edition.EditionTypes.EnterpriseTranslator;

      // The name box is not attached here because its own Leave handler, wired in
      // InitializeComponent, sanitizes it and then trims it.
      txtProjectId.Leave += this.onTextBoxLeave;
      txtClient.Leave += this.onTextBoxLeave;
      txtDomain.Leave += this.onTextBoxLeave;
      txtSubject.Leave += this.onTextBoxLeave;
      txtDescription.Leave += this.onTextBoxLeave;
    }

    /// <summary>
    /// Gets the list of language codes that are allowed by the content source connection.
    /// </summary>
    public List<string> AllowedSourceLangCodes { get; private set; }

    /// <summary>
    /// Gets the list of language codes that are allowed by the content source connection.
    /// </summary>
    public List<string> AllowedTargetLangCodes { get; private set; }
    public string Client
    {
      get { return txtClient.Text; }
      set { txtClient.Text = value; }
    }

    public bool ConnectToContentSource
    {
      get { return cbConnectToContentSource.Checked; }
    }

    public string Description
    {
      get { return txtDescription.Text; }
      set { txtDescription.Text = value; }
    }

    public string Domain
    {
      get { return txtDomain.Text; }
      set { txtDomain.Text = value; }
    }

    public string ProjectId
    {
      get { return txtProjectId.Text; }
      set { txtProjectId.Text = value; }
    }

    public string ProjectName
    {
      get { return txtProjectName.Text; }
      set { txtProjectName.Text = value; }
    }

    public string Subject
    {
      get { return txtSubject.Text; }
      set { txtSubject.Text = value; }
    }

    /// <summary>
    /// Starts as true from the layout code and is forced to true while ConnectToContentSource is
    /// checked.
    /// </summary>
    public bool RecordDocumentVersion
    {
      get { return cbRecordVersionHistory.Checked; }
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // Assumes the control already sits on a form when it loads, because ParentForm is
      // dereferenced without a check.
      this.ParentForm.FormClosing += (sender, args) => this.formClosingCancellation.Cancel();
    }
    #region IWizardPage Members

    public override string DescriptionLine1
    {
      get { return RentaZoResourceManager.Instance.GetString("CreateSP.WizardHeader.PI1"); }
    }

    public override string DescriptionLine2
    {
      get { return RentaZoResourceManager.Instance.GetString("CreateSP.WizardHeader.PI2"); }
    }

    public override string Title
    {
      get { return RentaZoResourceManager.Instance.GetString("CreateSP.PageTitles.NameAndMetaInfo"); }
    }

    public override bool IsVisible
    {
      get
      {
        return this.Visible;
      }
      set
      {
        this.Visible = value;
      }
    }

    public override void CleanupPage()
    {
    }

    public override void FocusPage()
    {
      this.Focus();
    }

    public override void InitializePage()
    {
    }

    /// <summary>
    /// Runs three checks in order, and the first failure shows a warning and returns false. Only a
    /// completely empty name fails the first check, since whitespace is trimmed only when the box
    /// loses focus.
    /// </summary>
    public override bool ValidatePage()
    {
      if (txtProjectName.Text == String.Empty)
      {
        String cap = RentaZoResourceManager.Instance.GetString("ServerProject.CreateValidationProblemCaption");
        String msg = RentaZoResourceManager.Instance.GetString("ServerProject.NameIsRequired");

        MessageBox.Show(this, msg, cap, MessageBoxButtons.OK, MessageBoxIcon.Warning);

        return false;
      }

      if (TextTools.HasInvalidCharsOrReservedNames(txtProjectName.Text.Trim()))
      {
        string cap = RentaZoResourceManager.Instance.GetString("Project.NewProjectForm.InvalidProjectName.Caption");
        string msg = RentaZoResourceManager.Instance.GetString("Project.NewProjectForm.InvalidProjectName.Text");

        MessageBox.Show(this, msg, cap, MessageBoxButtons.OK, MessageBoxIcon.Warning);

        return false;
      }

      // A null manager, meaning no server address or a failed connection, skips the duplicate
      // check so the page passes.
      var checkProjectManager = this.getProjectManager();

      if (checkProjectManager != null && checkProjectManager.CheckIfProjectExistsWithName(txtProjectName.Text))
      {
        var projectExistsCaption = RentaZoResourceManager.Instance.GetString("Project.NewProjectForm.ProjectAlreadyExists.Caption");
        var projectExistsString = RentaZoResourceManager.Instance.GetString("Project.NewProjectForm.ProjectAlreadyExists.Text");

        // The localized text is a format string whose first placeholder receives the untrimmed
        // project name.
        MessageBox.Show(this, string.Format(projectExistsString, this.txtProjectName.Text), projectExistsCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);

        return false;
      }

      return true;
    }

    #endregion

    /// <summary>
    /// Connecting locks history recording on. Disconnecting unlocks it but also clears it, so a
    /// user who unchecked history, then checked and unchecked the connection, ends with history
    /// off.
    /// </summary>
    private void cbConnectToContentSource_CheckedChanged(object sender, EventArgs e)
    {
      if (cbConnectToContentSource.Checked)
      {
        cbRecordVersionHistory.Enabled = false;
        cbRecordVersionHistory.Checked = true;
        isContentConnected = true;
      }
      else
      {
        cbRecordVersionHistory.Enabled = true;
        cbRecordVersionHistory.Checked = false;
        isContentConnected = false;
      }
    }
    /// <summary>
    /// FilenameFilter.OnKeyDown decides from the key data whether the keystroke is acceptable for a
    /// file name.
    /// </summary>
    private void txtProjectName_KeyDown(object sender, KeyEventArgs e)
    {
      allowKey = FilenameFilter.OnKeyDown(e);
    }

    /// <summary>
    /// The KeyDown result is passed in, so both events together decide whether the character
    /// reaches the box.
    /// </summary>
    private void txtProjectName_KeyPress(object sender, KeyPressEventArgs e)
    {
      allowKey = FilenameFilter.OnKeyPress(allowKey, e);
    }

    private void txtProjectName_Leave(object sender, EventArgs e)
    {
      this.onTextBoxLeave(sender, e);
      // Trimming happens after sanitizing, so whitespace left behind by sanitizing is removed as
      // well.
      txtProjectName.Text = txtProjectName.Text.Trim();
    }

    private void onTextBoxLeave(object sender, EventArgs e)
    {
      // Only TextBox senders are handled; any other sender is ignored.
      if (!(sender is TextBox))
      {
        return;
      }

      TextBox textBox = (TextBox)sender;
      textBox.Text = XmlHelper.SanitizeString(textBox.Text);
    }

    /// <summary>
    /// Returns null for a null or empty address. Any exception from the factory is swallowed and
    /// also yields null, so a server that cannot be reached never blocks validation.
    /// </summary>
    private IServerProjectManager getProjectManager()
    {
      if (string.IsNullOrEmpty(this.serverAddress))
      {
        return null;
      }

      try
      {
        return RemotingObjectFactory.GetServerProjectManager(this.serverAddress, RemotingGuiBehavior.Modal);
      }
      catch
      {
      }

      return null;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        components?.Dispose();
        // The token source is disposed only on an explicit dispose, not from a finalizer.
        formClosingCancellation.Dispose();
      }

      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Builds the fixed layout: the name box is limited to 255 characters, and history recording
    /// starts checked.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new Container();
      this.txtDomain = new TextBox();
      this.lblDomain = new Label();
      this.lblDescription = new Label();
      this.txtDescription = new TextBox();
      this.lblSubject = new Label();
      this.txtProjectId = new TextBox();
      this.lblProjectId = new Label();
      this.txtProjectName = new TextBox();
      this.label9 = new Label();
      this.lblProjectName = new Label();
      this.cbRecordVersionHistory = new CheckBox();
      this.cbConnectToContentSource = new CheckBox();
      this.txtSubject = new TextBox();
      this.txtClient = new TextBox();
      this.lblClient = new Label();
      this.SuspendLayout();
      //
      // txtDomain
      //
      this.txtDomain.Location = new Point(130, 118);
      this.txtDomain.Name = "txtDomain";
      this.txtDomain.Size = new Size(204, 20);
      this.txtDomain.TabIndex = 6;
      //
      // lblDomain
      //
      this.lblDomain.Location = new Point(2, 118);
      this.lblDomain.Name = "lblDomain";
      this.lblDomain.Size = new Size(128, 20);
      this.lblDomain.TabIndex = 5;
      this.lblDomain.Text = "&Domain";
      this.lblDomain.TextAlign = ContentAlignment.MiddleLeft;
      //
      // lblDescription
      //
      this.lblDescription.Location = new Point(2, 146);
      this.lblDescription.Name = "lblDescription";
      this.lblDescription.Size = new Size(128, 40);
      this.lblDescription.TabIndex = 11;
      this.lblDescription.Text = "Desc&ription";
      //
      // txtDescription
      //
      this.txtDescription.Location = new Point(130, 142);
      this.txtDescription.Multiline = true;
      this.txtDescription.Name = "txtDescription";
      this.txtDescription.Size = new Size(544, 44);
      this.txtDescription.TabIndex = 12;
      //
      // lblSubject
      //
      this.lblSubject.Location = new Point(342, 118);
      this.lblSubject.Name = "lblSubject";
      this.lblSubject.Size = new Size(128, 20);
      this.lblSubject.TabIndex = 9;
      this.lblSubject.Text = "S&ubject";
      this.lblSubject.TextAlign = ContentAlignment.MiddleLeft;
      //
      // txtProjectId
      //
      this.txtProjectId.Location = new Point(130, 94);
      this.txtProjectId.Name = "txtProjectId";
      this.txtProjectId.Size = new Size(204, 20);
      this.txtProjectId.TabIndex = 4;
      //
      // lblProjectId
      //
      this.lblProjectId.Location = new Point(2, 94);
      this.lblProjectId.Name = "lblProjectId";
      this.lblProjectId.Size = new Size(128, 20);
      this.lblProjectId.TabIndex = 3;
      this.lblProjectId.Text = "&Project";
      this.lblProjectId.TextAlign = ContentAlignment.MiddleLeft;
      //
      // txtProjectName
      //
      this.txtProjectName.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
      this.txtProjectName.Location = new Point(130, 8);
      this.txtProjectName.MaxLength = 255;
      this.txtProjectName.Name = "txtProjectName";
      this.txtProjectName.Size = new Size(544, 23);
      this.txtProjectName.TabIndex = 1;
      this.txtProjectName.KeyDown += new KeyEventHandler(this.txtProjectName_KeyDown);
      this.txtProjectName.KeyPress += new KeyPressEventHandler(this.txtProjectName_KeyPress);
      this.txtProjectName.Leave += new EventHandler(this.txtProjectName_Leave);
      //
      // label9
      //
      this.label9.BackColor = Color.Transparent;
      this.label9.Dock = DockStyle.Fill;
      this.label9.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
      this.label9.Location = new Point(0, 0);
      this.label9.Name = "label9";
      this.label9.Size = new Size(672, 24);
      this.label9.TabIndex = 0;
      this.label9.Text = "Meta-information";
      this.label9.TextAlign = ContentAlignment.MiddleLeft;
      //
      // lblProjectName
      //
      this.lblProjectName.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
      this.lblProjectName.Location = new Point(2, 9);
      this.lblProjectName.Name = "lblProjectName";
      this.lblProjectName.Size = new Size(128, 20);
      this.lblProjectName.TabIndex = 0;
      this.lblProjectName.Text = "Na&me";
      this.lblProjectName.TextAlign = ContentAlignment.MiddleLeft;
      //
      // cbRecordVersionHistory
      //
      this.cbRecordVersionHistory.AutoSize = true;
      this.cbRecordVersionHistory.Checked = true;
      this.cbRecordVersionHistory.CheckState = CheckState.Checked;
      this.cbRecordVersionHistory.Location = new Point(130, 288);
      this.cbRecordVersionHistory.Name = "cbRecordVersionHistory";
      this.cbRecordVersionHistory.Size = new Size(252, 17);
      this.cbRecordVersionHistory.TabIndex = 13;
      this.cbRecordVersionHistory.Text = "Record version history for translation documents";
      this.cbRecordVersionHistory.UseVisualStyleBackColor = true;
      //
      // cbConnectToContentSource
      //
      this.cbConnectToContentSource.AutoSize = true;
      this.cbConnectToContentSource.Location = new Point(130, 311);
      this.cbConnectToContentSource.Name = "cbConnectToContentSource";
      this.cbConnectToContentSource.Size = new Size(161, 17);
      this.cbConnectToContentSource.TabIndex = 14;
      this.cbConnectToContentSource.Text = "Connect to a content source";
      this.cbConnectToContentSource.UseVisualStyleBackColor = true;
      this.cbConnectToContentSource.CheckedChanged += new EventHandler(this.cbConnectToContentSource_CheckedChanged);
      //
      // txtSubject
      //
      this.txtSubject.Location = new Point(470, 118);
      this.txtSubject.Name = "txtSubject";
      this.txtSubject.Size = new Size(204, 20);
      this.txtSubject.TabIndex = 10;
      //
      // txtClient
      //
      this.txtClient.Location = new Point(470, 94);
      this.txtClient.Name = "txtClient";
      this.txtClient.Size = new Size(204, 20);
      this.txtClient.TabIndex = 8;
      //
      // lblClient
      //
      this.lblClient.Location = new Point(342, 94);
      this.lblClient.Name = "lblClient";
      this.lblClient.Size = new Size(128, 20);
      this.lblClient.TabIndex = 15;
      this.lblClient.Text = "&Client";
      this.lblClient.TextAlign = ContentAlignment.MiddleLeft;
      //
      // NspGeneralInfoControl
      //
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.lblClient);
      this.Controls.Add(this.txtSubject);
      this.Controls.Add(this.txtClient);
      this.Controls.Add(this.cbConnectToContentSource);
      this.Controls.Add(this.cbRecordVersionHistory);
      this.Controls.Add(this.lblProjectName);
      this.Controls.Add(this.txtProjectName);
      this.Controls.Add(this.txtDomain);
      this.Controls.Add(this.lblDomain);
      this.Controls.Add(this.lblDescription);
      this.Controls.Add(this.txtDescription);
      this.Controls.Add(this.lblSubject);
      this.Controls.Add(this.txtProjectId);
      this.Controls.Add(this.lblProjectId);
      this.Name = "NspGeneralInfoControl";
      this.Size = new Size(680, 332);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
