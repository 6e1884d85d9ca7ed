/*
 * Edits the rules of one AutoCorrectData through a sorted list of pairs, a text box for the word,
 * a text box for its replacement, and Add/Replace and Delete buttons. Assigning AutoCorrectData
 * fills the list with the items not marked deleted; adding calls OnAddNew, deleting calls
 * OnDeleteItem, and replacing deletes the old item and adds a new one with the same original.
 * Typing in the word box searches the sorted list and selects an exact match, while the
 * autoSelectionChange and autoTextChange flags stop the selection and text handlers from
 * re-running each other.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Diagnostics.CodeAnalysis;
using RentaZo.Common;
using RentaZo.Common.ResFx;

using Bridarix.Utils.GUI;
using RentaZoLocalized = RentaZo.Common.RentaZoLocalizedAttribute;
using StringPair = Bridarix.Utils.StringPair;

namespace RentaZo.TranslationEnvironment.AutoCorrect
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
    private ColumnHeader columnHeader1;
    private ColumnHeader columnHeader2;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Set while tbOriginal_TextChanged changes the selection, so lvPairs_SelectedIndexChanged
		/// ignores those changes.
		/// </summary>
		private bool autoSelectionChange;
		private string txtBtnAdd = RentaZoResourceManager.Instance.GetString("AutoCorrectRuleEditControl.btnAdd.Text");
		private string txtBtnReplace = RentaZoResourceManager.Instance.GetString("AutoCorrectRuleEditControl.btnReplace.Text");
		/// <summary>
		/// Set while a selection copies its word into tbOriginal, so that text change does not
		/// start another search.
		/// </summary>
		private bool autoTextChange;
		private AutoCorrectData autoCorrectData;
    private TableLayoutPanel tlpMain;
		/// <summary>
		/// Set when a selection moves focus to the word box; if the list view then gets focus, it
		/// is sent back once and the flag cleared.
		/// </summary>
		bool focusOriginal;


		public AutoCorrectRuleEditControl()
		{
			InitializeComponent();
			//globalize text
      RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			//set text
			btnAddReplace.Text = txtBtnAdd;

			btnAddReplace.Enabled = false;
			btnDelete.Enabled = false;

			lvPairs.GotFocus += new EventHandler(lvPairs_GotFocus);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			//setup anchors
			btnAddReplace.Anchor = 
				AnchorStyles.Bottom | AnchorStyles.Right;
			btnDelete.Anchor = 
				AnchorStyles.Bottom | AnchorStyles.Right;
			tbReplacer.Anchor = 
				AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			lvPairs.Anchor = 
				AnchorStyles.Top | AnchorStyles.Bottom | 
				AnchorStyles.Left | AnchorStyles.Right;
		}
				

		public AutoCorrectData AutoCorrectData
		{
			get { return autoCorrectData; }
			set
			{
				autoCorrectData = value;

				// A null value disables every input and both buttons and does not touch the list
				// rows.
				if (autoCorrectData == null)
				{
					lvPairs.Enabled = tbOriginal.Enabled = tbReplacer.Enabled = false;
					btnAddReplace.Enabled = btnDelete.Enabled = false;
					return;
				}

				lvPairs.Enabled = tbOriginal.Enabled = tbReplacer.Enabled = true;

				lvPairs.BeginUpdate();

				lvPairs.Items.Clear();
				foreach (AutoCorrectDataItem item in autoCorrectData.EasyIterator()) 
				{
				  if (!((IIncrementalResourceDataItem)item).Deleted) 
				  {
					  ListViewItem lvItem = new ListViewItem();
					  lvItem.Text = item.String1;
					  lvItem.SubItems.Add(item.String2);
					  lvItem.Tag = item;
					  lvPairs.Items.Add(lvItem);
				  }
				}
				lvPairs.EndUpdate();
				btnAddReplace.Text = txtBtnAdd;
				btnAddReplace.Enabled = false;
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

		#region Event Handler

		/// <summary>
		/// With a row selected, the old item is removed from the data and replaced by a new item
		/// keeping its original and taking the new replacer, and the row is updated in place;
		/// otherwise a new row and item are built from both boxes.
		/// </summary>
		private void btnAddReplace_Click(object sender, EventArgs e)
		{
			ListViewItem item;
			if (lvPairs.SelectedItems.Count > 0)
			{
				item = lvPairs.SelectedItems[0];
				
				autoCorrectData.OnDeleteItem((AutoCorrectDataItem)item.Tag);

				AutoCorrectDataItem newItem = new AutoCorrectDataItem(
					new StringPair(
					((AutoCorrectDataItem)item.Tag).String1, 
					tbReplacer.Text));

				item.SubItems[1].Text = tbReplacer.Text;
				item.Tag = newItem;
				autoCorrectData.OnAddNew(newItem);
			}
			else
			{
				item = new ListViewItem();
				item.Text = tbOriginal.Text;
				item.SubItems.Add(tbReplacer.Text);
				lvPairs.Items.Add(item);
				item.Selected = true;
				AutoCorrectDataItem newItem = new AutoCorrectDataItem(
					new StringPair(tbOriginal.Text, tbReplacer.Text));
				item.Tag = newItem;
				autoCorrectData.OnAddNew(newItem);
			}
			
			btnAddReplace.Enabled = false;
			item.EnsureVisible();
		}

		private void btnDelete_Click(object sender, EventArgs e)
		{
			// Deleting resets the button to Add and enables it, so the same word can be re-added
			// at once.
			if (lvPairs.SelectedItems.Count == 1)
			{
				autoCorrectData.OnDeleteItem((AutoCorrectDataItem)lvPairs.SelectedItems[0].Tag);
				lvPairs.Items.Remove(lvPairs.SelectedItems[0]);
				lvPairs.SelectedItems.Clear();
				btnDelete.Enabled = false;
				btnAddReplace.Enabled = true;
				btnAddReplace.Text = txtBtnAdd;
			}
		}

		private void lvPairs_GotFocus(object sender, EventArgs e)
		{
			if (focusOriginal)
			{
				focusOriginal = false;
				tbOriginal.Focus();
			}
		}


		private void lvPairs_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (autoSelectionChange) 
				return;

			bool selected = lvPairs.SelectedItems.Count > 0;
			if (selected) 
			{
				ListViewItem item = lvPairs.SelectedItems[0];

				autoTextChange = true;
				tbOriginal.Text = item.Text;
				autoTextChange = false;

				// replacerChanged is true when the box matches the row's replacer, so Replace is
				// enabled only when the text differs.
				bool replacerChanged = tbReplacer.Text == lvPairs.Items[lvPairs.SelectedIndices[0]].SubItems[1].Text;
				
				btnAddReplace.Text = txtBtnReplace;
				btnAddReplace.Enabled = !replacerChanged;

				btnDelete.Enabled = true;

				tbOriginal.SelectAll();
				focusOriginal = true;
				tbOriginal.Focus();
			}
			else 
			{
				btnAddReplace.Text = txtBtnAdd;
				// With no selection, Add is allowed only when data is set, both boxes are
				// non-empty and the data does not already contain the word.
				btnAddReplace.Enabled = autoCorrectData != null &&
					tbReplacer.Text.Length > 0 &&
					tbOriginal.Text.Length > 0 &&
					!autoCorrectData.Contains(tbOriginal.Text, true);
				btnDelete.Enabled = false;
			}
		}

		/// <summary>
		/// Depends on the list being sorted ascending: returns the first row that does not sort
		/// below text by string.CompareTo, with exact set only for an equal string, or the last row
		/// when all rows are smaller; an empty list gives -1. Example: rows "abc", "teh" and text
		/// "b" give row 1, not exact.
		/// </summary>
		private void findItem(string text, ref int scrollItem, ref bool exact)
		{
			for (int i = 0; i!=lvPairs.Items.Count; i++) 
			{
				bool bigger = false;
				string listItemText = lvPairs.Items[i].Text;
				int compareResult = text.CompareTo(listItemText);
				if (compareResult > 0) 
				{
					bigger=true;
				}
				if (!bigger)
				{
					if (listItemText==text) 
					{
						scrollItem = i;
						exact = true;
					} 
					else 
					{
						scrollItem = i;
						exact = false;
					}
					return;
				}
			}
			scrollItem = lvPairs.Items.Count-1;
			exact = false;
		}


		private void tbOriginal_TextChanged(object sender, EventArgs e)
		{
			if (autoTextChange)
			{
				return;
			}

			int scrollItem = -1;
			bool exactSearch = false;
			findItem(tbOriginal.Text, ref scrollItem, ref exactSearch);

			// scrollItem is -1 only when the list is empty.
			if (scrollItem != -1) 
			{
				autoSelectionChange = true;
				lvPairs.Items[scrollItem].EnsureVisible();
				if (exactSearch) 
				{
					lvPairs.SelectedIndices.Clear();
					lvPairs.SelectedIndices.Add(scrollItem);
				} 
				else 
				{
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

			btnAddReplace.Text = exactSearch ? txtBtnReplace : txtBtnAdd;
			// Unlike the other handlers, this enables Add/Replace whenever both boxes are
			// non-empty, without checking for an existing word.
			btnAddReplace.Enabled = tbOriginal.Text.Length > 0 && tbReplacer.Text.Length > 0;
			btnDelete.Enabled = exactSearch;
		}

		private void tbReplacer_TextChanged(object sender, EventArgs e)
		{
			// No selection means a new word, so Add also requires that the data does not already
			// contain it.
			if (lvPairs.SelectedIndices.Count == 0) 
			{
				btnAddReplace.Text = txtBtnAdd;
				btnAddReplace.Enabled = tbReplacer.Text.Length > 0 &&
					tbOriginal.Text.Length > 0 && 
					!autoCorrectData.Contains(tbOriginal.Text, true);
			}
			else 
			{
				btnAddReplace.Text = txtBtnReplace;
				bool replacerChanged = lvPairs.Items[lvPairs.SelectedIndices[0]].SubItems[1].Text == tbReplacer.Text;
				btnAddReplace.Enabled = !replacerChanged &&
					tbReplacer.Text.Length > 0 && 
					tbOriginal.Text.Length > 0;
			}
		}

		#endregion
		
    protected override void OnLayout(LayoutEventArgs e)
    {
      base.OnLayout(e);
      // The second column fills whatever width the first leaves; the buttons sit 30 pixels above
      // the bottom and the list ends 3 pixels above them.
      this.lvPairs.Columns[1].Width = this.lvPairs.ClientSize.Width - this.lvPairs.Columns[0].Width;
      this.btnAddReplace.Location = new Point(this.btnAddReplace.Location.X, this.Height - 30);
      this.btnDelete.Location = new Point(this.btnDelete.Location.X, this.Height - 30);
      this.lvPairs.Size = new Size(this.lvPairs.Width, this.btnAddReplace.Top - this.lvPairs.Top - 3);
    }

		#region Component Designer generated code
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


		#region Windows Form Designer generated code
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
      this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
      this.tlpMain.SuspendLayout();
      this.SuspendLayout();
      // 
      // lblWord
      // 
      this.lblWord.Location = new System.Drawing.Point(0, 0);
      this.lblWord.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
      this.lblWord.Name = "lblWord";
      this.lblWord.Size = new System.Drawing.Size(116, 20);
      this.lblWord.TabIndex = 0;
      this.lblWord.Text = "Re&place:";
      this.lblWord.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // tbOriginal
      // 
      this.tbOriginal.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.tbOriginal.Location = new System.Drawing.Point(0, 23);
      this.tbOriginal.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
      this.tbOriginal.Name = "tbOriginal";
      this.tbOriginal.Size = new System.Drawing.Size(116, 22);
      this.tbOriginal.TabIndex = 1;
      this.tbOriginal.TextChanged += new System.EventHandler(this.tbOriginal_TextChanged);
      // 
      // btnAddReplace
      // 
      this.btnAddReplace.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnAddReplace.Location = new System.Drawing.Point(265, 140);
      this.btnAddReplace.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
      this.btnAddReplace.Name = "btnAddReplace";
      this.btnAddReplace.Size = new System.Drawing.Size(88, 23);
      this.btnAddReplace.TabIndex = 5;
      this.btnAddReplace.Text = "&Add";
      this.btnAddReplace.UseVisualStyleBackColor = true;
      this.btnAddReplace.Click += new System.EventHandler(this.btnAddReplace_Click);
      // 
      // btnDelete
      // 
      this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnDelete.Location = new System.Drawing.Point(356, 140);
      this.btnDelete.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
      this.btnDelete.Name = "btnDelete";
      this.btnDelete.Size = new System.Drawing.Size(88, 23);
      this.btnDelete.TabIndex = 6;
      this.btnDelete.Text = "&Delete";
      this.btnDelete.UseVisualStyleBackColor = true;
      this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
      // 
      // tbReplacer
      // 
      this.tbReplacer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tlpMain.SetColumnSpan(this.tbReplacer, 2);
      this.tbReplacer.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.tbReplacer.Location = new System.Drawing.Point(122, 23);
      this.tbReplacer.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
      this.tbReplacer.Name = "tbReplacer";
      this.tbReplacer.Size = new System.Drawing.Size(322, 22);
      this.tbReplacer.TabIndex = 3;
      this.tbReplacer.TextChanged += new System.EventHandler(this.tbReplacer_TextChanged);
      // 
      // label1
      // 
      this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.label1.Location = new System.Drawing.Point(122, 0);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(231, 20);
      this.label1.TabIndex = 2;
      this.label1.Text = "&With:";
      this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // lvPairs
      // 
      this.lvPairs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lvPairs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
      this.tlpMain.SetColumnSpan(this.lvPairs, 3);
      this.lvPairs.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.lvPairs.FullRowSelect = true;
      this.lvPairs.GridLines = true;
      this.lvPairs.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this.lvPairs.HideSelection = false;
      this.lvPairs.Location = new System.Drawing.Point(0, 48);
      this.lvPairs.Margin = new System.Windows.Forms.Padding(0);
      this.lvPairs.MultiSelect = false;
      this.lvPairs.Name = "lvPairs";
      this.lvPairs.Size = new System.Drawing.Size(444, 89);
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
      // tlpMain
      // 
      this.tlpMain.ColumnCount = 3;
      this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tlpMain.Controls.Add(this.label1, 1, 0);
      this.tlpMain.Controls.Add(this.lblWord, 0, 0);
      this.tlpMain.Controls.Add(this.tbReplacer, 1, 1);
      this.tlpMain.Controls.Add(this.tbOriginal, 0, 1);
      this.tlpMain.Controls.Add(this.lvPairs, 0, 2);
      this.tlpMain.Controls.Add(this.btnDelete, 2, 3);
      this.tlpMain.Controls.Add(this.btnAddReplace, 1, 3);
      this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tlpMain.Location = new System.Drawing.Point(0, 0);
      this.tlpMain.Margin = new System.Windows.Forms.Padding(0);
      this.tlpMain.Name = "tlpMain";
      this.tlpMain.RowCount = 4;
      this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpMain.Size = new System.Drawing.Size(444, 163);
      this.tlpMain.TabIndex = 7;
      // 
      // AutoCorrectRuleEditControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tlpMain);
      this.Name = "AutoCorrectRuleEditControl";
      this.Size = new System.Drawing.Size(444, 163);
      this.tlpMain.ResumeLayout(false);
      this.tlpMain.PerformLayout();
      this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
}
