/*
 * Panel of four checkboxes, each mapped to one flag of a shared HTMLFilterConfiguration. Each
 * CheckedChanged handler writes its flag and raises Changed, and LoadOptionsFromConfiguration
 * pushes the flags back into the boxes. Setting Checked in code fires the same handlers, so
 * loading a different value writes that value back and raises Changed too.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

using static Bridarix.Utils.GUI.ControlLocalizerBase;

namespace RentaZo.DocConverters.HTML.UI
{
	public class LegacyHTMLConfiguratorControl : UserControl
	{
		/// <summary>
		/// Shared with the parent control and the other sub-editor, so changes made here are
		/// visible to both.
		/// </summary>
		private HTMLFilterConfiguration configuration;
		private CheckBox cbShowComments;
		private System.Windows.Forms.CheckBox cbImportNewLinesAsTags;
		private System.Windows.Forms.CheckBox cbIgnodContentOfDropDownLists;
		private System.Windows.Forms.CheckBox cbNonBreakingSpace;

		///<summary>
		/// Required designer variable.
		///</summary>
		private System.ComponentModel.Container components = null;

		public LegacyHTMLConfiguratorControl(HTMLFilterConfiguration configuration)
		{
			InitializeComponent();
			ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			this.configuration = configuration;
			this.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left) 
				| AnchorStyles.Right));

			// Sets three of the four boxes; only LoadOptionsFromConfiguration sets the
			// non-breaking-space box.
			cbShowComments.Checked = configuration.ShowComments;
			cbImportNewLinesAsTags.Checked = configuration.KeepWhitespaces;
			cbIgnodContentOfDropDownLists.Checked = configuration.IgnoreDropDownListLegacy;
		}

		///<summary>
		///Clean up any resources being used.
		///</summary>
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

		#region Component Designer generated code
		///<summary>
		///Required method for Designer support - do not modify 
		///the contents of this method with the code editor.
		///</summary>
		private void InitializeComponent()
		{
            this.cbShowComments = new System.Windows.Forms.CheckBox();
            this.cbImportNewLinesAsTags = new System.Windows.Forms.CheckBox();
            this.cbIgnodContentOfDropDownLists = new System.Windows.Forms.CheckBox();
            this.cbNonBreakingSpace = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // cbShowComments
            // 
            this.cbShowComments.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.cbShowComments.ImeMode = System.Windows.Forms.ImeMode.On;
            this.cbShowComments.Location = new System.Drawing.Point(0, 0);
            this.cbShowComments.Name = "cbShowComments";
            this.cbShowComments.Size = new System.Drawing.Size(464, 24);
            this.cbShowComments.TabIndex = 0;
            this.cbShowComments.Text = "&Show HTML comments";
            this.cbShowComments.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // cbImportNewLinesAsTags
            // 
            this.cbImportNewLinesAsTags.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.cbImportNewLinesAsTags.ImeMode = System.Windows.Forms.ImeMode.On;
            this.cbImportNewLinesAsTags.Location = new System.Drawing.Point(0, 24);
            this.cbImportNewLinesAsTags.Name = "cbImportNewLinesAsTags";
            this.cbImportNewLinesAsTags.Size = new System.Drawing.Size(464, 24);
            this.cbImportNewLinesAsTags.TabIndex = 1;
            this.cbImportNewLinesAsTags.Text = "Import &new line characters as tags";
            this.cbImportNewLinesAsTags.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
            // 
            // cbIgnodContentOfDropDownLists
            // 
            this.cbIgnodContentOfDropDownLists.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.cbIgnodContentOfDropDownLists.Location = new System.Drawing.Point(0, 48);
            this.cbIgnodContentOfDropDownLists.Name = "cbIgnodContentOfDropDownLists";
            this.cbIgnodContentOfDropDownLists.Size = new System.Drawing.Size(464, 24);
            this.cbIgnodContentOfDropDownLists.TabIndex = 2;
            this.cbIgnodContentOfDropDownLists.Text = "Ignore content of &drop-down lists";
            this.cbIgnodContentOfDropDownLists.CheckedChanged += new System.EventHandler(this.checkBox3_CheckedChanged);
            // 
            // cbNonBreakingSpace
            // 
            this.cbNonBreakingSpace.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.cbNonBreakingSpace.Location = new System.Drawing.Point(0, 68);
            this.cbNonBreakingSpace.Name = "cbNonBreakingSpace";
            this.cbNonBreakingSpace.Size = new System.Drawing.Size(464, 32);
            this.cbNonBreakingSpace.TabIndex = 3;
            this.cbNonBreakingSpace.Text = "Import non &breaking spaces as tags";
            this.cbNonBreakingSpace.UseVisualStyleBackColor = true;
            this.cbNonBreakingSpace.CheckedChanged += new System.EventHandler(this.cbNonBreakingSpace_CheckedChanged);
            // 
            // LegacyHTMLConfiguratorControl
            // 
            this.Controls.Add(this.cbNonBreakingSpace);
            this.Controls.Add(this.cbIgnodContentOfDropDownLists);
            this.Controls.Add(this.cbImportNewLinesAsTags);
            this.Controls.Add(this.cbShowComments);
            this.Name = "LegacyHTMLConfiguratorControl";
            this.Size = new System.Drawing.Size(472, 202);
            this.ResumeLayout(false);

		}
		#endregion

		private void checkBox1_CheckedChanged(object sender, System.EventArgs e)
		{
			configuration.ShowComments = ((CheckBox)sender).Checked;
			onChanged();
		}

		private void checkBox2_CheckedChanged(object sender, System.EventArgs e)
		{
			configuration.KeepWhitespaces = ((CheckBox)sender).Checked;
			onChanged();
		}

		private void checkBox3_CheckedChanged(object sender, System.EventArgs e)
		{
			configuration.IgnoreDropDownListLegacy = ((CheckBox)sender).Checked;
			onChanged();
		}

		private void cbNonBreakingSpace_CheckedChanged(object sender, System.EventArgs e)
		{
			configuration.ImportNbspAsTag = ((CheckBox)sender).Checked;
			onChanged();
		}

		/// <summary>
		/// The parent calls this after a configuration load. Each box whose value changes fires its
		/// handler and raises Changed.
		/// </summary>
		internal void LoadOptionsFromConfiguration()
		{
			this.cbIgnodContentOfDropDownLists.Checked = configuration.IgnoreDropDownListLegacy;
			this.cbImportNewLinesAsTags.Checked = configuration.KeepWhitespaces;
			this.cbNonBreakingSpace.Checked = configuration.ImportNbspAsTag;
			this.cbShowComments.Checked = configuration.ShowComments;
		}

		public event EventHandler Changed;

		private void onChanged()
		{
			// Sends null event arguments, so handlers must not rely on e.
			if (Changed != null)
				Changed(this, null);
		}
	}
}
