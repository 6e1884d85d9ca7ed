using System.ComponentModel;
using System.Windows.Forms;

namespace RentaZo.SlateDesktop
{
    partial class SlateDesktopOptionsForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SlateDesktopOptionsForm));
            this.lblEngine = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.cbEngine = new System.Windows.Forms.ComboBox();
            this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.lblExplanation = new System.Windows.Forms.Label();
            this.tlpMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblEngine
            // 
            this.lblEngine.AutoSize = true;
            this.lblEngine.CausesValidation = false;
            this.tlpMain.SetColumnSpan(this.lblEngine, 3);
            this.lblEngine.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblEngine.Location = new System.Drawing.Point(7, 7);
            this.lblEngine.Margin = new System.Windows.Forms.Padding(3);
            this.lblEngine.Name = "lblEngine";
            this.lblEngine.Size = new System.Drawing.Size(273, 13);
            this.lblEngine.TabIndex = 0;
            this.lblEngine.Text = "Engine";
            this.lblEngine.UseMnemonic = false;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCancel.Location = new System.Drawing.Point(124, 254);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // cbEngine
            // 
            this.cbEngine.AccessibleDescription = "Select a Slate Desktop engine.";
            this.cbEngine.AccessibleName = "Engine selection";
            this.tlpMain.SetColumnSpan(this.cbEngine, 3);
            this.cbEngine.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbEngine.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbEngine.FormattingEnabled = true;
            this.cbEngine.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cbEngine.Location = new System.Drawing.Point(7, 26);
            this.cbEngine.Margin = new System.Windows.Forms.Padding(3, 3, 3, 8);
            this.cbEngine.Name = "cbEngine";
            this.cbEngine.Size = new System.Drawing.Size(273, 21);
            this.cbEngine.TabIndex = 1;
            this.cbEngine.SelectedIndexChanged += new System.EventHandler(this.cbEngine_SelectedIndexChanged);
            // 
            // tlpMain
            // 
            this.tlpMain.ColumnCount = 3;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMain.Controls.Add(this.btnHelp, 2, 3);
            this.tlpMain.Controls.Add(this.lblEngine, 0, 0);
            this.tlpMain.Controls.Add(this.cbEngine, 0, 1);
            this.tlpMain.Controls.Add(this.btnOK, 0, 3);
            this.tlpMain.Controls.Add(this.btnCancel, 1, 3);
            this.tlpMain.Controls.Add(this.lblExplanation, 0, 2);
            this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMain.Location = new System.Drawing.Point(0, 0);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.Padding = new System.Windows.Forms.Padding(4);
            this.tlpMain.RowCount = 4;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.Size = new System.Drawing.Size(287, 284);
            this.tlpMain.TabIndex = 0;
            // 
            // btnHelp
            // 
            this.btnHelp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnHelp.Location = new System.Drawing.Point(205, 254);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(75, 23);
            this.btnHelp.TabIndex = 5;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(43, 254);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // lblExplanation
            // 
            this.lblExplanation.AutoSize = true;
            this.tlpMain.SetColumnSpan(this.lblExplanation, 3);
            this.lblExplanation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblExplanation.Location = new System.Drawing.Point(7, 55);
            this.lblExplanation.Name = "lblExplanation";
            this.lblExplanation.Size = new System.Drawing.Size(273, 196);
            this.lblExplanation.TabIndex = 2;
            this.lblExplanation.Text = resources.GetString("lblExplanation.Text");
            // 
            // SlateDesktopOptionsForm
            // 
            this.AcceptButton = this.btnOK;
            this.AccessibleName = "Slate Desktop Provider configuration dialog";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(284, 284);
            this.ControlBox = false;
            this.Controls.Add(this.tlpMain);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(300, 300);
            this.Name = "SlateDesktopOptionsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Slate Desktop settings";
            this.tlpMain.ResumeLayout(false);
            this.tlpMain.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private Label lblEngine;
        private Button btnCancel;
        private ComboBox cbEngine;
        private TableLayoutPanel tlpMain;
        private Label lblExplanation;
        private Button btnHelp;
        private Button btnOK;
    }
}
