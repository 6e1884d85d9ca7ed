/*
 * A settings page for composing, scheduling, editing and deleting broadcast messages on a server,
 * and for choosing when old messages are cleaned up. onInit reads the cleanup setting and starts
 * an asynchronous load of the message list, which updateList copies into the sortable list bound
 * to the history grid. Selecting a row sets selectedMessage; Edit or a double click copies it into
 * the input controls and sets isEditing, so the next Broadcast sends that message's id and drops
 * its old row. The formClosing token goes to the list load and is cancelled when the parent form
 * closes.
 */
using System;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Networking.Common.BroadcastMessages;
using RentaZo.Common;
using RentaZo.Utils.Gui.CommonControls;
using RentaZo.Controls.Async;
using System.Threading.Tasks;
using System.Reflection;
using System.Threading;
using Bridarix.Utils.Data;
using RentaZo.Common.Data;
using System.Globalization;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Controls;
using RentaZo.Controls.Job;

namespace RentaZo.Networking.Client.BroadcastMessages
{
    public partial class BroadcastMessageConfigPage : SAConfigPageBase
    {
        /// <summary>
        /// The grid binds to messagesBinding, which wraps this list, so adding, removing or
        /// clearing items here changes what the grid shows.
        /// </summary>
        private SortableBindingList<BroadcastMessageDisplay> messages = new SortableBindingList<BroadcastMessageDisplay>();
        private BindingSource messagesBinding = new BindingSource();

        /// <summary>
        /// Cancelled from the parent form's FormClosing handler and disposed in Dispose.
        /// </summary>
        private readonly CancellationTokenSource formClosing = new CancellationTokenSource();

        /// <summary>
        /// Calls RemotingObjectFactory with the page's ServerURL on each access.
        /// </summary>
        private IServerMainConfigManager ServerConfigManager =>
            RemotingObjectFactory.GetServerMainConfigManager(ServerURL);


        /// <summary>
        /// Set by dgvHistory_SelectionChanged and null when no row is selected, in which case
        /// enterEditMode does nothing.
        /// </summary>
        private BroadcastMessageDisplay selectedMessage;
        /// <summary>
        /// True from enterEditMode until the next Broadcast click or selection change; while true,
        /// saveAndBroadcastMessage sends selectedMessage's id as the message being replaced.
        /// </summary>
        private bool isEditing;

        public BroadcastMessageConfigPage()
        {
            InitializeComponent();

            // The designer already defines the columns with DataPropertyName, so only those
            // columns are shown.
            dgvHistory.AutoGenerateColumns = false;
            dtpFrom.Value = DateTime.Now;
            dtpUntil.Value = DateTime.Now;
            // The pickers use a custom format, so this joins the current culture's short date and
            // short time patterns, for example "M/d/yyyy h:mm tt" under en-US, letting the user
            // pick a time of day as well.
            var format = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern +
                " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
            dtpFrom.CustomFormat = format;
            dtpUntil.CustomFormat = format;
            dgvHistory.DataSource = messagesBinding;
            messagesBinding.DataSource = messages;

            // At design time, localization and spinner images are skipped.
            if (Bridarix.Utils.DesignHelper.IsDesigning())
            {
                return;
            }

            Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            pbSendBroadcast.Image = ImageProviderProxy.GetImage(ImageName.Spinner);
            pbSave.Image = ImageProviderProxy.GetImage(ImageName.Spinner);
        }

        protected override bool onInit()
        {
            txtMessage.Text = string.Empty;
            var config = ServerConfigManager.GetBroadcastMessagesSettings();
            // MessageCleanupDays encodes the mode: -1 is never, 0 is immediately, and any other
            // value is a day count put into the picker, whose range is 1 to 1000; btnSave_Click
            // writes the same encoding back.
            switch (config.MessageCleanupDays)
            {
                case -1:
                    rbNever.Checked = true;
                    break;
                case 0:
                    rbAtOnce.Checked = true;
                    break;
                default:
                    noPicker.Value = config.MessageCleanupDays;
                    rbAuto.Checked = true;
                    break;
            }

            // The grid and its links stay hidden until updateList has filled the list.
            dgvHistory.Visible = false;
            lnkDelete.Visible = false;
            lnkDeleteAll.Visible = false;
            lnkEdit.Visible = false;
            // The server call runs off the UI thread, with pbSendBroadcast as the spinner; the
            // continuation passes the result to updateList.
            AsyncHelper.ExecuteAsyncWithUIUpdate(
                () => ServerConfigManager.ListBroadcastMessagesForManagement(),
                messagesTask =>
                {
                    updateList(messagesTask.Result);
                }, formClosing.Token, pbSendBroadcast,true);

            ParentForm.FormClosing += (sender, e) => formClosing.Cancel();
            return true;
        }


