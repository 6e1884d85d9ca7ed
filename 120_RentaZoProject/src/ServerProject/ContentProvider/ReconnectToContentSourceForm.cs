/*
 * A dialog for viewing and changing the content connector address and auth ID stored for one
 * server project on a remote server. The parameterized constructor loads the current values
 * through a remoting proxy, and if there are none it shows an error and closes the form as soon as
 * it loads. Test checks the address format, then asks the server to list connections using the
 * typed values. Save contacts the server only when a value changed: it checks auth ID strength and
 * the URL first, then stores the new values and may offer to apply them to every project.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils;
using Bridarix.Utils.Security;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using DesignHelper = Bridarix.Utils.DesignHelper;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ContentProvider;

#endregion

namespace RentaZo.Project.ServerProject.ContentProvider
{
    public class ReconnectToContentSourceForm : Form
    {
        private readonly string serverURL;

        private readonly Guid serverProjectId;

        private readonly IServerProjectManager serverProjectManager;

        /// <summary>
        /// Values loaded at construction. Save compares the text boxes against them to decide
        /// whether to write anything, and they are the match key when replacing the values in every
        /// project.
        /// </summary>
        private readonly CCConnectionInfo oldCCConnectionDetails;

        #region UI elements

        private IContainer components;

        private Label lbInfo;

        private Label lbServerAddress;

        private Label lbAuthId;

        private TextBox tbProviderAddress;

        private TextBox tbAuthId;

        private Button btnTest;

        private Button btnSave;

        private Button btnCancel;

        #endregion

        #region constructors

        /// <summary>
        /// At design time this constructor stops after building the controls, so the localizer is
        /// not called.
        /// </summary>
        public ReconnectToContentSourceForm()
        {
            InitializeComponent();

            if (DesignHelper.IsDesigning()) return;

            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// Chains to the parameterless constructor first so the text boxes exist before they are
        /// filled below.
        /// </summary>
        public ReconnectToContentSourceForm(string serverURL, Guid serverProjectId) : this()
        {
            this.serverURL = serverURL;
            this.serverProjectId = serverProjectId;

            serverProjectManager = RemotingObjectFactory.GetServerProjectManager(serverURL,
                RemotingGuiBehavior.InteractiveChannelSecurity);

            // A remote call made during construction; any failure here propagates out of the
            // constructor.
            oldCCConnectionDetails = serverProjectManager.GetCCConnectionInfo(serverProjectId);

            if (oldCCConnectionDetails == null)
            {
                string ccErrorCapt = RentaZoResourceManager.Instance.GetString("ContentSourceConnectInfoUpdate.NotCCConnected.Caption");
                string ccErrorMsg = RentaZoResourceManager.Instance.GetString("ContentSourceConnectInfoUpdate.NotCCConnected.Message");

                MessageBox.Show(ccErrorMsg, ccErrorCapt, MessageBoxButtons.OK, MessageBoxIcon.Error);

                // Closing from the Load handler lets the form dismiss itself once shown, after the
                // error box. The return skips filling the text boxes from the null info.
                Load += (sender, e) => Close();
                return;
            }

            tbAuthId.Text = this.oldCCConnectionDetails.AuthId;
            tbProviderAddress.Text = this.oldCCConnectionDetails.ProviderAddress;
        }

        #endregion

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            string newProviderAddress = tbProviderAddress.Text;
            string newAuthId = tbAuthId.Text;

            // If both boxes still hold the loaded values, no server call is made and the dialog
            // still returns OK.
            if (newProviderAddress != oldCCConnectionDetails.ProviderAddress ||
                newAuthId != oldCCConnectionDetails.AuthId)
            {
                // An empty auth ID skips the strength check. A non-empty one that fails it leaves
                // the form open after the warning.
                if (!string.IsNullOrEmpty(newAuthId) && !checkAuthIdStrengthWarn(newAuthId)) return;

                // The URL is checked only after the auth ID passes, so at most one warning appears
                // per click.
                if (!checkValidUrlWarn(newProviderAddress)) return;

                updateConnectionData(newProviderAddress, newAuthId);
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Unlike Save, this checks only the address format; the auth ID is sent as typed, even if
        /// empty or weak.
        /// </summary>
        private void btnTest_Click(object sender, EventArgs e)
        {
            string testProviderAddress = tbProviderAddress.Text;
            string testAuthId = tbAuthId.Text;

            if (!checkValidUrlWarn(testProviderAddress)) return;

            string testCapt = RentaZoResourceManager.Instance.GetString("ContentSourceConnectInfoUpdate.TestResult.Caption");

            // Only a WebException is reported as a communication failure; any other exception from
            // the remote call is not caught here.
            try
            {
                var connections =
                    serverProjectManager.ListContentSourceConnections(testProviderAddress, testAuthId);

                // An empty list counts as a bad auth ID, not as a connection failure, since the
                // server did answer.
                if (connections.Length > 0)
                {
                    string testSuccessMsg =
                        RentaZoResourceManager.Instance.GetString("ContentSourceConnectInfoUpdate.TestResultSuccess.Message");

                    MessageBox.Show(testSuccessMsg, testCapt, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    string testIdErrMsg = RentaZoResourceManager.Instance.GetString(
                        "ContentSourceConnectInfoUpdate.TestResultFailAuthIdError.Message");

                    MessageBox.Show(testIdErrMsg, testCapt, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (WebException)
            {
                string testCommFailMsg = RentaZoResourceManager.Instance.GetString(
                    "ContentSourceConnectInfoUpdate.TestResultFailCommError.Message");

                MessageBox.Show(testCommFailMsg, testCapt, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #region helper functions

        /// <summary>
        /// Returns the validator's verdict unchanged and shows the warning box only when it is
        /// false.
        /// </summary>
        private bool checkAuthIdStrengthWarn(string authId)
        {
            var passwordChecker = PasswordStrengthCheck.CreateForCpAuthId();
            bool testResult = passwordChecker.ValidatePassword(authId);

            if (!testResult)
            {
                string weakAuthIdCapt = RentaZoResourceManager.Instance.GetString("ContentSourceConnectInfoUpdate.WeakAuthId.Caption");
                string weakAuthIdMsg = RentaZoResourceManager.Instance.GetString("ContentSourceConnectInfoUpdate.WeakAuthId.Message");

                MessageBox.Show(weakAuthIdMsg, weakAuthIdCapt, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return testResult;
        }

        /// <summary>
        /// Checks only that the text parses as an absolute URI; nothing is contacted. An empty box
        /// or a value without a scheme fails, and the warning is shown.
        /// </summary>
        private bool checkValidUrlWarn(string providerAddress)
        {
            var validProviderAddress = Uri.TryCreate(providerAddress, UriKind.Absolute, out _);

            if (!validProviderAddress)
            {
                string invalidUrlCapt =
                    RentaZoResourceManager.Instance.GetString("ContentSourceConnectInfoUpdate.InvalidUrl.Caption");
                string invalidUrlMsg =
                    RentaZoResourceManager.Instance.GetString("ContentSourceConnectInfoUpdate.InvalidUrl.Message");

                MessageBox.Show(invalidUrlMsg, invalidUrlCapt, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return validProviderAddress;
        }

        /// <summary>
        /// Writes this project's values first, then asks the server about the old values. When that
        /// check returns true the user is offered the bulk update; otherwise a plain confirmation
        /// is shown.
        /// </summary>
        private void updateConnectionData(string providerAddress, string authId)
        {
            var newCCConnectionDetails =
                new CCConnectionInfo {AuthId = authId, ProviderAddress = providerAddress};

            serverProjectManager.UpdateCCConnectionInfo(serverProjectId, newCCConnectionDetails);

            if (serverProjectManager.CheckForCCConnectionInfo(oldCCConnectionDetails))
            {
                promptUpdateEveryOtherConnectionData(newCCConnectionDetails);
            }
            else
            {
                string connectionChangedCapt =
                    RentaZoResourceManager.Instance.GetString("ContentSourceConnectInfoUpdate.Updated.Caption");
                string connectionChangedMsg =
                    RentaZoResourceManager.Instance.GetString("ContentSourceConnectInfoUpdate.Updated.Message");

                MessageBox.Show(connectionChangedMsg, connectionChangedCapt, MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Yes replaces the old values with the new ones in every project through one server call.
        /// No changes nothing further and shows no confirmation, since this project was already
        /// updated.
        /// </summary>
        private void promptUpdateEveryOtherConnectionData(CCConnectionInfo ccConnectionDetails)
        {
            string answerCapt =
                RentaZoResourceManager.Instance.GetString("ContentSourceConnectInfoUpdate.CorrectOthers.Caption");
            string answerMsg =
                RentaZoResourceManager.Instance.GetString("ContentSourceConnectInfoUpdate.CorrectOthers.Message");

            var answer = MessageBox.Show(answerMsg, answerCapt, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (answer == DialogResult.Yes)
            {
                serverProjectManager.UpdateCCConnectionInfoInEveryProject(oldCCConnectionDetails,
                    ccConnectionDetails);
            }
        }
        #endregion
        /// <summary>
        /// Releases the designer component container, if one was created, before the base form
        /// cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region UI initialization
        private void InitializeComponent()
        {
            this.lbInfo = new System.Windows.Forms.Label();
            this.lbServerAddress = new System.Windows.Forms.Label();
            this.lbAuthId = new System.Windows.Forms.Label();
            this.tbProviderAddress = new System.Windows.Forms.TextBox();
            this.tbAuthId = new System.Windows.Forms.TextBox();
            this.btnTest = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbInfo
            // 
            this.lbInfo.AutoSize = true;
            this.lbInfo.Location = new System.Drawing.Point(12, 9);
            this.lbInfo.Name = "lbInfo";
            this.lbInfo.Size = new System.Drawing.Size(289, 26);
            this.lbInfo.TabIndex = 0;
            this.lbInfo.Text = "Cannot connect to the content source right now.\r\nYou can verify and correct the c" +
    "onnection settings below.";
            // 
            // lbServerAddress
            // 
            this.lbServerAddress.AutoSize = true;
            this.lbServerAddress.Location = new System.Drawing.Point(12, 68);
            this.lbServerAddress.Name = "lbServerAddress";
            this.lbServerAddress.Size = new System.Drawing.Size(170, 13);
            this.lbServerAddress.TabIndex = 2;
            this.lbServerAddress.Text = "Content connector server address:";
            // 
            // lbAuthId
            // 
            this.lbAuthId.AutoSize = true;
            this.lbAuthId.Location = new System.Drawing.Point(12, 126);
            this.lbAuthId.Name = "lbAuthId";
            this.lbAuthId.Size = new System.Drawing.Size(46, 13);
            this.lbAuthId.TabIndex = 3;
            this.lbAuthId.Text = "Auth ID:";
            // 
            // tbProviderAddress
            // 
            this.tbProviderAddress.Location = new System.Drawing.Point(12, 87);
            this.tbProviderAddress.Name = "tbProviderAddress";
            this.tbProviderAddress.Size = new System.Drawing.Size(167, 20);
            this.tbProviderAddress.TabIndex = 4;
            // 
            // tbAuthId
            // 
            this.tbAuthId.Location = new System.Drawing.Point(12, 145);
            this.tbAuthId.Name = "tbAuthId";
            this.tbAuthId.Size = new System.Drawing.Size(167, 20);
            this.tbAuthId.TabIndex = 5;
            // 
            // btnTest
            // 
            this.btnTest.Location = new System.Drawing.Point(12, 194);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(60, 23);
            this.btnTest.TabIndex = 6;
            this.btnTest.Text = "&Test";
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(192, 194);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(60, 23);
            this.btnSave.TabIndex = 7;
            this.btnSave.Text = "&Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(258, 194);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(60, 23);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // ReconnectToContentSourceForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(330, 229);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnTest);
            this.Controls.Add(this.tbAuthId);
            this.Controls.Add(this.tbProviderAddress);
            this.Controls.Add(this.lbAuthId);
            this.Controls.Add(this.lbServerAddress);
            this.Controls.Add(this.lbInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "ReconnectToContentSourceForm";
            this.ShowIcon = false;
            this.Text = "Reconnect to Content Source";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
