/*
 * Shows a dialog that edits either the source or the target segmentation rules through a hosted
 * SegmentationControl. The side is chosen by the source flag passed to the constructor. The
 * constructor and Apply both read that side's sentence match patterns and regex extension names
 * from the translation environment's SegmentationHandler into two fields. Cancel assigns those
 * saved values back to the handler before closing, while OK closes without touching them.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.TranslationEnvironment;
using HelpHelper = RentaZo.Controls.HelpHelper;

namespace RentaZo.Project
{
	public class ProjectSegmentationForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnApply;
		private System.ComponentModel.Container components;
		private RentaZo.TranslationEnvironment.TranslationEnvironment translationEnvironment;
		private RentaZo.TranslationEnvironment.SegmentationControl segmentationControl1;

		/// <summary>
		/// Holds the values read from the handler at construction or at the last Apply; Cancel
		/// writes them back, so a Cancel after Apply returns to the Apply-time values.
		/// </summary>
		private ListContainer sentenceMatchPatterns;
		private ListContainer regexExtensionNames;
		private Button btnHelp;

		/// <summary>
		/// True selects the handler's source-side properties and the source caption; false selects
		/// the target side.
		/// </summary>
		private bool source;

		public ProjectSegmentationForm(TranslationEnvironment.TranslationEnvironment translationEnvironment, bool source)
		{
			InitializeComponent();

            this.segmentationControl1.AlwaysApplyMode = true;

			// Localized texts are applied after InitializeComponent so they replace the designer
			// texts, and the caption is set below, afterwards, so the side-specific caption wins
			// over whatever the localizer set.
			RentaZo.Common.Localizer.ControlLocalizer.Instance.SetAllTexts(
				Assembly.GetExecutingAssembly(), this
				);

			this.translationEnvironment = translationEnvironment;
			this.source = source;
			segmentationControl1.Source = this.source;
			if(source)
			{
				Text = RentaZoResourceManager.Instance.GetString(
					Assembly.GetExecutingAssembly(), "ProjectSegmentationForm.CaptionSource"
					);
				sentenceMatchPatterns = this.translationEnvironment.SegmentationHandler.SourceSentenceMatchPatterns;
				regexExtensionNames = this.translationEnvironment.SegmentationHandler.SourceRegexExtensionNames;
			}
			else
			{
				Text = RentaZoResourceManager.Instance.GetString(
					Assembly.GetExecutingAssembly(), "ProjectSegmentationForm.CaptionTarget"
					);
				sentenceMatchPatterns = this.translationEnvironment.SegmentationHandler.TargetSentenceMatchPatterns;
				regexExtensionNames = this.translationEnvironment.SegmentationHandler.TargetRegexExtensionNames;
			}
		}

		#region Windows Form Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.segmentationControl1 = new RentaZo.TranslationEnvironment.SegmentationControl();
            this.btnHelp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.btnOk.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnOk.Location = new System.Drawing.Point(274, 436);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(80, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "&OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnCancel.Location = new System.Drawing.Point(360, 436);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnApply
            // 
            this.btnApply.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.btnApply.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnApply.Location = new System.Drawing.Point(446, 436);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(80, 23);
            this.btnApply.TabIndex = 4;
            this.btnApply.Text = "Appl&y";
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // segmentationControl1
            // 
            this.segmentationControl1.AlwaysApplyMode = true;
            this.segmentationControl1.AlwaysInitMode = true;
            this.segmentationControl1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.segmentationControl1.AskUserToConfirmLeavingPageIfChanged = false;
            this.segmentationControl1.Location = new System.Drawing.Point(4, 8);
            this.segmentationControl1.Name = "segmentationControl1";
            this.segmentationControl1.SegmentationHandler = null;
            this.segmentationControl1.Size = new System.Drawing.Size(617, 416);
            this.segmentationControl1.TabIndex = 1;
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(532, 436);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(80, 23);
            this.btnHelp.TabIndex = 5;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // ProjectSegmentationForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(625, 477);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.segmentationControl1);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(624, 504);
            this.Name = "ProjectSegmentationForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "ProjectSegmentationForm";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ProjectSegmentationForm_KeyDown);
            this.ResumeLayout(false);

        }
		#endregion

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void btnApply_Click(object sender, System.EventArgs e)
		{
			if(source)
			{
				sentenceMatchPatterns = translationEnvironment.SegmentationHandler.SourceSentenceMatchPatterns;
				regexExtensionNames = translationEnvironment.SegmentationHandler.SourceRegexExtensionNames;
			}
			else
			{
				sentenceMatchPatterns = translationEnvironment.SegmentationHandler.TargetSentenceMatchPatterns;
				regexExtensionNames = translationEnvironment.SegmentationHandler.TargetRegexExtensionNames;
			}
		}

		/// <summary>
		/// Runs for the Cancel button and for Esc, because the button is the form's CancelButton;
		/// closing with the title-bar button does not run it, so the handler is then left as it is.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			if(source)
			{
				translationEnvironment.SegmentationHandler.SourceRegexExtensionNames = regexExtensionNames;
				translationEnvironment.SegmentationHandler.SourceSentenceMatchPatterns = sentenceMatchPatterns;
			}
			else
			{
				translationEnvironment.SegmentationHandler.TargetRegexExtensionNames = regexExtensionNames;
				translationEnvironment.SegmentationHandler.TargetSentenceMatchPatterns = sentenceMatchPatterns;
			}
			Close();
		}

		public RentaZo.TranslationEnvironment.SegmentationControl SegmentationControl
		{
			get
			{
				return segmentationControl1;
			}
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			HelpHelper.ShowHelp(AppDefines.HelpFileName, "en_0150_psourcesegmentationrules.html");
		}

		/// <summary>
		/// KeyPreview lets the form see F1 even when a child control has focus; KeyData includes
		/// modifiers, so Shift+F1 or Ctrl+F1 does not match.
		/// </summary>
		private void ProjectSegmentationForm_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyData == Keys.F1)
			{
				btnHelp_Click(null, null);
			}
		}
	}
}
