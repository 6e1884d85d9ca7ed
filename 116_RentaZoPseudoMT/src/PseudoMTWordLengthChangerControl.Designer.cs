using System;
using System.Windows.Forms;
using System.ComponentModel;

using Bridarix.Utils;
using RentaZo.Common;

using static Bridarix.Utils.GUI.ControlLocalizerBase;

namespace RentaZo.PseudoMT
{
    partial class PseudoMTWordLengthChangerControl
    {

        private System.ComponentModel.IContainer components;
        private Label lblChar;
        private NumericUpDown nupdMaxNrOfChars;
        private Label lblCharFrom;
        private TrackBar trackBar;
        private Label lblMin;
        private Label lblMax;
        private CheckBox cbEnabled;
        private Label lbActualValue;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblChar = new System.Windows.Forms.Label();
            this.nupdMaxNrOfChars = new System.Windows.Forms.NumericUpDown();
            this.lblCharFrom = new System.Windows.Forms.Label();
            this.trackBar = new System.Windows.Forms.TrackBar();
            this.lblMin = new System.Windows.Forms.Label();
            this.lblMax = new System.Windows.Forms.Label();
            this.cbEnabled = new System.Windows.Forms.CheckBox();
            this.lbActualValue = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.nupdMaxNrOfChars)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar)).BeginInit();
            this.SuspendLayout();
            // 
            // lblChar
            // 
            this.lblChar.Location = new System.Drawing.Point(119, 5);
            this.lblChar.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblChar.Name = "lblChar";
            this.lblChar.Size = new System.Drawing.Size(85, 17);
            this.lblChar.TabIndex = 20;
            this.lblChar.Text = "characters:";
            // 
            // nupdMaxNrOfChars
            // 
            this.nupdMaxNrOfChars.Location = new System.Drawing.Point(79, 3);
            this.nupdMaxNrOfChars.Margin = new System.Windows.Forms.Padding(2);
            this.nupdMaxNrOfChars.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nupdMaxNrOfChars.Name = "nupdMaxNrOfChars";
            this.nupdMaxNrOfChars.Size = new System.Drawing.Size(36, 20);
            this.nupdMaxNrOfChars.TabIndex = 1;
            this.nupdMaxNrOfChars.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.nupdMaxNrOfChars.ValueChanged += new System.EventHandler(this.numericUpDown_ValueChanged);
            // 
            // lblCharFrom
            // 
            this.lblCharFrom.Location = new System.Drawing.Point(18, 5);
            this.lblCharFrom.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblCharFrom.Name = "lblCharFrom";
            this.lblCharFrom.Size = new System.Drawing.Size(57, 12);
            this.lblCharFrom.TabIndex = 18;
            this.lblCharFrom.Text = "1 to";
            // 
            // trackBar
            // 
            this.trackBar.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.trackBar.AutoSize = false;
            this.trackBar.LargeChange = 10;
            this.trackBar.Location = new System.Drawing.Point(291, 1);
            this.trackBar.Margin = new System.Windows.Forms.Padding(2, 10, 2, 2);
            this.trackBar.Maximum = 100;
            this.trackBar.Name = "trackBar";
            this.trackBar.Size = new System.Drawing.Size(206, 21);
            this.trackBar.TabIndex = 2;
            this.trackBar.TickFrequency = 10;
            this.trackBar.Value = 100;
            this.trackBar.Scroll += new System.EventHandler(this.trackBar_Scroll);
            // 
            // lblMin
            // 
            this.lblMin.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblMin.Location = new System.Drawing.Point(259, 6);
            this.lblMin.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblMin.Name = "lblMin";
            this.lblMin.Size = new System.Drawing.Size(28, 12);
            this.lblMin.TabIndex = 22;
            this.lblMin.Text = "20%";
            // 
            // lblMax
            // 
            this.lblMax.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMax.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblMax.Location = new System.Drawing.Point(505, 6);
            this.lblMax.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblMax.Name = "lblMax";
            this.lblMax.Size = new System.Drawing.Size(35, 15);
            this.lblMax.TabIndex = 23;
            this.lblMax.Text = "1200%";
            // 
            // cbEnabled
            // 
            this.cbEnabled.AutoSize = true;
            this.cbEnabled.Location = new System.Drawing.Point(2, 5);
            this.cbEnabled.Margin = new System.Windows.Forms.Padding(2);
            this.cbEnabled.Name = "cbEnabled";
            this.cbEnabled.Size = new System.Drawing.Size(15, 14);
            this.cbEnabled.TabIndex = 0;
            this.cbEnabled.UseVisualStyleBackColor = true;
            this.cbEnabled.CheckedChanged += new System.EventHandler(this.cbEnabled_CheckedChanged);
            // 
            // lbActualValue
            // 
            this.lbActualValue.Location = new System.Drawing.Point(209, 5);
            this.lbActualValue.Name = "lbActualValue";
            this.lbActualValue.Size = new System.Drawing.Size(45, 16);
            this.lbActualValue.TabIndex = 25;
            this.lbActualValue.Text = "0%";
            // 
            // PseudoMTWordLengthChangerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbActualValue);
            this.Controls.Add(this.cbEnabled);
            this.Controls.Add(this.lblMax);
            this.Controls.Add(this.lblMin);
            this.Controls.Add(this.lblChar);
            this.Controls.Add(this.nupdMaxNrOfChars);
            this.Controls.Add(this.lblCharFrom);
            this.Controls.Add(this.trackBar);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "PseudoMTWordLengthChangerControl";
            this.Size = new System.Drawing.Size(545, 25);
            ((System.ComponentModel.ISupportInitialize)(this.nupdMaxNrOfChars)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
