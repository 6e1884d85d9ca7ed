/*
 * Provides a configuration page that edits the user name, the full name and a list of server
 * logins. onInit fills the text boxes from UserApplicationData.Instance and loads the server
 * entries into serverInfos, showing each entry as a list row of URL and user name. The Add, Edit
 * and Delete buttons change serverInfos and the list together and mark the page changed through
 * setChanged. Nothing is persisted until onApply, which writes the names back, copies the user
 * name to the open project if there is one, and saves serverInfos. The URL in the first list
 * column is the key used to find an entry in serverInfos.
 */
namespace RentaZo.Application
{
    using RentaZo.Activator.Common;
    using RentaZo.Common;
    using RentaZo.Common.Application;
    using Bridarix.Utils;
    using RentaZo.Common.Localizer;
    using RentaZo.Networking.Common;
    using RentaZo.Project;
    using RentaZo.Security;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;

    [RentaZoLocalized]
    public class UserInformationControl : RentaZo.Controls.ConfigPageBase2
    {
        private ColumnHeader columnHeaderURL;
        private ColumnHeader columnHeaderUser;
        private Button buttonAdd;
        private Button buttonEdit;
        private Button buttonDelete;
        private Label label1;
        private TextBox txtFullName;
        private Label labelUsername;
        private ListView listView;
        private TextBox txtUsername;
        private Container components;
        /// <summary>
        /// Working copy of the server logins, keyed by server URL. It is filled in onInit and saved
        /// in onApply, so onInit must run before any button handler reads it.
        /// </summary>
        private ServerInfoDictionary serverInfos;

        public UserInformationControl()
        {
            this.InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            // The handler is attached after InitializeComponent, so the designer's initial size
            // does not trigger it. It first runs on later size changes, such as the ones OnLoad
            // makes.
            this.listView.SizeChanged += new EventHandler(this.listView_SizeChanged);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Buttons are placed right to left along the bottom edge with a 4-pixel gap, each
            // measured from the one to its right. For a page 300 wide with buttons 80 wide, Delete
            // lands at 216, Edit at 132 and Add at 48.
            this.buttonDelete.Left = (base.Width - this.buttonDelete.Width) - 4;
            this.buttonDelete.Top = (base.Height - this.buttonDelete.Height) - 4;
            this.buttonEdit.Left = (this.buttonDelete.Left - this.buttonEdit.Width) - 4;
            this.buttonEdit.Top = (base.Height - this.buttonEdit.Height) - 4;
            this.buttonAdd.Left = (this.buttonEdit.Left - this.buttonAdd.Width) - 4;
            this.buttonAdd.Top = (base.Height - this.buttonAdd.Height) - 4;
            // Anchors are set only after the manual placement, so that placement is computed
            // against the current size and later resizes keep the buttons at the bottom right.
            this.buttonAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonDelete.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonEdit.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            // The list fills the width up to a 4-pixel right margin and stops 4 pixels above the
            // button row.
            this.listView.Width = (base.Width - this.listView.Left) - 4;
            this.listView.Height = (this.buttonEdit.Top - this.listView.Top) - 4;
            this.listView.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left | AnchorStyles.Right;
        }