        private void updateList(MessageDetails[] list)
        {
            // Binding is suspended while the list is cleared and rebuilt, then resumed once it is
            // complete.
            messagesBinding.SuspendBinding();
            messages.Clear();
            foreach (var messageDetails in list)
            {
                messages.Add(new BroadcastMessageDisplay(
                    messageDetails.MessageId, messageDetails.Text, messageDetails.Instant, messageDetails.ScheduledFrom,
                    messageDetails.ScheduledUntil, messageDetails.DisplayOnExit, messageDetails.Created, ServerURL));
            }

            // Order comes from BroadcastMessageComparer; saveAndBroadcastMessage re-sorts the same
            // way after each add.
            messages.CustomSort(BroadcastMessageComparer.Instance);
            messagesBinding.ResumeBinding();
            dgvHistory.Visible = true;
            lnkDelete.Visible = true;
            lnkDeleteAll.Visible = true;
            lnkEdit.Visible = true;
        }

        private void rbScheduled_CheckedChanged(object sender, EventArgs e)
        {
            // The date pickers and the on-exit box apply only to scheduled messages; rbInstant
            // shares the group, so this handler covers both switches.
            dtpUntil.Enabled = cbOnExit.Enabled = dtpFrom.Enabled = rbScheduled.Checked;
        }

