/*
 * Dialog for editing a list of tag names. InitFromConfig copies the configured names into
 * excludedTagNames, and fillList shows them lowercased in a sorted list box. The add and delete
 * handlers change that list and redraw it. updateControlStates runs after each text or selection
 * change to enable or disable the add and delete buttons. Callers read the edited copy back
 * through ExcludedTagNames.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;
using System.Reflection;

using Bridarix.Utils;
using static Bridarix.Utils.GUI.ControlLocalizerBase;

namespace RentaZo.DocConverters.HTML.UI
{
	public class ExcludedTagsEditForm : Form
	{
		/// <summary>
		/// Working copy of the names. It is null until InitFromConfig runs, so that call must come
		/// before ExcludedTagNames is read or a tag is added.
		/// </summary>
		private List<string> excludedTagNames;
		private System.ComponentModel.IContainer components;
		private GroupBox gbExcludedTagn;
		private ListBox lbExcludedTags;
		private Button btnDeleteTag;
		private Button btnAddTag;
		private TextBox tbTagname;
		private Button btnCancel;
		private Button btnOK;

		public ExcludedTagsEditForm()
		{
			InitializeComponent();
			ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			if (DesignHelper.IsDesigning())
				return;

			// OK starts disabled; only a successful add or delete enables it.
			btnOK.Enabled = false;
			updateControlStates();
		}

		public void InitFromConfig(HTMLFilterConfiguration configuration)
		{
			// Builds a new list, so adding or removing names here leaves
			// configuration.ExcludedTagnames as it was.
			this.excludedTagNames = new List<string>(configuration.ExcludedTagnames);

			fillList();
		}

		public string[] ExcludedTagNames
		{
			get
			{
				return excludedTagNames.ToArray();
			}
		}

		private void fillList()
		{
			this.lbExcludedTags.Items.Clear();

			foreach (string tagname in this.excludedTagNames)
				this.lbExcludedTags.Items.Add(tagname.ToLower(CultureInfo.InvariantCulture));
		}

		private void updateControlStates()
		{
			this.btnAddTag.Enabled = false;

			if (this.tbTagname.Text != "")
			{
				string tagname = this.tbTagname.Text.ToLower(CultureInfo.InvariantCulture);
				// Add is enabled only for a name that is not already in the list and contains no
				// spaces: typing "b r", or "div" when it is already stored, disables it. This
				// check does not trim the text, while btnAddTag_Click does.
				this.btnAddTag.Enabled = (!this.excludedTagNames.Contains(tagname) && (tagname.IndexOf(' ') == -1));
			}

			this.btnDeleteTag.Enabled = (this.lbExcludedTags.SelectedItems.Count != 0);
		}

		private void btnAddTag_Click(object sender, EventArgs e)
		{
			string tagname = tbTagname.Text.ToLower(CultureInfo.InvariantCulture).Trim();

			if (String.IsNullOrEmpty(tagname))
				return;

			if (this.excludedTagNames.Contains(tagname))
				return;

			this.excludedTagNames.Add(tagname);

			fillList();

			// The list box is sorted, so the new name's position has to be searched for. Selecting
			// it fires lbExcludedTags_SelectedIndexChanged, which copies the name back into the
			// text box.
			for (int i = 0; i < this.lbExcludedTags.Items.Count; i++)
				if ((string)this.lbExcludedTags.Items[i] == tagname)
					this.lbExcludedTags.SelectedIndex = i;

			updateControlStates();
			this.btnOK.Enabled = true;
		}

		private void btnDeleteTag_Click(object sender, EventArgs e)
		{
			int selectedIndex = this.lbExcludedTags.SelectedIndex;

			if (selectedIndex < 0)
				return;

			// The list box holds lowercased text, so the stored entry is found by comparing its
			// lowercased form with the selected item.
			this.excludedTagNames.Remove(this.excludedTagNames.Find(t => t.ToLower(CultureInfo.InvariantCulture) == (string)lbExcludedTags.Items[selectedIndex]));
			fillList();

			updateControlStates();

			// Keeps the selection at the same position, or one up if the last item was removed:
			// deleting index 2 of three items leaves two, so index 1 is selected.
			if (selectedIndex >= this.lbExcludedTags.Items.Count)
				selectedIndex--;

			if (selectedIndex >= 0 && this.lbExcludedTags.Items.Count > 0)
				this.lbExcludedTags.SelectedIndex = selectedIndex;

			this.btnOK.Enabled = true;
		}
		private void tbTagname_TextChanged(object sender, EventArgs e)
		{
			updateControlStates();
		}

		private void lbExcludedTags_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Putting the selected name in the text box raises TextChanged, which runs
			// updateControlStates again.
			if (this.lbExcludedTags.SelectedIndex >= 0)
				this.tbTagname.Text = (string)this.lbExcludedTags.Items[this.lbExcludedTags.SelectedIndex];
			else
				this.tbTagname.Text = "";

			updateControlStates();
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
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ExcludedTagsEditForm));
            this.gbExcludedTagn = new GroupBox();
            this.lbExcludedTags = new ListBox();
            this.btnDeleteTag = new Button();
            this.btnAddTag = new Button();
            this.tbTagname = new TextBox();
            this.btnCancel = new Button();
            this.btnOK = new Button();
            this.gbExcludedTagn.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbExcludedTagn
            // 
            this.gbExcludedTagn.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.gbExcludedTagn.Controls.Add(this.lbExcludedTags);
            this.gbExcludedTagn.Controls.Add(this.btnDeleteTag);
            this.gbExcludedTagn.Controls.Add(this.btnAddTag);
            this.gbExcludedTagn.Controls.Add(this.tbTagname);
            this.gbExcludedTagn.Location = new System.Drawing.Point(8, 8);
            this.gbExcludedTagn.Name = "gbExcludedTagn";
            this.gbExcludedTagn.Size = new System.Drawing.Size(288, 176);
            this.gbExcludedTagn.TabIndex = 0;
            this.gbExcludedTagn.TabStop = false;
            this.gbExcludedTagn.Text = "Excluded tags";
            // 
            // lbExcludedTags
            // 
            this.lbExcludedTags.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.lbExcludedTags.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbExcludedTags.FormattingEnabled = true;
            this.lbExcludedTags.IntegralHeight = false;
            this.lbExcludedTags.ItemHeight = 16;
            this.lbExcludedTags.Location = new System.Drawing.Point(8, 19);
            this.lbExcludedTags.Name = "lbExcludedTags";
            this.lbExcludedTags.Size = new System.Drawing.Size(272, 125);
            this.lbExcludedTags.Sorted = true;
            this.lbExcludedTags.TabIndex = 0;
            this.lbExcludedTags.SelectedIndexChanged += new System.EventHandler(this.lbExcludedTags_SelectedIndexChanged);
            // 
            // btnDeleteTag
            // 
            this.btnDeleteTag.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnDeleteTag.Image = (System.Drawing.Image)(resources.GetObject("btnDeleteTag.Image"));
            this.btnDeleteTag.Location = new System.Drawing.Point(260, 148);
            this.btnDeleteTag.Name = "btnDeleteTag";
            this.btnDeleteTag.Size = new System.Drawing.Size(20, 20);
            this.btnDeleteTag.TabIndex = 3;
            this.btnDeleteTag.UseVisualStyleBackColor = true;
            this.btnDeleteTag.Click += new System.EventHandler(this.btnDeleteTag_Click);
            // 
            // btnAddTag
            // 
            this.btnAddTag.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnAddTag.Image = (System.Drawing.Image)(resources.GetObject("btnAddTag.Image"));
            this.btnAddTag.Location = new System.Drawing.Point(240, 148);
            this.btnAddTag.Name = "btnAddTag";
            this.btnAddTag.Size = new System.Drawing.Size(20, 20);
            this.btnAddTag.TabIndex = 2;
            this.btnAddTag.UseVisualStyleBackColor = true;
            this.btnAddTag.Click += new System.EventHandler(this.btnAddTag_Click);
            // 
            // tbTagname
            // 
            this.tbTagname.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.tbTagname.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbTagname.Location = new System.Drawing.Point(8, 148);
            this.tbTagname.Name = "tbTagname";
            this.tbTagname.Size = new System.Drawing.Size(232, 22);
            this.tbTagname.TabIndex = 1;
            this.tbTagname.TextChanged += new System.EventHandler(this.tbTagname_TextChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(208, 192);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(116, 192);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(88, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // ExcludedTagsEditForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(304, 225);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.gbExcludedTagn);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(320, 264);
            this.Name = "ExcludedTagsEditForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Edit list of excluded tags";
            this.gbExcludedTagn.ResumeLayout(false);
            this.gbExcludedTagn.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
