/*
 * Hosts a WPF people view inside a Windows Forms user control and forwards refresh,
 * target-language changes and validation to a user provider built from a server project document.
 * The view is created only when SetServerProjectDocument runs. Before that, RefreshData and
 * OnCurrentTargetLangChanged do nothing and validation returns true. CleanUp disposes the hosted
 * element and clears the host field.
 */
#region Namespaces

using DevExpress.XtraEditors;
using RentaZo.Common;
using RentaZo.Common.Resources;
using RentaZo.Common.Telemetry;
using RentaZo.Controls.WPF;
using RentaZo.Utils.Gui;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

#endregion

namespace RentaZo.Project
{
    [NonLocalized]
    public class ServerProjectPeopleControl : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;
        private ElementHost ehPeople;

        private ServerProjectDocument document;
        private ServerProjectUserProvider userProvider;

        public ServerProjectPeopleControl()
        {
            InitializeComponent();
        }

        #region Public

        public void CleanUp()
        {
            // Any exception from disposal or layout is swallowed, so CleanUp never throws.
            try
            {
                ElementHostHelper.DisposeElementHost(ehPeople);
                ehPeople = null;
                PerformLayout();
            }
            catch { }
        }

        /// <summary>
        /// To be called before <see cref="RefreshData"/>.
        /// </summary>
        /// <param name="value">The server project document that is going to be associated with this control.</param>
        public void SetServerProjectDocument(ServerProjectDocument value)
        {
            // Only the first non-null document is kept, and later calls return here, so the
            // provider and view are built once. The call must come before CleanUp, because it
            // needs ehPeople.
            if (document != null) return;

            document = value;
            userProvider = new ServerProjectUserProvider(document);

            // The view model is fed from the provider's users, languages and roles, and assignment
            // checks.
            ehPeople.Child = new PeopleView(new PeopleViewModel(userProvider.ProjectUsers, userProvider.LanguagesAndRoles, userProvider.AssignmentChecks));
        }

        public void RefreshData()
        {
            userProvider?.RefreshData();
        }

        public void OnCurrentTargetLangChanged()
        {
            userProvider?.OnCurrentTargetLangChanged();
        }

        /// <summary>
        /// Validate all assigned users before sending the project.
        /// </summary>
        /// <returns>True, if validation is succesful, false otherwise.</returns>
        public bool Validate()
        {
            return ValidateIcrAutoAssign();
        }

        public bool ValidateIcrAutoAssign()
        {
            if (userProvider != null)
            {
                if (!userProvider.ValidateIcrAutoAssign())
                {
                    // If the languages and roles tab is showing, one text is used. Otherwise
                    // another text is used, for a user on a different page.
                    var message = (ehPeople.Child as PeopleView).IsLanguagesRolesTabSelected
                        ? RentaZoResourceManager.Instance.GetString("IcrAutoAssignValidator.MixedIcrAndOtherUsers.Text")
                        : RentaZoResourceManager.Instance.GetString("IcrAutoAssignValidator.MixedIcrAndOtherUsers.FromOtherPage.Text");
                    MessageBox.Show(message, RentaZoResourceManager.Instance.GetString("IcrAutoAssignValidator.MixedIcrAndOtherUsers.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // After the warning is shown, false tells Validate's caller not to send the
                    // project.
                    return false;
                }
            }

            return true;
        }

        #endregion Public

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) { components.Dispose(); }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The host starts with no child until a document supplies the view.
        /// </summary>
        private void InitializeComponent()
        {
            this.ehPeople = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // ehPeople
            // 
            this.ehPeople.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ehPeople.Location = new System.Drawing.Point(0, 0);
            this.ehPeople.Name = "ehPeople";
            this.ehPeople.Size = new System.Drawing.Size(735, 476);
            this.ehPeople.TabIndex = 1;
            this.ehPeople.Text = "ehPeople";
            this.ehPeople.Child = null;
            // 
            // ServerProjectPeopleControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ehPeople);
            this.Name = "ServerProjectPeopleControl";
            this.Size = new System.Drawing.Size(735, 476);
            this.ResumeLayout(false);
        }

        #endregion Windows Form Designer generated code
    }
}