        private void btnBroadcast_Click(object sender, EventArgs e)
        {
            string caption = RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.BroadcastMessages.Validation.Caption");
            string message = "";
            if (string.IsNullOrEmpty(txtMessage.Text))
            {
                message = RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.BroadcastMessages.Validation.EmptyMessage");
                MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // From is compared by date only, so a start earlier today passes, while Until must be
            // later than now: at 14:00, From today 09:00 with Until 15:00 is accepted, but Until
            // 13:00 is rejected.
            if (!rbInstant.Checked)
            {
                if (dtpFrom.Value.Date < DateTime.Now.Date || dtpUntil.Value < DateTime.Now)
                {
                    message = RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.BroadcastMessages.Validation.DatetimeBeforePresent");
                    MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Until must also be strictly after From; equal values are rejected.
                if (dtpUntil.Value <= dtpFrom.Value)
                {
                    message = RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.BroadcastMessages.Validation.UntilBeforeFrom");
                    MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }

            saveAndBroadcastMessage();
            // Resetting after the send makes the next Broadcast create a new message instead of
            // replacing the same one again.
            isEditing = false;
        }

        private void saveAndBroadcastMessage()
        {
            NewMessage message;
            if (rbInstant.Checked)
            {
                message = new NewMessage(txtMessage.Text);
            }
            else
            {
                message = new NewMessage(txtMessage.Text, dtpFrom.Value, dtpUntil.Value, cbOnExit.Checked);
            }

            // Captured before the job runs, so the id and row replaced are the ones selected when
            // Broadcast was clicked.
            int? editedMessageId = isEditing ? selectedMessage.MessageId : (int?)null;
            var editedMessage = isEditing ? selectedMessage : null;

            var job = new SendInstantBroadcastMessageClientJob(ServerURL, message, editedMessageId);
            // An instant send shows its progress form at once; a scheduled send uses the delayed
            // variant.
            if (rbInstant.Checked)
            {
                ClientJobExecuter.ExecuteWithProgressForm(job, saForm);
            }
            else
            {
                ClientJobExecuter.ExecuteWithDelayedProgressForm(job, saForm);
            }

            // False only when both "Immediately" cleanup and Instant are checked; in that case the
            // sent message is not added to the history, otherwise the details returned in
            // job.BroadcastResult become a new row.
            if (rbAtOnce.Checked == false || rbInstant.Checked == false)
            {
                var newMessageDetails = job.BroadcastResult.NewMessage;
                messages.Add(new BroadcastMessageDisplay(
                    newMessageDetails.MessageId, newMessageDetails.Text, newMessageDetails.Instant, newMessageDetails.ScheduledFrom,
                    newMessageDetails.ScheduledUntil, newMessageDetails.DisplayOnExit, newMessageDetails.Created, ServerURL));
                messages.CustomSort(BroadcastMessageComparer.Instance);
            }
            // The replaced row is removed after the new one is added; with Instant plus
            // Immediately it is only removed.
            if (editedMessage != null)
            {
                messages.Remove(editedMessage);
            }
        }

        private void lnkDelete_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (dgvHistory.SelectedRows.Count == 0)
            {
                return;
            }

            // MultiSelect is off, so this is the single selected row.
            var displayElement = dgvHistory.SelectedRows[0].DataBoundItem as BroadcastMessageDisplay;

            // The server delete runs first; if it throws, the row stays in the list.
            ServerConfigManager.DeleteBroadcastMessage(displayElement.MessageId);
            messages.Remove(displayElement);
        }

        private void lnkDeleteAll_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // With an empty list, no confirmation is shown.
            if (messages.Count == 0)
            {
                return;
            }

            string caption = RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.BroadcastMessages.DeleteAll.Caption");
            string message = RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.BroadcastMessages.DeleteAll.Message");

            if (MessageBox.Show(this, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }
            
            // Deletes every message on the server, then empties the local list to match.
            ServerConfigManager.DeleteBroadcastMessagesAll();
            messages.Clear();
        }

        private void enterEditMode()
        {
            if (selectedMessage == null)
            {
                return;
            }

            isEditing = true;

            txtMessage.Text = selectedMessage.Message;
            // Setting the radio buttons fires rbScheduled_CheckedChanged, which enables or
            // disables the scheduling controls to match the message.
            rbInstant.Checked = selectedMessage.IsInstant;
            rbScheduled.Checked = !selectedMessage.IsInstant;
            if (!selectedMessage.IsInstant)
            {
                // Scheduled messages are read through From.Value and Until.Value, so they must
                // carry both dates.
                dtpFrom.Value = selectedMessage.From.Value;
                dtpUntil.Value = selectedMessage.Until.Value;
                cbOnExit.Checked = selectedMessage.DisplayOnClosing;
            }

            txtMessage.Focus();
        }

        /// <summary>
        /// Maps the radio buttons back to the MessageCleanupDays encoding used in onInit, then
        /// saves it on a worker task.
        /// </summary>
        private async void btnSave_Click(object sender, EventArgs e)
        {
            BroadcastSettings settings = null;
            if (rbAtOnce.Checked)
            {
                settings = new BroadcastSettings(0);
            }
            else if (rbAuto.Checked)
            {
                // The picker allows 1 to 1000 days.
                settings = new BroadcastSettings(Convert.ToInt32(noPicker.Value));
            }
            else if (rbNever.Checked)
            {
                settings = new BroadcastSettings(-1);
            }
            else
            {
                throw new NotImplementedException("unkown cleanup time");
            }

            // The spinner shows and the options and Save button are disabled while saving; finally
            // restores them even when the server call throws.
            pbSave.Enabled = true;
            pbSave.Visible = true;
            gbDeleteOptions.Enabled = false;
            btnSave.Enabled = false;
            try
            {
                await Task.Factory.StartNew(() =>
                {
                    ServerConfigManager.SetBroadcastMessagesSettings(settings);
                });
            }
            finally
            {
                pbSave.Visible = false;
                pbSave.Enabled = false;
                gbDeleteOptions.Enabled = true;
                btnSave.Enabled = true;
            }
        }

        private void dgvHistory_SelectionChanged(object sender, EventArgs e)
        {
            // Any selection change ends edit mode, so Broadcast after picking another row sends a
            // new message rather than replacing the one loaded for editing.
            isEditing = false;
            if (dgvHistory.SelectedRows.Count == 0)
            {
                selectedMessage = null;
                lnkDelete.Enabled = lnkEdit.Enabled = false;
                return;
            }

            selectedMessage = dgvHistory.SelectedRows[0].DataBoundItem as BroadcastMessageDisplay;
            lnkEdit.Enabled = lnkDelete.Enabled = true;
        }

        private void rbAuto_CheckedChanged(object sender, EventArgs e)
        {
            noPicker.Enabled = rbAuto.Checked;
        }

        private void dgvHistory_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            // RowIndex -1 is the header row; only message cells get a tooltip, which holds the
            // full text that the filled column may cut off.
            if (e.RowIndex == -1 || e.ColumnIndex != colMessage.Index)
            {
                return;
            }

            var displayItem = dgvHistory.Rows[e.RowIndex].DataBoundItem as BroadcastMessageDisplay;
            e.ToolTipText = displayItem.Message;
        }

        private void lnkEdit_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            enterEditMode();
        }

        private void dgvHistory_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            enterEditMode();
        }

        private void dgvHistory_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // The on-exit column binds a bool; it is shown as localized Yes or No text, and
            // FormattingApplied stops the grid from formatting the value further.
            if (e.ColumnIndex == colOnExit.Index && e.Value is bool)
            {
                e.Value = (bool)e.Value ?
                    RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.BroadcastMessages.OnExit.Yes") :
                    RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.BroadcastMessages.OnExit.No");
                e.FormattingApplied = true;
            }
        }
    }
}
