using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Networking.Common.CMSGateway;
using RentaZo.Networking.Common.ServerConfig;

namespace RentaZo.Networking.Client.CMSGateway
{
    /// <summary>
    /// Adds a CMS gateway client on the server (given null) or edits the given one: its client id
    /// (for a new client the server's next free id), name and e-mail. On OK the client is saved and
    /// Tag holds its number, which the callers select. Written from its callers, the CMS
    /// connections page and the connection settings form (in no part).
    /// </summary>
    internal class CGClientSettingsForm : Form
    {
        private readonly IServerMainConfigManager serverConfigManager;
        private readonly CGClientViewModel client;
        private readonly TextBox tbClientId = new TextBox();
        private readonly TextBox tbName = new TextBox();
        private readonly TextBox tbEmail = new TextBox();
        private readonly Button btnOK = new Button();
        private readonly Button btnCancel = new Button();

        public CGClientSettingsForm(string serverUrl, CGClientViewModel client)
        {
            this.client = client;
            this.serverConfigManager = RemotingObjectFactory.GetServerMainConfigManager(serverUrl);

            Text = client == null ? "New CMS client" : "Edit CMS client";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 140);
            addRow("Client ID:", tbClientId, 12);
            addRow("Name:", tbName, 42);
            addRow("E-mail:", tbEmail, 72);
            btnOK.Text = "OK";
            btnOK.SetBounds(192, 106, 75, 23);
            btnOK.Click += btnOK_Click;
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(273, 106, 75, 23);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            if (client == null)
            {
                tbClientId.Text = serverConfigManager.GetNextCGClientId();
            }
            else
            {
                tbClientId.Text = client.ClientId;
                tbName.Text = client.Name;
                tbEmail.Text = client.Email;
            }
        }

        private void addRow(string label, TextBox box, int top)
        {
            Controls.Add(new Label { Text = label, AutoSize = true, Location = new Point(12, top + 3) });
            box.SetBounds(100, top, 248, 20);
            Controls.Add(box);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // A client needs its id and name; the dialog stays open until both are given.
            if (tbClientId.Text.Trim().Length == 0 || tbName.Text.Trim().Length == 0)
            {
                MessageBox.Show(this, "Give the client's ID and name.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            var info = new CGClientInfo
            {
                Id = client?.Id ?? 0,
                ClientId = tbClientId.Text.Trim(),
                Name = tbName.Text.Trim(),
                Email = tbEmail.Text.Trim()
            };
            if (client == null)
            {
                info.Id = serverConfigManager.CreateCGClient(info);
            }
            else
            {
                serverConfigManager.UpdateCGClient(info);
            }
            Tag = info.Id;
            DialogResult = DialogResult.OK;
        }
    }
}
