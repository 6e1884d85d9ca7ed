/*
 * A dialog edits the words of one ignore list for one language. The constructor copies the list's
 * items that are not flagged deleted into the list box. Add, Change and Delete then update the
 * list box and the IgnoreListData together: additions go through OnNewItem and removals through
 * OnItemDeleted, so the data records each edit while the box shows the result. Text and selection
 * events switch the buttons on and off. On a non-cancelled close with changes, spelling listeners
 * for the language are notified.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.Languages;
using RentaZo.Common;
using System.Data;
using RentaZo.Utils.Gui;
using System.Reflection;

namespace RentaZo.Translation
{
	[DesignerCategory("Form")]
	public class IgnoreListEditForm : ResourceEditFormBase
	{
		public IgnoreListEditForm(ResourceInfo info, IgnoreListData resourceData, ResourceEditSaveDelegate handleCommit)
			: base(info, handleCommit, "Edit-ignore-list.html")
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			this.ignoreListData = resourceData;
			this.langCode = info.GetAsResourceInfoWithLang().LanguageCode;
			lblListNameVal.Text = info.Name;
			lblLangVal.Text = new Language(langCode).DisplayName;

			listIgnoreWords.DisplayMember = "Data";
			// All three buttons start disabled, and the text and selection handlers enable them
			// later; setting SelectedIndex below enables Delete when the list has items.
			btnChange.Enabled = btnAdd.Enabled = btnDelete.Enabled = false;

			listIgnoreWords.BeginUpdate();
			// Walking backwards shows the last data item first, which matches Add and Change
			// inserting new words at index 0; data [a, b, c] is shown as c, b, a.
			for (int ii = ignoreListData.Count - 1; ii >= 0; --ii)
			{
				IgnoreListDataItem w = ignoreListData[ii];
				// Deleted items remain in the data with a flag, so they are skipped here rather
				// than removed.
				if (!((IIncrementalResourceDataItem)w).Deleted)
				{
					listIgnoreWords.Items.Add(w);
				}
			}
			listIgnoreWords.EndUpdate();
			if (listIgnoreWords.Items.Count > 0)
			{
				// Selecting the first item raises lbWords_SelectedIndexChanged, which fills tbWord
				// with that word.
				listIgnoreWords.SelectedIndex = 0;
			}
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			this.tbWord.Focus();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.listIgnoreWords.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			base.OnClosing(e);

			// Listeners hear about the new list only when it really changed and the dialog was not
			// closed with Cancel.
			if (this.HasChanges() && this.DialogResult != DialogResult.Cancel)
			{
				ActiveSpellingServices.Instance.RaiseActiveSpellSettingsChanged(this.langCode, true);
			}
		}

		#region Event handlers

		private void btnChange_Click(object sender, EventArgs e)
		{
			if (listIgnoreWords.SelectedIndices.Count != 1)
				return;

			// A replacement must be non-empty and not already in the data; the two branches below
			// report those failures.
			if (!ignoreListData.Contains(tbWord.Text, true) && tbWord.Text != "")
			{
				IgnoreListDataItem old = (IgnoreListDataItem)listIgnoreWords.SelectedItem;
				IgnoreListDataItem rep = new IgnoreListDataItem(tbWord.Text);

				// Changing a word to its own text does nothing.
				if (old.Data == tbWord.Text)
					return;

				// Remove the old one
				listIgnoreWords.Items.Remove(old);
				// A change is stored as a deletion of the old item plus a new item, so the data
				// sees two edits and the new word moves to the top.
				ignoreListData.OnItemDeleted(old);

				// Add the new one
				listIgnoreWords.Items.Insert(0, rep);
				ignoreListData.OnNewItem(rep);
				listIgnoreWords.SelectedItem = rep;

				// Change stays off until the text is edited again, because tbWord now matches the
				// selected word.
				btnChange.Enabled = false;
				tbWord.Focus();
			}
			else if (ignoreListData.Contains(tbWord.Text, true))
			{
				string txt = RentaZoResourceManager.Instance.GetString( "TranslationEnvironment.Already.Text" );
				string cap = AppDefines.AppName;
				MessageBox.Show(this, txt, cap, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				string txt = RentaZoResourceManager.Instance.GetString( "TranslationEnvironment.EmptyItem.Text" );
				string cap = AppDefines.AppName;
				MessageBox.Show(this, txt, cap, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			if (!ignoreListData.Contains(tbWord.Text, true) && tbWord.Text != "")
			{
				IgnoreListDataItem w = new IgnoreListDataItem(tbWord.Text);
				listIgnoreWords.Items.Insert(0, w);
				listIgnoreWords.SelectedItem = w;
				ignoreListData.OnNewItem(w);

				// The word is now in the data, so Add remains off until the text changes.
				btnAdd.Enabled = false;
				tbWord.Focus();
			}
			else if (ignoreListData.Contains(tbWord.Text, true))
			{
				string txt = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Already.Text");
				string cap = AppDefines.AppName;
				MessageBox.Show(this, txt, cap, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				string txt = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.EmptyItem.Text");
				string cap = AppDefines.AppName;
				MessageBox.Show(this, txt, cap, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void btnDelete_Click(object sender, EventArgs e)
		{
			if (listIgnoreWords.SelectedItem != null)
			{
				// The selected item is read before it is removed, because removing it changes
				// SelectedItem.
				ignoreListData.OnItemDeleted((IgnoreListDataItem)listIgnoreWords.SelectedItem);
				listIgnoreWords.Items.Remove(listIgnoreWords.SelectedItem);
			}
		}

		private void lbWords_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (listIgnoreWords.SelectedItem != null)
			{
				tbWord.Text = ((IgnoreListDataItem)listIgnoreWords.SelectedItem).Data;
				btnDelete.Enabled = true;
				// Change remains off until the text differs from the selected word;
				// tbWord_TextChanged decides that.
				btnChange.Enabled = false;
			}
			else
			{
				tbWord.Text = string.Empty;
				btnDelete.Enabled = false;
				btnChange.Enabled = false;
			}
		}

		private void tbWord_TextChanged(object sender, EventArgs e)
		{
			// Adding is allowed only for non-empty text that is not already in the data.
			btnAdd.Enabled = (tbWord.Text != "") && !(ignoreListData.Contains(tbWord.Text, true));

			// With no selection the count test fails first, so the cast of a null SelectedItem is
			// never reached.
			btnChange.Enabled = (listIgnoreWords.SelectedItems.Count == 1) &&
				(tbWord.Text != "") &&
				(tbWord.Text != ((IgnoreListDataItem)listIgnoreWords.SelectedItem).Data);
		}


		#endregion

		public override IDataWithTimestamp ResourceData
		{
			get { return ignoreListData; }
		}

		/// <summary>
		/// OnClosing uses this to decide whether to notify listeners.
		/// </summary>
		protected override bool HasChanges()
		{
			return ignoreListData.HasChanges;
		}

		#region Vars

		private IgnoreListData ignoreListData = null;
		private string langCode = null;

		private System.ComponentModel.IContainer components = null;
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

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Designer

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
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
			this.SuspendLayout();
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
			this.lblListNameVal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lblListNameVal.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblListNameVal.Location = new System.Drawing.Point(172, 8);
			this.lblListNameVal.Name = "lblListNameVal";
			this.lblListNameVal.Size = new System.Drawing.Size(336, 20);
			this.lblListNameVal.TabIndex = 1;
			this.lblListNameVal.Text = "Name";
			// 
			// lblLangVal
			// 
			this.lblLangVal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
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
			this.tbWord.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.tbWord.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.tbWord.Location = new System.Drawing.Point(4, 76);
			this.tbWord.Name = "tbWord";
			this.tbWord.Size = new System.Drawing.Size(392, 23);
			this.tbWord.TabIndex = 5;
			this.tbWord.TextChanged += new System.EventHandler(this.tbWord_TextChanged);
			// 
			// listIgnoreWords
			// 
			this.listIgnoreWords.FormattingEnabled = true;
			this.listIgnoreWords.Location = new System.Drawing.Point(4, 104);
			this.listIgnoreWords.Name = "listIgnoreWords";
			this.listIgnoreWords.Size = new System.Drawing.Size(392, 173);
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
			// IgnoreListEditForm
			// 
			this.AcceptButton = this.btnAdd;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = null;
			this.ClientSize = new System.Drawing.Size(512, 318);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.btnChange);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.listIgnoreWords);
			this.Controls.Add(this.tbWord);
			this.Controls.Add(this.lblWord);
			this.Controls.Add(this.lblLangVal);
			this.Controls.Add(this.lblLang);
			this.Controls.Add(this.lblListNameVal);
			this.Controls.Add(this.lblListName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.KeyPreview = true;
			this.Name = "IgnoreListEditForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Edit ignore list";
			this.Controls.SetChildIndex(this.lblListName, 0);
			this.Controls.SetChildIndex(this.lblListNameVal, 0);
			this.Controls.SetChildIndex(this.lblLang, 0);
			this.Controls.SetChildIndex(this.lblLangVal, 0);
			this.Controls.SetChildIndex(this.lblWord, 0);
			this.Controls.SetChildIndex(this.tbWord, 0);
			this.Controls.SetChildIndex(this.listIgnoreWords, 0);
			this.Controls.SetChildIndex(this.btnAdd, 0);
			this.Controls.SetChildIndex(this.btnChange, 0);
			this.Controls.SetChildIndex(this.btnDelete, 0);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
