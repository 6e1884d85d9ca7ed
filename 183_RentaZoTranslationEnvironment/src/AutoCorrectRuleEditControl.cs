/*
 * Edits a named list of auto-correct pairs, each an original word and its replacement, shown as
 * rows of a sorted two-column list. Init loads the rules for a name and fills the list. Every add,
 * replace or delete then rebuilds the controller's replace list from all rows, writes it back
 * under that name and calls the dirty callback. Typing in the original box searches the list and
 * selects an exact match, while selecting a row copies its word into the box. Two flags keep these
 * two handlers from triggering each other.
 */
namespace RentaZo.TranslationEnvironment
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Reflection;
	using System.Text;
	using System.Security;
	using System.Windows.Forms;
	using RentaZo.Common.Localizer;
	using RentaZo.Common;
	using StringPair = Bridarix.Utils.StringPair;

	[RentaZoLocalized()]
	public class AutoCorrectRuleEditControl : System.Windows.Forms.UserControl
	{
        public delegate void DirtyDelegate();
        /// <summary>
        /// Called after each save so the host can learn the rules changed; when null, nothing is
        /// told.
        /// </summary>
        private DirtyDelegate onDirty = null;

        /// <summary>
        /// Its replace list is cleared and refilled on every save, so between saves it only mirrors
        /// the rows.
        /// </summary>
        private AutoCorrectControler ac;
        /// <summary>
        /// Rule set name handed to ReadRules and WriteRules; it is set only by Init, so a save
        /// before Init passes null as the name.
        /// </summary>
        private string myName;

        private System.Windows.Forms.Label lblWord;
		private System.Windows.Forms.TextBox tbOriginal;
		private System.Windows.Forms.Button btnAddReplace;
		private System.Windows.Forms.Button btnDelete;
		private System.Windows.Forms.TextBox tbReplacer;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListView lvPairs;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.ComponentModel.IContainer components;

		public AutoCorrectRuleEditControl()
		{
			InitializeComponent();
            RentaZo.Common.Localizer.ControlLocalizer.Instance.SetAllTexts( Assembly.GetExecutingAssembly(), this );

            ac = AutoCorrectControler.Factory( null );

			btnAddReplace.Text = txtBtnAdd;
			// Both buttons start disabled until text is typed or a row is selected.
			btnAddReplace.Enabled = false;
			btnDelete.Enabled = false;
			lvPairs.GotFocus += new EventHandler(lvPairs_GotFocus);

		}

        /// <summary>
        /// Two captions swapped onto the one add/replace button, depending on whether the typed
        /// word already has a row.
        /// </summary>
        string txtBtnAdd = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "AutoCorrectRuleEditControl.btnAdd.Text" );
        string txtBtnReplace = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "AutoCorrectRuleEditControl.btnReplace.Text" );

		/// <summary>
		/// Replaces all rows with the rules stored under name. The rules arrive grouped under char
		/// keys, and the groups are flattened into rows, which the list keeps in ascending word
		/// order because its Sorting is Ascending.
		/// </summary>
		public void Init( string name, DirtyDelegate dirty ) 
		{
            this.onDirty = dirty;

			myName = name;
			lvPairs.Items.Clear();
            Dictionary<char, List<StringPair>> d = new Dictionary<char, List<StringPair>>();
            using( CursorChanger cc = new CursorChanger( Cursors.WaitCursor ))
            {
                AutoCorrectControler.ReadRules( name, d );

                foreach( char ch in d.Keys )
                {
                    foreach( StringPair pair in d[ch] )
                    {
                        ListViewItem item = new ListViewItem();
                        item.Text = pair.S1;
                        item.SubItems.Add( pair.S2 );

                        lvPairs.Items.Add( item );
                    }
                }
            }
		}

		public void SetReplacerText(string s)
		{
			tbReplacer.Text = s;
		}

		public void FocusOriginal() 
		{
			tbOriginal.Focus();
		}
	
		private void btnAddReplace_Click(object sender, System.EventArgs e)
		{
			ListViewItem item;

			// With a row selected only its replacement changes and the word column stays, so a
			// replace never adds a second row for the same word.
			if (lvPairs.SelectedItems.Count > 0) {	// replacing
				item = lvPairs.SelectedItems[0];
				item.SubItems[1].Text = tbReplacer.Text;
			} else {
				item = new ListViewItem();
				item.Text = tbOriginal.Text;
				item.SubItems.Add( tbReplacer.Text );

				lvPairs.Items.Add(item);
				item.Selected = true;
			}

			// Disabled because the boxes now match the saved row; typing in either box enables it
			// again.
			btnAddReplace.Enabled = false;
			item.EnsureVisible();
			SaveList();
		}

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			// Takes the first selected row; the button is enabled only in the selection handler
			// when a row is selected.
			lvPairs.Items.Remove(lvPairs.SelectedItems[0]);
			lvPairs.SelectedItems.Clear();
			btnDelete.Enabled = false;
			btnAddReplace.Enabled = true;
			btnAddReplace.Text = txtBtnAdd;
			SaveList();
		}

		/// <summary>
		/// Writes the full list each time rather than the changed row, so a deleted row also
		/// disappears from the stored rules.
		/// </summary>
		public void SaveList()
		{
			ac.ReplaceList.Clear();
			foreach (ListViewItem item in lvPairs.Items) 
			{
				ac.Add( item.Text, item.SubItems[1].Text );
			}
			AutoCorrectControler.WriteRules( myName, ac.ReplaceList );

            if( onDirty != null )
                onDirty();

		}

		// is implemented to select textbox and give it focus when list gets focus
		// needed for possible keyboard changes after auto-correct lookup has been done
		private bool focusOriginal = false;
		/// <summary>
		/// Acts once per row selection: the selection handler sets focusOriginal, and the next time
		/// the list gains focus the flag is cleared and focus moves to the original box.
		/// </summary>
		private void lvPairs_GotFocus(object sender, System.EventArgs e)
		{
			if(focusOriginal)
			{
				focusOriginal = false;
				tbOriginal.Focus();
			}
		}

		// is true if the selection change of the list was automatically made
		private bool autoSelectionChange;

		// is true if textChange of textBox1 was automatically made -> do not search then
		private bool autoTextChange;

		// proceed only if is not auto.
		private void lvPairs_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(autoSelectionChange)
				return;
			if(lvPairs.SelectedItems.Count > 0)
			{
				ListViewItem item = lvPairs.SelectedItems[0];

				autoTextChange = true;
				tbOriginal.Text= item.Text;
				autoTextChange = false;
				
				// Replace stays disabled when the replacer box already holds this row's
				// replacement, since there is nothing to change.
				bool alreadySetEqually = (tbReplacer.Text == lvPairs.Items[lvPairs.SelectedIndices[0]].SubItems[1].Text);

				btnAddReplace.Text= txtBtnReplace;
				btnAddReplace.Enabled = !alreadySetEqually;
				btnDelete.Enabled = true;

				tbOriginal.SelectAll();
				focusOriginal = true;
				tbOriginal.Focus();
			}
			else
			{
				btnAddReplace.Text= txtBtnAdd;
				btnDelete.Enabled = false;
			}
		}

		// if exact is true, scrollItem shows then position of element with text
		// if exact is false, scrollItem shows exactly the position of the item after that found item
		// so INSERT into text list with scrollItem as index
		private void findItem( string text, ref int scrollItem, ref bool exact )
		{
			// Relies on ascending rows and stops at the first row not less than text. With rows
			// abc, abd, b: text abd stops at 1, exact; abz stops at 2, not exact; c passes every
			// row and gets the last index 2, not exact; an empty list gives -1.
			int i = 0;
			for(i = 0; i != lvPairs.Items.Count; i++)
			{
				bool stop = false; // == compareto > 0
				string ss = lvPairs.Items[i].Text;

				if(text.CompareTo(ss) > 0)
				{
					stop = true;
				}

				if(!stop)
				{
					if(ss == text)
					{
						scrollItem = i;
						exact = true;
						return;
					}
					else
					{
						scrollItem = i;
						exact = false;
						return;
					}
				}
			}

			scrollItem = lvPairs.Items.Count-1;
			exact = false;
		}

		private void tbOriginal_TextChanged(object sender, System.EventArgs e)
		{
			if(autoTextChange)
			{
				return;
			}

			// Stays -1 only for an empty list, where there is no row to scroll to.
			int scrollItem = -1;
			bool exact = false;

			findItem(tbOriginal.Text, ref scrollItem, ref exact);
			
			if(scrollItem != -1)
			{
				// Set around the programmatic selection so the selection handler does not copy the
				// row back into the box while the user types.
				autoSelectionChange = true;
				lvPairs.Items[scrollItem].EnsureVisible();
				if(exact)
				{
					lvPairs.SelectedIndices.Clear();
					lvPairs.SelectedIndices.Add(scrollItem);
				}
				else
				{
					// A near match is only scrolled into view; the selection is cleared so the
					// button adds rather than replaces.
					lvPairs.SelectedIndices.Clear();
				}
				autoSelectionChange = false;
			}
			else
			{
				autoSelectionChange = true;
				lvPairs.SelectedIndices.Clear();
				autoSelectionChange = false;
			}

			if(exact) 
			{
				btnAddReplace.Text = txtBtnReplace;
			} 
			else 
			{
				btnAddReplace.Text = txtBtnAdd;
			}
			// Enabled only when both boxes hold text.
			btnAddReplace.Enabled = (tbOriginal.Text.Length > 0 && tbReplacer.Text.Length > 0);
		}

		private void tbReplacer_TextChanged(object sender, System.EventArgs e)
		{
			if(lvPairs.SelectedIndices.Count == 0)
			{
				btnAddReplace.Text = txtBtnAdd;
				btnAddReplace.Enabled = (tbReplacer.Text.Length > 0 && tbOriginal.Text.Length > 0);
			}
			else
			{
				btnAddReplace.Text = txtBtnReplace;
				// Compared with the selected row so that a replace which would change nothing
				// stays disabled.
				bool alreadySetEqually = (lvPairs.Items[lvPairs.SelectedIndices[0]].SubItems[1].Text == tbReplacer.Text);
				btnAddReplace.Enabled = ( !alreadySetEqually && tbReplacer.Text.Length > 0 && tbOriginal.Text.Length > 0 );
			}
		}

		private void AutoCorrectRuleEditControl_Load(object sender, System.EventArgs e)
		{
		
		}
		protected override void Dispose( bool disposing )
		{
			if(disposing && (components != null) )
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Designer generated code
		/// <summary>
		/// The list sorts ascending and allows a single selected row, which findItem and the
		/// first-selected-row lookups depend on.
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
			this.lblWord.Location = new System.Drawing.Point(0, 0);
			this.lblWord.Name = "lblWord";
			this.lblWord.Size = new System.Drawing.Size(116, 20);
			this.lblWord.TabIndex = 0;
			this.lblWord.Text = "Re&place:";
			this.lblWord.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbOriginal
			// 
			this.tbOriginal.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.tbOriginal.Location = new System.Drawing.Point(0, 24);
			this.tbOriginal.Name = "tbOriginal";
			this.tbOriginal.Size = new System.Drawing.Size(116, 22);
			this.tbOriginal.TabIndex = 1;
			this.tbOriginal.TextChanged += new System.EventHandler(this.tbOriginal_TextChanged);
			// 
			// btnAddReplace
			// 
			this.btnAddReplace.Location = new System.Drawing.Point(272, 124);
			this.btnAddReplace.Name = "btnAddReplace";
			this.btnAddReplace.Size = new System.Drawing.Size(84, 22);
			this.btnAddReplace.TabIndex = 5;
			this.btnAddReplace.Text = "&Add";
			this.btnAddReplace.UseVisualStyleBackColor = true;
			this.btnAddReplace.Click += new System.EventHandler(this.btnAddReplace_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.Location = new System.Drawing.Point(360, 124);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(84, 22);
			this.btnDelete.TabIndex = 6;
			this.btnDelete.Text = "&Delete";
			this.btnDelete.UseVisualStyleBackColor = true;
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// tbReplacer
			// 
			this.tbReplacer.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.tbReplacer.Location = new System.Drawing.Point(116, 24);
			this.tbReplacer.Name = "tbReplacer";
			this.tbReplacer.Size = new System.Drawing.Size(328, 22);
			this.tbReplacer.TabIndex = 3;
			this.tbReplacer.TextChanged += new System.EventHandler(this.tbReplacer_TextChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(116, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(200, 20);
			this.label1.TabIndex = 2;
			this.label1.Text = "&With:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lvPairs
			// 
			this.lvPairs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
			this.lvPairs.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.lvPairs.FullRowSelect = true;
			this.lvPairs.GridLines = true;
			this.lvPairs.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.lvPairs.HideSelection = false;
			this.lvPairs.Location = new System.Drawing.Point(0, 48);
			this.lvPairs.Margin = new System.Windows.Forms.Padding(0);
			this.lvPairs.MultiSelect = false;
			this.lvPairs.Name = "lvPairs";
			this.lvPairs.Size = new System.Drawing.Size(444, 72);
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
			this.columnHeader2.Width = 300;
			// 
			// AutoCorrectRuleEditControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lvPairs);
			this.Controls.Add(this.tbReplacer);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.btnAddReplace);
			this.Controls.Add(this.tbOriginal);
			this.Controls.Add(this.lblWord);
			this.Name = "AutoCorrectRuleEditControl";
			this.Size = new System.Drawing.Size(444, 148);
			this.Load += new System.EventHandler(this.AutoCorrectRuleEditControl_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
    }

}
