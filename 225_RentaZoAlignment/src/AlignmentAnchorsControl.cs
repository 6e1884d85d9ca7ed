/*
 * Shows the alignment anchor settings as check boxes and a numeric field, fills them from
 * AlignmentOptions.Load when built, and hands them back as a new AlignmentOptions through the
 * property. Ticking cbUseTB enables the term lookup, primary-only and minimum-length controls
 * through updateEnabledStates; the formatting and inline-tag boxes stay usable either way. Nothing
 * here saves the options.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

using RentaZo.Common;
using RentaZo.Common.Localizer;

namespace RentaZo.Alignment
{
    [RentaZoLocalizedAttribute()]
    public class AlignmentAnchorsControl : UserControl
    {
        private System.ComponentModel.IContainer components;
        private CheckBox cbUseTB;
        private CheckBox cbPrimaryTBOnly;
        private NumericUpDown numMinLength;
        private Label lblMinLength;
        private CheckBox cbFormatting;
        private CheckBox cbInlineTags;
        private CheckBox cbTermLookupNow;
        private Label lblLengthUnit;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.cbUseTB = new CheckBox();
            this.cbPrimaryTBOnly = new CheckBox();
            this.numMinLength = new NumericUpDown();
            this.lblMinLength = new Label();
            this.cbFormatting = new CheckBox();
            this.cbInlineTags = new CheckBox();
            this.cbTermLookupNow = new CheckBox();
            this.lblLengthUnit = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.numMinLength)).BeginInit();
            this.SuspendLayout();
            // 
            // cbUseTB
            // 
            this.cbUseTB.Location = new System.Drawing.Point(0, 0);
            this.cbUseTB.Name = "cbUseTB";
            this.cbUseTB.Size = new System.Drawing.Size(376, 20);
            this.cbUseTB.TabIndex = 0;
            this.cbUseTB.Text = "Use &terms as anchors";
            this.cbUseTB.UseVisualStyleBackColor = true;
            this.cbUseTB.CheckedChanged += new EventHandler(this.cbUseTB_CheckedChanged);
            // 
            // cbPrimaryTBOnly
            // 
            this.cbPrimaryTBOnly.Location = new System.Drawing.Point(20, 40);
            this.cbPrimaryTBOnly.Name = "cbPrimaryTBOnly";
            this.cbPrimaryTBOnly.Size = new System.Drawing.Size(356, 20);
            this.cbPrimaryTBOnly.TabIndex = 2;
            this.cbPrimaryTBOnly.Text = "&Primary term base only";
            this.cbPrimaryTBOnly.UseVisualStyleBackColor = true;
            // 
            // numMinLength
            // 
            this.numMinLength.Location = new System.Drawing.Point(200, 60);
            this.numMinLength.Name = "numMinLength";
            this.numMinLength.Size = new System.Drawing.Size(60, 20);
            this.numMinLength.TabIndex = 4;
            this.numMinLength.Value = new decimal(new int[] { 5, 0, 0, 0 });
            // 
            // lblMinLength
            // 
            this.lblMinLength.Location = new System.Drawing.Point(20, 64);
            this.lblMinLength.Name = "lblMinLength";
            this.lblMinLength.Size = new System.Drawing.Size(180, 20);
            this.lblMinLength.TabIndex = 3;
            this.lblMinLength.Text = "&Minimum term length";
            // 
            // cbFormatting
            // 
            this.cbFormatting.Location = new System.Drawing.Point(0, 92);
            this.cbFormatting.Name = "cbFormatting";
            this.cbFormatting.Size = new System.Drawing.Size(376, 20);
            this.cbFormatting.TabIndex = 6;
            this.cbFormatting.Text = "Compare &bold/italic/underline";
            this.cbFormatting.UseVisualStyleBackColor = true;
            // 
            // cbInlineTags
            // 
            this.cbInlineTags.Location = new System.Drawing.Point(0, 116);
            this.cbInlineTags.Name = "cbInlineTags";
            this.cbInlineTags.Size = new System.Drawing.Size(376, 20);
            this.cbInlineTags.TabIndex = 7;
            this.cbInlineTags.Text = "Compar&e inline tags";
            this.cbInlineTags.UseVisualStyleBackColor = true;
            // 
            // cbTermLookupNow
            // 
            this.cbTermLookupNow.Location = new System.Drawing.Point(20, 20);
            this.cbTermLookupNow.Name = "cbTermLookupNow";
            this.cbTermLookupNow.Size = new System.Drawing.Size(356, 20);
            this.cbTermLookupNow.TabIndex = 1;
            this.cbTermLookupNow.Text = "&Look up terms now";
            this.cbTermLookupNow.UseVisualStyleBackColor = true;
            // 
            // lblLengthUnit
            // 
            this.lblLengthUnit.Location = new System.Drawing.Point(264, 64);
            this.lblLengthUnit.Name = "lblLengthUnit";
            this.lblLengthUnit.Size = new System.Drawing.Size(112, 20);
            this.lblLengthUnit.TabIndex = 5;
            this.lblLengthUnit.Text = "characters";
            // 
            // AlignmentAnchorsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblLengthUnit);
            this.Controls.Add(this.cbTermLookupNow);
            this.Controls.Add(this.cbPrimaryTBOnly);
            this.Controls.Add(this.lblMinLength);
            this.Controls.Add(this.cbUseTB);
            this.Controls.Add(this.numMinLength);
            this.Controls.Add(this.cbInlineTags);
            this.Controls.Add(this.cbFormatting);
            this.Name = "AlignmentAnchorsControl";
            this.Size = new System.Drawing.Size(376, 136);
            ((System.ComponentModel.ISupportInitialize)(this.numMinLength)).EndInit();
            this.ResumeLayout(false);
        }

        public AlignmentAnchorsControl()
        {
            InitializeComponent();

            // Localization runs before the designer check, so it happens at design time too; only
            // the loading of saved options is skipped there.
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            if (DesignHelper.IsDesigning()) return;

            AlignmentOptions options = AlignmentOptions.Load();
            cbTermLookupNow.Checked = options.PerformTBLookupNow;
            cbPrimaryTBOnly.Checked = options.PrimaryOnly;
            // NumericUpDown throws ArgumentOutOfRangeException for a value outside Minimum to
            // Maximum, here the defaults 0 to 100, so a stored length of 150 would fail at this
            // line.
            numMinLength.Value = options.MinimalTermLength;
            cbUseTB.Checked = options.PerformTBBasedAlignment;
            cbFormatting.Checked = options.FmtAnchors;
            cbInlineTags.Checked = options.ITagAnchors;
            // CheckedChanged fires only when the value changes, so loading false into the unticked
            // box raises no event; this explicit call sets the enabled states in every case.
            updateEnabledStates();
        }

        public AlignmentOptions AlignmentOptions
        {
            get
            {
                // A new object is built on each read from the controls' current state; the
                // decimal-to-int cast drops any fraction, though none can occur with the default
                // zero decimal places.
                return new AlignmentOptions
                  { PerformTBBasedAlignment = cbUseTB.Checked
                  , PerformTBLookupNow = cbTermLookupNow.Checked
                  , MinimalTermLength = (int)numMinLength.Value
                  , PrimaryOnly = cbPrimaryTBOnly.Checked
                  , FmtAnchors = cbFormatting.Checked
                  , ITagAnchors = cbInlineTags.Checked
                  };
            }
        }
        private void updateEnabledStates()
        {
            // One chained assignment copies cbUseTB.Checked into each Enabled property, so
            // unticking it greys out all the term-base settings at once.
            cbTermLookupNow.Enabled
                = cbPrimaryTBOnly.Enabled = lblLengthUnit.Enabled
                = numMinLength.Enabled = lblLengthUnit.Enabled =
                lblMinLength.Enabled = cbUseTB.Checked;
        }

        private void cbUseTB_CheckedChanged(object sender, EventArgs e)
        {
            updateEnabledStates();
        }

    }
}
