/*
 * Edits a list of string replacement pairs held in an AutoCorrectData object, shown as a sorted
 * two-column list view of the pairs not marked deleted. Typing in the left box looks up the
 * nearest row and selects it on an exact match, while picking a row copies its left string into
 * that box. The Add/Replace button either adds a new pair or, with a row selected, swaps the row's
 * data item for one carrying the new replacement. Two flags stop the text and selection handlers
 * from triggering each other, and a third sends focus from the list back to the box.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.TranslationEnvironment.AutoCorrect;
using RentaZo.Common.Localizer;
using RentaZo.Common.ResFx;
using System.Reflection;
using RentaZo.Common;
using StringPair = Bridarix.Utils.StringPair;

namespace RentaZo.TranslationEnvironment.GUI.AutoCorrect
{
	[RentaZoLocalized]
	public class AutoCorrectRuleEditControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label lblWord;
		private System.Windows.Forms.TextBox tbOriginal;
		private System.Windows.Forms.Button btnAddReplace;
		private System.Windows.Forms.Button btnDelete;
		private System.Windows.Forms.TextBox tbReplacer;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListView lvPairs;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		/// <summary>
		/// Both captions are loaded once and swapped onto the same button, depending on whether a
		/// row is selected.
		/// </summary>
		private string txtBtnAdd = RentaZoResourceManager.Instance.GetString( "AutoCorrectRuleEditControl.btnAdd.Text" );
		private string txtBtnReplace = RentaZoResourceManager.Instance.GetString( "AutoCorrectRuleEditControl.btnReplace.Text" );

		/// <summary>
		/// Set while tbOriginal_TextChanged changes the selection, so lvPairs_SelectedIndexChanged
		/// ignores those changes.
		/// </summary>
		private bool autoSelectionChange = false;
		/// <summary>
		/// Set while the selection handler writes tbOriginal, so its TextChanged handler does not
		/// search the list again.
		/// </summary>
		private bool autoTextChange = false;
		/// <summary>
		/// Armed after a row is picked; the list's next GotFocus consumes it once and moves focus
		/// back to tbOriginal.
		/// </summary>
		private bool focusOriginal = false;

		private System.ComponentModel.IContainer components;

		private AutoCorrectData autoCorrectData = null;

		public AutoCorrectRuleEditControl()
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts( Assembly.GetExecutingAssembly(), this );
			
			// Runs after the localizer, so the button starts with the Add caption whatever text
			// localization assigned.
			btnAddReplace.Text = txtBtnAdd;
			btnAddReplace.Enabled = false;
			btnDelete.Enabled = false;

			lvPairs.GotFocus += new EventHandler( this.lvPairs_GotFocus );
		}
		
		/// <summary>
		/// Assigning null clears and disables the editor; otherwise the list is rebuilt from items
		/// whose Deleted flag is false. Each row's Tag keeps its data item for the add and delete
		/// handlers.
		/// </summary>
		public AutoCorrectData AutoCorrectData { get { return autoCorrectData; } set {
																						 autoCorrectData = value;
																						 if ( autoCorrectData == null ) {
																							 lvPairs.Enabled = tbOriginal.Enabled = tbReplacer.Enabled = false;
																							 lvPairs.Items.Clear();
																							 btnAddReplace.Enabled = btnDelete.Enabled = false;
																						 }
																						 else {
																							 lvPairs.Enabled = tbOriginal.Enabled = tbReplacer.Enabled = true;																							
																							 // Suppresses redraw while the list is refilled item
																							 // by item.
																							 lvPairs.BeginUpdate();
																							     lvPairs.Items.Clear();
																							     foreach ( AutoCorrectDataItem item in autoCorrectData.EasyIterator() ) {
																								     if ( !((IIncrementalResourceDataItem) item).Deleted ) {
																									     ListViewItem newItem = new ListViewItem();
 																									     newItem.Text = item.String1;
 																									     newItem.SubItems.Add( item.String2 );
																									     newItem.Tag = item;
																									     lvPairs.Items.Add( newItem );
																								     }
																							     }
																							 lvPairs.EndUpdate();
																							 btnAddReplace.Text = txtBtnAdd;
																							 btnAddReplace.Enabled = false;
																						 }
																					 } }
		
		public void SetReplacerText( string s ) {
			tbReplacer.Text = s;
		}

		public void FocusOriginal() {
			tbOriginal.Focus();
		}
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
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
			this.lblWord = new System.Windows.Forms.Label();
			this.tbOriginal = new System.Windows.Forms.TextBox();
			this.btnAddReplace = new System.Windows.Forms.Button();
			this.btnDelete = new System.Windows.Forms.Button();
			this.tbReplacer = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.lvPairs = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			//
			// lblWord
			//
			this.lblWord.Location = new System.Drawing.Point( 0, 0 );
			this.lblWord.Name = "lblWord";
			this.lblWord.Size = new System.Drawing.Size( 116, 20 );
			this.lblWord.TabIndex = 0;
			this.lblWord.Text = "Re&place:";
			this.lblWord.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// tbOriginal
			//
			this.tbOriginal.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)) );
			this.tbOriginal.Location = new System.Drawing.Point( 0, 24 );
			this.tbOriginal.Name = "tbOriginal";
			this.tbOriginal.Size = new System.Drawing.Size( 116, 22 );
			this.tbOriginal.TabIndex = 1;
			this.tbOriginal.TextChanged += new System.EventHandler(this.tbOriginal_TextChanged);
			//
			// btnAddReplace
			//
			this.btnAddReplace.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
			this.btnAddReplace.Location = new System.Drawing.Point( 272, 139 );
			this.btnAddReplace.Name = "btnAddReplace";
			this.btnAddReplace.Size = new System.Drawing.Size( 84, 22 );
			this.btnAddReplace.TabIndex = 5;
			this.btnAddReplace.Text = "&Add";
			this.btnAddReplace.UseVisualStyleBackColor = true;
			this.btnAddReplace.Click += new System.EventHandler(this.btnAddReplace_Click);
			//
			// btnDelete
			//
			this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
			this.btnDelete.Location = new System.Drawing.Point( 360, 139 );
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size( 84, 22 );
			this.btnDelete.TabIndex = 6;
			this.btnDelete.Text = "&Delete";
			this.btnDelete.UseVisualStyleBackColor = true;
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			//
			// tbReplacer
			//
			this.tbReplacer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tbReplacer.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)) );
			this.tbReplacer.Location = new System.Drawing.Point( 116, 24 );
			this.tbReplacer.Name = "tbReplacer";
			this.tbReplacer.Size = new System.Drawing.Size( 328, 22 );
			this.tbReplacer.TabIndex = 3;
			this.tbReplacer.TextChanged += new System.EventHandler(this.tbReplacer_TextChanged);
			//
			// label1
			//
			this.label1.Location = new System.Drawing.Point( 116, 0 );
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size( 200, 20 );
			this.label1.TabIndex = 2;
			this.label1.Text = "&With:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// lvPairs
			//
			this.lvPairs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lvPairs.Columns.AddRange( new System.Windows.Forms.ColumnHeader[] {
																					   this.columnHeader1,
																					   this.columnHeader2} );
			this.lvPairs.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)) );
			this.lvPairs.FullRowSelect = true;
			this.lvPairs.GridLines = true;
			this.lvPairs.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.lvPairs.HideSelection = false;
			this.lvPairs.Location = new System.Drawing.Point( 0, 48 );
			this.lvPairs.Margin = new System.Windows.Forms.Padding( 0 );
			this.lvPairs.MultiSelect = false;
			this.lvPairs.Name = "lvPairs";
			this.lvPairs.Size = new System.Drawing.Size( 444, 87 );
			this.lvPairs.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.lvPairs.TabIndex = 4;
			this.lvPairs.UseCompatibleStateImageBehavior = false;
			this.lvPairs.View = System.Windows.Forms.View.Details;
			this.lvPairs.SelectedIndexChanged += new System.EventHandler(this.lvPairs_SelectedIndexChanged);
			//
			// columnHeader1
			//
			this.columnHeader1.Text = "";
			this.columnHeader1.Width = 115;
			//
			// columnHeader2
			//
			this.columnHeader2.Text = "";
			this.columnHeader2.Width = 325;
			//
			// AutoCorrectRuleEditControl
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.AddRange( new System.Windows.Forms.Control[] {
                                                                           this.lvPairs,
                                                                           this.tbReplacer,
                                                                           this.label1,
                                                                           this.btnDelete,
                                                                           this.btnAddReplace,
                                                                           this.tbOriginal,
                                                                           this.lblWord} );
			this.Name = "AutoCorrectRuleEditControl";
			this.Size = new System.Drawing.Size( 444, 163 );
			this.ResumeLayout( false );
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Replacement never edits a data item in place: the old item is reported deleted and a new
		/// item with the same left string is added, and the existing row is reused.
		/// </summary>
		private void btnAddReplace_Click(object sender, System.EventArgs e)
		{
			ListViewItem shownItem;
			if ( lvPairs.SelectedItems.Count > 0 ) {			
				ListViewItem prevItem = lvPairs.SelectedItems[0];
				autoCorrectData.OnDeleteItem( (AutoCorrectDataItem) prevItem.Tag );
				AutoCorrectDataItem item = new AutoCorrectDataItem( new StringPair( ((AutoCorrectDataItem) prevItem.Tag).String1, tbReplacer.Text ) );
				prevItem.SubItems[1].Text = tbReplacer.Text;
				prevItem.Tag = item;
				autoCorrectData.OnAddNew( item );
				shownItem = prevItem;
			}
			else {
				ListViewItem newItem  = new ListViewItem();
				newItem.Text = tbOriginal.Text;
				newItem.SubItems.Add( tbReplacer.Text );
				lvPairs.Items.Add( newItem );
				// Selecting the row raises SelectedIndexChanged, which switches the caption to
				// Replace before the Tag is set.
				newItem.Selected = true;
				AutoCorrectDataItem item = new AutoCorrectDataItem( new StringPair( tbOriginal.Text, tbReplacer.Text ) );
				newItem.Tag = item;
				autoCorrectData.OnAddNew( item );
				shownItem = newItem;
			}

			// Stays disabled until either text box changes.
			btnAddReplace.Enabled = false;

			shownItem.EnsureVisible();
		}

		/// <summary>
		/// Only the data item is deleted; the boxes keep their text, so Add is re-enabled to
		/// restore the pair at once.
		/// </summary>
		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			if ( lvPairs.SelectedItems.Count == 1 ) {
				autoCorrectData.OnDeleteItem( (AutoCorrectDataItem) lvPairs.SelectedItems[0].Tag );
				lvPairs.Items.Remove( lvPairs.SelectedItems[0] );
				lvPairs.SelectedItems.Clear();
				btnDelete.Enabled = false;
				btnAddReplace.Enabled = true;
				btnAddReplace.Text = txtBtnAdd;
			}
		}

		private void lvPairs_GotFocus(object sender, EventArgs e)
		{
			if ( focusOriginal ) {
				focusOriginal = false;
				tbOriginal.Focus();
			}
		}

		/// <summary>
		/// When the user picks a row, its left string fills tbOriginal, and Replace is enabled only
		/// if tbReplacer differs from the row's replacement.
		/// </summary>
		private void lvPairs_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if ( autoSelectionChange ) 
				return;

			bool choose = ( lvPairs.SelectedIndices.Count > 0 );

			if ( choose ) {
				ListViewItem selectedItem = lvPairs.Items[lvPairs.SelectedIndices[0]];
				autoTextChange = true;				
					tbOriginal.Text = selectedItem.Text;
				autoTextChange = false;

				bool isSame = ( tbReplacer.Text == lvPairs.Items[lvPairs.SelectedIndices[0]].SubItems[1].Text );

				btnAddReplace.Text = txtBtnReplace;
				btnAddReplace.Enabled = !isSame;
				btnDelete.Enabled = true;
				
				tbOriginal.SelectAll();
				focusOriginal = true;
				tbOriginal.Focus();
			}
			else {
				btnAddReplace.Text = txtBtnAdd;
				// With nothing selected, Add needs data, two non-empty boxes, and a left string
				// that Contains does not report.
				btnAddReplace.Enabled = ( autoCorrectData != null && tbReplacer.Text.Length > 0 && tbOriginal.Text.Length > 0 && !autoCorrectData.Contains( tbOriginal.Text, true ) );
				btnDelete.Enabled = false;
			}
		}

		/// <summary>
		/// Linear scan that relies on the list's ascending sort: it stops at the first row not less
		/// than text. For rows "a", "c", "e" and text "d", it gives index 2 with exact false.
		/// </summary>
		private void findItem( string text, ref int scrollItem, ref bool exact ) {
			int i = 0;

			for ( i = 0; i != lvPairs.Items.Count; ++i ) {
				bool goOn = false;
				string lhs = lvPairs.Items[i].Text;

				if ( text.CompareTo( lhs ) > 0 )
					goOn = true;
				if ( !goOn ) {
					if ( lhs == text ) {
						scrollItem = i;
						exact = true;
						break;
					}
					else {
						scrollItem = i;
						exact = false;
						break;
					}
				}
			}

			// Text sorts after every row: point at the last row, which is -1 for an empty list.
			if ( i == lvPairs.Items.Count ) {
				scrollItem = lvPairs.Items.Count - 1;
				exact = false;
			}
		}

		private void tbOriginal_TextChanged(object sender, System.EventArgs e)
		{
			if ( autoTextChange ) 
				return;

			int scrollItem = -1;
			bool exact = false;
			findItem( tbOriginal.Text, ref scrollItem, ref exact );
			
			// Only an empty list leaves scrollItem at -1.
			if ( scrollItem != -1 ) {
				autoSelectionChange = true;
					lvPairs.EnsureVisible( scrollItem );
					if ( exact ) {
						lvPairs.SelectedIndices.Clear();
						lvPairs.SelectedIndices.Add( scrollItem );
					}
					else { 
						lvPairs.SelectedIndices.Clear(); 
					}
				autoSelectionChange = false;
			}
			else {
				autoSelectionChange = true;
					lvPairs.SelectedIndices.Clear();
				autoSelectionChange = false;
			}

			btnAddReplace.Text = exact ? txtBtnReplace : txtBtnAdd;
			// Also enabled on an exact match, where it acts as Replace for that row.
			btnAddReplace.Enabled = ( tbOriginal.Text.Length > 0 && tbReplacer.Text.Length > 0 );
			btnDelete.Enabled = exact;
		}

		private void tbReplacer_TextChanged(object sender, System.EventArgs e)
		{
			// Mirrors the selection handler: Add for a new left string, Replace only when the
			// replacement actually differs.
			if ( lvPairs.SelectedIndices.Count == 0 ) {
				btnAddReplace.Text = txtBtnAdd;
				btnAddReplace.Enabled = ( tbReplacer.Text.Length > 0 && tbOriginal.Text.Length > 0 && !autoCorrectData.Contains( tbOriginal.Text, true ) );
			}
			else {
				btnAddReplace.Text = txtBtnReplace;

				bool isSame = ( lvPairs.Items[lvPairs.SelectedIndices[0]].SubItems[1].Text == tbReplacer.Text );
				btnAddReplace.Enabled = ( !isSame && tbReplacer.Text.Length > 0 && tbOriginal.Text.Length > 0 );
			}
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout (e);
			// Makes the second column fill the rest of the width; for a 444-pixel client width and
			// a 115-pixel first column, it becomes 329.
			lvPairs.Columns[1].Width = lvPairs.ClientSize.Width - lvPairs.Columns[0].Width;
		}
	}
}
