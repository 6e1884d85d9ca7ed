using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.Common.Localizer;

namespace RentaZo.QA
{
    public partial class QANumberFormatsForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label label1;
		private RentaZo.Common.LanguageControl languageList;
		private System.Windows.Forms.RadioButton rbGroupingSmallComma;
		private System.Windows.Forms.RadioButton rbGroupingSmallPeriod;
		private System.Windows.Forms.RadioButton rbGroupingSmallSpace;
		private System.Windows.Forms.RadioButton rbGroupingSmallNone;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.RadioButton rbGroupingLargeNone;
		private System.Windows.Forms.RadioButton rbGroupingLargeSpace;
		private System.Windows.Forms.RadioButton rbGroupingLargePeriod;
		private System.Windows.Forms.RadioButton rbDecimalPeriod;
		private System.Windows.Forms.RadioButton rbDecimalComma;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.RadioButton rbGroupingLargeComma;
        protected override void Dispose(bool disposing)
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.languageList = new RentaZo.Common.LanguageControl();
            this.rbGroupingSmallComma = new System.Windows.Forms.RadioButton();
            this.rbGroupingSmallPeriod = new System.Windows.Forms.RadioButton();
            this.rbGroupingSmallSpace = new System.Windows.Forms.RadioButton();
            this.rbGroupingSmallNone = new System.Windows.Forms.RadioButton();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.rbGroupingLargeNone = new System.Windows.Forms.RadioButton();
            this.rbGroupingLargeSpace = new System.Windows.Forms.RadioButton();
            this.rbGroupingLargePeriod = new System.Windows.Forms.RadioButton();
            this.rbDecimalPeriod = new System.Windows.Forms.RadioButton();
            this.rbDecimalComma = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.rbGroupingLargeComma = new System.Windows.Forms.RadioButton();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(132, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "Language";
            // 
            // languageList
            // 
            this.languageList.Location = new System.Drawing.Point(144, 12);
            this.languageList.Name = "languageList";
            this.languageList.Size = new System.Drawing.Size(248, 24);
            this.languageList.TabIndex = 1;
            this.languageList.Load += new System.EventHandler(this.languageList_Load);
            this.languageList.SelectedLanguageChanged += new RentaZo.Utils.Gui.CommonControls.SelectedLanguageChangedEventHandler(this.languageList_SelectedLanguageChanged);
            // 
            // rbGroupingSmallComma
            // 
            this.rbGroupingSmallComma.Location = new System.Drawing.Point(8, 20);
            this.rbGroupingSmallComma.Name = "rbGroupingSmallComma";
            this.rbGroupingSmallComma.Size = new System.Drawing.Size(92, 20);
            this.rbGroupingSmallComma.TabIndex = 0;
            this.rbGroupingSmallComma.TabStop = true;
            this.rbGroupingSmallComma.Text = "Comma";
            this.rbGroupingSmallComma.UseVisualStyleBackColor = true;
            // 
            // rbGroupingSmallPeriod
            // 
            this.rbGroupingSmallPeriod.Location = new System.Drawing.Point(100, 20);
            this.rbGroupingSmallPeriod.Name = "rbGroupingSmallPeriod";
            this.rbGroupingSmallPeriod.Size = new System.Drawing.Size(92, 20);
            this.rbGroupingSmallPeriod.TabIndex = 1;
            this.rbGroupingSmallPeriod.TabStop = true;
            this.rbGroupingSmallPeriod.Text = "Period";
            this.rbGroupingSmallPeriod.UseVisualStyleBackColor = true;
            // 
            // rbGroupingSmallSpace
            // 
            this.rbGroupingSmallSpace.Location = new System.Drawing.Point(192, 20);
            this.rbGroupingSmallSpace.Name = "rbGroupingSmallSpace";
            this.rbGroupingSmallSpace.Size = new System.Drawing.Size(92, 20);
            this.rbGroupingSmallSpace.TabIndex = 2;
            this.rbGroupingSmallSpace.TabStop = true;
            this.rbGroupingSmallSpace.Text = "Space";
            this.rbGroupingSmallSpace.UseVisualStyleBackColor = true;
            // 
            // rbGroupingSmallNone
            // 
            this.rbGroupingSmallNone.Location = new System.Drawing.Point(284, 20);
            this.rbGroupingSmallNone.Name = "rbGroupingSmallNone";
            this.rbGroupingSmallNone.Size = new System.Drawing.Size(92, 20);
            this.rbGroupingSmallNone.TabIndex = 3;
            this.rbGroupingSmallNone.TabStop = true;
            this.rbGroupingSmallNone.Text = "None";
            this.rbGroupingSmallNone.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(212, 208);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(88, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(304, 208);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // rbGroupingLargeNone
            // 
            this.rbGroupingLargeNone.Location = new System.Drawing.Point(284, 20);
            this.rbGroupingLargeNone.Name = "rbGroupingLargeNone";
            this.rbGroupingLargeNone.Size = new System.Drawing.Size(92, 20);
            this.rbGroupingLargeNone.TabIndex = 3;
            this.rbGroupingLargeNone.TabStop = true;
            this.rbGroupingLargeNone.Text = "None";
            this.rbGroupingLargeNone.UseVisualStyleBackColor = true;
            // 
            // rbGroupingLargeSpace
            // 
            this.rbGroupingLargeSpace.Location = new System.Drawing.Point(192, 20);
            this.rbGroupingLargeSpace.Name = "rbGroupingLargeSpace";
            this.rbGroupingLargeSpace.Size = new System.Drawing.Size(92, 20);
            this.rbGroupingLargeSpace.TabIndex = 2;
            this.rbGroupingLargeSpace.TabStop = true;
            this.rbGroupingLargeSpace.Text = "Space";
            this.rbGroupingLargeSpace.UseVisualStyleBackColor = true;
            // 
            // rbGroupingLargePeriod
            // 
            this.rbGroupingLargePeriod.Location = new System.Drawing.Point(100, 20);
            this.rbGroupingLargePeriod.Name = "rbGroupingLargePeriod";
            this.rbGroupingLargePeriod.Size = new System.Drawing.Size(92, 20);
            this.rbGroupingLargePeriod.TabIndex = 1;
            this.rbGroupingLargePeriod.TabStop = true;
            this.rbGroupingLargePeriod.Text = "Period";
            this.rbGroupingLargePeriod.UseVisualStyleBackColor = true;
            // 
            // rbDecimalPeriod
            // 
            this.rbDecimalPeriod.Location = new System.Drawing.Point(100, 20);
            this.rbDecimalPeriod.Name = "rbDecimalPeriod";
            this.rbDecimalPeriod.Size = new System.Drawing.Size(92, 20);
            this.rbDecimalPeriod.TabIndex = 1;
            this.rbDecimalPeriod.TabStop = true;
            this.rbDecimalPeriod.Text = "Period";
            this.rbDecimalPeriod.UseVisualStyleBackColor = true;
            // 
            // rbDecimalComma
            // 
            this.rbDecimalComma.Location = new System.Drawing.Point(8, 20);
            this.rbDecimalComma.Name = "rbDecimalComma";
            this.rbDecimalComma.Size = new System.Drawing.Size(92, 20);
            this.rbDecimalComma.TabIndex = 0;
            this.rbDecimalComma.TabStop = true;
            this.rbDecimalComma.Text = "Comma";
            this.rbDecimalComma.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbGroupingSmallPeriod);
            this.groupBox1.Controls.Add(this.rbGroupingSmallComma);
            this.groupBox1.Controls.Add(this.rbGroupingSmallSpace);
            this.groupBox1.Controls.Add(this.rbGroupingSmallNone);
            this.groupBox1.Location = new System.Drawing.Point(8, 44);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(384, 44);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Digit grouping delimiter with numbers < 10000";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.rbGroupingLargeComma);
            this.groupBox2.Controls.Add(this.rbGroupingLargePeriod);
            this.groupBox2.Controls.Add(this.rbGroupingLargeSpace);
            this.groupBox2.Controls.Add(this.rbGroupingLargeNone);
            this.groupBox2.Location = new System.Drawing.Point(8, 96);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(384, 44);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Digit grouping delimiter with numbers > 10000";
            // 
            // rbGroupingLargeComma
            // 
            this.rbGroupingLargeComma.Location = new System.Drawing.Point(8, 20);
            this.rbGroupingLargeComma.Name = "rbGroupingLargeComma";
            this.rbGroupingLargeComma.Size = new System.Drawing.Size(92, 20);
            this.rbGroupingLargeComma.TabIndex = 0;
            this.rbGroupingLargeComma.TabStop = true;
            this.rbGroupingLargeComma.Text = "Comma";
            this.rbGroupingLargeComma.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.rbDecimalComma);
            this.groupBox3.Controls.Add(this.rbDecimalPeriod);
            this.groupBox3.Location = new System.Drawing.Point(8, 148);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(384, 44);
            this.groupBox3.TabIndex = 4;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Decimal symbol";
            // 
            // QANumberFormatsForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(401, 240);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.languageList);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QANumberFormatsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Specify number format for language";
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
	}
}
