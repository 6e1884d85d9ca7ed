using System.Windows.Forms;
using RentaZo.Utils.Gui;

namespace RentaZo.ApplicationFramework
{
    /// <summary>
    /// CommandForm is a form 
    /// </summary>
    [NonLocalized]
    public class CommandForm : Form
    {
        public CommandForm()
        {
            InitializeComponent();
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Lets the keyboard controller handle the key first.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // The Win32 key message lParam carries the scan code in bits 16-23. Masking with 127
            // keeps only its low 7 bits. Example: 0x011C0001 >> 16 = 0x011C, and & 127 gives 0x1C
            // = 28.
            byte scanCode = (byte)((((int)msg.LParam) >> 16) & 127);

            // When the keyboard controller reports the key as handled, normal shortcut and menu
            // processing is skipped.
            if (KeyboardController.HandleKeyDown(keyData, scanCode))
                return true;

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CommandForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(330, 262);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CommandForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "CommandForm";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