        private void listView_SizeChanged(object sender, EventArgs e)
        {
            // The URL column takes the client width left after the user-name column, minus one
            // pixel. For example, a client width of 280 with a 120-wide user column gives 159.
            this.listView.Columns[0].Width = (this.listView.ClientSize.Width - this.listView.Columns[1].Width) - 1;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelUsername = new Label();
            this.txtUsername = new TextBox();
            this.label1 = new Label();
            this.txtFullName = new TextBox();
            this.listView = new ListView();
            this.columnHeaderURL = new ColumnHeader();
            this.columnHeaderUser = new ColumnHeader();
            this.buttonAdd = new Button();
            this.buttonEdit = new Button();
            this.buttonDelete = new Button();
            base.SuspendLayout();
            this.labelUsername.ImeMode = ImeMode.On;
            this.labelUsername.Location = new Point(4, 8);
            this.labelUsername.Name = "labelUsername";
            this.labelUsername.Size = new Size(0x9c, 20);
            this.labelUsername.TabIndex = 0;
            this.labelUsername.Text = "&User name";
            this.labelUsername.TextAlign = ContentAlignment.MiddleLeft;
            this.txtUsername.Location = new Point(160, 8);
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.Size = new Size(0x80, 20);
            this.txtUsername.TabIndex = 1;
            this.txtUsername.TextChanged += new EventHandler(this.txtUsername_TextChanged);
            this.label1.ImeMode = ImeMode.On;
            this.label1.Location = new Point(4, 0x20);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x9c, 20);
            this.label1.TabIndex = 2;
            this.label1.Text = "&Full name";
            this.label1.TextAlign = ContentAlignment.MiddleLeft;
            this.txtFullName.Location = new Point(160, 0x20);
            this.txtFullName.Name = "txtFullName";
            this.txtFullName.Size = new Size(0x80, 20);
            this.txtFullName.TabIndex = 3;
            this.txtFullName.TextChanged += new EventHandler(this.txtFullName_TextChanged);
            this.listView.AllowColumnReorder = true;
            this.listView.Columns.AddRange(new ColumnHeader[] { this.columnHeaderURL, this.columnHeaderUser });
            this.listView.FullRowSelect = true;
            this.listView.Location = new Point(4, 0x40);
            this.listView.MultiSelect = false;
            this.listView.Name = "listView";
            this.listView.Size = new Size(0x11c, 0xc4);
            this.listView.Sorting = SortOrder.Ascending;
            this.listView.TabIndex = 8;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = View.Details;
            this.columnHeaderURL.Text = "Server URL";
            this.columnHeaderURL.Width = 158;
            this.columnHeaderUser.Text = "User name";
            this.columnHeaderUser.Width = 0x7e;
            this.buttonAdd.ImeMode = ImeMode.On;
            this.buttonAdd.Location = new Point(40, 0x10c);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new Size(80, 0x18);
            this.buttonAdd.TabIndex = 9;
            this.buttonAdd.Text = "Add";
            this.buttonAdd.Click += new EventHandler(this.buttonAdd_Click);
            this.buttonEdit.ImeMode = ImeMode.On;
            this.buttonEdit.Location = new Point(0x7c, 0x10c);
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.Size = new Size(80, 0x18);
            this.buttonEdit.TabIndex = 10;
            this.buttonEdit.Text = "Edit";
            this.buttonEdit.Click += new EventHandler(this.buttonEdit_Click);
            this.buttonDelete.ImeMode = ImeMode.On;
            this.buttonDelete.Location = new Point(0xd0, 0x10c);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new Size(80, 0x18);
            this.buttonDelete.TabIndex = 11;
            this.buttonDelete.Text = "Delete";
            this.buttonDelete.Click += new EventHandler(this.buttonDelete_Click);
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.buttonDelete);
            base.Controls.Add(this.buttonEdit);
            base.Controls.Add(this.buttonAdd);
            base.Controls.Add(this.listView);
            base.Controls.Add(this.txtFullName);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.txtUsername);
            base.Controls.Add(this.labelUsername);
            base.Name = "UserInformationControl";
            base.Size = new Size(0x124, 300);
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        protected override bool onInit()
        {
            string text;
            object configPath = UserApplicationData.ConfigPath;
            UserApplicationData instance = UserApplicationData.Instance;
            this.txtUsername.Text = instance.UserName;
            this.txtFullName.Text = instance.FullName;
            // The list is cleared first so that running onInit again does not duplicate rows. The
            // rows come from a freshly loaded dictionary, which drops any unapplied edits.
            this.listView.Items.Clear();
            this.serverInfos = ClientSessionManager.Instance.LoadAndGetServerInfos();
            foreach (ServerInfo info in this.serverInfos.Values)
            {
                text = info.Url;
                string userName = info.Username;
                // An image index of -1 means the row shows no image.
                ListViewItem item = new ListViewItem(new string[] { text, userName }, -1);
                this.listView.Items.Add(item);
            }
            return true;
        }

        protected override bool onApply()
        {
            UserApplicationData instance = UserApplicationData.Instance;
            instance.FullName = this.txtFullName.Text;
            instance.UserName = this.txtUsername.Text;
            // The project's copy of the user name is updated only when a project is open.
            if (RentaZoApp.Instance.CurrentProject != null)
            {
                RentaZoApp.Instance.CurrentProject.TranslationEnvironments.CommonData.UserName = instance.UserName;
            }
            // Server logins are saved only here, so Add, Edit and Delete take effect only when the
            // page is applied.
            ClientSessionManager.Instance.SaveAndSetServerInfos(this.serverInfos);
            return true;
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            using (NewServerLoginForm form = new NewServerLoginForm())
            if (form.ShowDialog() == DialogResult.OK)
            {
                // Server URLs must be unique, so an existing URL shows a localized message and
                // nothing is added.
                if (this.serverInfos.ContainsKey(form.ServerURL))
                {
                    string message = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.UserInformationControl.buttonAdd_Click.Message");
                    string str2 = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.UserInformationControl.buttonAdd_Click.Caption");
                    MessageBox.Show(this, message, str2);
                }
                else
                {
                    // Only a hash of the password is kept. The new entry starts with an invalid
                    // session key and an empty SID.
                    string passwordHash = CryptoHelper.HashPassword(form.Password);
                    ServerInfo info = new ServerInfo(form.ServerURL, form.UserName, passwordHash, SessionKey.InvalidSessionKey, Guid.Empty, null);
                    this.serverInfos.Add(form.ServerURL, info);
                    ListViewItem item = new ListViewItem(new string[] { form.ServerURL, form.UserName }, -1);
                    this.listView.Items.Add(item);
                    base.setChanged();
                }
            }
        }

        private void buttonEdit_Click(object sender, EventArgs e)
        {
            // Nothing happens without a selection. MultiSelect is off, so at most one row can be
            // selected.
            if (this.listView.SelectedItems.Count != 0)
            {
                NewServerLoginForm form = new NewServerLoginForm();
                string key = this.listView.SelectedItems[0].SubItems[0].Text;
                form.ServerURL = key;
                form.UserName = this.listView.SelectedItems[0].SubItems[1].Text;
                form.UserEdit = true;
                // The current hash is handed to the dialog so that it can be kept when the
                // password is not changed.
                string passwordHash = this.serverInfos[key].PasswordHash;
                form.PasswordHash = passwordHash;
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // A URL clash is an error only when the URL was changed to one already listed.
                    // Keeping the same URL is allowed.
                    if ((form.ServerURL != key) && this.serverInfos.ContainsKey(form.ServerURL))
                    {
                        string message = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.UserInformationControl.buttonAdd_Click.Message");
                        string str2 = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.UserInformationControl.buttonAdd_Click.Caption");
                        MessageBox.Show(this, message, str2);
                    }
                    else
                    {
                        Guid userSid = this.serverInfos[key].UserSid;
                        // The old entry and its row are removed and a new one added, rather than
                        // edited in place, because the URL key may have changed. The list's
                        // ascending sort then places the new row.
                        this.serverInfos.Remove(key);
                        this.listView.Items.RemoveAt(this.listView.SelectedIndices[0]);
                        // A changed password is hashed again; otherwise the earlier hash is
                        // reused. In both cases the session key is reset to invalid and the SID to
                        // empty.
                        ServerInfo info = form.PasswordChanged ? new ServerInfo(form.ServerURL, form.UserName, CryptoHelper.HashPassword(form.Password), SessionKey.InvalidSessionKey, Guid.Empty, null) : new ServerInfo(form.ServerURL, form.UserName, form.PasswordHash, SessionKey.InvalidSessionKey, Guid.Empty, null);
                        this.serverInfos.Add(form.ServerURL, info);
                        ListViewItem item = new ListViewItem(new string[] { form.ServerURL, form.UserName }, -1);
                        this.listView.Items.Add(item);
                        base.setChanged();
                    }
                }
                form.Dispose();
            }
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            if (this.listView.SelectedItems.Count != 0)
            {
                string message = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.UserInformationControl.buttonDelete_Click.Message");
                string str2 = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.UserInformationControl.buttonDelete_Click.Caption");
                // The entry is removed only after the user answers Yes.
                if (MessageBox.Show(this, message, str2, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // The first column holds the URL, which is the dictionary key for the selected
                    // entry.
                    string key = this.listView.SelectedItems[0].SubItems[0].Text;
                    this.serverInfos.Remove(key);
                    this.listView.Items.RemoveAt(this.listView.SelectedIndices[0]);
                    base.setChanged();
                }
            }
        }

        private void signalUserInfoChanged()
        {
            base.setChanged();
        }

        /// <summary>
        /// Every text change marks the page changed, so the host knows there is something to apply.
        /// </summary>
        private void txtUsername_TextChanged(object sender, EventArgs e)
        {
            base.setChanged();
        }

        private void txtFullName_TextChanged(object sender, EventArgs e)
        {
            base.setChanged();
        }

        private void txtPwd_TextChanged(object sender, EventArgs e)
        {
            base.setChanged();
        }

        private void txtConfirmPwd_TextChanged(object sender, EventArgs e)
        {
            base.setChanged();
        }

        /// <summary>
        /// The page always reports valid input, so no field is checked before onApply.
        /// </summary>
        public override bool IsValid =>
            true;
    }
}
