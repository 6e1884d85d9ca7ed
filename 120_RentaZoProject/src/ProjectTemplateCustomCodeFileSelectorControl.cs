/*
 * A WinForms user control edits a shared CustomCodeExecutionSettings object: the files that go
 * with the custom code, the command or tool id, the command-line arguments and the timeout.
 * Initialize must run first. It wraps the settings in a FileContentHandler, which holds file
 * additions and removals until SaveFiles commits them. It then fills the controls while the
 * initializing flag keeps their change handlers from writing back. After that, edits in the
 * command box, placeholder editor and timeout box go straight into the settings, and the
 * full-command preview is rebuilt from them. SwitchModeRegisteredTools changes the layout for a
 * registered tool, and SetSelectedTool then supplies the tool's id and description.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Security;
using RentaZo.TranslationEnvironment.ProjectTemplate;

#endregion

namespace RentaZo.Project
{
  public class ProjectTemplateCustomCodeFileSelectorControl : UserControl
  {
    #region Members

    /// <summary>
    /// True only while Initialize pushes settings into the controls, so the change handlers do not
    /// copy those values back into executionSettings.
    /// </summary>
    private bool initializing;
    /// <summary>
    /// Set by SwitchModeRegisteredTools and never cleared. While true, the command name is not
    /// filled in or cleared from the file list, and updateFullCommand leaves the preview showing
    /// the tool description.
    /// </summary>
    private bool fixedToolIsUsed;
    private CustomCodeExecutionSettings executionSettings;
    private List<PlaceholderDescriptor> availablePlaceholders = new List<PlaceholderDescriptor>();
    /// <summary>
    /// Recreated on every Initialize after the previous one is disposed. The current one is
    /// disposed when the parent form closes.
    /// </summary>
    private CustomCodeExecutionSettings.FileContentHandler filesContentEditor;
    private ProjectTemplateData templateData;
    /// <summary>
    /// Gates the add, delete and set-as-command buttons in updateButtonStates.
    /// </summary>
    private bool userIsAdmin;
    private string serverUrl;
    /// <summary>
    /// Queried at click time to decide which data input and output placeholders are inserted by
    /// default and checked for before a test run.
    /// </summary>
    private Func<bool> shouldHaveInput;
    private Func<bool> shouldHaveOutput;
    /// <summary>
    /// Keeps the FormClosed handler from being attached more than once when Initialize runs
    /// repeatedly.
    /// </summary>
    private bool subscribedToParentFormClosed;

    #endregion

    #region Designer members

    private IContainer components = null;
    private TableLayoutPanel tlpCustomCodeExecutionSettingsControl;
    private Label lSelectFiles;
    private ListBox lbFileList;
    private Button btnAddFiles;
    private Button btnDelete;
    private Button btnSetAsCommand;
    private Label lCommandName;
    private Label lCommandLineArguments;
    private TextBox tbCommandName;
    private Label lFullCommand;
    private TextBox tbFullCommand;
    private Label lTimeout;
    private NumericUpDown nudTimeout;
    private PlaceholderControl phcCommandLineArguments;
    private Button btnTest;

    #endregion

    #region Events

    /// <summary>
    /// Raised after every command-name text change, including the one Initialize causes.
    /// </summary>
    public event EventHandler CommandNameChanged;

    #endregion

    #region Constructor

    public ProjectTemplateCustomCodeFileSelectorControl()
    {
      InitializeComponent();

      // In the designer, texts are not localized.
      if (Bridarix.Utils.DesignHelper.IsDesigning())
      {
        return;
      }

      ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
    }

    #endregion

    #region Public functions

    public void Initialize(CustomCodeExecutionSettings executionSettings,
      ProjectTemplateData templateData,
      string serverUrl,
      Func<bool> shouldHaveInput,
      Func<bool> shouldHaveOutput)
    {
      this.filesContentEditor?.Dispose();

      this.executionSettings = executionSettings;
      this.filesContentEditor = new CustomCodeExecutionSettings.FileContentHandler(executionSettings);
      this.templateData = templateData;
      this.serverUrl = serverUrl;
      this.shouldHaveInput = shouldHaveInput;
      this.shouldHaveOutput = shouldHaveOutput;
      // Editing rights are granted for a local computer URL or when the session validates the
      // admin role for that server.
      this.userIsAdmin = Defines.IsMyComputerUrl(serverUrl) || ClientSessionManager.Instance.ValidateRoleUI(serverUrl, false, Role.Admin);

      // The flag must be set before the controls are assigned. Otherwise their TextChanged and
      // ValueChanged handlers would write the values straight back into the settings.
      this.initializing = true;
      this.updateFileList();
      this.tbCommandName.Text = executionSettings.CommandOrToolId;
      this.phcCommandLineArguments.Text = executionSettings.CommandLineArguments;
      this.nudTimeout.Value = executionSettings.Timeout;
      // Uses the list held at this moment, so AvailablePlaceholders should be assigned before
      // Initialize.
      this.phcCommandLineArguments.Initialize(executionSettings.CommandLineArguments, this.availablePlaceholders);
      this.initializing = false;

      // ParentForm is dereferenced here, so the control must already sit on a form when Initialize
      // is called.
      if (!this.subscribedToParentFormClosed)
      {
        this.ParentForm.FormClosed += (_, __) =>
        {
          this.filesContentEditor?.Dispose();
        };

        this.subscribedToParentFormClosed = true;
      }
    }

    public void SwitchModeRegisteredTools()
    {
      this.fixedToolIsUsed = true;
      this.lCommandName.Visible = false;
      this.tbCommandName.Visible = false;
      this.btnSetAsCommand.Visible = false;

      // The command-name row is removed, and the arguments label and editor are re-added spanning
      // the table.
      this.tlpCustomCodeExecutionSettingsControl.Controls.Remove(this.lCommandName);
      this.tlpCustomCodeExecutionSettingsControl.Controls.Remove(this.tbCommandName);
      this.tlpCustomCodeExecutionSettingsControl.Controls.Remove(this.lCommandLineArguments);
      this.tlpCustomCodeExecutionSettingsControl.Controls.Remove(this.phcCommandLineArguments);

      this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.lCommandLineArguments, 2, 4);
      this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.phcCommandLineArguments, 2, 5);

      this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.lCommandLineArguments, 4);
      this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.phcCommandLineArguments, 4);

      this.lFullCommand.Text = RentaZoResourceManager.Instance.GetString("ProjectTemplateCustomCodeFileSelectorControl.AllowedTool.UsageOfScript");
      this.lSelectFiles.Text = RentaZoResourceManager.Instance.GetString("ProjectTemplateCustomCodeFileSelectorControl.AllowedTool.SelectAdditionalFiles");
    }

    public void SetSelectedTool(CustomCodeToolInfo tool)
    {
      // Requires a prior Initialize, since executionSettings is written directly.
      this.executionSettings.CommandOrToolId = tool.Id;
      this.tbFullCommand.Text = tool.Description;
      // Existing arguments are kept. The tool's sample arguments are used only when the saved
      // arguments are empty.
      this.phcCommandLineArguments.Initialize(string.IsNullOrEmpty(this.executionSettings?.CommandLineArguments) ? tool.SampleArguments : this.executionSettings.CommandLineArguments, this.availablePlaceholders);

      this.updateTestButtonState();
    }
    #endregion

    #region Public properties

    /// <summary>
    /// Write-only, and hidden from the designer and its serialization.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool ShowTestButton
    {
      set { this.btnTest.Visible = value; }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public List<PlaceholderDescriptor> AvailablePlaceholders { set { this.availablePlaceholders = value; } }

    #endregion

    #region Event handlers

    private void btnAddFiles_Click(object sender, EventArgs e)
    {
      using (var openFileDialog = new OpenFileDialog())
      {
        openFileDialog.Multiselect = true;
        if (openFileDialog.ShowDialog(this.ParentForm) == DialogResult.OK)
        {
          try
          {
            var progressForm = new DelayedProgressForm(RentaZoResourceManager.Instance.GetString("ProjectTemplateCustomCodeFileSelectorControl.AddingFiles"));
            // Files whose lowercased name is already in FileNames are skipped. For example,
            // picking "C:\x\Run.BAT" is ignored when "run.bat" is listed.
            progressForm.Do(() => this.filesContentEditor.AddFiles(openFileDialog.FileNames.Where(f => !this.executionSettings.FileNames.Contains(Path.GetFileName(f).ToLower())).ToList()));
          }
          catch (OutOfMemoryException)
          {
            // A too-large file surfaces as OutOfMemoryException. The method shows an error and
            // returns before refreshing the list or defaulting the command.
            var caption = RentaZoResourceManager.Instance.GetString("ProjectTemplateCustomCodeFileSelectorControl.TooLargeFile.Caption");
            var text = RentaZoResourceManager.Instance.GetString("ProjectTemplateCustomCodeFileSelectorControl.TooLargeFile.Text");
            MessageBox.Show(this.ParentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);

            return;
          }

          this.updateFileList();
          // The command name is auto-picked only for free commands and only when none is set yet.
          if (!this.fixedToolIsUsed && string.IsNullOrEmpty(this.tbCommandName.Text))
          {
            if (this.executionSettings.FileNames.Count == 1)
            {
              this.tbCommandName.Text = this.executionSettings.FileNames[0];
            }
            else
            {
              var executables = new List<string>();

              foreach (var s in executionSettings.FileNames)
              {
                // A file counts as executable when its extension appears in the
                // semicolon-separated PATHEXT variable, compared case-insensitively.
                if (!string.IsNullOrEmpty(Path.GetExtension(s)) && Environment.GetEnvironmentVariable("PATHEXT").Split(';').Contains(Path.GetExtension(s), StringComparer.InvariantCultureIgnoreCase))
                {
                  executables.Add(s);
                }
              }

              if (executables.Count == 1)
              {
                this.tbCommandName.Text = executables[0];
              }
              else if (executables.Count > 1)
              {
                // For example, with "b.cmd", "a.exe" and "data.txt", both executables qualify and
                // "a.exe" wins after sorting. With no executable, the first listed file is used.
                executables.Sort();
                this.tbCommandName.Text = executables[0];
              }
              else
              {
                this.tbCommandName.Text = this.executionSettings.FileNames[0];
              }
            }
          }

          // Default arguments are filled in only when none exist. With input and output expected,
          // the two placeholders are joined by a space. With only input expected, only the input
          // placeholder is used. Otherwise the arguments stay empty.
          if (string.IsNullOrEmpty(this.executionSettings.CommandLineArguments))
          {
            if (this.shouldHaveInput() && this.shouldHaveOutput())
            {
              this.executionSettings.CommandLineArguments = string.Format("{0} {1}", ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.DataInput), ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.DataOutput));
            }
            else if (this.shouldHaveInput())
            {
              this.executionSettings.CommandLineArguments = ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.DataInput);
            }

            this.phcCommandLineArguments.Initialize(this.executionSettings.CommandLineArguments, this.availablePlaceholders);
          }
        }
      }
    }

    private void btnDelete_Click(object sender, EventArgs e)
    {
      // The selection is copied first, because updateFileList clears the list box afterwards.
      var fileNamesToRemove = this.lbFileList.SelectedItems.Cast<string>().ToList();
      var progressForm = new DelayedProgressForm();
      progressForm.Do(() => this.filesContentEditor.RemoveFiles(fileNamesToRemove));

      this.updateFileList();
      if (this.executionSettings.FileNames.Count == 0 && !this.fixedToolIsUsed)
      {
        // This goes through tbCommandName_TextChanged, so CommandOrToolId in the settings also
        // becomes empty.
        this.tbCommandName.Text = string.Empty;
      }
    }

    private void btnSetAsCommand_Click(object sender, EventArgs e)
    {
      // The button is enabled only with exactly one selected item, so SelectedItem is not null
      // here.
      this.tbCommandName.Text = this.lbFileList.SelectedItem.ToString();
    }

    private void lbFileList_SelectedIndexChanged(object sender, EventArgs e)
    {
      this.updateButtonStates();
    }

    private void tbFullCommand_TextChanged(object sender, EventArgs e)
    {
      this.updateTestButtonState();
    }

    private void tbTestFilePath_TextChanged(object sender, EventArgs e)
    {
      this.updateTestButtonState();
    }

    private void tbCommandName_TextChanged(object sender, EventArgs e)
    {
      // The preview and the CommandNameChanged event still run during initialization. Only the
      // write-back is suppressed.
      if (!this.initializing)
      {
        this.executionSettings.CommandOrToolId = this.tbCommandName.Text;
      }

      this.updateFullCommand();

      this.CommandNameChanged?.Invoke(this, EventArgs.Empty);
    }

    private void phcCommandLineArguments_NamingRuleChanged(object sender, EventArgs e)
    {
      if (!this.initializing)
      {
        this.executionSettings.CommandLineArguments = this.phcCommandLineArguments.NamingRule;
      }

      this.updateFullCommand();
    }

    private void nudTimeout_ValueChanged(object sender, EventArgs e)
    {
      if (!this.initializing)
      {
        // The timeout box's maximum is 1000000, so the cast to int cannot overflow.
        this.executionSettings.Timeout = (int)this.nudTimeout.Value;
      }
    }

    #endregion

    #region Functions

    /// <summary>
    /// Rebuilds the list box from the settings and refreshes the button states, because the
    /// selection is lost.
    /// </summary>
    private void updateFileList()
    {
      this.lbFileList.Items.Clear();

      foreach (var fileName in this.executionSettings.FileNames)
      {
        this.lbFileList.Items.Add(fileName);
      }

      this.updateButtonStates();
    }

    private void updateFullCommand()
    {
      if (this.fixedToolIsUsed)
      {
        return;
      }

      // For example, "run.bat" with arguments "A B" shows "run.bat A B". Empty arguments leave a
      // trailing space.
      this.tbFullCommand.Text = string.Format("{0} {1}", this.executionSettings.CommandOrToolId, this.executionSettings.CommandLineArguments);
    }

    private void updateButtonStates()
    {
      this.btnAddFiles.Enabled = this.userIsAdmin;
      this.btnSetAsCommand.Enabled = this.userIsAdmin && this.lbFileList.SelectedItems.Count == 1;
      this.btnDelete.Enabled = this.userIsAdmin && this.lbFileList.SelectedItems.Count > 0;
    }

    private void updateTestButtonState()
    {
      // Also runs whenever the preview text changes, so the test button follows the current
      // command.
      this.btnTest.Enabled = this.executionSettings != null && !string.IsNullOrEmpty(this.executionSettings.CommandOrToolId);
    }

    private void btnTest_Click(object sender, EventArgs e)
    {
      // The placeholder search is case-insensitive. A missing placeholder asks Yes/No, and any
      // answer other than Yes cancels the test.
      if (this.shouldHaveInput() && executionSettings.CommandLineArguments.IndexOf(ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.DataInput), StringComparison.InvariantCultureIgnoreCase) == -1)
      {
        var caption = RentaZoResourceManager.Instance.GetString("CustomCodeExecutionSettings.MissingInputFileArgument.Caption");
        var message = RentaZoResourceManager.Instance.GetString("CustomCodeExecutionSettings.MissingInputFileArgument.Message");

        if (MessageBox.Show(this.ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
        {
          return;
        }
      }

      if (this.shouldHaveOutput() && executionSettings.CommandLineArguments.IndexOf(ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.DataOutput), StringComparison.InvariantCultureIgnoreCase) == -1)
      {
        var caption = RentaZoResourceManager.Instance.GetString("CustomCodeExecutionSettings.MissingOutputFileArgument.Caption");
        var message = RentaZoResourceManager.Instance.GetString("CustomCodeExecutionSettings.MissingOutputFileArgument.Message");

        if (MessageBox.Show(this.ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
        {
          return;
        }
      }

      // Files are committed before the test file is chosen, so the run sees the current file set
      // even if the dialog is then cancelled.
      this.SaveFiles();
      using (var f = new RunCustomCodeTestFileSelectorForm())
      {
        if (f.ShowDialog(this.ParentForm) == DialogResult.OK)
        {
          RunCustomCodeTestController.RunTest(f.TestFilePath, this.executionSettings, true, this.templateData, this.serverUrl, this.ParentForm);
        }
      }
    }

    public void SaveFiles()
    {
      this.filesContentEditor.Commit();
    }

    public bool HasPendingChanges()
    {
      // Before Initialize there is no handler, so nothing is reported as pending.
      if (this.filesContentEditor == null)
      {
        return false;
      }

      return this.filesContentEditor.HasPendingChanges;
    }
    #endregion

    #region Designer code

    protected override void Dispose(bool disposing)
    {
      // Only designer components are disposed here. filesContentEditor is disposed on
      // re-initialization or when the parent form closes.
      if (disposing && this.components != null)
      {
        this.components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds a 4-column, 10-row table. The file list spans three rows beside the add, delete and
    /// set-as-command buttons, followed by the command and arguments, the read-only preview, and
    /// the timeout and test button.
    /// </summary>
    private void InitializeComponent()
    {
      this.tlpCustomCodeExecutionSettingsControl = new TableLayoutPanel();
      this.lSelectFiles = new Label();
      this.lbFileList = new ListBox();
      this.btnAddFiles = new Button();
      this.btnDelete = new Button();
      this.btnSetAsCommand = new Button();
      this.lCommandName = new Label();
      this.lCommandLineArguments = new Label();
      this.tbCommandName = new TextBox();
      this.lFullCommand = new Label();
      this.tbFullCommand = new TextBox();
      this.lTimeout = new Label();
      this.nudTimeout = new NumericUpDown();
      this.phcCommandLineArguments = new PlaceholderControl();
      this.btnTest = new Button();
      this.tlpCustomCodeExecutionSettingsControl.SuspendLayout();
      ((ISupportInitialize)this.nudTimeout).BeginInit();
      this.SuspendLayout();
      //
      // tlpCustomCodeExecutionSettingsControl
      //
      this.tlpCustomCodeExecutionSettingsControl.ColumnCount = 4;
      this.tlpCustomCodeExecutionSettingsControl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 29.41176F));
      this.tlpCustomCodeExecutionSettingsControl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 29.41176F));
      this.tlpCustomCodeExecutionSettingsControl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 41.17648F));
      this.tlpCustomCodeExecutionSettingsControl.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 144F));
      this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.lSelectFiles, 0, 0);
      this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.lbFileList, 0, 1);
      this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.btnAddFiles, 3, 1);
      this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.btnDelete, 3, 2);
      this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.btnSetAsCommand, 3, 3);
      this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.lCommandName, 0, 4);
      this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.lCommandLineArguments, 2, 4);
      this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.tbCommandName, 0, 5);
      this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.lFullCommand, 0, 6);
      this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.tbFullCommand, 0, 7);
      this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.lTimeout, 0, 8);
      this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.nudTimeout, 1, 8);
      this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.phcCommandLineArguments, 2, 5);
      this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.btnTest, 2, 8);
      this.tlpCustomCodeExecutionSettingsControl.Dock = DockStyle.Fill;
      this.tlpCustomCodeExecutionSettingsControl.Location = new Point(0, 0);
      this.tlpCustomCodeExecutionSettingsControl.Name = "tlpCustomCodeExecutionSettingsControl";
      this.tlpCustomCodeExecutionSettingsControl.RowCount = 10;
      this.tlpCustomCodeExecutionSettingsControl.RowStyles.Add(new RowStyle());
      this.tlpCustomCodeExecutionSettingsControl.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
      this.tlpCustomCodeExecutionSettingsControl.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
      this.tlpCustomCodeExecutionSettingsControl.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
      this.tlpCustomCodeExecutionSettingsControl.RowStyles.Add(new RowStyle());
      this.tlpCustomCodeExecutionSettingsControl.RowStyles.Add(new RowStyle());
      this.tlpCustomCodeExecutionSettingsControl.RowStyles.Add(new RowStyle());
      this.tlpCustomCodeExecutionSettingsControl.RowStyles.Add(new RowStyle());
      this.tlpCustomCodeExecutionSettingsControl.RowStyles.Add(new RowStyle());
      this.tlpCustomCodeExecutionSettingsControl.RowStyles.Add(new RowStyle());
      this.tlpCustomCodeExecutionSettingsControl.Size = new Size(640, 308);
      this.tlpCustomCodeExecutionSettingsControl.TabIndex = 0;
      //
      // lSelectFiles
      //
      this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.lSelectFiles, 4);
      this.lSelectFiles.Dock = DockStyle.Fill;
      this.lSelectFiles.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
      this.lSelectFiles.Location = new Point(3, 3);
      this.lSelectFiles.Margin = new Padding(3);
      this.lSelectFiles.Name = "lSelectFiles";
      this.lSelectFiles.Size = new Size(634, 17);
      this.lSelectFiles.TabIndex = 0;
      this.lSelectFiles.Text = "Select the files needed to run your code";
      this.lSelectFiles.TextAlign = ContentAlignment.MiddleLeft;
      //
      // lbFileList
      //
      this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.lbFileList, 3);
      this.lbFileList.Dock = DockStyle.Fill;
      this.lbFileList.FormattingEnabled = true;
      this.lbFileList.IntegralHeight = false;
      this.lbFileList.Location = new Point(3, 26);
      this.lbFileList.Name = "lbFileList";
      this.tlpCustomCodeExecutionSettingsControl.SetRowSpan(this.lbFileList, 3);
      this.lbFileList.SelectionMode = SelectionMode.MultiExtended;
      this.lbFileList.Size = new Size(488, 105);
      this.lbFileList.TabIndex = 1;
      this.lbFileList.SelectedIndexChanged += new EventHandler(this.lbFileList_SelectedIndexChanged);
      //
      // btnAddFiles
      //
      this.btnAddFiles.Anchor = AnchorStyles.Left | AnchorStyles.Right;
      this.btnAddFiles.Location = new Point(497, 26);
      this.btnAddFiles.Name = "btnAddFiles";
      this.btnAddFiles.Size = new Size(140, 30);
      this.btnAddFiles.TabIndex = 2;
      this.btnAddFiles.Text = "Add files ...";
      this.btnAddFiles.UseVisualStyleBackColor = true;
      this.btnAddFiles.Click += new EventHandler(this.btnAddFiles_Click);
      //
      // btnDelete
      //
      this.btnDelete.Anchor = AnchorStyles.Left | AnchorStyles.Right;
      this.btnDelete.Enabled = false;
      this.btnDelete.Location = new Point(497, 63);
      this.btnDelete.Name = "btnDelete";
      this.btnDelete.Size = new Size(140, 30);
      this.btnDelete.TabIndex = 3;
      this.btnDelete.Text = "Delete";
      this.btnDelete.UseVisualStyleBackColor = true;
      this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
      //
      // btnSetAsCommand
      //
      this.btnSetAsCommand.Anchor = AnchorStyles.Left | AnchorStyles.Right;
      this.btnSetAsCommand.Enabled = false;
      this.btnSetAsCommand.Location = new Point(497, 100);
      this.btnSetAsCommand.Name = "btnSetAsCommand";
      this.btnSetAsCommand.Size = new Size(140, 30);
      this.btnSetAsCommand.TabIndex = 4;
      this.btnSetAsCommand.Text = "Set as command";
      this.btnSetAsCommand.UseVisualStyleBackColor = true;
      this.btnSetAsCommand.Click += new EventHandler(this.btnSetAsCommand_Click);
      //
      // lCommandName
      //
      this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.lCommandName, 2);
      this.lCommandName.Dock = DockStyle.Fill;
      this.lCommandName.Location = new Point(3, 137);
      this.lCommandName.Margin = new Padding(3);
      this.lCommandName.Name = "lCommandName";
      this.lCommandName.Size = new Size(284, 17);
      this.lCommandName.TabIndex = 5;
      this.lCommandName.Text = "Command name";
      this.lCommandName.TextAlign = ContentAlignment.MiddleLeft;
      //
      // lCommandLineArguments
      //
      this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.lCommandLineArguments, 2);
      this.lCommandLineArguments.Dock = DockStyle.Fill;
      this.lCommandLineArguments.Location = new Point(293, 137);
      this.lCommandLineArguments.Margin = new Padding(3);
      this.lCommandLineArguments.Name = "lCommandLineArguments";
      this.lCommandLineArguments.Size = new Size(344, 17);
      this.lCommandLineArguments.TabIndex = 7;
      this.lCommandLineArguments.Text = "Command line arguments";
      this.lCommandLineArguments.TextAlign = ContentAlignment.MiddleLeft;
      //
      // tbCommandName
      //
      this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.tbCommandName, 2);
      this.tbCommandName.Dock = DockStyle.Fill;
      this.tbCommandName.Location = new Point(3, 160);
      this.tbCommandName.Name = "tbCommandName";
      this.tbCommandName.Size = new Size(284, 20);
      this.tbCommandName.TabIndex = 6;
      this.tbCommandName.TextChanged += new EventHandler(this.tbCommandName_TextChanged);
      //
      // lFullCommand
      //
      this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.lFullCommand, 4);
      this.lFullCommand.Dock = DockStyle.Fill;
      this.lFullCommand.Location = new Point(3, 207);
      this.lFullCommand.Margin = new Padding(3);
      this.lFullCommand.Name = "lFullCommand";
      this.lFullCommand.Size = new Size(634, 16);
      this.lFullCommand.TabIndex = 9;
      this.lFullCommand.Text = "Full command";
      this.lFullCommand.TextAlign = ContentAlignment.MiddleLeft;
      //
      // tbFullCommand
      //
      this.tbFullCommand.BorderStyle = BorderStyle.FixedSingle;
      this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.tbFullCommand, 4);
      this.tbFullCommand.Dock = DockStyle.Fill;
      this.tbFullCommand.Location = new Point(3, 229);
      this.tbFullCommand.Multiline = true;
      this.tbFullCommand.Name = "tbFullCommand";
      this.tbFullCommand.ReadOnly = true;
      this.tbFullCommand.ScrollBars = ScrollBars.Vertical;
      this.tbFullCommand.Size = new Size(634, 45);
      this.tbFullCommand.TabIndex = 10;
      this.tbFullCommand.TextChanged += new EventHandler(this.tbFullCommand_TextChanged);
      //
      // lTimeout
      //
      this.lTimeout.Dock = DockStyle.Fill;
      this.lTimeout.Location = new Point(3, 280);
      this.lTimeout.Margin = new Padding(3);
      this.lTimeout.Name = "lTimeout";
      this.lTimeout.Size = new Size(139, 23);
      this.lTimeout.TabIndex = 11;
      this.lTimeout.Text = "Timeout (in seconds)";
      this.lTimeout.TextAlign = ContentAlignment.MiddleLeft;
      //
      // nudTimeout
      //
      this.nudTimeout.Dock = DockStyle.Fill;
      this.nudTimeout.Location = new Point(149, 281);
      this.nudTimeout.Margin = new Padding(4);
      this.nudTimeout.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
      this.nudTimeout.Name = "nudTimeout";
      this.nudTimeout.Size = new Size(137, 20);
      this.nudTimeout.TabIndex = 12;
      this.nudTimeout.Value = new decimal(new int[] { 5, 0, 0, 0 });
      this.nudTimeout.ValueChanged += new EventHandler(this.nudTimeout_ValueChanged);
      //
      // phcCommandLineArguments
      //
      this.phcCommandLineArguments.AllowInvalidPathCharacters = true;
      this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.phcCommandLineArguments, 2);
      this.phcCommandLineArguments.Dock = DockStyle.Fill;
      this.phcCommandLineArguments.Location = new Point(293, 157);
      this.phcCommandLineArguments.Margin = new Padding(3, 0, 3, 3);
      this.phcCommandLineArguments.MaxLength = int.MaxValue;
      this.phcCommandLineArguments.Name = "phcCommandLineArguments";
      this.phcCommandLineArguments.Size = new Size(344, 44);
      this.phcCommandLineArguments.TabIndex = 8;
      this.phcCommandLineArguments.NamingRuleChanged += new EventHandler(this.phcCommandLineArguments_NamingRuleChanged);
      //
      // btnTest
      //
      this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.btnTest, 2);
      this.btnTest.Dock = DockStyle.Fill;
      this.btnTest.Location = new Point(293, 280);
      this.btnTest.Name = "btnTest";
      this.btnTest.Size = new Size(344, 23);
      this.btnTest.TabIndex = 13;
      this.btnTest.Text = "Test run my command";
      this.btnTest.UseVisualStyleBackColor = true;
      this.btnTest.Click += new EventHandler(this.btnTest_Click);
      //
      // ProjectTemplateCustomCodeFileSelectorControl
      //
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.tlpCustomCodeExecutionSettingsControl);
      this.Name = "ProjectTemplateCustomCodeFileSelectorControl";
      this.Size = new Size(640, 308);
      this.tlpCustomCodeExecutionSettingsControl.ResumeLayout(false);
      this.tlpCustomCodeExecutionSettingsControl.PerformLayout();
      ((ISupportInitialize)this.nudTimeout).EndInit();
      this.ResumeLayout(false);
    }

    #endregion
  }
}
