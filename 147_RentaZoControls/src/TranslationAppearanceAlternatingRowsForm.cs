using System.Drawing;
using System.Windows.Forms;
using System;
using RentaZo.Controls.Application.UserSettings;
namespace RentaZo.Controls
{
	public class TranslationAppearanceAlternatingRowsForm : System.Windows.Forms.Form
    {
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;

		// data for the alternating-row-background appearance settings
		private TranslationAppearanceAlternatingRowsData data;

		// used for reading the opacity test text color
		private EditboxOptions eo;

		// true, if any of the settings have changed
		private bool hasChanges;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton rbFixedAlter;
		private System.Windows.Forms.RadioButton rbNoAlter;
		private System.Windows.Forms.NumericUpDown numOpacity;
		private System.Windows.Forms.Label labelOpacityPercent;
		private System.Windows.Forms.Label labelOpacityOpacity;
		private System.Windows.Forms.Button btnOpacityColor;
		private System.Windows.Forms.Label labelOpacityColor;
		private System.Windows.Forms.Label labelFixed;
		private System.Windows.Forms.RadioButton rbColorWithOpacity;
		private System.Windows.Forms.Button btnFixedColor;
		private System.Windows.Forms.Label labelOpacity;
		private System.Windows.Forms.Label labelOpacityTest;
		private System.Windows.Forms.ColorDialog colorDialog1;
		private Button btnHelp;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		/// <summary>
		/// Creates new TranslationAppearanceAlternatingRowsForm, and sets its data to 'data'.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="eo">Used for reading the opacity test text color.</param>
		public TranslationAppearanceAlternatingRowsForm(
					TranslationAppearanceAlternatingRowsData data,
					EditboxOptions eo)
		{
			//
			// Windows Form Designer support
			//
			InitializeComponent();
			// In the designer, data and eo stay null and the Paint handler is not attached, so
			// nothing below may run there.
			if(Bridarix.Utils.DesignHelper.IsDesigning()) return;
			
			ControlLocalizer.Instance.SetAllTexts( System.Reflection.Assembly.GetExecutingAssembly(), this);
			this.data = data;
			this.eo = eo;

			// Attached here rather than in InitializeComponent so that it is skipped at design
			// time and removed again in Dispose.
			labelOpacityTest.Paint += new PaintEventHandler(labelOpacityTest_Paint);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				labelOpacityTest.Paint -= new PaintEventHandler(labelOpacityTest_Paint);
				if(components != null )
				{
					components.Dispose();
				}
				if (colorDialog1 != null)
				{
					colorDialog1.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Returns the alternating-row-background settings edited by the form.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DesignerSerializationVisibility(
			 System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		public TranslationAppearanceAlternatingRowsData Data 
		{ 
			get { return data; } 
		}

		/// <summary>
		/// Returns whether the user has made any changes to the data.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(
			 System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		public bool HasChanges { get { return hasChanges; } }

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// btnOK has no DialogResult, so ShowDialog reports Cancel even after OK. Callers
			// should read HasChanges rather than the dialog result.
			Close();
		}

		/// <summary>
		/// Edits are written straight into the Data object as they happen, so the caller's instance
		/// is already modified. Clearing the flag only tells the caller to ignore those edits.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Executing a DialogResult.Cancel button will close the form by default
			// nothing gets changed
			hasChanges = false;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			// fill the controls

			// left color pad
			btnFixedColor.BackColor = Data.fixedColor;
			// right side text
			numOpacity.Value = Data.opacity;
			// bottom color pad
			btnOpacityColor.BackColor = Data.opacityColor;
			// sample text background
			labelOpacityTest.BackColor = SystemColors.Window;
			// sample text text color
			labelOpacityTest.ForeColor = eo.TextColorArgb;

			// radiobuttons
			// unset, then check the one needed
			rbNoAlter.Checked = false;
			rbFixedAlter.Checked = false;
			rbColorWithOpacity.Checked = false;
			// A mode outside these three cases leaves no radio button checked, and every option
			// control is then disabled.
			switch (Data.mode)
			{
				case EditboxOptions.AlternatingRowModeEnum.None:
					rbNoAlter.Checked = true;
					break;
				case EditboxOptions.AlternatingRowModeEnum.Fixed:
					rbFixedAlter.Checked = true;
					break;
				case EditboxOptions.AlternatingRowModeEnum.Opacity:
					rbColorWithOpacity.Checked = true;
					break;
			}
			// since checking the first radiobutton leaves the others enabled (when the form is first
			// loaded, the user can not see that it's a unique group of options), we need to force
			// updating the 'enabled' states
			rbNoAlter_CheckedChanged(null, EventArgs.Empty);
			// Calling the handlers directly also writes Data.mode and sets hasChanges, which is
			// why hasChanges is reset at the end of OnLoad. rbNoAlter's handler changes no enabled
			// states, so the other two calls do that work.
			rbFixedAlter_CheckedChanged(null, EventArgs.Empty);
			rbColorWithOpacity_CheckedChanged(null, EventArgs.Empty);

			// it might be necessary otherwise 'labelOpacityTest' does not show the selected
			// opacity and color text-mixture (when the form is modal)
			labelOpacityTest.Refresh();

			// no changes yet
			hasChanges = false;
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			// KeyData includes modifiers, so only a bare F1 opens help. This relies on KeyPreview
			// being set in InitializeComponent.
			if (e.KeyData == Keys.F1)
			{
				btnHelp_Click(null, null);
			}

		}

		private void rbNoAlter_CheckedChanged(object sender, System.EventArgs e)
		{
			if (rbNoAlter.Checked)
			{
				Data.mode = EditboxOptions.AlternatingRowModeEnum.None;
				// yes, something's changed
				hasChanges = true;
			}
		}

		private void rbFixedAlter_CheckedChanged(object sender, System.EventArgs e)
		{
			bool isEnabled = rbFixedAlter.Checked;

			// yes, something's changed
			if (isEnabled)
			{
				Data.mode = EditboxOptions.AlternatingRowModeEnum.Fixed;
				hasChanges = true;
			}

			labelFixed.Enabled = isEnabled;
			btnFixedColor.Enabled = isEnabled;
		}

		/// <summary>
		/// Besides enabling the opacity controls, this repaints the sample so its text dims or
		/// undims with the selection.
		/// </summary>
		private void rbColorWithOpacity_CheckedChanged(object sender, System.EventArgs e)
		{
			bool isEnabled = rbColorWithOpacity.Checked;

			// yes, something's changed
			if (isEnabled)
			{
				Data.mode = EditboxOptions.AlternatingRowModeEnum.Opacity;
				hasChanges = true;
			}
			
			labelOpacity.Enabled = isEnabled;
			labelOpacityColor.Enabled = isEnabled;
			btnOpacityColor.Enabled = isEnabled;
			labelOpacityOpacity.Enabled = isEnabled;
			numOpacity.Enabled = isEnabled;
			labelOpacityPercent.Enabled = isEnabled;

			// we need a 'Refresh()' as Windoze won't do it automatically
			labelOpacityTest.Refresh();
		}

		protected void  labelOpacityTest_Paint(object sender, PaintEventArgs e)
		{
			bool isEnabled = rbColorWithOpacity.Checked;

			// dim the text's foreground color to show that it's not in use
			labelOpacityTest.ForeColor = isEnabled ? eo.TextColorArgb : SystemColors.ControlDark;

			base.OnPaint (e);
			
			// paint the lower half of the text label
			Rectangle r = labelOpacityTest.ClientRectangle;
			// bottom half
			r.Height /= 2;
			// Shift the half-height rectangle down so only the bottom half gets the overlay, e.g.
			// a height of 18 gives a rectangle at Y 9 with height 9. The top half keeps the plain
			// window background for comparison.
			r.Y += r.Height;
			// Alpha rounds the 0..100 percent to 0..255, e.g. 50 gives (12750 + 50) / 100 = 128
			// and 100 gives 255. Color.FromArgb throws for an alpha outside 0..255, so opacity
			// must stay within 0..100.
			using (Brush b = new SolidBrush(Color.FromArgb((Data.opacity*255 + 50)/100, Data.opacityColor)))
			{
				e.Graphics.FillRectangle(b, r);
			}
		}

		private void numOpacity_ValueChanged(object sender, System.EventArgs e)
		{
			// set the data
			Data.opacity = (int)numOpacity.Value;

			// repaint the test text
			labelOpacityTest.Refresh();

			// yes, something's changed
			hasChanges = true;
		}

		/// <summary>
		/// Lets the user choose a color. On return the button's background color is set to the
		/// new color.
		/// </summary>
		/// <param name="b"></param>
		private void onColorButton(Button b)
		{
			// set the initial color
			colorDialog1.Color = b.BackColor;
			if (colorDialog1.ShowDialog() == DialogResult.OK)
			{
				// The button's color changes only after OK, and only when it differs, so callers
				// can detect a change by comparing against Data.
				if (b != null && b.BackColor != colorDialog1.Color)
				{
					// set the new color
					b.BackColor = colorDialog1.Color;
				}
			}
		}

		private void btnFixedColor_Click(object sender, System.EventArgs e)
		{
			// let the user choose the new color
			onColorButton(btnFixedColor);
			// The data changes only when the color actually differs, so cancelling the dialog or
			// re-picking the same color does not count as a change.
			if (Data.fixedColor != btnFixedColor.BackColor)
			{
				// set
				Data.fixedColor = btnFixedColor.BackColor;
				// yes, something's changed
				hasChanges = true;
			}
		}

		private void btnOpacityColor_Click(object sender, System.EventArgs e)
		{
			// let the user choose the new color
			onColorButton(btnOpacityColor);
			// The sample is repainted only on a real change, since the overlay color comes from
			// Data.opacityColor.
			if (Data.opacityColor != btnOpacityColor.BackColor)
			{
				// set
				Data.opacityColor = btnOpacityColor.BackColor;
				// repaint the test text
				labelOpacityTest.Refresh();
				// yes, something's changed
				hasChanges = true;
			}
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			HelpHelper.ShowHelp("Alternating-row-background-col.html");
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.labelOpacityTest = new System.Windows.Forms.Label();
			this.labelOpacity = new System.Windows.Forms.Label();
			this.numOpacity = new System.Windows.Forms.NumericUpDown();
			this.labelOpacityPercent = new System.Windows.Forms.Label();
			this.labelOpacityOpacity = new System.Windows.Forms.Label();
			this.btnOpacityColor = new System.Windows.Forms.Button();
			this.labelOpacityColor = new System.Windows.Forms.Label();
			this.labelFixed = new System.Windows.Forms.Label();
			this.rbColorWithOpacity = new System.Windows.Forms.RadioButton();
			this.btnFixedColor = new System.Windows.Forms.Button();
			this.rbFixedAlter = new System.Windows.Forms.RadioButton();
			this.rbNoAlter = new System.Windows.Forms.RadioButton();
			this.colorDialog1 = new System.Windows.Forms.ColorDialog();
			this.btnHelp = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numOpacity)).BeginInit();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(246, 198);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(150, 198);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.labelOpacityTest);
			this.groupBox1.Controls.Add(this.labelOpacity);
			this.groupBox1.Controls.Add(this.numOpacity);
			this.groupBox1.Controls.Add(this.labelOpacityPercent);
			this.groupBox1.Controls.Add(this.labelOpacityOpacity);
			this.groupBox1.Controls.Add(this.btnOpacityColor);
			this.groupBox1.Controls.Add(this.labelOpacityColor);
			this.groupBox1.Controls.Add(this.labelFixed);
			this.groupBox1.Controls.Add(this.rbColorWithOpacity);
			this.groupBox1.Controls.Add(this.btnFixedColor);
			this.groupBox1.Controls.Add(this.rbFixedAlter);
			this.groupBox1.Controls.Add(this.rbNoAlter);
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(420, 184);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Alternating background color options";
			// 
			// labelOpacityTest
			// 
			this.labelOpacityTest.BackColor = System.Drawing.SystemColors.Window;
			this.labelOpacityTest.ForeColor = System.Drawing.SystemColors.WindowText;
			this.labelOpacityTest.Location = new System.Drawing.Point(365, 125);
			this.labelOpacityTest.Name = "labelOpacityTest";
			this.labelOpacityTest.Size = new System.Drawing.Size(46, 18);
			this.labelOpacityTest.TabIndex = 11;
			this.labelOpacityTest.Text = "Test";
			this.labelOpacityTest.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelOpacity
			// 
			this.labelOpacity.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.labelOpacity.Location = new System.Drawing.Point(24, 148);
			this.labelOpacity.Name = "labelOpacity";
			this.labelOpacity.Size = new System.Drawing.Size(388, 32);
			this.labelOpacity.TabIndex = 10;
			this.labelOpacity.Text = "These settings are applied to all rows, including locked and selected rows.";
			// 
			// numOpacity
			// 
			this.numOpacity.Location = new System.Drawing.Point(268, 125);
            this.numOpacity.Name = "numOpacity";
			this.numOpacity.Size = new System.Drawing.Size(49, 20);
			this.numOpacity.TabIndex = 8;
			this.numOpacity.ValueChanged += new System.EventHandler(this.numOpacity_ValueChanged);
			// 
			// labelOpacityPercent
			// 
			this.labelOpacityPercent.Location = new System.Drawing.Point(315, 124);
			this.labelOpacityPercent.Name = "labelOpacityPercent";
			this.labelOpacityPercent.Size = new System.Drawing.Size(18, 20);
			this.labelOpacityPercent.TabIndex = 9;
			this.labelOpacityPercent.Text = "%";
			this.labelOpacityPercent.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelOpacityOpacity
			// 
			this.labelOpacityOpacity.Location = new System.Drawing.Point(194, 124);
			this.labelOpacityOpacity.Name = "labelOpacityOpacity";
			this.labelOpacityOpacity.Size = new System.Drawing.Size(69, 20);
			this.labelOpacityOpacity.TabIndex = 7;
			this.labelOpacityOpacity.Text = "O&pacity:";
			this.labelOpacityOpacity.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnOpacityColor
			// 
			this.btnOpacityColor.Location = new System.Drawing.Point(114, 124);
			this.btnOpacityColor.Name = "btnOpacityColor";
			this.btnOpacityColor.Size = new System.Drawing.Size(44, 20);
			this.btnOpacityColor.TabIndex = 6;
			this.btnOpacityColor.Click += new System.EventHandler(this.btnOpacityColor_Click);
			// 
			// labelOpacityColor
			// 
			this.labelOpacityColor.Location = new System.Drawing.Point(24, 124);
			this.labelOpacityColor.Name = "labelOpacityColor";
			this.labelOpacityColor.Size = new System.Drawing.Size(69, 20);
			this.labelOpacityColor.TabIndex = 5;
			this.labelOpacityColor.Text = "Colo&r:";
			this.labelOpacityColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelFixed
			// 
			this.labelFixed.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.labelFixed.Location = new System.Drawing.Point(24, 68);
			this.labelFixed.Name = "labelFixed";
			this.labelFixed.Size = new System.Drawing.Size(388, 32);
			this.labelFixed.TabIndex = 3;
			this.labelFixed.Text = "This single color is not applied to locked and selected rows.";
			// 
			// rbColorWithOpacity
			// 
			this.rbColorWithOpacity.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.rbColorWithOpacity.Location = new System.Drawing.Point(8, 104);
			this.rbColorWithOpacity.Name = "rbColorWithOpacity";
			this.rbColorWithOpacity.Size = new System.Drawing.Size(404, 20);
			this.rbColorWithOpacity.TabIndex = 4;
			this.rbColorWithOpacity.Text = "Co&lor and opacity";
			this.rbColorWithOpacity.UseVisualStyleBackColor = true;
			this.rbColorWithOpacity.CheckedChanged += new System.EventHandler(this.rbColorWithOpacity_CheckedChanged);
			// 
			// btnFixedColor
			// 
			this.btnFixedColor.Location = new System.Drawing.Point(365, 44);
			this.btnFixedColor.Name = "btnFixedColor";
			this.btnFixedColor.Size = new System.Drawing.Size(44, 20);
			this.btnFixedColor.TabIndex = 2;
			this.btnFixedColor.Click += new System.EventHandler(this.btnFixedColor_Click);
			// 
			// rbFixedAlter
			// 
			this.rbFixedAlter.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.rbFixedAlter.Location = new System.Drawing.Point(8, 44);
			this.rbFixedAlter.Name = "rbFixedAlter";
			this.rbFixedAlter.Size = new System.Drawing.Size(360, 20);
			this.rbFixedAlter.TabIndex = 1;
			this.rbFixedAlter.Text = "&Fixed alternate color";
			this.rbFixedAlter.UseVisualStyleBackColor = true;
			this.rbFixedAlter.CheckedChanged += new System.EventHandler(this.rbFixedAlter_CheckedChanged);
			// 
			// rbNoAlter
			// 
			this.rbNoAlter.Checked = true;
			this.rbNoAlter.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.rbNoAlter.Location = new System.Drawing.Point(8, 20);
			this.rbNoAlter.Name = "rbNoAlter";
			this.rbNoAlter.Size = new System.Drawing.Size(404, 20);
			this.rbNoAlter.TabIndex = 0;
			this.rbNoAlter.TabStop = true;
			this.rbNoAlter.Text = "&No alternating colors";
			this.rbNoAlter.UseVisualStyleBackColor = true;
			this.rbNoAlter.CheckedChanged += new System.EventHandler(this.rbNoAlter_CheckedChanged);
			// 
			// colorDialog1
			// 
			this.colorDialog1.FullOpen = true;
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHelp.Location = new System.Drawing.Point(340, 198);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(88, 23);
			this.btnHelp.TabIndex = 6;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// TranslationAppearanceAlternatingRowsForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(436, 231);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TranslationAppearanceAlternatingRowsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Alternating row background colors";
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numOpacity)).EndInit();
			this.ResumeLayout(false);
			// 
			// Need keyboard events to open help screen
			this.KeyPreview = true;
		}
		#endregion
	}
	#region data class

	/// <summary>
	/// Stores the data of the alternating row background color settings.
	/// </summary>
	public class TranslationAppearanceAlternatingRowsData
	{
		/// <summary>
		/// Alterations mode. Affects other inner members.
		/// </summary>
		public EditboxOptions.AlternatingRowModeEnum mode;
		/// <summary>
		/// Used in fixed mode, whould replace all alternating rows background color.
		/// </summary>
		public Color fixedColor;
	
		/// <summary>
		/// Modifies the background
		/// </summary>
		public int opacity;
		
		/// <summary>
		/// Opacity mode option. This color would be blended with color of base rows.
		/// </summary>
		public Color opacityColor;

		/// <summary>
		/// Values are stored without checks, and opacity is expected to lie in 0..100.
		/// </summary>
		public TranslationAppearanceAlternatingRowsData( EditboxOptions.AlternatingRowModeEnum mode, Color fixedColor, int opacity, Color opacityColor)
		{
			this.mode = mode;
			this.fixedColor = fixedColor;
			this.opacity = opacity;
			this.opacityColor = opacityColor;
		}
	}
	#endregion
}
