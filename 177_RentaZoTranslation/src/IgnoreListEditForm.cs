/*
 * Dialog for editing one ignore list: it shows the list's name and language and lists its words
 * that are not marked deleted. The text box feeds the Add, Change and Delete buttons. Each edit
 * updates both the list box and the IgnoreListData through OnNewItem and OnItemDeleted. The base
 * form reads that data through ResourceData and HasChanges. A change is carried out as deleting
 * the old item and adding a new one, and both add and change reject empty text and text the data
 * already contains.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using RentaZo.Common.ResFx;
using RentaZo.Common;
using RentaZo.Controls.ResFx;
using RentaZo.Common.Localizer;
using HelpHelper = RentaZo.Controls.HelpHelper; // as in DynamicFilterForm

namespace RentaZo.Translation.Legacy
{
    [DesignerCategory("Form")]
    public class IgnoreListEditForm : ResourceEditFormBase
    {
        private Label lblListName;
        private Label lblListNameVal;
        private Label lblLangVal;
        private Label lblLang;
        private Label lblWord;
        private TextBox tbWord;
        private ListBox listIgnoreWords;
        private Button btnAdd;
        private Button btnChange;
        private Button btnDelete;
        private IgnoreListData ignoreListData;
        private Button btnHelp;

        private System.ComponentModel.Container components = null;

        // Create ignore list edit form
        public IgnoreListEditForm( ResourceInfo info, IgnoreListData resourceData,
            ResourceEditSaveDelegate handleCommit )
            : base( info, handleCommit )
        {
            InitializeComponent();

            // Runs after InitializeComponent, so localized texts replace the designer's default
            // captions.
            ControlLocalizer.Instance.SetAllTexts( typeof( IgnoreListEditForm ).Assembly, this );

            this.ignoreListData = resourceData;
            
            this.lblListNameVal.Text = info.Name;
            // The label shows the display name built from the resource's language code.
            this.lblLangVal.Text = new RentaZo.Languages.Language( info.GetAsResourceInfoWithLang().LanguageCode ).DisplayName;

            // Create list of words
            listIgnoreWords.DisplayMember = "Data";
            // All edit buttons start disabled. Selecting the first item below fills the text box
            // and enables Delete through the selection handler.
            btnAdd.Enabled = btnChange.Enabled = btnDelete.Enabled = false;
            listIgnoreWords.BeginUpdate();
            foreach ( IgnoreListDataItem word in ignoreListData )
            {
                // Items flagged Deleted remain in the data but are hidden from the list.
                if ( !( (IIncrementalResourceDataItem)word ).Deleted )
                    listIgnoreWords.Items.Add( word );
            }
            listIgnoreWords.EndUpdate();
            if ( listIgnoreWords.Items.Count > 0 )
                listIgnoreWords.SelectedIndex = 0;
        }
        protected override void OnShown( EventArgs e )
        {
            base.OnShown( e );
            tbWord.Focus();
        }

        // Save changes to new data
        private void btnChange_Click(object sender, System.EventArgs e)
        {
            // A change needs exactly one selected item to replace.
            if ( listIgnoreWords.SelectedIndices.Count != 1 )
                return;
            // Proceeds only for non-empty text that the data does not already contain; otherwise
            // one of the error boxes below explains why.
            if ( !ignoreListData.Contains( tbWord.Text, true ) && tbWord.Text != "" )
            {
                IgnoreListDataItem newWord;
                IgnoreListDataItem oldWord = (IgnoreListDataItem)listIgnoreWords.SelectedItem;
                newWord = new IgnoreListDataItem( tbWord.Text );
                if ( oldWord.Data == tbWord.Text )
                    return;
                // The old item is removed and the new one is appended, so the changed word moves
                // to the end of the list box.
                listIgnoreWords.Items.Remove( oldWord );
                this.ignoreListData.OnItemDeleted( oldWord );
                listIgnoreWords.Items.Add( newWord );
                this.ignoreListData.OnNewItem( newWord );
                listIgnoreWords.SelectedItem = newWord;
                // Change is disabled until the text is edited again.
                btnChange.Enabled = false;
                tbWord.Focus();
                return;
            }
            // Duplicate text and empty text get different error messages.
            if ( ignoreListData.Contains( tbWord.Text, true ) )
            {
                string msg = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Already.Text");
                string caption = AppDefines.AppName;
                System.Windows.Forms.MessageBox.Show( this, msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Error );
            }
            else
            {
                string msg = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.EmptyItem.Text");
                string caption = AppDefines.AppName;
                System.Windows.Forms.MessageBox.Show( this, msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Error );
            }
        }

        // Save changes to new data
        private void btnAdd_Click(object sender, System.EventArgs e)
        {
            // Same checks as a change; a new word is appended and selected.
            if ( !ignoreListData.Contains( tbWord.Text, true ) && tbWord.Text != "" )
            {
                IgnoreListDataItem newWord = new IgnoreListDataItem( tbWord.Text );
                listIgnoreWords.Items.Add( newWord );
                listIgnoreWords.SelectedItem = newWord;
                this.ignoreListData.OnNewItem( newWord );
                // The text now exists in the data, so adding it again is blocked.
                btnAdd.Enabled = false;
                tbWord.Focus();
                return;
            }
            if ( ignoreListData.Contains( tbWord.Text, true ) )
            {
                string message = RentaZoResourceManager.Instance.GetString( "TranslationEnvironment.Already.Text" );
                string caption = AppDefines.AppName;
                System.Windows.Forms.MessageBox.Show( this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error );
            }
            else
            {
                string message = RentaZoResourceManager.Instance.GetString( "TranslationEnvironment.EmptyItem.Text" );
                string caption = AppDefines.AppName;
                System.Windows.Forms.MessageBox.Show( this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error );
            }
        }

        // Delete selected item
        private void btnDelete_Click(object sender, System.EventArgs e)
        {
            if( listIgnoreWords.SelectedItem != null ) 
            {
                // The data is told about the deletion before the item leaves the list box, while
                // SelectedItem still refers to it.
                this.ignoreListData.OnItemDeleted( (IgnoreListDataItem)listIgnoreWords.SelectedItem );
                listIgnoreWords.Items.Remove( listIgnoreWords.SelectedItem );
            }
        }

        // Select list item
        private void lbWords_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if( listIgnoreWords.SelectedItem != null )
            {
                // Setting the text fires tbWord_TextChanged; Change is then forced off until the
                // user edits the word.
                tbWord.Text = ( (IgnoreListDataItem)listIgnoreWords.SelectedItem ).Data;
                btnDelete.Enabled = true;
                btnChange.Enabled = false;
            }
            else
            {
                tbWord.Text = String.Empty;
                btnDelete.Enabled = false;
                btnChange.Enabled = false;
            }
        }

        // Text changed event
        private void tbWord_TextChanged(object sender, System.EventArgs e)
        {
            // Add is allowed only for non-empty text not already in the data.
            btnAdd.Enabled = tbWord.Text != "" && !ignoreListData.Contains( tbWord.Text, true );
            // The count check short-circuits first, so the cast of SelectedItem runs only when
            // exactly one item is selected.
            btnChange.Enabled = ( listIgnoreWords.SelectedItems.Count == 1 && tbWord.Text != ""
                && tbWord.Text != ( (IgnoreListDataItem)listIgnoreWords.SelectedItem ).Data );
        }

        /// <summary>
        /// The base form takes the edited data from here.
        /// </summary>
        public override IDataWithTimestamp ResourceData
        {
            get { return this.ignoreListData; }
        }

        protected override bool HasChanges()
        {
            // Reflects the changes recorded through OnNewItem and OnItemDeleted.
            return this.ignoreListData.HasChanges;
        }

        private void IgnoreListEditForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // KeyPreview is on, so F1 reaches the form even when a child control has focus.
            if ( e.KeyData == Keys.F1 )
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
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            // Opens the ignore-list topic from the application's help file.
            HelpHelper.ShowHelp( AppDefines.HelpFileName, "Editing_ignore_lists_dialog.html" );
        }

        /// <summary>
        /// Enter triggers Add, because btnAdd is the AcceptButton; CancelButton is cleared.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblListName = new System.Windows.Forms.Label();
            this.lblListNameVal = new System.Windows.Forms.Label();
            this.lblLangVal = new System.Windows.Forms.Label();
            this.lblLang = new System.Windows.Forms.Label();
            this.lblWord = new System.Windows.Forms.Label();
            this.tbWord = new System.Windows.Forms.TextBox();
            this.listIgnoreWords = new System.Windows.Forms.ListBox();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnChange = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(400, 183);
            this.btnOK.Size = new System.Drawing.Size(108, 23);
            this.btnOK.TabIndex = 10;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(402, 212);
            this.btnCancel.Size = new System.Drawing.Size(106, 23);
            this.btnCancel.TabIndex = 11;
            // 
            // lblListName
            // 
            this.lblListName.Location = new System.Drawing.Point(4, 8);
            this.lblListName.Name = "lblListName";
            this.lblListName.Size = new System.Drawing.Size(168, 20);
            this.lblListName.TabIndex = 0;
            this.lblListName.Text = "Ignore list name";
            // 
            // lblListNameVal
            // 
            this.lblListNameVal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblListNameVal.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblListNameVal.Location = new System.Drawing.Point(172, 8);
            this.lblListNameVal.Name = "lblListNameVal";
            this.lblListNameVal.Size = new System.Drawing.Size(336, 20);
            this.lblListNameVal.TabIndex = 1;
            this.lblListNameVal.Text = "Name";
            // 
            // lblLangVal
            // 
            this.lblLangVal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblLangVal.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblLangVal.Location = new System.Drawing.Point(172, 28);
            this.lblLangVal.Name = "lblLangVal";
            this.lblLangVal.Size = new System.Drawing.Size(336, 20);
            this.lblLangVal.TabIndex = 3;
            this.lblLangVal.Text = "Language";
            // 
            // lblLang
            // 
            this.lblLang.Location = new System.Drawing.Point(4, 28);
            this.lblLang.Name = "lblLang";
            this.lblLang.Size = new System.Drawing.Size(168, 20);
            this.lblLang.TabIndex = 2;
            this.lblLang.Text = "Language";
            // 
            // lblWord
            // 
            this.lblWord.Location = new System.Drawing.Point(4, 56);
            this.lblWord.Name = "lblWord";
            this.lblWord.Size = new System.Drawing.Size(168, 20);
            this.lblWord.TabIndex = 4;
            this.lblWord.Text = "&Word";
            // 
            // tbWord
            // 
            this.tbWord.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbWord.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.tbWord.Location = new System.Drawing.Point(4, 76);
            this.tbWord.Name = "tbWord";
            this.tbWord.Size = new System.Drawing.Size(392, 23);
            this.tbWord.TabIndex = 5;
            this.tbWord.TextChanged += new System.EventHandler(this.tbWord_TextChanged);
            // 
            // listIgnoreWords
            // 
            this.listIgnoreWords.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listIgnoreWords.FormattingEnabled = true;
            this.listIgnoreWords.Location = new System.Drawing.Point(4, 104);
            this.listIgnoreWords.Name = "listIgnoreWords";
            this.listIgnoreWords.Size = new System.Drawing.Size(392, 160);
            this.listIgnoreWords.TabIndex = 6;
            this.listIgnoreWords.SelectedIndexChanged += new System.EventHandler(this.lbWords_SelectedIndexChanged);
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAdd.Location = new System.Drawing.Point(400, 76);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(108, 24);
            this.btnAdd.TabIndex = 7;
            this.btnAdd.Text = "&Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnChange
            // 
            this.btnChange.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnChange.Location = new System.Drawing.Point(400, 104);
            this.btnChange.Name = "btnChange";
            this.btnChange.Size = new System.Drawing.Size(108, 24);
            this.btnChange.TabIndex = 8;
            this.btnChange.Text = "Cha&nge";
            this.btnChange.UseVisualStyleBackColor = true;
            this.btnChange.Click += new System.EventHandler(this.btnChange_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDelete.Location = new System.Drawing.Point(400, 132);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(108, 24);
            this.btnDelete.TabIndex = 9;
            this.btnDelete.Text = "&Delete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(400, 241);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(108, 24);
            this.btnHelp.TabIndex = 12;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // IgnoreListEditForm
            // 
            this.AcceptButton = this.btnAdd;
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = null;
            this.ClientSize = new System.Drawing.Size( 512, 277 );
            this.Controls.Add( this.btnHelp );
            this.Controls.Add( this.btnDelete );
            this.Controls.Add( this.btnChange );
            this.Controls.Add( this.btnAdd );
            this.Controls.Add( this.listIgnoreWords );
            this.Controls.Add( this.tbWord );
            this.Controls.Add( this.lblWord );
            this.Controls.Add( this.lblLangVal );
            this.Controls.Add( this.lblLang );
            this.Controls.Add( this.lblListNameVal );
            this.Controls.Add( this.lblListName );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.Name = "IgnoreListEditForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Edit ignore list";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.IgnoreListEditForm_KeyDown);
            this.Controls.SetChildIndex( this.lblListName, 0 );
            this.Controls.SetChildIndex( this.lblListNameVal, 0 );
            this.Controls.SetChildIndex( this.lblLang, 0 );
            this.Controls.SetChildIndex( this.lblLangVal, 0 );
            this.Controls.SetChildIndex( this.lblWord, 0 );
            this.Controls.SetChildIndex( this.tbWord, 0 );
            this.Controls.SetChildIndex( this.listIgnoreWords, 0 );
            this.Controls.SetChildIndex( this.btnAdd, 0 );
            this.Controls.SetChildIndex( this.btnChange, 0 );
            this.Controls.SetChildIndex( this.btnCancel, 0 );
            this.Controls.SetChildIndex( this.btnDelete, 0 );
            this.Controls.SetChildIndex( this.btnOK, 0 );
            this.Controls.SetChildIndex( this.btnHelp, 0 );
            this.ResumeLayout( false );
            this.PerformLayout();

        }
        #endregion		
    }
}
