/*
 * Dialog that asks which letter case to apply to the selected entries of one language, and exposes
 * the choice as ToggleCase. Each time the dialog is shown, all four options are cleared and OK is
 * disabled. Checking an option enables OK and records its case type, so an OK result always
 * follows a choice.
 */
using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.TranslationEnvironment;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace RentaZo.Termbase.GUI.DirectEdit
{
	public class TBBatchToggleCaseDialog : Form
	{
		private IContainer components;

		private Label lblTitle;

		private Label lblLetterCase;

		private Button btnOk;

		private Button btnCancel;

		private PictureBox pbQuestion;

		private Panel pnRadioButtons;

		private RadioButton rbUpperCase;

		private RadioButton rbLowerCase;

		private RadioButton rbSentenceCase;

		private RadioButton rbTitleCase;

		private FlowLayoutPanel flpWarning;

		private Label lblWarning;

		private PictureBox pbWarning;

		/// <summary>
		/// Keeps its default until a radio button handler runs; read it only after the dialog
		/// returns OK.
		/// </summary>
		public RentaZo.TranslationEnvironment.CaseType ToggleCase
		{
			get;
			set;
		}

		public TBBatchToggleCaseDialog(string language)
		{
			this.InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			// Overrides the localized title set just above, putting the display name of language
			// into the resource format string.
			this.lblTitle.Text = string.Format(RentaZoResourceManager.Instance.GetString("TBDirectEdit.TBBatchToggleCaseDialog.Title"), RentaZoResourceManager.Instance.GetLanguageString(language));
			this.pbQuestion.Image = SystemIcons.Question.ToBitmap();
			Size blCase = SystemInformation.SmallIconSize;
			// The system warning icon is scaled to small-icon size by drawing it into this new
			// bitmap, which then fills the 16x16 warning picture box.
			Bitmap bitmap = new Bitmap(blCase.Width, blCase.Height);
            using (Graphics graphic = Graphics.FromImage(bitmap))
            {
                graphic.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                using (Bitmap warningBitmap = SystemIcons.Warning.ToBitmap())
                {
                    graphic.DrawImage(warningBitmap, new System.Drawing.Rectangle(System.Drawing.Point.Empty, blCase));
                }
            }
			this.pbWarning.Image = bitmap;
		}

		private void TBBatchToggleCaseDialog_Shown(object sender, EventArgs e)
		{
			this.rbTitleCase.Checked = false;
			this.rbSentenceCase.Checked = false;
			this.rbLowerCase.Checked = false;
			this.rbUpperCase.Checked = false;
			// OK is disabled last because unchecking a checked button raises its CheckedChanged
			// handler, which enables OK again.
			this.btnOk.Enabled = false;
		}

		/// <summary>
		/// CheckedChanged fires on uncheck as well as check, so ToggleCase holds whatever the last
		/// handler to run set.
		/// </summary>
		private void rbTitleCase_CheckedChanged(object sender, EventArgs e)
		{
			this.btnOk.Enabled = true;
			this.ToggleCase = RentaZo.TranslationEnvironment.CaseType.AllFirstCapital;
		}

		private void rbSentenceCase_CheckedChanged(object sender, EventArgs e)
		{
			this.btnOk.Enabled = true;
			this.ToggleCase = RentaZo.TranslationEnvironment.CaseType.FirstCapital;
		}

		private void rbLowerCase_CheckedChanged(object sender, EventArgs e)
		{
			this.btnOk.Enabled = true;
			this.ToggleCase = RentaZo.TranslationEnvironment.CaseType.AllLower;
		}

		private void rbUpperCase_CheckedChanged(object sender, EventArgs e)
		{
			this.btnOk.Enabled = true;
			this.ToggleCase = RentaZo.TranslationEnvironment.CaseType.AllUpper;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout; OK returns DialogResult.OK and starts disabled, and Cancel is the
		/// form's CancelButton.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblTitle = new Label();
			this.lblLetterCase = new Label();
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.pbQuestion = new PictureBox();
			this.pnRadioButtons = new Panel();
			this.rbUpperCase = new RadioButton();
			this.rbLowerCase = new RadioButton();
			this.rbSentenceCase = new RadioButton();
			this.rbTitleCase = new RadioButton();
			this.flpWarning = new FlowLayoutPanel();
			this.pbWarning = new PictureBox();
			this.lblWarning = new Label();
			((ISupportInitialize)this.pbQuestion).BeginInit();
			this.pnRadioButtons.SuspendLayout();
			this.flpWarning.SuspendLayout();
			((ISupportInitialize)this.pbWarning).BeginInit();
			base.SuspendLayout();
			this.lblTitle.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.lblTitle.ForeColor = Color.FromArgb(1, 1, 181);
			this.lblTitle.Location = new Point(80, 12);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new Size(434, 40);
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "You selected multiple entries. ";
			this.lblTitle.TextAlign = ContentAlignment.MiddleLeft;
			this.lblLetterCase.Location = new Point(83, 56);
			this.lblLetterCase.Name = "lblLetterCase";
			this.lblLetterCase.Size = new Size(431, 15);
			this.lblLetterCase.TabIndex = 1;
			this.lblLetterCase.Text = "Choose a letter case for them:";
			this.btnOk.DialogResult = DialogResult.OK;
			this.btnOk.Enabled = false;
			this.btnOk.Location = new Point(332, 242);
			this.btnOk.Margin = new Padding(3, 4, 3, 4);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new Size(88, 26);
			this.btnOk.TabIndex = 3;
			this.btnOk.Text = "&OK";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(426, 242);
			this.btnCancel.Margin = new Padding(3, 4, 3, 4);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(88, 26);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.pbQuestion.Location = new Point(24, 14);
			this.pbQuestion.Margin = new Padding(3, 4, 3, 4);
			this.pbQuestion.Name = "pbQuestion";
			this.pbQuestion.Size = new Size(38, 37);
			this.pbQuestion.TabIndex = 8;
			this.pbQuestion.TabStop = false;
			this.pnRadioButtons.Controls.Add(this.rbUpperCase);
			this.pnRadioButtons.Controls.Add(this.rbLowerCase);
			this.pnRadioButtons.Controls.Add(this.rbSentenceCase);
			this.pnRadioButtons.Controls.Add(this.rbTitleCase);
			this.pnRadioButtons.Location = new Point(83, 76);
			this.pnRadioButtons.Margin = new Padding(3, 4, 3, 4);
			this.pnRadioButtons.Name = "pnRadioButtons";
			this.pnRadioButtons.Size = new Size(431, 116);
			this.pnRadioButtons.TabIndex = 2;
			this.rbUpperCase.Location = new Point(3, 87);
			this.rbUpperCase.Margin = new Padding(3, 4, 3, 4);
			this.rbUpperCase.Name = "rbUpperCase";
			this.rbUpperCase.Size = new Size(365, 19);
			this.rbUpperCase.TabIndex = 3;
			this.rbUpperCase.TabStop = true;
			this.rbUpperCase.Text = "&UPPER CASE";
			this.rbUpperCase.UseVisualStyleBackColor = true;
			this.rbUpperCase.CheckedChanged += new EventHandler(this.rbUpperCase_CheckedChanged);
			this.rbLowerCase.Location = new Point(3, 61);
			this.rbLowerCase.Margin = new Padding(3, 4, 3, 4);
			this.rbLowerCase.Name = "rbLowerCase";
			this.rbLowerCase.Size = new Size(365, 19);
			this.rbLowerCase.TabIndex = 2;
			this.rbLowerCase.TabStop = true;
			this.rbLowerCase.Text = "&lower case";
			this.rbLowerCase.UseVisualStyleBackColor = true;
			this.rbLowerCase.CheckedChanged += new EventHandler(this.rbLowerCase_CheckedChanged);
			this.rbSentenceCase.Location = new Point(3, 34);
			this.rbSentenceCase.Margin = new Padding(3, 4, 3, 4);
			this.rbSentenceCase.Name = "rbSentenceCase";
			this.rbSentenceCase.Size = new Size(365, 19);
			this.rbSentenceCase.TabIndex = 1;
			this.rbSentenceCase.TabStop = true;
			this.rbSentenceCase.Text = "&Sentence case";
			this.rbSentenceCase.UseVisualStyleBackColor = true;
			this.rbSentenceCase.CheckedChanged += new EventHandler(this.rbSentenceCase_CheckedChanged);
			this.rbTitleCase.Location = new Point(3, 8);
			this.rbTitleCase.Margin = new Padding(3, 4, 3, 4);
			this.rbTitleCase.Name = "rbTitleCase";
			this.rbTitleCase.Size = new Size(365, 19);
			this.rbTitleCase.TabIndex = 0;
			this.rbTitleCase.TabStop = true;
			this.rbTitleCase.Text = "&Title Case";
			this.rbTitleCase.UseVisualStyleBackColor = true;
			this.rbTitleCase.CheckedChanged += new EventHandler(this.rbTitleCase_CheckedChanged);
			this.flpWarning.Controls.Add(this.pbWarning);
			this.flpWarning.Controls.Add(this.lblWarning);
			this.flpWarning.Location = new Point(83, 204);
			this.flpWarning.Name = "flpWarning";
			this.flpWarning.Size = new Size(431, 20);
			this.flpWarning.TabIndex = 10;
			this.pbWarning.Location = new Point(3, 3);
			this.pbWarning.Name = "pbWarning";
			this.pbWarning.Size = new Size(16, 16);
			this.pbWarning.TabIndex = 12;
			this.pbWarning.TabStop = false;
			this.lblWarning.Location = new Point(25, 3);
			this.lblWarning.Margin = new Padding(3);
			this.lblWarning.Name = "lblWarning";
			this.lblWarning.Size = new Size(268, 15);
			this.lblWarning.TabIndex = 11;
			this.lblWarning.Text = "Warning! You cannot undo this action.";
			base.AutoScaleDimensions = new SizeF(7f, 15f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.CancelButton = this.btnCancel;
			base.ClientSize = new Size(526, 281);
			base.Controls.Add(this.flpWarning);
			base.Controls.Add(this.pnRadioButtons);
			base.Controls.Add(this.pbQuestion);
			base.Controls.Add(this.btnCancel);
			base.Controls.Add(this.btnOk);
			base.Controls.Add(this.lblLetterCase);
			base.Controls.Add(this.lblTitle);
			this.Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Pixel, 0);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Margin = new Padding(3, 4, 3, 4);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "TBBatchToggleCaseDialog";
			this.Text = "Confirm batch operation";
			base.Shown += new EventHandler(this.TBBatchToggleCaseDialog_Shown);
			((ISupportInitialize)this.pbQuestion).EndInit();
			this.pnRadioButtons.ResumeLayout(false);
			this.flpWarning.ResumeLayout(false);
			((ISupportInitialize)this.pbWarning).EndInit();
			base.ResumeLayout(false);
		}
	}
}
