/*
 * Shows the pre-translate options for a server project: lookup acceptance, whether existing
 * segments are kept or overwritten, the document scope, and whether only unambiguous matches are
 * used. The constructor loads the last choices from UserApplicationData through the Mode,
 * Acceptance and OnlyUnambiguousMatches properties, and FormClosing writes them back. Because
 * FormClosing runs however the dialog closes, Cancel stores the choices too. The scope is read
 * through PreTranslateScope but is never loaded or stored. The unambiguous-matches check box is
 * enabled only while an exact-match option is selected.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using RentaZo.Common.Localizer;
using RentaZo.Common.Application;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Networking.Client.ServerProject
{
	/// <summary>
	/// Pre-translation settings for a server project.
	/// </summary>
	public class SPPreTranslateForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button bCancel;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.GroupBox groupBoxAcceptance;
		private System.Windows.Forms.RadioButton rbIncremental;
		private System.Windows.Forms.RadioButton rbDestructive;
		private System.Windows.Forms.GroupBox groupBoxMode;
		private System.Windows.Forms.CheckBox cbOnlyUnambiguousMatches;
		private System.Windows.Forms.RadioButton rbExactMatchWithContext;
		private System.Windows.Forms.RadioButton rbAnyMatch;
		private System.Windows.Forms.RadioButton rbGoodMatch;
		private System.Windows.Forms.RadioButton rbExactMatch;
		private System.Windows.Forms.GroupBox groupBoxScope;
		private System.Windows.Forms.RadioButton rbSelectedDocs;
		private System.Windows.Forms.RadioButton radioButton2;

		/// <summary>
		/// Returned by PreTranslateScope; it is not saved between runs.
		/// </summary>
		public enum Scopes
		{
			AllDocuments,
			SelectedDocuments
		}

		/// <summary>
		/// Init the dialog
		/// </summary>
		public SPPreTranslateForm( )
		{ 
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts( Assembly.GetExecutingAssembly(), this );

			// PreTransAcceptance is stored as an integer: 0 is ExactMatch, 1 GoodMatch, 2
			// AnyMatch, and any other value falls through to ExactMatchWithContext. For example, a
			// stored 7 shows as ExactMatchWithContext and is written back as 3 when the form
			// closes.
			Mode = UserApplicationData.Instance.PreTransEager ? PreTranslateMode.Destructive : PreTranslateMode.Incremental;
			if ( UserApplicationData.Instance.PreTransAcceptance == 0 )
				Acceptance = PreTranslateAcceptance.ExactMatch;
			else if ( UserApplicationData.Instance.PreTransAcceptance == 1 )
				Acceptance = PreTranslateAcceptance.GoodMatch;
			else if ( UserApplicationData.Instance.PreTransAcceptance == 2 )
				Acceptance = PreTranslateAcceptance.AnyMatch;
			else
				Acceptance = PreTranslateAcceptance.ExactMatchWithContext;

			this.OnlyUnambiguousMatches = UserApplicationData.Instance.PreTransOnlyUmambiguousMatches;
		}

		#region Windows Form Designer generated code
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
			this.bCancel = new System.Windows.Forms.Button();
			this.bOK = new System.Windows.Forms.Button();
			this.groupBoxAcceptance = new System.Windows.Forms.GroupBox();
			this.rbIncremental = new System.Windows.Forms.RadioButton();
			this.rbDestructive = new System.Windows.Forms.RadioButton();
			this.groupBoxMode = new System.Windows.Forms.GroupBox();
			this.cbOnlyUnambiguousMatches = new System.Windows.Forms.CheckBox();
			this.rbExactMatchWithContext = new System.Windows.Forms.RadioButton();
			this.rbAnyMatch = new System.Windows.Forms.RadioButton();
			this.rbGoodMatch = new System.Windows.Forms.RadioButton();
			this.rbExactMatch = new System.Windows.Forms.RadioButton();
			this.groupBoxScope = new System.Windows.Forms.GroupBox();
			this.rbSelectedDocs = new System.Windows.Forms.RadioButton();
			this.radioButton2 = new System.Windows.Forms.RadioButton();
			this.groupBoxAcceptance.SuspendLayout();
			this.groupBoxMode.SuspendLayout();
			this.groupBoxScope.SuspendLayout();
			this.SuspendLayout();
			// 
			// bCancel
			// 
			this.bCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.ImeMode = System.Windows.Forms.ImeMode.On;
			this.bCancel.Location = new System.Drawing.Point(453, 147);
			this.bCancel.Name = "bCancel";
			this.bCancel.Size = new System.Drawing.Size(84, 22);
			this.bCancel.TabIndex = 4;
			this.bCancel.Text = "&Cancel";
			// 
			// bOK
			// 
			this.bOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bOK.ImeMode = System.Windows.Forms.ImeMode.On;
			this.bOK.Location = new System.Drawing.Point(363, 147);
			this.bOK.Name = "bOK";
			this.bOK.Size = new System.Drawing.Size(84, 22);
			this.bOK.TabIndex = 3;
			this.bOK.Text = "&OK";
			// 
			// groupBoxAcceptance
			// 
			this.groupBoxAcceptance.Controls.Add(this.rbIncremental);
			this.groupBoxAcceptance.Controls.Add(this.rbDestructive);
			this.groupBoxAcceptance.Location = new System.Drawing.Point(276, 8);
			this.groupBoxAcceptance.Name = "groupBoxAcceptance";
			this.groupBoxAcceptance.Size = new System.Drawing.Size(260, 64);
			this.groupBoxAcceptance.TabIndex = 1;
			this.groupBoxAcceptance.TabStop = false;
			this.groupBoxAcceptance.Text = "Behavior";
			// 
			// rbIncremental
			// 
			this.rbIncremental.Checked = true;
			this.rbIncremental.ImeMode = System.Windows.Forms.ImeMode.On;
			this.rbIncremental.Location = new System.Drawing.Point(8, 20);
			this.rbIncremental.Name = "rbIncremental";
			this.rbIncremental.Size = new System.Drawing.Size(248, 20);
			this.rbIncremental.TabIndex = 0;
			this.rbIncremental.TabStop = true;
			this.rbIncremental.Text = "&Keep existing segments";
			// 
			// rbDestructive
			// 
			this.rbDestructive.ImeMode = System.Windows.Forms.ImeMode.On;
			this.rbDestructive.Location = new System.Drawing.Point(8, 40);
			this.rbDestructive.Name = "rbDestructive";
			this.rbDestructive.Size = new System.Drawing.Size(248, 20);
			this.rbDestructive.TabIndex = 1;
			this.rbDestructive.Text = "O&verwrite with newer";
			// 
			// groupBoxMode
			// 
			this.groupBoxMode.Controls.Add(this.cbOnlyUnambiguousMatches);
			this.groupBoxMode.Controls.Add(this.rbExactMatchWithContext);
			this.groupBoxMode.Controls.Add(this.rbAnyMatch);
			this.groupBoxMode.Controls.Add(this.rbGoodMatch);
			this.groupBoxMode.Controls.Add(this.rbExactMatch);
			this.groupBoxMode.Location = new System.Drawing.Point(8, 8);
			this.groupBoxMode.Name = "groupBoxMode";
			this.groupBoxMode.Size = new System.Drawing.Size(260, 132);
			this.groupBoxMode.TabIndex = 0;
			this.groupBoxMode.TabStop = false;
			this.groupBoxMode.Text = "Lookup";
			// 
			// cbOnlyUnambiguousMatches
			// 
			this.cbOnlyUnambiguousMatches.ImeMode = System.Windows.Forms.ImeMode.On;
			this.cbOnlyUnambiguousMatches.Location = new System.Drawing.Point(8, 108);
			this.cbOnlyUnambiguousMatches.Name = "cbOnlyUnambiguousMatches";
			this.cbOnlyUnambiguousMatches.Size = new System.Drawing.Size(246, 20);
			this.cbOnlyUnambiguousMatches.TabIndex = 4;
			this.cbOnlyUnambiguousMatches.Text = "Only &unambiguous matches";
			// 
			// rbExactMatchWithContext
			// 
			this.rbExactMatchWithContext.Checked = true;
			this.rbExactMatchWithContext.ImeMode = System.Windows.Forms.ImeMode.On;
			this.rbExactMatchWithContext.Location = new System.Drawing.Point(8, 19);
			this.rbExactMatchWithContext.Name = "rbExactMatchWithContext";
			this.rbExactMatchWithContext.Size = new System.Drawing.Size(248, 20);
			this.rbExactMatchWithContext.TabIndex = 0;
			this.rbExactMatchWithContext.TabStop = true;
			this.rbExactMatchWithContext.Text = "Exact match with co&ntext";
			this.rbExactMatchWithContext.CheckedChanged += new System.EventHandler(this.rbExactMatchWithContext_CheckedChanged);
			// 
			// rbAnyMatch
			// 
			this.rbAnyMatch.ImeMode = System.Windows.Forms.ImeMode.On;
			this.rbAnyMatch.Location = new System.Drawing.Point(8, 80);
			this.rbAnyMatch.Name = "rbAnyMatch";
			this.rbAnyMatch.Size = new System.Drawing.Size(248, 20);
			this.rbAnyMatch.TabIndex = 3;
			this.rbAnyMatch.Text = "&Any match";
			// 
			// rbGoodMatch
			// 
			this.rbGoodMatch.ImeMode = System.Windows.Forms.ImeMode.On;
			this.rbGoodMatch.Location = new System.Drawing.Point(8, 60);
			this.rbGoodMatch.Name = "rbGoodMatch";
			this.rbGoodMatch.Size = new System.Drawing.Size(248, 20);
			this.rbGoodMatch.TabIndex = 2;
			this.rbGoodMatch.Text = "&Good match";
			// 
			// rbExactMatch
			// 
			this.rbExactMatch.Checked = true;
			this.rbExactMatch.ImeMode = System.Windows.Forms.ImeMode.On;
			this.rbExactMatch.Location = new System.Drawing.Point(8, 40);
			this.rbExactMatch.Name = "rbExactMatch";
			this.rbExactMatch.Size = new System.Drawing.Size(248, 20);
			this.rbExactMatch.TabIndex = 1;
			this.rbExactMatch.TabStop = true;
			this.rbExactMatch.Text = "&Exact match";
			this.rbExactMatch.CheckedChanged += new System.EventHandler(this.rbExactMatch_CheckedChanged);
			// 
			// groupBoxScope
			// 
			this.groupBoxScope.Controls.Add(this.rbSelectedDocs);
			this.groupBoxScope.Controls.Add(this.radioButton2);
			this.groupBoxScope.Location = new System.Drawing.Point(276, 76);
			this.groupBoxScope.Name = "groupBoxScope";
			this.groupBoxScope.Size = new System.Drawing.Size(260, 64);
			this.groupBoxScope.TabIndex = 2;
			this.groupBoxScope.TabStop = false;
			this.groupBoxScope.Text = "Scope";
			// 
			// rbSelectedDocs
			// 
			this.rbSelectedDocs.Checked = true;
			this.rbSelectedDocs.ImeMode = System.Windows.Forms.ImeMode.On;
			this.rbSelectedDocs.Location = new System.Drawing.Point(8, 20);
			this.rbSelectedDocs.Name = "rbSelectedDocs";
			this.rbSelectedDocs.Size = new System.Drawing.Size(248, 20);
			this.rbSelectedDocs.TabIndex = 0;
			this.rbSelectedDocs.TabStop = true;
			this.rbSelectedDocs.Text = "&Selected documents";
			// 
			// radioButton2
			// 
			this.radioButton2.ImeMode = System.Windows.Forms.ImeMode.On;
			this.radioButton2.Location = new System.Drawing.Point(8, 40);
			this.radioButton2.Name = "radioButton2";
			this.radioButton2.Size = new System.Drawing.Size(248, 20);
			this.radioButton2.TabIndex = 1;
			this.radioButton2.Text = "All docu&ments";
			// 
			// SPPreTranslateForm
			// 
			this.AcceptButton = this.bOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bCancel;
			this.ClientSize = new System.Drawing.Size(542, 174);
			this.Controls.Add(this.groupBoxScope);
			this.Controls.Add(this.bCancel);
			this.Controls.Add(this.bOK);
			this.Controls.Add(this.groupBoxAcceptance);
			this.Controls.Add(this.groupBoxMode);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SPPreTranslateForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Pre-translate";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PreTranslateForm_FormClosing);
			this.groupBoxAcceptance.ResumeLayout(false);
			this.groupBoxMode.ResumeLayout(false);
			this.groupBoxScope.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void rbExactMatch_CheckedChanged(object sender, System.EventArgs e)
		{
			this.updateControlStates();
		}

		private void rbExactMatchWithContext_CheckedChanged(object sender, System.EventArgs e)
		{
			this.updateControlStates();
		}

		/// <summary>
		/// Writes back the reverse of the mapping used in the constructor. Because Acceptance is
		/// read here, its exception would surface during closing if no lookup button were checked.
		/// </summary>
		private void PreTranslateForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			UserApplicationData.Instance.PreTransEager = Mode == PreTranslateMode.Destructive;
			if ( Acceptance == PreTranslateAcceptance.ExactMatch )
				UserApplicationData.Instance.PreTransAcceptance = 0;
			else if ( Acceptance == PreTranslateAcceptance.GoodMatch )
				UserApplicationData.Instance.PreTransAcceptance = 1;
			else if ( Acceptance == PreTranslateAcceptance.AnyMatch ) 
				UserApplicationData.Instance.PreTransAcceptance = 2;
			else 
				UserApplicationData.Instance.PreTransAcceptance = 3;
			UserApplicationData.Instance.PreTransOnlyUmambiguousMatches = this.OnlyUnambiguousMatches;
		}

		/// <summary>
		/// Only the two exact-match buttons are wired to this method. That is enough: leaving
		/// either of them raises its CheckedChanged, and moving between Good and Any keeps the box
		/// disabled without needing an update.
		/// </summary>
		private void updateControlStates() 
		{
			this.cbOnlyUnambiguousMatches.Enabled = this.rbExactMatch.Checked || this.rbExactMatchWithContext.Checked;
		}


		/// <summary>
		/// The dialog has the choice between pre-translating selected documents only,
		/// and pre-translating the whole project. 
		/// </summary>
		public Scopes PreTranslateScope
		{
			// Any state other than rbSelectedDocs checked counts as all documents, which is what
			// radioButton2 offers.
			get { return this.rbSelectedDocs.Checked ? Scopes.SelectedDocuments : Scopes.AllDocuments; }
		}

		/// <summary>
		/// Mode for pre-translation. Either Incremental (preserves existing translations),
		/// or Destructive (overwrites with newer translations).
		/// </summary>
		public PreTranslateMode Mode
		{
			get
			{
				return this.rbIncremental.Checked ? PreTranslateMode.Incremental : PreTranslateMode.Destructive;
			}
			set
			{
				// Both buttons are set explicitly. For a value that is neither Incremental nor
				// Destructive, both end up unchecked, and the getter then reports Destructive.
				this.rbIncremental.Checked = (value == PreTranslateMode.Incremental);
				this.rbDestructive.Checked = (value == PreTranslateMode.Destructive);
			}
		}

		/// <summary>
		/// Acceptance mode for pre-translation. Either 'just the exact matches', or also
		/// good or partial or whatever matches are accepted.
		/// </summary>
		public PreTranslateAcceptance Acceptance
		{
			get
			{
				if (rbExactMatch.Checked)
					return PreTranslateAcceptance.ExactMatch;
				if (rbGoodMatch.Checked)
					return PreTranslateAcceptance.GoodMatch;
				if (rbAnyMatch.Checked)
					return PreTranslateAcceptance.AnyMatch;
				if (rbExactMatchWithContext.Checked)
					return PreTranslateAcceptance.ExactMatchWithContext;
				// Reached only when none of the four lookup buttons is checked.
				throw new ApplicationException("Invalid pretranslate form state");
			}
			set 
			{ 
				// An unknown value changes nothing, and the current selection stays.
				if (value == PreTranslateAcceptance.ExactMatch)
					rbExactMatch.Checked = true;
				else if (value == PreTranslateAcceptance.GoodMatch)
					rbGoodMatch.Checked = true;
				else if (value == PreTranslateAcceptance.AnyMatch)
					rbAnyMatch.Checked = true;
				else if ( value == PreTranslateAcceptance.ExactMatchWithContext )
					rbExactMatchWithContext.Checked = true;
			}
		}

		/// <summary>
		/// Both the getter and the setter act on the check box alone, so the value stays stored and
		/// read even while the box is disabled for Good or Any match.
		/// </summary>
		public bool OnlyUnambiguousMatches
		{
			get
			{
				return this.cbOnlyUnambiguousMatches.Checked;
			}
			set
			{
				this.cbOnlyUnambiguousMatches.Checked = value;
			}
		}
	}
}
