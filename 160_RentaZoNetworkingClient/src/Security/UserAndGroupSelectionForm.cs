/*
 * A modal dialog for choosing users or global groups, one permission and an optional expiration
 * date. The constructor loads the user and global group list from the server's security manager,
 * wrapped in a localizing wrapper, into the embedded selection control. Callers set OnlyUsers,
 * MultiSelect, BannedList or DisableCbPermissions, then call the ShowDialog overload that binds
 * the permission list. After OK they read SelectedUserAndGroupBases, PermissionId and
 * ExpirationDate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Windows.Forms;

using RentaZo.Common.Remoting;
using RentaZo.Common.Localizer;
using RentaZo.Common;

using RentaZo.Networking.Client.ServerProject;

using RentaZo.Networking.Common.Security;
using RentaZo.Security;

namespace RentaZo.Networking.Client.Security
{
    public partial class UserAndGroupSelectionForm : Form
    {
        private RentaZo.Networking.Common.Security.ISecurityManager userManager;

        public UserAndGroupSelectionForm() : this(SAController.ServerAddress)
        {
        }

        public UserAndGroupSelectionForm(string serverAddress)
        {
            InitializeComponent();
            // Runs after InitializeComponent so that every control already exists when its text is
            // localized.
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            this.userManager = new LocalizedSecurityManagerWrapper((RentaZo.Networking.Common.Security.ISecurityManager)RemotingClientHelper.Instance.GetObject(
                    typeof(RentaZo.Networking.Common.Security.ISecurityManager), serverAddress, "SecurityManager"));

            // The list is fetched once, here, so the server is contacted when the form is built,
            // not when it is shown.
            this.userAndGroupSelectionControl.BasicDataSource = userManager.ListUserAndGlobalGroupBases();
        }

        /// <summary>
        /// To show this form, use ONLY this, not the inherited ShowDialog()!
        /// </summary>
        public DialogResult ShowDialog(PermissionWithStringList permissionDetails, bool expirationDateVisible)
        {
            if (!expirationDateVisible)
            {
                this.labelExpirationDate.Visible = false;
                this.dtpExpirationDate.Visible = false;                
            }

            // DisplayMember and ValueMember are set before DataSource, so the binding shows
            // PermissionString and yields PermissionId from the start.
            this.cbPermissions.DisplayMember = "PermissionString";
            this.cbPermissions.ValueMember = "PermissionId";
            this.cbPermissions.DataSource = permissionDetails;

            return base.ShowDialog();
        }

        public UserAndGroupBaseInfoCollection SelectedUserAndGroupBases
        {
            get
            {
                return userAndGroupSelectionControl.SelectedUserAndGroupBases;
            }
        }

        public DateTime? ExpirationDate
        {
            get
            {
                // With the checkbox shown, an unchecked picker means no expiration (null), and a
                // checked one gives the date with its time dropped, so 14:30 on a day becomes
                // midnight of that day. Once DisableCbPermissions has removed the checkbox, the
                // full value, time included, is returned and is never null.
                if (dtpExpirationDate.ShowCheckBox)
                {
                    if (dtpExpirationDate.Checked == false)
                    {
                        return null;
                    }
                    else
                    {
                        return dtpExpirationDate.Value.Date;
                    }
                }
                else
                {
                    return dtpExpirationDate.Value;
                }
            }
        }

        public int PermissionId
        {
            get
            {
                // SelectedValue is the PermissionId of the chosen bound item, so ShowDialog must
                // have bound a list that has a selection.
                return (int)cbPermissions.SelectedValue;
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            RentaZo.Controls.HelpHelper.ShowHelp(AppDefines.HelpFileName, "en_1800_serveradministratorform_setpermissions.html");
        }

        private void UserAndGroupSelectionForm_KeyDown(object sender, KeyEventArgs e)
        {
            // The form's KeyPreview is on, so F1 reaches this handler even while a child control
            // has focus.
            if (e.KeyData == Keys.F1)
            {
                btnHelp_Click(null, null);
            }
        }        

        /// <summary>
        /// Lists only users, no groups.
        /// </summary>
        public bool OnlyUsers
        {
            set
            {
                this.userAndGroupSelectionControl.OnlyUsers = value;
                // Only true changes the caption; setting false leaves the current title as it is.
                if (value == true)
                {
                    this.Text = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Security.UserAndGroupSelectionForm.OnlyUserCaption");
                }
            }
        }

        public bool MultiSelect
        {
            set
            {
                this.userAndGroupSelectionControl.MultiSelect = value;
            }
        }

        /// <summary>
        /// Users and groups marked with these GUIDs can't be chosen in the lists.
        /// </summary>
        public List<Guid> BannedList
        {
            set
            {
                this.userAndGroupSelectionControl.BannedList = value;
            }
        }

        public bool DisableCbPermissions
        {
            set
            {
                // Only true has an effect: the date picker and its label move into the hidden
                // permission slots. Removing the checkbox makes ExpirationDate return the picker's
                // full value.
                if (value == true)
                {
                    this.cbPermissions.Visible = false;
                    this.dtpExpirationDate.Location = this.cbPermissions.Location;
                    this.label2.Visible = false;
                    this.labelExpirationDate.Location = this.label2.Location;
                    this.dtpExpirationDate.ShowCheckBox = false;
                }
            }
        }
    }
}
