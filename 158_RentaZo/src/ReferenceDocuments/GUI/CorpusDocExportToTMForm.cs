/*
 * Runs a modal dialog where the user picks the translation memories for a target language and sets
 * the export options. The constructor fills the list with the project's TMs for that language and
 * pre-checks the primary ones. It also fills the keyword field combo box. The OK button is kept
 * enabled only while at least one TM is checked, through the ItemCheck and MouseUp handlers.
 * Clicking OK keeps the dialog open if any checked remote TM lacks Update permission. Once the
 * dialog has closed with OK, the caller reads Options, which builds an ExportToTMOptions from the
 * checked TMs and the current control states.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Project;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Security;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.ReferenceDocuments.GUI
{
  public class CorpusDocExportToTMForm : Form
  {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Button btnOk;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.CheckedListBox clbTranslationMemories;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.GroupBox groupBox2;
    private System.Windows.Forms.CheckBox cbOnlyConfirmedAlignRows;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.CheckBox cbDocumentName;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.CheckBox cbStoreKeywords;
    private System.Windows.Forms.RadioButton rbModifTimeNow;
    private System.Windows.Forms.RadioButton rbModifTimeStoredValue;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.RadioButton rbCurrentUser;
    private System.Windows.Forms.RadioButton rbStoredUser;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Button btnHelp;
    private System.Windows.Forms.TextBox txtUserName;
    private System.Windows.Forms.RadioButton rbOtherUser;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.ComboBox cbKeywordField;
    
    /// <summary>
    /// The language code filters the TMs returned by GetProjectInfos, whose second argument is
    /// passed as null. Primary TMs start out checked.
    /// </summary>
    public CorpusDocExportToTMForm( string targetLangCode )
    {
      InitializeComponent();
      // This runs after InitializeComponent because the controls whose texts it sets must already
      // exist.
      ControlLocalizer.Instance.SetAllTexts( Assembly.GetExecutingAssembly(), this );

      TMProjectInfoCollection tmInfos = ProjectTMManager.Instance.GetProjectInfos( targetLangCode, null );
      foreach ( TMProjectInfo info in tmInfos )
      {
        this.clbTranslationMemories.Items.Add( new CheckedListBoxElement( info ), info.IsPrimary );
      }

      // OK starts enabled only if some primary TM was pre-checked; with no primary TM the user
      // must check one first.
      this.btnOk.Enabled = this.clbTranslationMemories.CheckedItems.Count > 0;

      // Each item pairs the field name handed to ExportToTMOptions with the localized text the
      // combo box shows through ToString.
      this.cbKeywordField.Items.Add( new KeywordFieldElement( "Project", 
        RentaZoResourceManager.Instance.GetString( "ExportReferenceDocsToTM.StoreKeywordsInField.Project" ) ) );
      this.cbKeywordField.Items.Add( new KeywordFieldElement( "Client", 
        RentaZoResourceManager.Instance.GetString( "ExportReferenceDocsToTM.StoreKeywordsInField.Client" ) ) );
      this.cbKeywordField.Items.Add( new KeywordFieldElement( "Domain", 
        RentaZoResourceManager.Instance.GetString( "ExportReferenceDocsToTM.StoreKeywordsInField.Domain" ) ) );
      this.cbKeywordField.Items.Add( new KeywordFieldElement( "Subject", 
        RentaZoResourceManager.Instance.GetString( "ExportReferenceDocsToTM.StoreKeywordsInField.Subject" ) ) );
      // The default rests on the add order above; inserting or reordering items changes which
      // field is preselected.
      this.cbKeywordField.SelectedIndex = 3;  // "Subject"
    }

    /// <summary>
    /// Wraps a TMProjectInfo so the list shows a labelled name, while the OK handler and Options
    /// can still reach the info itself.
    /// </summary>
    private class CheckedListBoxElement
    {
      private String name;
      private TMProjectInfo tmProjectInfo;

      public CheckedListBoxElement( TMProjectInfo projectInfo )
      {
        this.name = projectInfo.GlobalInfo.Name;
        this.tmProjectInfo = projectInfo;
      }

      /// <summary>
      /// Appends localized tags in parentheses: a TM that is both primary and master shows as "name
      /// (primary-text, master-text)", and a TM that is neither shows only its name.
      /// </summary>
      public override string ToString()
      {
        String suffix = this.tmProjectInfo.IsPrimary ? RentaZoResourceManager.Instance.GetString( "ExportReferenceDocsToTM.PrimaryTM" ) : "";
        if ( this.tmProjectInfo.IsPrimary && this.tmProjectInfo.IsMaster ) suffix += ", ";
        if ( this.tmProjectInfo.IsMaster ) suffix += RentaZoResourceManager.Instance.GetString( "ExportReferenceDocsToTM.MasterTM" );
        if ( suffix == "" ) return name;
        return name + " (" + suffix + ")";
      }

      public string Name
      {
        get { return this.name; }
      }

      public TMProjectInfo TMProjectInfo
      {
        get { return this.tmProjectInfo; }
      }
    }

    /// <summary>
    /// Keeps the internal keyword field name apart from its localized display text.
    /// </summary>
    private class KeywordFieldElement
    {
      private String fieldName;
      private String displayName;

      public KeywordFieldElement( String fieldName, String displayName )
      {
        this.fieldName = fieldName;
        this.displayName = displayName;
      }

      public override string ToString()
      {
        return this.displayName;
      }

      public String FieldName
      {
        get { return this.fieldName; }
      }
    }

    /// <summary>
    /// Built from the live control state each time it is read. TMs appear in their list order. The
    /// keyword field is null when storing keywords is unchecked. A user name value is set only in
    /// the Other mode, which is the fallback when neither the current-user nor the stored-user
    /// radio button is checked.
    /// </summary>
    public ExportToTMOptions Options
    {
      get
      {
        List<TMProjectInfo> projectInfos = new List<TMProjectInfo>();
        foreach ( CheckedListBoxElement el in this.clbTranslationMemories.CheckedItems )
        {
          projectInfos.Add( el.TMProjectInfo );
        }
        // The cast works because the combo box is a DropDownList whose selection the constructor
        // has already set.
        String keywordField = this.cbStoreKeywords.Checked ? ( (KeywordFieldElement) this.cbKeywordField.SelectedItem ).FieldName : null;
        UserNameStorageModeEnum userNameStorageMode;
        String userNameValue = null;
        if ( this.rbCurrentUser.Checked ) userNameStorageMode = UserNameStorageModeEnum.ActualUser;
        else if ( this.rbStoredUser.Checked ) userNameStorageMode = UserNameStorageModeEnum.UserFromDocument;
        else
        {
          userNameStorageMode = UserNameStorageModeEnum.Other;
          userNameValue = this.txtUserName.Text;
        }

        return new ExportToTMOptions( projectInfos, this.cbOnlyConfirmedAlignRows.Checked, this.cbDocumentName.Checked,
          keywordField, userNameStorageMode, userNameValue, this.rbModifTimeNow.Checked );
      }
    }

    /// <summary>
    /// btnOk has no DialogResult of its own, so the form closes only when this handler sets one;
    /// after a permission warning it returns and the dialog stays open.
    /// </summary>
    private void btnOk_Click( Object sender, EventArgs e )
    {
      String msg = String.Empty;
      foreach ( CheckedListBoxElement cbe in this.clbTranslationMemories.CheckedItems )
      {
        // Only remote TMs are checked for Update permission; local ones always pass.
        if ( cbe.TMProjectInfo.GlobalInfo.IsRemote() && !PermissionHelper.IsAuthorized( cbe.TMProjectInfo.Permission, (int)TranslationMemoryPCR.Permissions.Update ) )
        {
          // The collected names, one per line, fill the placeholder of the localized warning
          // message.
          msg += cbe.Name + "\n";
        }
      }

      if ( !String.IsNullOrEmpty( msg ) )
      {
        String caption = RentaZoResourceManager.Instance.GetString( "ExportReferenceDocsToTM.TMPermissionProblem.Caption" );
        String message = String.Format( RentaZoResourceManager.Instance.GetString( "ExportReferenceDocsToTM.TMPermissionProblem.Message" ), msg );
        MessageBox.Show( this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning );
        return;
      }

      this.DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// The user name box is editable only while Other is selected, matching its initial disabled
    /// state.
    /// </summary>
    private void rbOtherUser_CheckedChanged( object sender, System.EventArgs e )
    {
      this.txtUserName.Enabled = this.rbOtherUser.Checked;
    }

    /// <summary>
    /// The field choice is greyed out while keywords are not being stored, and Options then ignores
    /// it.
    /// </summary>
    private void cbStoreKeywords_CheckedChanged( object sender, System.EventArgs e )
    {
      this.cbKeywordField.Enabled = this.cbStoreKeywords.Checked;
    }

    /// <summary>
    /// ItemCheck fires before CheckedItems changes, so the count is adjusted by the incoming value.
    /// For example, with one item checked, unchecking it gives 1 - 1 = 0 and disables OK. An
    /// Indeterminate value leaves the count unchanged.
    /// </summary>
    private void clbTranslationMemories_ItemCheck( object sender, System.Windows.Forms.ItemCheckEventArgs e )
    {
      int checkedCount = this.clbTranslationMemories.CheckedItems.Count;
      if ( e.NewValue == CheckState.Unchecked ) checkedCount--;
      else if ( e.NewValue == CheckState.Checked ) checkedCount++;
      this.btnOk.Enabled = ( checkedCount > 0 );
    }

    /// <summary>
    /// By mouse-up the check has been applied, so the real count re-syncs the button.
    /// </summary>
    private void clbTranslationMemories_MouseUp( object sender, System.Windows.Forms.MouseEventArgs e )
    {
      this.btnOk.Enabled = ( this.clbTranslationMemories.CheckedItems.Count > 0 );
    }

    private void btnHelp_Click( object sender, System.EventArgs e )
    {
      HelpHelper.ShowHelp( "Export-LiveDocs-to-TM.html" );
    }

    /// <summary>
    /// F1 opens the same help page as the Help button.
    /// </summary>
    private void CorpusDocExportToTMForm_HelpRequested( object sender, System.Windows.Forms.HelpEventArgs hlpevent )
    {
      this.btnHelp_Click( null, null );
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if ( disposing )
      {
        if ( components != null )
        {
          components.Dispose();
        }      
      }
      base.Dispose( disposing );
    }

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
    private void InitializeComponent()
    {
        this.btnCancel = new System.Windows.Forms.Button();
        this.btnOk = new System.Windows.Forms.Button();
        this.label2 = new System.Windows.Forms.Label();
        this.clbTranslationMemories = new System.Windows.Forms.CheckedListBox();
        this.groupBox1 = new System.Windows.Forms.GroupBox();
        this.groupBox2 = new System.Windows.Forms.GroupBox();
        this.cbKeywordField = new System.Windows.Forms.ComboBox();
        this.panel1 = new System.Windows.Forms.Panel();
        this.rbModifTimeNow = new System.Windows.Forms.RadioButton();
        this.rbModifTimeStoredValue = new System.Windows.Forms.RadioButton();
        this.txtUserName = new System.Windows.Forms.TextBox();
        this.rbOtherUser = new System.Windows.Forms.RadioButton();
        this.cbStoreKeywords = new System.Windows.Forms.CheckBox();
        this.label5 = new System.Windows.Forms.Label();
        this.rbCurrentUser = new System.Windows.Forms.RadioButton();
        this.rbStoredUser = new System.Windows.Forms.RadioButton();
        this.label4 = new System.Windows.Forms.Label();
        this.cbDocumentName = new System.Windows.Forms.CheckBox();
        this.label3 = new System.Windows.Forms.Label();
        this.cbOnlyConfirmedAlignRows = new System.Windows.Forms.CheckBox();
        this.label1 = new System.Windows.Forms.Label();
        this.btnHelp = new System.Windows.Forms.Button();
        this.groupBox1.SuspendLayout();
        this.groupBox2.SuspendLayout();
        this.panel1.SuspendLayout();
        this.SuspendLayout();
        //
        // btnCancel
        //
        this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btnCancel.Location = new System.Drawing.Point(312, 416);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(88, 23);
        this.btnCancel.TabIndex = 3;
        this.btnCancel.Text = "&Cancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        //
        // btnOk
        //
        this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.btnOk.Location = new System.Drawing.Point(220, 416);
        this.btnOk.Name = "btnOk";
        this.btnOk.Size = new System.Drawing.Size(88, 23);
        this.btnOk.TabIndex = 2;
        this.btnOk.Text = "&OK";
        this.btnOk.UseVisualStyleBackColor = true;
        this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
        //
        // label2
        //
        this.label2.Location = new System.Drawing.Point(8, 20);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(468, 30);
        this.label2.TabIndex = 0;
        this.label2.Text = "&Select the translation memories where you want to store the content of the selec" +
    "ted documents";
        //
        // clbTranslationMemories
        //
        this.clbTranslationMemories.FormattingEnabled = true;
        this.clbTranslationMemories.IntegralHeight = false;
        this.clbTranslationMemories.Location = new System.Drawing.Point(8, 52);
        this.clbTranslationMemories.Name = "clbTranslationMemories";
        this.clbTranslationMemories.Size = new System.Drawing.Size(468, 96);
        this.clbTranslationMemories.TabIndex = 1;
        this.clbTranslationMemories.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.clbTranslationMemories_ItemCheck);
        this.clbTranslationMemories.MouseUp += new System.Windows.Forms.MouseEventHandler(this.clbTranslationMemories_MouseUp);
        //
        // groupBox1
        //
        this.groupBox1.Controls.Add(this.label2);
        this.groupBox1.Controls.Add(this.clbTranslationMemories);
        this.groupBox1.Location = new System.Drawing.Point(8, 8);
        this.groupBox1.Name = "groupBox1";
        this.groupBox1.Size = new System.Drawing.Size(484, 156);
        this.groupBox1.TabIndex = 0;
        this.groupBox1.TabStop = false;
        this.groupBox1.Text = "Translation memories";
        //
        // groupBox2
        //
        this.groupBox2.Controls.Add(this.cbKeywordField);
        this.groupBox2.Controls.Add(this.panel1);
        this.groupBox2.Controls.Add(this.txtUserName);
        this.groupBox2.Controls.Add(this.rbOtherUser);
        this.groupBox2.Controls.Add(this.cbStoreKeywords);
        this.groupBox2.Controls.Add(this.label5);
        this.groupBox2.Controls.Add(this.rbCurrentUser);
        this.groupBox2.Controls.Add(this.rbStoredUser);
        this.groupBox2.Controls.Add(this.label4);
        this.groupBox2.Controls.Add(this.cbDocumentName);
        this.groupBox2.Controls.Add(this.label3);
        this.groupBox2.Controls.Add(this.cbOnlyConfirmedAlignRows);
        this.groupBox2.Controls.Add(this.label1);
        this.groupBox2.Location = new System.Drawing.Point(8, 172);
        this.groupBox2.Name = "groupBox2";
        this.groupBox2.Size = new System.Drawing.Size(484, 236);
        this.groupBox2.TabIndex = 1;
        this.groupBox2.TabStop = false;
        this.groupBox2.Text = "Options";
        //
        // cbKeywordField
        //
        this.cbKeywordField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cbKeywordField.FormattingEnabled = true;
        this.cbKeywordField.Location = new System.Drawing.Point(332, 104);
        this.cbKeywordField.Name = "cbKeywordField";
        this.cbKeywordField.Size = new System.Drawing.Size(144, 21);
        this.cbKeywordField.TabIndex = 5;
        //
        // panel1
        //
        this.panel1.Controls.Add(this.rbModifTimeNow);
        this.panel1.Controls.Add(this.rbModifTimeStoredValue);
        this.panel1.Location = new System.Drawing.Point(204, 192);
        this.panel1.Name = "panel1";
        this.panel1.Size = new System.Drawing.Size(272, 40);
        this.panel1.TabIndex = 13;
        //
        // rbModifTimeNow
        //
        this.rbModifTimeNow.Checked = true;
        this.rbModifTimeNow.Location = new System.Drawing.Point(0, 0);
        this.rbModifTimeNow.Name = "rbModifTimeNow";
        this.rbModifTimeNow.Size = new System.Drawing.Size(272, 20);
        this.rbModifTimeNow.TabIndex = 0;
        this.rbModifTimeNow.TabStop = true;
        this.rbModifTimeNow.Text = "No&w";
        this.rbModifTimeNow.UseVisualStyleBackColor = true;
        //
        // rbModifTimeStoredValue
        //
        this.rbModifTimeStoredValue.Location = new System.Drawing.Point(0, 20);
        this.rbModifTimeStoredValue.Name = "rbModifTimeStoredValue";
        this.rbModifTimeStoredValue.Size = new System.Drawing.Size(272, 20);
        this.rbModifTimeStoredValue.TabIndex = 1;
        this.rbModifTimeStoredValue.Text = "Timestamp in document";
        this.rbModifTimeStoredValue.UseVisualStyleBackColor = true;
        //
        // txtUserName
        //
        this.txtUserName.Enabled = false;
        this.txtUserName.Location = new System.Drawing.Point(332, 168);
        this.txtUserName.Name = "txtUserName";
        this.txtUserName.Size = new System.Drawing.Size(144, 20);
        this.txtUserName.TabIndex = 10;
        //
        // rbOtherUser
        //
        this.rbOtherUser.Location = new System.Drawing.Point(204, 168);
        this.rbOtherUser.Name = "rbOtherUser";
        this.rbOtherUser.Size = new System.Drawing.Size(128, 20);
        this.rbOtherUser.TabIndex = 9;
        this.rbOtherUser.Text = "Othe&r:";
        this.rbOtherUser.UseVisualStyleBackColor = true;
        this.rbOtherUser.CheckedChanged += new System.EventHandler(this.rbOtherUser_CheckedChanged);
        //
        // cbStoreKeywords
        //
        this.cbStoreKeywords.Checked = true;
        this.cbStoreKeywords.CheckState = System.Windows.Forms.CheckState.Checked;
        this.cbStoreKeywords.Location = new System.Drawing.Point(12, 104);
        this.cbStoreKeywords.Name = "cbStoreKeywords";
        this.cbStoreKeywords.Size = new System.Drawing.Size(320, 20);
        this.cbStoreKeywords.TabIndex = 4;
        this.cbStoreKeywords.Text = "Store &keywords in field:";
        this.cbStoreKeywords.UseVisualStyleBackColor = true;
        this.cbStoreKeywords.CheckedChanged += new System.EventHandler(this.cbStoreKeywords_CheckedChanged);
        //
        // label5
        //
        this.label5.Location = new System.Drawing.Point(12, 192);
        this.label5.Name = "label5";
        this.label5.Size = new System.Drawing.Size(188, 32);
        this.label5.TabIndex = 11;
        this.label5.Text = "Creation and modification time:";
        //
        // rbCurrentUser
        //
        this.rbCurrentUser.Checked = true;
        this.rbCurrentUser.Location = new System.Drawing.Point(204, 128);
        this.rbCurrentUser.Name = "rbCurrentUser";
        this.rbCurrentUser.Size = new System.Drawing.Size(272, 20);
        this.rbCurrentUser.TabIndex = 7;
        this.rbCurrentUser.TabStop = true;
        this.rbCurrentUser.Text = "&Me";
        this.rbCurrentUser.UseVisualStyleBackColor = true;
        //
        // rbStoredUser
        //
        this.rbStoredUser.Location = new System.Drawing.Point(204, 148);
        this.rbStoredUser.Name = "rbStoredUser";
        this.rbStoredUser.Size = new System.Drawing.Size(272, 20);
        this.rbStoredUser.TabIndex = 8;
        this.rbStoredUser.Text = "User from document";
        this.rbStoredUser.UseVisualStyleBackColor = true;
        //
        // label4
        //
        this.label4.Location = new System.Drawing.Point(12, 128);
        this.label4.Name = "label4";
        this.label4.Size = new System.Drawing.Size(188, 32);
        this.label4.TabIndex = 6;
        this.label4.Text = "Creating and modifying user:";
        //
        // cbDocumentName
        //
        this.cbDocumentName.Checked = true;
        this.cbDocumentName.CheckState = System.Windows.Forms.CheckState.Checked;
        this.cbDocumentName.Location = new System.Drawing.Point(12, 84);
        this.cbDocumentName.Name = "cbDocumentName";
        this.cbDocumentName.Size = new System.Drawing.Size(464, 20);
        this.cbDocumentName.TabIndex = 3;
        this.cbDocumentName.Text = "Store &document name if possible";
        this.cbDocumentName.UseVisualStyleBackColor = true;
        //
        // label3
        //
        this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.label3.Location = new System.Drawing.Point(8, 64);
        this.label3.Name = "label3";
        this.label3.Size = new System.Drawing.Size(468, 20);
        this.label3.TabIndex = 2;
        this.label3.Text = "Meta-information...";
        this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        //
        // cbOnlyConfirmedAlignRows
        //
        this.cbOnlyConfirmedAlignRows.Checked = true;
        this.cbOnlyConfirmedAlignRows.CheckState = System.Windows.Forms.CheckState.Checked;
        this.cbOnlyConfirmedAlignRows.Location = new System.Drawing.Point(12, 40);
        this.cbOnlyConfirmedAlignRows.Name = "cbOnlyConfirmedAlignRows";
        this.cbOnlyConfirmedAlignRows.Size = new System.Drawing.Size(464, 20);
        this.cbOnlyConfirmedAlignRows.TabIndex = 1;
        this.cbOnlyConfirmedAlignRows.Text = "O&nly confirmed (blue) links";
        this.cbOnlyConfirmedAlignRows.UseVisualStyleBackColor = true;
        //
        // label1
        //
        this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.label1.Location = new System.Drawing.Point(8, 20);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(468, 20);
        this.label1.TabIndex = 0;
        this.label1.Text = "Alignment documents...";
        this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        //
        // btnHelp
        //
        this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.btnHelp.Location = new System.Drawing.Point(404, 416);
        this.btnHelp.Name = "btnHelp";
        this.btnHelp.Size = new System.Drawing.Size(88, 23);
        this.btnHelp.TabIndex = 4;
        this.btnHelp.Text = "&Help";
        this.btnHelp.UseVisualStyleBackColor = true;
        this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
        //
        // CorpusDocExportToTMForm
        //
        this.AcceptButton = this.btnOk;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.btnCancel;
        this.ClientSize = new System.Drawing.Size(500, 445);
        this.Controls.Add(this.btnHelp);
        this.Controls.Add(this.groupBox2);
        this.Controls.Add(this.groupBox1);
        this.Controls.Add(this.btnOk);
        this.Controls.Add(this.btnCancel);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "CorpusDocExportToTMForm";
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Export to TM";
        this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.CorpusDocExportToTMForm_HelpRequested);
        this.groupBox1.ResumeLayout(false);
        this.groupBox2.ResumeLayout(false);
        this.groupBox2.PerformLayout();
        this.panel1.ResumeLayout(false);
        this.ResumeLayout(false);

    }
		#endregion
  }
}
