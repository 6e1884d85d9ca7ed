/*
 * A dialog that lets the user pick a sheet number to copy column definitions from, while one sheet
 * stays unselectable. The constructor converts the 0-based denied index to the 1-based numbers
 * shown in the spinner and sets the spinner's bounds. The value-change handler then steps over the
 * denied number and keeps Selected as the 0-based choice.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using static Bridarix.Utils.GUI.ControlLocalizerBase;

#pragma warning disable CS8618
#pragma warning disable CS0108

namespace RentaZo.DocConverters.MuLiDelimited.UI
{
    public class CopyColumnMappingsForm : Form
    {
        private int maxSheetNum;
        /// <summary>
        /// Stored 1-based, after the constructor's increment, so it compares directly with the
        /// spinner value.
        /// </summary>
        private int deniedNum;

        /// <summary>
        /// 0-based index of the chosen sheet, one less than the spinner value once a change has
        /// been handled.
        /// </summary>
        public int Selected { get; set; }

		private IContainer components;

        private GroupBox gbCopyColumnDefs;
        private NumericUpDown numSheetNum;
        private Label lblSheetNum;
        private Label lblDescription;
        private Button btOK;
        private Button btCancel;


        public CopyColumnMappingsForm(int maxSheetNum, int deniedNum)
        {
            this.InitializeComponent();
            Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            //In order to use sheet number in interface:
            deniedNum++;

            // When the denied sheet is the first one, the spinner starts at 2 so it never opens on
            // the denied number. Minimum is assigned before Value, so the value is within range.
            this.numSheetNum.Value = this.numSheetNum.Minimum = (deniedNum != 1) ? 1m : 2m;
            this.maxSheetNum = maxSheetNum;
            this.deniedNum = deniedNum;
            this.Selected = (int)this.numSheetNum.Value - 1;
            // maxSheetNum serves as the highest 1-based number, that is, the sheet count.
            this.numSheetNum.Maximum = maxSheetNum;


        }

        /// <summary>
        /// Selected still holds the previous choice here, so the step direction is the value minus
        /// (Selected + 1). Setting Value inside this handler raises it again with the new value,
        /// and that nested call updates Selected.
        /// </summary>
        private void numSheetNum_ValueChanged(object sender, EventArgs e)
        {
            if (this.numSheetNum.Value == deniedNum)
            {
                // Example: with denied 3, previous value 2 and the user stepping up to 3, the
                // spinner jumps to 4, or falls back to 2 if 4 exceeds Maximum.
                if (this.numSheetNum.Value - (this.Selected + 1) == 1m)
                {
                    if (this.numSheetNum.Value + 1m <= this.numSheetNum.Maximum)
                    {
                        this.numSheetNum.Value++;
                    }
                    else
                    {
                        this.numSheetNum.Value = this.Selected + 1;
                    }
                }
                else if (this.numSheetNum.Value - (this.Selected + 1) == -1m)
                {
                    if (this.numSheetNum.Value - 1m >= this.numSheetNum.Minimum)
                    {
                        this.numSheetNum.Value--;
                    }
                    else
                    {
                        this.numSheetNum.Value = this.Selected + 1;
                    }
                }
                else
                {
                    // A jump of more than one, such as typing the denied number, restores the
                    // previous value.
                    this.numSheetNum.Value = this.Selected + 1;
                }
            }
            this.Selected = (int)this.numSheetNum.Value - 1;
        }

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
            this.gbCopyColumnDefs = new GroupBox();
            this.numSheetNum = new NumericUpDown();
            this.lblSheetNum = new Label();
            this.lblDescription = new Label();
            this.btOK = new Button();
            this.btCancel = new Button();
            this.gbCopyColumnDefs.SuspendLayout();
            this.numSheetNum.BeginInit();
            this.SuspendLayout();
            //
            // gbCopyColumnDefs
            //
            this.gbCopyColumnDefs.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right;
            this.gbCopyColumnDefs.Controls.Add(this.numSheetNum);
            this.gbCopyColumnDefs.Controls.Add(this.lblSheetNum);
            this.gbCopyColumnDefs.Controls.Add(this.lblDescription);
            this.gbCopyColumnDefs.Location = new Point(12, 12);
            this.gbCopyColumnDefs.Name = "gbCopyColumnDefs";
            this.gbCopyColumnDefs.Size = new Size(260, 108);
            this.gbCopyColumnDefs.TabIndex = 0;
            this.gbCopyColumnDefs.TabStop = false;
            this.gbCopyColumnDefs.Text = "Copy column definitions";
            //
            // numSheetNum
            //
            this.numSheetNum.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this.numSheetNum.Location = new Point(104, 82);
            this.numSheetNum.Minimum = new decimal(new int[] {
                        1,
                        0,
                        0,
                        0});
            this.numSheetNum.Name = "numSheetNum";
            this.numSheetNum.Size = new Size(47, 20);
            this.numSheetNum.TabIndex = 2;
            this.numSheetNum.Value = new decimal(new int[] {
                        1,
                        0,
                        0,
                        0});
            this.numSheetNum.ValueChanged += new EventHandler(this.numSheetNum_ValueChanged);
            //
            // lblSheetNum
            //
            this.lblSheetNum.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this.lblSheetNum.AutoSize = true;
            this.lblSheetNum.Location = new Point(6, 84);
            this.lblSheetNum.Name = "lblSheetNum";
            this.lblSheetNum.Size = new Size(45, 13);
            this.lblSheetNum.TabIndex = 1;
            this.lblSheetNum.Text = "&Sheet #";
            //
            // lblDescription
            //
            this.lblDescription.Anchor = (((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right));
            this.lblDescription.Location = new Point(6, 16);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new Size(248, 63);
            this.lblDescription.TabIndex = 0;
            this.lblDescription.Text = "Select the sheet you want to copy column definitions from.";
            //
            // btOK
            //
            this.btOK.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.btOK.DialogResult = DialogResult.OK;
            this.btOK.Location = new Point(116, 126);
            this.btOK.Name = "btOK";
            this.btOK.Size = new Size(75, 23);
            this.btOK.TabIndex = 1;
            this.btOK.Text = "&OK";
            this.btOK.UseVisualStyleBackColor = true;
            //
            // btCancel
            //
            this.btCancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Location = new Point(197, 126);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new Size(75, 23);
            this.btCancel.TabIndex = 2;
            this.btCancel.Text = "&Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            //
            // CopyColumnMappingsForm
            //
            this.AcceptButton = this.btOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(284, 161);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.gbCopyColumnDefs);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CopyColumnMappingsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Copy from...";
            this.gbCopyColumnDefs.ResumeLayout(false);
            this.gbCopyColumnDefs.PerformLayout();
            this.numSheetNum.EndInit();
            this.ResumeLayout(false);

        }
    }
}
#pragma warning restore CS8618
#pragma warning restore CS0108
