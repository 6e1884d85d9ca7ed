namespace RentaZo.Application
{
    using RentaZo.Common;
    using RentaZo.Common.Localizer;
    using System;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// Dialog for one server login of the user information page: the server's URL, the user name and the password.
    /// When an existing login is edited (UserEdit) the password box stays empty; the stored hash is kept
    /// unless a new password is typed (PasswordChanged).
    /// (In no part of the first commit; written from its caller, UserInformationControl.)
    /// </summary>
    [RentaZoLocalized]
    public class NewServerLoginForm : Form
    {
        private Label labelURL;
        private TextBox txtURL;
        private Label labelUser;
        private TextBox txtUser;
        private Label labelPassword;
        private TextBox txtPassword;
        private Button buttonOK;
        private Button buttonCancel;
        private bool userEdit;

        public NewServerLoginForm()
        {
            this.InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        public string ServerURL
        {
            get { return this.txtURL.Text.Trim(); }
            set { this.txtURL.Text = value; }
        }

        public string UserName
        {
            get { return this.txtUser.Text.Trim(); }
            set { this.txtUser.Text = value; }
        }

        public string Password => this.txtPassword.Text;

        /// <summary>The stored hash of the login being edited; kept as it is unless PasswordChanged.</summary>
        public string PasswordHash { get; set; }

        /// <summary>An existing login is edited: a password need not be typed again.</summary>
        public bool UserEdit
        {
            get { return this.userEdit; }
            set { this.userEdit = value; }
        }

        /// <summary>True if a (new) password was typed.</summary>
        public bool PasswordChanged => this.txtPassword.Text.Length > 0;

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // A login needs a server and a user name; a new one a password as well.
            if (this.ServerURL.Length == 0 || this.UserName.Length == 0 || (!this.userEdit && !this.PasswordChanged))
            {
                this.DialogResult = DialogResult.None;
                return;
            }
            this.DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.labelURL = new Label();
            this.txtURL = new TextBox();
            this.labelUser = new Label();
            this.txtUser = new TextBox();
            this.labelPassword = new Label();
            this.txtPassword = new TextBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            base.SuspendLayout();
            this.labelURL.Location = new Point(8, 12);
            this.labelURL.Name = "labelURL";
            this.labelURL.Size = new Size(100, 20);
            this.labelURL.Text = "&Server URL";
            this.txtURL.Location = new Point(112, 12);
            this.txtURL.Name = "txtURL";
            this.txtURL.Size = new Size(180, 20);
            this.txtURL.TabIndex = 1;
            this.labelUser.Location = new Point(8, 40);
            this.labelUser.Name = "labelUser";
            this.labelUser.Size = new Size(100, 20);
            this.labelUser.Text = "&User name";
            this.txtUser.Location = new Point(112, 40);
            this.txtUser.Name = "txtUser";
            this.txtUser.Size = new Size(180, 20);
            this.txtUser.TabIndex = 3;
            this.labelPassword.Location = new Point(8, 68);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new Size(100, 20);
            this.labelPassword.Text = "&Password";
            this.txtPassword.Location = new Point(112, 68);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new Size(180, 20);
            this.txtPassword.TabIndex = 5;
            this.txtPassword.UseSystemPasswordChar = true;
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new Point(132, 100);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(75, 24);
            this.buttonOK.TabIndex = 6;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(217, 100);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 24);
            this.buttonCancel.TabIndex = 7;
            this.buttonCancel.Text = "Cancel";
            base.AcceptButton = this.buttonOK;
            base.CancelButton = this.buttonCancel;
            base.ClientSize = new Size(304, 134);
            base.Controls.Add(this.labelURL);
            base.Controls.Add(this.txtURL);
            base.Controls.Add(this.labelUser);
            base.Controls.Add(this.txtUser);
            base.Controls.Add(this.labelPassword);
            base.Controls.Add(this.txtPassword);
            base.Controls.Add(this.buttonOK);
            base.Controls.Add(this.buttonCancel);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "NewServerLoginForm";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            base.Text = "Server login";
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
