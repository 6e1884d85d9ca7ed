/*
 * Lets a user review the server's editable email notification templates, edit them locally, send
 * test emails of them to one address, and manage the server's email stylesheet. Init must run
 * before any other member, because it stores the server URL, gets the config manager, creates the
 * map of pending edits and fills the grid's binding source. Edits made through a row's edit link
 * wait in changedTemplates, and tests use them before they are saved. ApplyChanges sends them all
 * to the server in one call and then clears the map. The selection and binding handlers recolor
 * link cells so that the links in a selected row stay readable.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Mail;
using RentaZo.Common;
using DesignHelper = Bridarix.Utils.DesignHelper;
using RentaZo.Common.Data;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.EMailNotification;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Networking.Client.ServerConfig;
using RentaZo.Security;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Activator.Common;

namespace RentaZo.Networking.Client.ServerConfig
{
  public partial class TestEMailTemplatesControl : UserControl
  {
    /// <summary>
    /// Set by Init and null until then; every server call and test job uses these two.
    /// </summary>
    private string serverUrl;
    private IServerMainConfigManager serverConfigManager;
    /// <summary>
    /// Pending edits keyed by message type, kept until ApplyChanges succeeds; a second edit of the
    /// same type replaces the entry.
    /// </summary>
    private Dictionary<EmailMessageTypeId, EditableEmailTemplate> changedTemplates;
    /// <summary>
    /// Raised by the edit-link handler only when the edit form returns OK and reports a changed
    /// template.
    /// </summary>
    public EventHandler SettingsChanged;

    /// <summary>
    /// Captured from editColumn in the constructor and used to restore link cells once their row
    /// leaves the selection.
    /// </summary>
    private readonly Color linkColor;
    private readonly Color visitedLinkColor;
    private readonly Color activeLinkColor;
    /// <summary>
    /// Row whose link cells were last painted in highlight colors; its colors are restored on the
    /// next selection change.
    /// </summary>
    private DataGridViewRow selectedRow;

    public TestEMailTemplatesControl()
    {
      this.InitializeComponent();
      // In the designer, stop before localization and resource lookups, which would otherwise run
      // at design time.
      if (DesignHelper.IsDesigning() == true)
      {
        return;
      }

      ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
      this.editColumn.Text = RentaZoResourceManager.Instance.GetString("TestEMailTemplatesControl.EditColumn.Text");
      this.testColumn.Text = RentaZoResourceManager.Instance.GetString("TestEMailTemplatesControl.TestColumn.Text");

      // Read after localization so the captured colors are the ones the grid actually shows.
      this.linkColor = this.editColumn.LinkColor;
      this.visitedLinkColor = this.editColumn.VisitedLinkColor;
      this.activeLinkColor = this.editColumn.ActiveLinkColor;
    }

    public void Init(string serverUrl)
    {
      if (DesignHelper.IsDesigning() == true)
      {
        return;
      }

      this.serverUrl = serverUrl;
      this.serverConfigManager = RentaZo.Controls.RemotingObjectFactory.GetServerMainConfigManager(serverUrl);
      // Created here, so ApplyChanges and the grid and button handlers depend on Init having run
      // first.
      this.changedTemplates = new Dictionary<EmailMessageTypeId, EditableEmailTemplate>();

      // Email notification testing requires server version >= 7.8.205
      if (ClientSessionManager.Instance.IsServerVersionMinimum(
          new RentaZoVersion(7, 8, 205),
          serverUrl))
      {
        // Each server template is wrapped in a display item; the sortable list lets the grid sort
        // by its columns.
        this.eMailTemplateDisplayInfoBindingSource.DataSource =
          new SortableBindingList<EMailTemplateDisplayInfo>(
            this.serverConfigManager.ListEditableEmailTemplates().Select(t => new EMailTemplateDisplayInfo(t)).ToList());
      }
      else
      {
        // Older servers get an empty list, so the grid has no rows and the test-all button finds
        // nothing to send.
        this.eMailTemplateDisplayInfoBindingSource.DataSource =
          new SortableBindingList<EMailTemplateDisplayInfo>();
      }

      // This is a newer functionality
      this.gbStylesheet.Visible = ClientSessionManager.Instance.IsServerVersionMinimum(RentaZo.Common.ServerMinVersions.HTMLEmailNotif, serverUrl);
    }

    /// <summary>
    /// Sends every pending edit in one call. For example, with two edits of which one was set back
    /// to its defaults, both go to the server, but the reset one goes with null subject and body
    /// and is also recorded in reverted.
    /// </summary>
    public void ApplyChanges()
    {
      if (changedTemplates.Count > 0)
      {
        // Holds every pending template, including those cleared to null below.
        var dummy = new List<EditableEmailTemplate>();
        var reverted = new List<EditableEmailTemplate>();
        foreach (var template in changedTemplates.Values)
        {
          if (template.Subject.Equals(template.DefaultSubject) &&
            template.Body.Equals(template.DefaultBody))
          {
            // Revert to default, this way if the server updates it will use the new default instead
            // of the old one we saved earlier
            template.Subject = null;
            template.Body = null;
            reverted.Add(template);
          }

          dummy.Add(template);
        }

        try
        {
          serverConfigManager.UpdateEditableEmailTemplates(dummy.ToArray());
        }
        catch
        {
          // Pending templates keep their default text while they stay unsaved.
          foreach (var template in reverted)
          {
            template.Subject = template.DefaultSubject;
            template.Body = template.DefaultBody;
          }

          // Rethrown so the caller sees the failure; changedTemplates is not cleared, so the edits
          // stay pending and can be saved again.
          throw;
        }
        MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("TestEMailTemplatesControl.CSSSaved.Message"));

        // Cleared only after the update call returned without throwing.
        changedTemplates.Clear();
      }
    }

    /// <summary>
    /// Sets the test flag directly on each bound item with binding suspended, then refreshes the
    /// grid so the checkboxes repaint with the new values.
    /// </summary>
    private void setSelection(bool value)
    {
      this.eMailTemplateDisplayInfoBindingSource.SuspendBinding();
      foreach (EMailTemplateDisplayInfo template in this.eMailTemplateDisplayInfoBindingSource)
      {
        template.SendNotification = value;
      }

      this.eMailTemplateDisplayInfoBindingSource.ResumeBinding();
      this.dgvEMailTemplates.Refresh();
    }

    private void btnSelectAll_Click(object sender, EventArgs e)
    {
      this.setSelection(true);
    }

    private void btnUnselectAll_Click(object sender, EventArgs e)
    {
      this.setSelection(false);
    }

    /// <summary>
    /// Returns false after showing an error box owned by the parent form, both for empty text and
    /// for text that MailAddress rejects.
    /// </summary>
    private bool emailAddressIsValid()
    {
      if (string.IsNullOrEmpty(this.tbEMailAddress.Text))
      {
        string caption = RentaZoResourceManager.Instance.GetString("SendTestEMailControl.NoEMailAddress.Caption");
        string message = RentaZoResourceManager.Instance.GetString("SendTestEMailControl.NoEMailAddress.Message");
        MessageBox.Show(this.ParentForm, message, caption,
          MessageBoxButtons.OK, MessageBoxIcon.Error);
        return false;
      }

      try
      {
        // The object is built only so that its constructor validates the address; any exception
        // counts as invalid.
        new MailAddress(this.tbEMailAddress.Text);
      }
      catch
      {
        string caption = RentaZoResourceManager.Instance.GetString("SendTestEMailControl.InvalidEMailAddress.Caption");
        string message = RentaZoResourceManager.Instance.GetString("SendTestEMailControl.InvalidEMailAddress.Message");
        MessageBox.Show(this.ParentForm, message, caption,
          MessageBoxButtons.OK, MessageBoxIcon.Error);
        return false;
      }

      return true;
    }

    /// <summary>
    /// Each message type maps to the subject and body of a local edit, or to null when there is
    /// none. Nothing is sent unless the address passes validation, and the job runs behind a
    /// progress form.
    /// </summary>
    private void sendTestEMails(Dictionary<EmailMessageTypeId, TestEMailTemplate> messages)
    {
      if (!this.emailAddressIsValid())
      {
        return;
      }

      var options = new SendTestEMailOptions()
      {
        EMailAddress = tbEMailAddress.Text,
        Messages = messages
      };

      var controller = new SendTestEMailController(serverUrl, options);
      ClientJobExecuter.ExecuteWithProgressForm(controller, this.ParentForm, false, false);
    }

    /// <summary>
    /// Collects every checked row. For example, three checked rows where one was edited give a map
    /// of three entries, and only the edited one carries a subject and body.
    /// </summary>
    private void btnTestCheckedEMails_Click(object sender, EventArgs e)
    {
      var templates = new Dictionary<EmailMessageTypeId, TestEMailTemplate>();
      foreach (DataGridViewRow row in this.dgvEMailTemplates.Rows)
      {
        var templateInfo = row.DataBoundItem as EMailTemplateDisplayInfo;
        if (templateInfo.SendNotification)
        {
          if (this.changedTemplates.ContainsKey(templateInfo.MessageType))
          {
            var template = this.changedTemplates[templateInfo.MessageType];
            templates.Add(templateInfo.MessageType, new TestEMailTemplate(template.Subject, template.Body));
          }
          else
          {
            templates.Add(templateInfo.MessageType, null);
          }
        }
      }

      // With no checked rows, the address is not checked and no job starts.
      if (templates.Count > 0)
      {
        this.sendTestEMails(templates);
      }
    }

    private void dgvEMailTemplates_CellContentClick(object sender, DataGridViewCellEventArgs e)
    {
      // A click on a header gives an index of -1, which has no bound item.
      if (e.RowIndex < 0 || e.ColumnIndex < 0)
      {
        return;
      }

      // Compares against the column instances, so the result does not depend on the localized link
      // text.
      if (this.dgvEMailTemplates.Columns[e.ColumnIndex].Equals(testColumn))
      {
        var templateInfo = this.dgvEMailTemplates.Rows[e.RowIndex].DataBoundItem as EMailTemplateDisplayInfo;
        var templates = new Dictionary<EmailMessageTypeId, TestEMailTemplate>();
        if (this.changedTemplates.ContainsKey(templateInfo.MessageType))
        {
          var editedTemplate = this.changedTemplates[templateInfo.MessageType];
          templates.Add(templateInfo.MessageType, new TestEMailTemplate(editedTemplate.Subject, editedTemplate.Body));
        }
        else
        {
          templates.Add(templateInfo.MessageType, null);
        }

        sendTestEMails(templates);
      }
      else if (this.dgvEMailTemplates.Columns[e.ColumnIndex].Equals(editColumn))
      {
        var templateInfo = this.dgvEMailTemplates.Rows[e.RowIndex].DataBoundItem as EMailTemplateDisplayInfo;
        // A pending edit is reused so that editing again builds on it; otherwise a fresh copy is
        // fetched from the server.
        var template = this.changedTemplates.ContainsKey(templateInfo.MessageType) ?
          this.changedTemplates[templateInfo.MessageType] :
          this.serverConfigManager.GetEditableEmailTemplate(templateInfo.MessageType);

        // The stylesheet is fetched only when the stylesheet group is shown, which Init decides
        // from the server version; otherwise it is empty.
        string stylesheet = this.gbStylesheet.Visible ? serverConfigManager.GetEMailTemplateStylesheet() : string.Empty;
        using (var editForm = new EditEMailTemplateForm(template, stylesheet, serverUrl))
        {
          if (editForm.ShowDialog(this.ParentForm) == DialogResult.OK)
          {
            if (editForm.EMailTemplateChanged)
            {
              template.Subject = editForm.Subject;
              template.Body = editForm.Body;
              // Stored under its own message type, so the test handlers pick up this text until
              // ApplyChanges clears the map.
              this.changedTemplates[template.MessageType] = template;

              if (SettingsChanged != null)
              {
                SettingsChanged(this, EventArgs.Empty);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Reads the chosen file as text and sends it to the server at once, without waiting for
    /// ApplyChanges.
    /// </summary>
    private void btnUpload_Click(object sender, EventArgs e)
    {
      string filename;
      using (OpenFileDialog dlg = new OpenFileDialog())
      {
        dlg.Multiselect = false;
        dlg.CheckFileExists = true;
        dlg.CheckPathExists = true;
        dlg.RestoreDirectory = true;
        dlg.ShowHelp = false;
        dlg.DereferenceLinks = true;
        dlg.Filter = "*.css|*.css";
        if (dlg.ShowDialog(this) != DialogResult.OK)
        {
          return;
        }

        filename = dlg.FileName;
      }

      this.serverConfigManager.UpdateEMailTemplateStylesheet(File.ReadAllText(filename));
      MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("TestEMailTemplatesControl.CSSUploaded.Message"));
    }

    private void btnDownload_Click(object sender, EventArgs e)
    {
      string filename;
      using (SaveFileDialog dlg = new SaveFileDialog())
      {
        dlg.DefaultExt = ".css";
        dlg.Filter = "*.css|*.css";
        if (dlg.ShowDialog(this) != DialogResult.OK)
        {
          return;
        }

        filename = dlg.FileName;
      }

      // Fetched at click time and written over any existing file with the chosen name.
      File.WriteAllText(filename, this.serverConfigManager.GetEMailTemplateStylesheet());
    }

    private void btnRevert_Click(object sender, EventArgs e)
    {
      // Takes effect on the server at once, without waiting for ApplyChanges.
      this.serverConfigManager.RevertEMailTemplateStylesheetToDefault();
      MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("TestEMailTemplatesControl.CSSReverted.Message"));
    }

    /// <summary>
    /// First restores the previous row's link colors, then paints the link cells of the new
    /// selection in the highlight text color so they contrast with the selection background. With
    /// full-row selection, the selected cells are that row's cells.
    /// </summary>
    private void dgvEMailTemplates_SelectionChanged(object sender, EventArgs e)
    {
      if (selectedRow != null)
      {
        foreach (var cell in selectedRow.Cells.OfType<DataGridViewLinkCell>())
        {
          cell.LinkColor = linkColor;
          cell.VisitedLinkColor = visitedLinkColor;
          cell.ActiveLinkColor = activeLinkColor;
        }
      }

      if (dgvEMailTemplates.SelectedRows.Count > 0)
      {
        selectedRow = dgvEMailTemplates.SelectedRows[0];
        var selectedCells = dgvEMailTemplates.SelectedCells.OfType<DataGridViewLinkCell>();
        foreach (var cell in selectedCells)
        {
          cell.VisitedLinkColor = cell.ActiveLinkColor = cell.LinkColor = SystemColors.HighlightText;
        }
      }
    }

    /// <summary>
    /// Rebinding creates new rows, so every link cell gets the captured colors again before the
    /// cells still selected are repainted; selectedRow is not updated here.
    /// </summary>
    private void dgvEMailTemplates_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
    {
      foreach (DataGridViewRow row in this.dgvEMailTemplates.Rows)
      {
        foreach (var cell in row.Cells.OfType<DataGridViewLinkCell>())
        {
          cell.LinkColor = linkColor;
          cell.VisitedLinkColor = visitedLinkColor;
          cell.ActiveLinkColor = activeLinkColor;
        }
      }

      var selectedCells = dgvEMailTemplates.SelectedCells.OfType<DataGridViewLinkCell>();
      foreach (var cell in selectedCells)
      {
        cell.VisitedLinkColor = cell.ActiveLinkColor = cell.LinkColor = SystemColors.HighlightText;
      }
    }
  }
}
