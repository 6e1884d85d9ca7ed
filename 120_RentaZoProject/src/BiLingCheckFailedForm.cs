/*
 * Shows a fixed-size dialog that lists files which failed a bilingual check, with a message and a
 * drop-down of choices both supplied by the caller. The constructor rejects a null or empty file
 * list, a null or empty message and null options. It then builds and localizes the controls and
 * fills the message, the list and the drop-down. After an OK result, the caller reads
 * SelectedOption, the zero-based index of the chosen entry in the order the options were
 * enumerated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using RentaZo.Common.Localizer;

namespace RentaZo.Project
{
  /// <summary>
  /// This form is for displaying failed files after bilingual checking
  /// </summary>
  public class BiLingCheckFailedForm : Form
  {
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// List box that contains the failed files.
    /// </summary>
    private System.Windows.Forms.ListBox lbFailedFileList;

    /// <summary>
    /// Label above the failed files list.
    /// </summary>
    private System.Windows.Forms.Label lbFailedFiles;

    /// <summary>
    /// Label is used to display message details.
    /// </summary>
    private System.Windows.Forms.Label lblMessage;

    /// <summary>
    /// Label that contains the error message.
    /// </summary>
    private System.Windows.Forms.Label lblDisplayErrorMessage;
    private System.Windows.Forms.Button btnOK;
    private System.Windows.Forms.ComboBox cbListOptions;
    private System.Windows.Forms.Label lblPleaseSelect;

    /// <summary>
    /// Stays 0 unless OK is clicked, so closing from the title bar leaves 0 with a DialogResult
    /// other than OK; callers should check DialogResult before trusting it.
    /// </summary>
    private int selectedOption;

    #region Dispose

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {

      if (disposing && components != null)
      {

        components.Dispose();
      }

      base.Dispose(disposing);
    }

    #endregion Dispose

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.lbFailedFileList = new System.Windows.Forms.ListBox();
      this.lbFailedFiles = new System.Windows.Forms.Label();
      this.lblMessage = new System.Windows.Forms.Label();
      this.lblDisplayErrorMessage = new System.Windows.Forms.Label();
      this.btnOK = new System.Windows.Forms.Button();
      this.cbListOptions = new System.Windows.Forms.ComboBox();
      this.lblPleaseSelect = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // lbFailedFileList
      // 
      this.lbFailedFileList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.lbFailedFileList.FormattingEnabled = true;
      this.lbFailedFileList.Location = new System.Drawing.Point(34, 86);
      this.lbFailedFileList.Name = "lbFailedFileList";
      this.lbFailedFileList.SelectionMode = System.Windows.Forms.SelectionMode.None;
      this.lbFailedFileList.Size = new System.Drawing.Size(398, 82);
      this.lbFailedFileList.TabIndex = 2;
      // 
      // lbFailedFiles
      // 
      this.lbFailedFiles.AutoSize = true;
      this.lbFailedFiles.Location = new System.Drawing.Point(9, 68);
      this.lbFailedFiles.Name = "lbFailedFiles";
      this.lbFailedFiles.Size = new System.Drawing.Size(199, 13);
      this.lbFailedFiles.TabIndex = 3;
      this.lbFailedFiles.Text = "The problem concerns the following files:";
      // 
      // lblMessage
      // 
      this.lblMessage.Location = new System.Drawing.Point(34, 26);
      this.lblMessage.Name = "lblMessage";
      this.lblMessage.Size = new System.Drawing.Size(398, 38);
      this.lblMessage.TabIndex = 7;
      // 
      // lblDisplayErrorMessage
      // 
      this.lblDisplayErrorMessage.AutoSize = true;
      this.lblDisplayErrorMessage.Location = new System.Drawing.Point(12, 9);
      this.lblDisplayErrorMessage.Name = "lblDisplayErrorMessage";
      this.lblDisplayErrorMessage.Size = new System.Drawing.Size(213, 13);
      this.lblDisplayErrorMessage.TabIndex = 8;
      this.lblDisplayErrorMessage.Text = "Some errors were found in the bilingual files:";
      // 
      // btnOK
      // 
      this.btnOK.Location = new System.Drawing.Point(357, 189);
      this.btnOK.Name = "btnOK";
      this.btnOK.Size = new System.Drawing.Size(75, 23);
      this.btnOK.TabIndex = 9;
      this.btnOK.Text = "OK";
      this.btnOK.UseVisualStyleBackColor = true;
      this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
      // 
      // cbListOptions
      // 
      this.cbListOptions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbListOptions.FormattingEnabled = true;
      this.cbListOptions.Location = new System.Drawing.Point(34, 191);
      this.cbListOptions.Name = "cbListOptions";
      this.cbListOptions.Size = new System.Drawing.Size(317, 21);
      this.cbListOptions.TabIndex = 10;
      // 
      // lblPleaseSelect
      // 
      this.lblPleaseSelect.AutoSize = true;
      this.lblPleaseSelect.Location = new System.Drawing.Point(12, 173);
      this.lblPleaseSelect.Name = "lblPleaseSelect";
      this.lblPleaseSelect.Size = new System.Drawing.Size(187, 13);
      this.lblPleaseSelect.TabIndex = 11;
      this.lblPleaseSelect.Text = "Please select what to do with the files:";
      // 
      // BiLingCheckFailedForm
      // 
      this.AcceptButton = this.btnOK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(444, 224);
      this.Controls.Add(this.lblPleaseSelect);
      this.Controls.Add(this.cbListOptions);
      this.Controls.Add(this.btnOK);
      this.Controls.Add(this.lblDisplayErrorMessage);
      this.Controls.Add(this.lbFailedFileList);
      this.Controls.Add(this.lblMessage);
      this.Controls.Add(this.lbFailedFiles);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(450, 250);
      this.Name = "BiLingCheckFailedForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.Text = "Bilingual format problem";
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion Component Designer generated code

    public BiLingCheckFailedForm(List<String> failedFiles, String message, IEnumerable<String> options)
    {
      if (failedFiles == null || failedFiles.Count == 0)
      {
        // An empty list is rejected here too, with the same exception type as a null one.
        throw new ArgumentNullException("failedFiles");
      }
      if (String.IsNullOrEmpty(message))
      {
        throw new ArgumentNullException("message");
      }

      if(options == null)
      { 
        throw new ArgumentNullException("options");
      }

      this.InitializeComponent();
      ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

      // The caller's message is written after SetAllTexts, so it is the last value assigned to
      // this label.
      this.lblMessage.Text = message;

      foreach (String file in failedFiles)
      {
        this.lbFailedFileList.Items.Add(file);
      }

      foreach (String option in options)
      {
        this.cbListOptions.Items.Add(option);
      }

      // Preselects the first entry, so options must yield at least one item; on an empty set this
      // assignment throws ArgumentOutOfRangeException.
      this.cbListOptions.SelectedIndex = 0;
    }

    public int SelectedOption
    {
      get { return this.selectedOption; }
    }
    private void btnOK_Click(object sender, EventArgs e)
    {
      this.selectedOption = cbListOptions.SelectedIndex;
      this.DialogResult = DialogResult.OK;
      Close();
    }
  }
}
