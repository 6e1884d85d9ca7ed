/*
 * Server configuration page for discussion settings. onInit reads the discussion config from the
 * server into four checkboxes, onApply writes them back, and the Save button goes through the base
 * Apply. Servers older than the minimum version get a read-only page with everything checked. The
 * main checkbox gates the three sub-options both when loading and when toggled, and every checkbox
 * change calls setChanged.
 */
using System;
using System.Windows.Forms;

using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Common.Security;
using RentaZo.Networking.Common.Discussion;
using RentaZo.Security;
using RentaZo.Utils.Gui;
using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Networking.Client.Discussion
{
    public partial class DiscussionConfigurationControl : SAConfigPageBase
    {
        /// <summary>
        /// Created lazily by getDiscussionManager and cleared in onInit, so a changed ServerURL
        /// gets a fresh manager.
        /// </summary>
        private IServerDiscussionManager discussionManager = null;

        public DiscussionConfigurationControl()
        {
            this.InitializeComponent();

            // In the designer the page skips localization and leave-confirmation setup.
            if (DesignHelper.IsDesigning())
            {
                return;
            }

            Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            AskUserToConfirmLeavingPageIfChanged = true;
        }

        protected override bool onInit()
        {
            this.discussionManager = null;

            // For servers below the minimum version nothing is fetched: all options show as
            // checked and every control, including Save, is disabled.
            if (!((ClientSessionManagerLogic)ClientSessionManager.Instance).IsServerVersionMinimum(ServerMinVersions.RentaZo78100, ServerURL))
            {
                this.cbEnableDiscussions.Checked = true;
                this.cbEnableDiscussions.Enabled = this.lblEnableDiscussions.Enabled = false;
                this.cbEnableGenericDiscussions.Checked = true;
                this.cbEnableGenericDiscussions.Enabled = this.lblEnableGenericDiscussions.Enabled = false;
                this.cbEnableQTermDiscussions.Checked = true;
                this.cbEnableQTermDiscussions.Enabled = this.lblEnableQTermDiscussions.Enabled = false;
                this.cbEnableEmailNotifications.Checked = true;
                this.cbEnableEmailNotifications.Enabled = false;
                this.btnSave.Enabled = false;
            }
            else
            {
                DiscussionConfig discConfig = this.getDiscussionManager().GetDiscussionConfig();

                // Assigning Checked raises CheckedChanged when the value differs, so loading also
                // runs the handlers below. The sub-option enabling is then set explicitly from the
                // main checkbox.
                this.cbEnableDiscussions.Checked = discConfig.EnableDiscussions;
                this.cbEnableDiscussions.Enabled = this.lblEnableDiscussions.Enabled = true;

                this.cbEnableGenericDiscussions.Checked = discConfig.EnableGenericDiscussions;
                this.cbEnableGenericDiscussions.Enabled = this.lblEnableGenericDiscussions.Enabled = this.cbEnableDiscussions.Checked;

                this.cbEnableQTermDiscussions.Checked = discConfig.EnableQTermDiscussions;
                this.cbEnableQTermDiscussions.Enabled = this.lblEnableQTermDiscussions.Enabled = this.cbEnableDiscussions.Checked;

                this.cbEnableEmailNotifications.Checked = discConfig.EnableEmailNotifications;
                this.cbEnableEmailNotifications.Enabled = this.cbEnableDiscussions.Checked;
                this.btnSave.Enabled = true;
            }

            return true;
        }

        protected override bool onApply()
        {
            // Disabled sub-options are still sent with their checked state; only the main flag
            // shows that discussions are off.
            var config = new DiscussionConfig()
            {
                EnableDiscussions = this.cbEnableDiscussions.Checked,
                EnableGenericDiscussions = this.cbEnableGenericDiscussions.Checked,
                EnableQTermDiscussions = this.cbEnableQTermDiscussions.Checked,
                EnableEmailNotifications = this.cbEnableEmailNotifications.Checked
            };

            this.getDiscussionManager().SetDiscussionConfig(config);
            return true;
        }

        /// <summary>
        /// Creates the remoting manager on first use for the current ServerURL and reuses it until
        /// onInit clears it.
        /// </summary>
        private IServerDiscussionManager getDiscussionManager()
        {
            if (this.discussionManager == null)
            {
                this.discussionManager = RemotingObjectFactory.GetDiscussionManager(this.ServerURL, RemotingGuiBehavior.Normal);
            }

            return this.discussionManager;
        }

        private void cbEnableDiscussions_CheckedChanged(object sender, EventArgs e)
        {
            // Sub-options and their labels follow the main checkbox, and their checked state is
            // left unchanged.
            if (this.cbEnableDiscussions.Checked)
            {
                this.cbEnableGenericDiscussions.Enabled = this.lblEnableGenericDiscussions.Enabled = true;
                this.cbEnableQTermDiscussions.Enabled = this.lblEnableQTermDiscussions.Enabled = true;
                this.cbEnableEmailNotifications.Enabled = true;
            }
            else
            {
                this.cbEnableGenericDiscussions.Enabled = this.lblEnableGenericDiscussions.Enabled = false;
                this.cbEnableQTermDiscussions.Enabled = this.lblEnableQTermDiscussions.Enabled = false;
                this.cbEnableEmailNotifications.Enabled = false;
            }

            setChanged();
        }

        private void cbEnableGenericDiscussions_CheckedChanged(object sender, EventArgs e)
        {
            setChanged();
        }

        private void cbEnableQTermDiscussions_CheckedChanged(object sender, EventArgs e)
        {
            setChanged();
        }

        private void cbEnableEmailNotifications_CheckedChanged(object sender, EventArgs e)
        {
            setChanged();
        }

        /// <summary>
        /// Goes through the base Apply rather than calling onApply directly.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            this.Apply();
        }
    }
}
