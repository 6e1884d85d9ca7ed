/*
 * Dialog that asks for a new forum name and accepts it only if the server reports no forum of that
 * name. OK is enabled only while the name box is non-empty. A duplicate name shows a warning and
 * keeps the dialog open; otherwise DialogResult OK closes it and the caller reads ForumName. F1
 * opens the help page.
 */
namespace RentaZo.Networking.Client.ChatForum {
    using RentaZo.Common;
    using RentaZo.Common.Remoting;
    using RentaZo.Networking.Common.ChatForum;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;



    public class NewForumForm : Form {
        private IForumServer forumServer__;
        private IContainer components;
        private Button buttonCancel;
        private Button buttonOK;
        private Label label1;
        private TextBox tbForumName;
        private string ServerURL;
        private Button btnHelp;

        /// <summary>
        /// The remoting proxy is made on first use, at the first OK click, and reused for the rest
        /// of the form's life.
        /// </summary>
        private IForumServer forumServer {
            get {
                if (forumServer__ == null) {
                    forumServer__ = (IForumServer)RemotingClientHelper.Instance.GetObject(typeof(IForumServer), this.ServerURL, "ForumServer");
                }
                return forumServer__;
            }
        }



        public NewForumForm(string pServerURL) {
            ServerURL = pServerURL;
            this.InitializeComponent();
            RentaZo.Common.Localizer.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }


        /// <summary>
        /// Returns the raw box text, untrimmed.
        /// </summary>
        public string ForumName {
            get {
                return this.tbForumName.Text;
            }
        }

        private void tbForumName_TextChanged(object sender, EventArgs e) {
            // Only the empty string disables OK; a name of only spaces still counts as entered.
            this.buttonOK.Enabled = this.tbForumName.Text != string.Empty;
        }

        private void NewForumForm_Validating(object sender, CancelEventArgs e) {
        }

        private void buttonOK_Click(object sender, EventArgs e) {
            if (this.forumServer.ForumExists(this.tbForumName.Text)) {
                string str = RentaZoResourceManager.Instance.GetString("NewForumForm.ForumExists");
                string appName = AppDefines.AppName;
                MessageBox.Show(this, str, appName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else {
                // Setting DialogResult closes a dialog shown with ShowDialog.
                base.DialogResult = DialogResult.OK;
            }
        }

        private void btnHelp_Click(object sender, EventArgs e) {
            RentaZo.Controls.HelpHelper.ShowHelp(AppDefines.HelpFileName, "New_forum.html");
        }

        private void NewForumForm_KeyDown(object sender, KeyEventArgs e) {
            // KeyPreview lets the form see F1 whichever control has focus.
            if (e.KeyData == Keys.F1) {
                btnHelp_Click(null, null);
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.buttonCancel = new Button();
            this.buttonOK = new Button();
            this.label1 = new Label();
            this.tbForumName = new TextBox();
            this.btnHelp = new Button();
            base.SuspendLayout();
            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.ImeMode = ImeMode.On;
            this.buttonCancel.Location = new Point(0xb6, 0x39);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(0x4c, 0x18);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "&Cancel";
            this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOK.Enabled = false;
            this.buttonOK.ImeMode = ImeMode.On;
            this.buttonOK.Location = new Point(100, 0x39);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(0x4c, 0x18);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "&OK";
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 0x10);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x23, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Name";
            this.tbForumName.Location = new Point(0x48, 0x10);
            this.tbForumName.Name = "tbForumName";
            this.tbForumName.Size = new Size(0x10c, 20);
            this.tbForumName.TabIndex = 1;
            this.tbForumName.TextChanged += new EventHandler(this.tbForumName_TextChanged);
            this.btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnHelp.Location = new Point(0x108, 0x39);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new Size(0x4c, 0x18);
            this.btnHelp.TabIndex = 4;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
            base.AcceptButton = this.buttonOK;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.buttonCancel;
            base.ClientSize = new Size(0x160, 0x5d);
            base.Controls.Add(this.btnHelp);
            base.Controls.Add(this.tbForumName);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.buttonCancel);
            base.Controls.Add(this.buttonOK);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.KeyPreview = true;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "NewForumForm";
            base.ShowInTaskbar = false;
            this.Text = "New forum";
            base.Validating += new CancelEventHandler(this.NewForumForm_Validating);
            base.KeyDown += new KeyEventHandler(this.NewForumForm_KeyDown);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
