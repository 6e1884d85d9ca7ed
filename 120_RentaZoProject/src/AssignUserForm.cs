/*
 * Shows a dialog for choosing a translator and two reviewers, each with a deadline and a check box
 * that turns the role on or off. The constructor fills each user combo with a sorted copy of the
 * candidate list, topped by a localized "not assigned" entry, and stores which roles are editable
 * and the original per-role user lists. OnLoad replays the three check box handlers so that each
 * row's enabled state follows both its check box and the editable-role limit. Changing a combo's
 * selection shows or hides that row's deadline. Closing with OK can be vetoed when a chosen user
 * already holds another role, and the add/remove users link closes the dialog with Abort.
 */
using RentaZo.Common;
using DesignHelper = RentaZo.Common.DesignHelper;
using RentaZo.Controls;
using RentaZo.Utils.Gui;
using RentaZo.Utils.Gui.CommonControls;
using Bridarix.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.Project
{
  public class AssignUserForm : Form
  {
    private Label lblTranslatorUser;
    private ComboBox cbTranslatorUser;
    private Label lblTranslatorDeadline;
    private ComboBox cbReviewer1User;
    private ComboBox cbReviewer2User;
    private Button btnCancel;
    private Button btnOk;
    private DateTimePicker dtpReviewer1Deadline;
    private DateTimePicker dtpTranslatorDeadline;
    private DateTimePicker dtpReviewer2Deadline;
    private Button btnHelp;
    private CheckBox cbTranslator;
    private Label lblReviewer1Deadline;
    private CheckBox cbReviewer1;
    private Label lblReviewer1User;
    private Label lblReviewer2Deadline;
    private CheckBox cbReviewer2;
    private Label lblReviewer2User;
    private HorizontalLine horizontalLine1;
    private LinkLabelEx llAddRemoveUsers;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Resource key, not display text: its localized string is the first item of every user combo,
    /// and the name getters turn it back into null.
    /// </summary>
    const string notAssigned = "Project.AssignUserForm.notAssigned";
    const string sameUserInMultipleRole = "ServerProject.SameUserInMultipleRoles.Message";

    /// <summary>
    /// When true, the combos become editable drop-downs and the name setters accept names that are
    /// not in the list; otherwise a setter silently ignores an unknown name.
    /// </summary>
    public bool AllowAdd { get; private set; }

    public bool AllowChangeDeadline { get; private set; }

    public bool TranslatorChecked { get { return cbTranslator.Checked; } set { cbTranslator.Checked = value; } }

    public bool Reviewer1Checked { get { return cbReviewer1.Checked; } set { cbReviewer1.Checked = value; } }

    public bool Reviewer2Checked { get { return cbReviewer2.Checked; } set { cbReviewer2.Checked = value; } }

    public string TranslatorName
    {
      // Returns null when the placeholder is selected, so callers never see the localized "not
      // assigned" text as a user name.
      get { return (cbTranslatorUser.Text == RentaZoResourceManager.Instance.GetString(notAssigned)) ? null : cbTranslatorUser.Text; }
      set { if (AllowAdd || cbTranslatorUser.Items.Contains(value))  cbTranslatorUser.Text = value;}
    }

    public string Reviewer1Name
    {
      get { return (cbReviewer1User.Text == RentaZoResourceManager.Instance.GetString(notAssigned)) ? null : cbReviewer1User.Text; }
      set { if (AllowAdd || cbReviewer1User.Items.Contains(value)) cbReviewer1User.Text = value; }
    }

    public string Reviewer2Name
    {
      get { return (cbReviewer2User.Text == RentaZoResourceManager.Instance.GetString(notAssigned)) ? null : cbReviewer2User.Text; }
      set { if (AllowAdd || cbReviewer2User.Items.Contains(value)) cbReviewer2User.Text = value; }
    }

    public DateTime TranslationDeadline
    {
      get { return this.dtpTranslatorDeadline.Value; }
      set { this.dtpTranslatorDeadline.Value = value; }
    }
    public DateTime Reviewer1Deadline
    {
      get { return this.dtpReviewer1Deadline.Value; }
      set { this.dtpReviewer1Deadline.Value = value; }
    }
    public DateTime Reviewer2Deadline
    {
      get { return this.dtpReviewer2Deadline.Value; }
      set { this.dtpReviewer2Deadline.Value = value; }
    }
    /// <summary>
    /// Limits which roles may be edited: 1000 leaves only the translator row, 2000 adds reviewer 1,
    /// and 3000 allows all three. Any other value leaves both reviewer rows disabled once OnLoad
    /// has run, because the CheckedChanged handlers enable them only for 2000 or 3000.
    /// </summary>
    private ushort maxEditableAssignmentRole;
    /// <summary>
    /// When true, the add/remove users link is shown and FormClosing checks the chosen users
    /// against the original role lists.
    /// </summary>
    private bool checkUserAssignemnts;

    /// <summary>
    /// Original users per role, used only by FormClosing; any of them may be null, which skips that
    /// comparison.
    /// </summary>
    List<String> originalTranslators;
    List<String> originalReviewers1;
    List<String> originalReviewers2;

    /// <summary>
    /// The three candidate lists are changed in place: the current assignee is added if missing,
    /// the list is sorted, and the placeholder is inserted at index 0. For example, translators
    /// ["Zoe","Ann"] with translator "Bob" becomes [placeholder,"Ann","Bob","Zoe"], and a copy of
    /// that list is bound to the combo.
    /// </summary>
    public AssignUserForm(List<string> translators, string translator, DateTime? trDeadline, List<string> origTr,
      List<string> reviewer1s, string reviewer1, DateTime? r1Deadline, List<string> origR1,
      List<string> reviewer2s, string reviewer2, DateTime? r2Deadline, List<string> origR2,
      bool showDeadline, ushort maxEditableAssignmentRole, bool canAddUser, bool checkUserAssignments)
    {
      InitializeComponent();

      // In the designer, only the layout is built; the localization and data binding below need a
      // running application.
      if (DesignHelper.IsDesigning())
        return;

      ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
      AllowAdd = canAddUser;
      AllowChangeDeadline = showDeadline;
      this.maxEditableAssignmentRole = maxEditableAssignmentRole;
      this.checkUserAssignemnts= checkUserAssignments;
      // Combines the culture's short date and short time patterns, so deadlines show a time too.
      // This replaces the Short format set by InitializeComponent.
      string culturePattern = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
      this.dtpTranslatorDeadline.Format = DateTimePickerFormat.Custom;
      this.dtpTranslatorDeadline.CustomFormat = culturePattern;
      this.dtpReviewer1Deadline.Format = DateTimePickerFormat.Custom;
      this.dtpReviewer1Deadline.CustomFormat = culturePattern;
      this.dtpReviewer2Deadline.Format = DateTimePickerFormat.Custom;
      this.dtpReviewer2Deadline.CustomFormat = culturePattern;

      this.originalTranslators = origTr;
      this.originalReviewers1 = origR1;
      this.originalReviewers2 = origR2;

      // A null deadline leaves the picker at its default value. A given value must lie within the
      // picker's MinDate and MaxDate, or the assignment throws.
      if (trDeadline != null)
        this.dtpTranslatorDeadline.Value = trDeadline.Value;
      if (r1Deadline != null)
        this.dtpReviewer1Deadline.Value = r1Deadline.Value;
      if (r2Deadline != null)
        this.dtpReviewer2Deadline.Value = r2Deadline.Value;

      // Adding the current assignee keeps a user who is no longer a candidate selectable, so the
      // current assignment is not lost.
      if (!string.IsNullOrEmpty(translator))
      {
        if (!translators.Contains(translator))
          translators.Add(translator);
      }
      translators.Sort();
      translators.Insert(0, RentaZoResourceManager.Instance.GetString(notAssigned));
      this.cbTranslatorUser.DataSource = new List<string>(translators);

      if (!string.IsNullOrEmpty(reviewer1))
      {
        if (!reviewer1s.Contains(reviewer1))
          reviewer1s.Add(reviewer1);
      }
      reviewer1s.Sort();
      reviewer1s.Insert(0, RentaZoResourceManager.Instance.GetString(notAssigned));
      this.cbReviewer1User.DataSource = new List<string>(reviewer1s);

      if (!string.IsNullOrEmpty(reviewer2))
      {
        if (!reviewer2s.Contains(reviewer2))
          reviewer2s.Add(reviewer2);
      }
      reviewer2s.Sort();
      reviewer2s.Insert(0, RentaZoResourceManager.Instance.GetString(notAssigned));
      this.cbReviewer2User.DataSource = new List<string>(reviewer2s);

      // A null assignee selects the placeholder, which also hides that row's deadline through
      // cb_SelectedValueChanged.
      this.cbTranslatorUser.SelectedItem = translator ?? RentaZoResourceManager.Instance.GetString(notAssigned);
      this.cbReviewer1User.SelectedItem = reviewer1 ?? RentaZoResourceManager.Instance.GetString(notAssigned);
      this.cbReviewer2User.SelectedItem = reviewer2 ?? RentaZoResourceManager.Instance.GetString(notAssigned);

      // DropDown allows typing a new name, while DropDownList restricts the choice to the listed
      // users.
      ComboBoxStyle newStyle = AllowAdd ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;

      this.cbTranslatorUser.DropDownStyle = newStyle;
      this.cbReviewer1User.DropDownStyle = newStyle;
      this.cbReviewer2User.DropDownStyle = newStyle;

      // This early disabling is overwritten in OnLoad by the CheckedChanged handlers, which apply
      // the same role limits.
      if (maxEditableAssignmentRole == 1000)
      {
        this.cbReviewer1User.Enabled = this.cbReviewer2User.Enabled = false;
      }
      else if (maxEditableAssignmentRole == 2000)
      {
        this.cbReviewer2User.Enabled = false;
      }

      llAddRemoveUsers.Visible = checkUserAssignemnts;

    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad (e);
      // The handlers read no arguments, so nulls are enough. Calling them here applies the role
      // limits and any check box states set by the caller after construction.
      this.cbTranslator_CheckedChanged(null, null);
      this.cbReviewer1_CheckedChanged(null, null);
      this.cbReviewer2_CheckedChanged(null, null);
    }

    private void cb_SelectedValueChanged(object sender, EventArgs e)
    {
      // One handler serves all three combos, so the sender picks the row. The deadline is shown
      // only when deadlines may be changed and a real user, not the placeholder, is selected.
      bool showDeadlines = this.AllowChangeDeadline && (((ComboBox)sender).Text != RentaZoResourceManager.Instance.GetString(notAssigned));
      if (sender == this.cbTranslatorUser)
        this.dtpTranslatorDeadline.Visible = this.lblTranslatorDeadline.Visible = showDeadlines;
      else if (sender == this.cbReviewer1User)
        this.dtpReviewer1Deadline.Visible = this.lblReviewer1Deadline.Visible = showDeadlines;
      else if (sender == this.cbReviewer2User)
        this.dtpReviewer2Deadline.Visible = this.lblReviewer2Deadline.Visible = showDeadlines;
    }

    private void btnHelp_Click(object sender, EventArgs e)
    {
      HelpHelper.ShowHelp("Assign-selected-documents-local.html");
    }

    /// <summary>
    /// KeyPreview is set in InitializeComponent, so F1 reaches the form even when a child control
    /// has focus.
    /// </summary>
    private void AssignUserForm_KeyDown(object sender, KeyEventArgs e)
    {
      if( e.KeyData == Keys.F1 )
        btnHelp_Click(null, null);
    }

    private void AssignUserForm_Load(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// The translator row has no role limit: it is fully enabled whenever its box is checked.
    /// </summary>
    private void cbTranslator_CheckedChanged(object sender, EventArgs e)
    {
      if (cbTranslator.Checked == false)
      {
        this.lblTranslatorUser.Enabled = this.cbTranslatorUser.Enabled = this.lblTranslatorDeadline.Enabled = this.dtpTranslatorDeadline.Enabled = false;
      }
      else
      {
        this.lblTranslatorUser.Enabled = this.cbTranslatorUser.Enabled = this.lblTranslatorDeadline.Enabled = this.dtpTranslatorDeadline.Enabled = true;
      }
    }

    private void cbReviewer1_CheckedChanged(object sender, EventArgs e)
    {
      if (cbReviewer1.Checked == false)
      {
        this.lblReviewer1User.Enabled = this.cbReviewer1User.Enabled = this.lblReviewer1Deadline.Enabled = this.dtpReviewer1Deadline.Enabled = false;
      }
      else
      {
        // Reviewer 1 may be edited only when the limit is 2000 or 3000; at 1000 the row stays
        // disabled even if checked.
        bool enabled = (maxEditableAssignmentRole == 2000 || maxEditableAssignmentRole == 3000);
        this.lblReviewer1User.Enabled = this.cbReviewer1User.Enabled = this.lblReviewer1Deadline.Enabled = this.dtpReviewer1Deadline.Enabled = enabled;
      }
    }

    private void cbReviewer2_CheckedChanged(object sender, EventArgs e)
    {
      if (cbReviewer2.Checked == false)
      {
        this.lblReviewer2User.Enabled = this.cbReviewer2User.Enabled = this.lblReviewer2Deadline.Enabled = this.dtpReviewer2Deadline.Enabled = false;
      }
      else
      {
        // Reviewer 2 may be edited only when the limit is 3000.
        bool enabled = (maxEditableAssignmentRole == 3000);
        this.lblReviewer2User.Enabled = this.cbReviewer2User.Enabled = this.lblReviewer2Deadline.Enabled = this.dtpReviewer2Deadline.Enabled = enabled;
      }
    }

    /// <summary>
    /// Each checked role with a real user is compared against the other two roles' original lists,
    /// not against the other combos' current choices. The first conflict shows an error and sets
    /// e.Cancel, so the dialog stays open. For example, translator "Ann" with "Ann" in
    /// originalReviewers1 blocks OK. A null name from the placeholder skips its check.
    /// </summary>
    private void AssignUserForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      if (checkUserAssignemnts && DialogResult == DialogResult.OK)
      {
        if (this.TranslatorChecked)
        {
          if (!String.IsNullOrEmpty(this.TranslatorName))
          {
            if ((this.originalReviewers1 != null && originalReviewers1.Contains(this.TranslatorName)) ||
                (this.originalReviewers2 != null && originalReviewers2.Contains(this.TranslatorName))
               )
            {
              string message1 = RentaZoResourceManager.Instance.GetString(sameUserInMultipleRole);
              MessageBox.Show(this, message1, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
              e.Cancel = true;
              return;
            }
          }
        }

        if (this.Reviewer1Checked)
        {
          if (!String.IsNullOrEmpty(this.Reviewer1Name))
          {
            if ((this.originalTranslators != null && originalTranslators.Contains(this.Reviewer1Name)) ||
                (this.originalReviewers2 != null && originalReviewers2.Contains(this.Reviewer1Name))
               )
            {
              string message1 = RentaZoResourceManager.Instance.GetString(sameUserInMultipleRole);
              MessageBox.Show(this, message1, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
              e.Cancel = true;
              return;
            }
          }
        }

        if (this.Reviewer2Checked)
        {
          if (!String.IsNullOrEmpty(this.Reviewer2Name))
          {
            if ((this.originalTranslators != null && originalTranslators.Contains(this.Reviewer2Name)) ||
                (this.originalReviewers1 != null && originalReviewers1.Contains(this.Reviewer2Name))
               )
            {
              string message1 = RentaZoResourceManager.Instance.GetString(sameUserInMultipleRole);
              MessageBox.Show(this, message1, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
              e.Cancel = true;
              return;
            }
          }
        }
      }
    }

    private void llAddRemoveUsers_Click(object sender, EventArgs e)
    {
      // Abort is distinct from the OK and Cancel results of the two buttons. FormClosing runs its
      // checks only for OK, so this close is never vetoed.
      DialogResult = DialogResult.Abort;
      Close();
    }
    #region Windows Form Designer generated code
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    /// <summary>
    /// All three role check boxes start checked. Their CheckedChanged handlers are attached only
    /// after Checked is set, so these handlers do not fire here.
    /// </summary>
    private void InitializeComponent()
    {
      this.dtpTranslatorDeadline = new System.Windows.Forms.DateTimePicker();
      this.cbTranslatorUser = new System.Windows.Forms.ComboBox();
      this.lblTranslatorDeadline = new System.Windows.Forms.Label();
      this.lblTranslatorUser = new System.Windows.Forms.Label();
      this.dtpReviewer1Deadline = new System.Windows.Forms.DateTimePicker();
      this.cbReviewer1User = new System.Windows.Forms.ComboBox();
      this.dtpReviewer2Deadline = new System.Windows.Forms.DateTimePicker();
      this.cbReviewer2User = new System.Windows.Forms.ComboBox();
      this.btnCancel = new System.Windows.Forms.Button();
      this.btnOk = new System.Windows.Forms.Button();
      this.btnHelp = new System.Windows.Forms.Button();
      this.cbTranslator = new System.Windows.Forms.CheckBox();
      this.lblReviewer1Deadline = new System.Windows.Forms.Label();
      this.cbReviewer1 = new System.Windows.Forms.CheckBox();
      this.lblReviewer1User = new System.Windows.Forms.Label();
      this.lblReviewer2Deadline = new System.Windows.Forms.Label();
      this.cbReviewer2 = new System.Windows.Forms.CheckBox();
      this.lblReviewer2User = new System.Windows.Forms.Label();
      this.llAddRemoveUsers = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
      this.horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
      this.SuspendLayout();
      // 
      // dtpTranslatorDeadline
      // 
      this.dtpTranslatorDeadline.Format = System.Windows.Forms.DateTimePickerFormat.Short;
      this.dtpTranslatorDeadline.Location = new System.Drawing.Point(344, 32);
      this.dtpTranslatorDeadline.MinDate = new System.DateTime(2008, 1, 1, 0, 0, 0, 0);
      this.dtpTranslatorDeadline.Name = "dtpTranslatorDeadline";
      this.dtpTranslatorDeadline.Size = new System.Drawing.Size(132, 20);
      this.dtpTranslatorDeadline.TabIndex = 4;
      // 
      // cbTranslatorUser
      // 
      this.cbTranslatorUser.FormattingEnabled = true;
      this.cbTranslatorUser.Location = new System.Drawing.Point(112, 32);
      this.cbTranslatorUser.Name = "cbTranslatorUser";
      this.cbTranslatorUser.Size = new System.Drawing.Size(132, 21);
      this.cbTranslatorUser.TabIndex = 2;
      this.cbTranslatorUser.SelectedValueChanged += new System.EventHandler(this.cb_SelectedValueChanged);
      // 
      // lblTranslatorDeadline
      // 
      this.lblTranslatorDeadline.Location = new System.Drawing.Point(256, 32);
      this.lblTranslatorDeadline.Name = "lblTranslatorDeadline";
      this.lblTranslatorDeadline.Size = new System.Drawing.Size(88, 20);
      this.lblTranslatorDeadline.TabIndex = 3;
      this.lblTranslatorDeadline.Text = "Deadline";
      this.lblTranslatorDeadline.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // lblTranslatorUser
      // 
      this.lblTranslatorUser.Location = new System.Drawing.Point(24, 32);
      this.lblTranslatorUser.Name = "lblTranslatorUser";
      this.lblTranslatorUser.Size = new System.Drawing.Size(88, 20);
      this.lblTranslatorUser.TabIndex = 1;
      this.lblTranslatorUser.Text = "User";
      this.lblTranslatorUser.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // dtpReviewer1Deadline
      // 
      this.dtpReviewer1Deadline.Format = System.Windows.Forms.DateTimePickerFormat.Short;
      this.dtpReviewer1Deadline.Location = new System.Drawing.Point(344, 84);
      this.dtpReviewer1Deadline.MinDate = new System.DateTime(2008, 1, 1, 0, 0, 0, 0);
      this.dtpReviewer1Deadline.Name = "dtpReviewer1Deadline";
      this.dtpReviewer1Deadline.Size = new System.Drawing.Size(132, 20);
      this.dtpReviewer1Deadline.TabIndex = 9;
      // 
      // cbReviewer1User
      // 
      this.cbReviewer1User.FormattingEnabled = true;
      this.cbReviewer1User.Location = new System.Drawing.Point(112, 84);
      this.cbReviewer1User.Name = "cbReviewer1User";
      this.cbReviewer1User.Size = new System.Drawing.Size(132, 21);
      this.cbReviewer1User.TabIndex = 7;
      this.cbReviewer1User.SelectedValueChanged += new System.EventHandler(this.cb_SelectedValueChanged);
      // 
      // dtpReviewer2Deadline
      // 
      this.dtpReviewer2Deadline.Format = System.Windows.Forms.DateTimePickerFormat.Short;
      this.dtpReviewer2Deadline.Location = new System.Drawing.Point(344, 136);
      this.dtpReviewer2Deadline.MinDate = new System.DateTime(2008, 1, 1, 0, 0, 0, 0);
      this.dtpReviewer2Deadline.Name = "dtpReviewer2Deadline";
      this.dtpReviewer2Deadline.Size = new System.Drawing.Size(132, 20);
      this.dtpReviewer2Deadline.TabIndex = 14;
      // 
      // cbReviewer2User
      // 
      this.cbReviewer2User.FormattingEnabled = true;
      this.cbReviewer2User.Location = new System.Drawing.Point(112, 136);
      this.cbReviewer2User.Name = "cbReviewer2User";
      this.cbReviewer2User.Size = new System.Drawing.Size(132, 21);
      this.cbReviewer2User.TabIndex = 12;
      this.cbReviewer2User.SelectedValueChanged += new System.EventHandler(this.cb_SelectedValueChanged);
      // 
      // btnCancel
      // 
      this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(296, 180);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(88, 23);
      this.btnCancel.TabIndex = 19;
      this.btnCancel.Text = "&Cancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      // 
      // btnOk
      // 
      this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOk.Location = new System.Drawing.Point(204, 180);
      this.btnOk.Name = "btnOk";
      this.btnOk.Size = new System.Drawing.Size(88, 23);
      this.btnOk.TabIndex = 18;
      this.btnOk.Text = "&OK";
      this.btnOk.UseVisualStyleBackColor = true;
      // 
      // btnHelp
      // 
      this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnHelp.Location = new System.Drawing.Point(388, 180);
      this.btnHelp.Name = "btnHelp";
      this.btnHelp.Size = new System.Drawing.Size(88, 23);
      this.btnHelp.TabIndex = 20;
      this.btnHelp.Text = "&Help";
      this.btnHelp.UseVisualStyleBackColor = true;
      this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
      // 
      // cbTranslator
      // 
      this.cbTranslator.Checked = true;
      this.cbTranslator.CheckState = System.Windows.Forms.CheckState.Checked;
      this.cbTranslator.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.cbTranslator.Location = new System.Drawing.Point(8, 8);
      this.cbTranslator.Name = "cbTranslator";
      this.cbTranslator.Size = new System.Drawing.Size(468, 24);
      this.cbTranslator.TabIndex = 0;
      this.cbTranslator.Text = "&Translator";
      this.cbTranslator.UseVisualStyleBackColor = true;
      this.cbTranslator.CheckedChanged += new System.EventHandler(this.cbTranslator_CheckedChanged);
      // 
      // lblReviewer1Deadline
      // 
      this.lblReviewer1Deadline.Location = new System.Drawing.Point(256, 84);
      this.lblReviewer1Deadline.Name = "lblReviewer1Deadline";
      this.lblReviewer1Deadline.Size = new System.Drawing.Size(88, 20);
      this.lblReviewer1Deadline.TabIndex = 8;
      this.lblReviewer1Deadline.Text = "Deadline";
      this.lblReviewer1Deadline.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // cbReviewer1
      // 
      this.cbReviewer1.Checked = true;
      this.cbReviewer1.CheckState = System.Windows.Forms.CheckState.Checked;
      this.cbReviewer1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.cbReviewer1.Location = new System.Drawing.Point(8, 60);
      this.cbReviewer1.Name = "cbReviewer1";
      this.cbReviewer1.Size = new System.Drawing.Size(468, 24);
      this.cbReviewer1.TabIndex = 5;
      this.cbReviewer1.Text = "Reviewer &1";
      this.cbReviewer1.UseVisualStyleBackColor = true;
      this.cbReviewer1.CheckedChanged += new System.EventHandler(this.cbReviewer1_CheckedChanged);
      // 
      // lblReviewer1User
      // 
      this.lblReviewer1User.Location = new System.Drawing.Point(24, 84);
      this.lblReviewer1User.Name = "lblReviewer1User";
      this.lblReviewer1User.Size = new System.Drawing.Size(88, 20);
      this.lblReviewer1User.TabIndex = 6;
      this.lblReviewer1User.Text = "User";
      this.lblReviewer1User.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // lblReviewer2Deadline
      // 
      this.lblReviewer2Deadline.Location = new System.Drawing.Point(256, 136);
      this.lblReviewer2Deadline.Name = "lblReviewer2Deadline";
      this.lblReviewer2Deadline.Size = new System.Drawing.Size(88, 20);
      this.lblReviewer2Deadline.TabIndex = 13;
      this.lblReviewer2Deadline.Text = "Deadline";
      this.lblReviewer2Deadline.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // cbReviewer2
      // 
      this.cbReviewer2.Checked = true;
      this.cbReviewer2.CheckState = System.Windows.Forms.CheckState.Checked;
      this.cbReviewer2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.cbReviewer2.Location = new System.Drawing.Point(8, 112);
      this.cbReviewer2.Name = "cbReviewer2";
      this.cbReviewer2.Size = new System.Drawing.Size(468, 24);
      this.cbReviewer2.TabIndex = 10;
      this.cbReviewer2.Text = "Reviewer &2";
      this.cbReviewer2.UseVisualStyleBackColor = true;
      this.cbReviewer2.CheckedChanged += new System.EventHandler(this.cbReviewer2_CheckedChanged);
      // 
      // lblReviewer2User
      // 
      this.lblReviewer2User.Location = new System.Drawing.Point(24, 136);
      this.lblReviewer2User.Name = "lblReviewer2User";
      this.lblReviewer2User.Size = new System.Drawing.Size(88, 20);
      this.lblReviewer2User.TabIndex = 11;
      this.lblReviewer2User.Text = "User";
      this.lblReviewer2User.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // llAddRemoveUsers
      // 
      this.llAddRemoveUsers.Font = new System.Drawing.Font("Verdana", 8.25F);
      this.llAddRemoveUsers.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
      this.llAddRemoveUsers.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
      this.llAddRemoveUsers.Location = new System.Drawing.Point(4, 180);
      this.llAddRemoveUsers.Name = "llAddRemoveUsers";
      this.llAddRemoveUsers.Size = new System.Drawing.Size(200, 32);
      this.llAddRemoveUsers.TabIndex = 17;
      this.llAddRemoveUsers.TabStop = true;
      this.llAddRemoveUsers.Text = "Add/remove &users";
      this.llAddRemoveUsers.Click += new System.EventHandler(this.llAddRemoveUsers_Click);
      // 
      // horizontalLine1
      // 
      this.horizontalLine1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.horizontalLine1.Location = new System.Drawing.Point(4, 164);
      this.horizontalLine1.Name = "horizontalLine1";
      this.horizontalLine1.Size = new System.Drawing.Size(480, 8);
      this.horizontalLine1.TabIndex = 15;
      // 
      // AssignUserForm
      // 
      this.AcceptButton = this.btnOk;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(486, 215);
      this.Controls.Add(this.llAddRemoveUsers);
      this.Controls.Add(this.horizontalLine1);
      this.Controls.Add(this.dtpReviewer2Deadline);
      this.Controls.Add(this.lblReviewer2Deadline);
      this.Controls.Add(this.cbReviewer2User);
      this.Controls.Add(this.cbReviewer2);
      this.Controls.Add(this.lblReviewer2User);
      this.Controls.Add(this.dtpReviewer1Deadline);
      this.Controls.Add(this.lblReviewer1Deadline);
      this.Controls.Add(this.cbReviewer1User);
      this.Controls.Add(this.cbReviewer1);
      this.Controls.Add(this.lblReviewer1User);
      this.Controls.Add(this.dtpTranslatorDeadline);
      this.Controls.Add(this.btnHelp);
      this.Controls.Add(this.cbTranslatorUser);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOk);
      this.Controls.Add(this.lblTranslatorDeadline);
      this.Controls.Add(this.cbTranslator);
      this.Controls.Add(this.lblTranslatorUser);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.KeyPreview = true;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "AssignUserForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.Text = "Assign selected documents to users";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AssignUserForm_FormClosing);
      this.Load += new System.EventHandler(this.AssignUserForm_Load);
      this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AssignUserForm_KeyDown);
      this.ResumeLayout(false);

    }
    #endregion
  }
}
