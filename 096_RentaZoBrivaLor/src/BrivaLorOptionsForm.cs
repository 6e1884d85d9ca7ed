// The plug-in's options form (in no part; written from the texts its localization helper holds): user name and API key,
// a link that checks the login and retrieves the account's languages and pairs (listed), OK, Cancel and Help. OK is
// enabled once a check succeeded.
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using RentaZo.MTInterfaces;

namespace RentaZo.BrivaLor
{
    public class BrivaLorOptionsForm : Form
    {
        private readonly IEnvironment environment;
        private readonly TextBox tbUserName = new TextBox(), tbApiKey = new TextBox { UseSystemPasswordChar = true };
        private readonly LinkLabel lnkRetrieve = new LinkLabel { AutoSize = true };
        private readonly ListBox lbLanguages = new ListBox(), lbPairs = new ListBox();
        private readonly Button btnOK = new Button { DialogResult = DialogResult.OK }, btnCancel = new Button { DialogResult = DialogResult.Cancel }, btnHelp = new Button();

        public BrivaLorSettings Settings { get; private set; }

        public BrivaLorOptionsForm(BrivaLorSettings settings, IEnvironment environment)
        {
            Settings = settings;
            this.environment = environment;
            var h = LocalizationHelper.Instance;
            Text = h.GetResourceString("OptionsFormCaption");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnOK.Text = h.GetResourceString("OkButtonText");
            btnCancel.Text = h.GetResourceString("CancelButtonText");
            btnHelp.Text = h.GetResourceString("HelpButtonText");
            lnkRetrieve.Text = h.GetResourceString("RetrieveLanguagesLinkText");

            var layout = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };
            layout.Controls.Add(new Label { Text = h.GetResourceString("UserNameLabelText"), AutoSize = true });
            layout.Controls.Add(tbUserName);
            layout.Controls.Add(new Label { Text = h.GetResourceString("ApiKeyLabelText"), AutoSize = true });
            layout.Controls.Add(tbApiKey);
            layout.Controls.Add(lnkRetrieve);
            layout.SetColumnSpan(lnkRetrieve, 2);
            layout.Controls.Add(new Label { Text = h.GetResourceString("SupportedLanguagesLabelText"), AutoSize = true });
            layout.Controls.Add(new Label { Text = h.GetResourceString("SupportedLanguagePairsLabelText"), AutoSize = true });
            layout.Controls.Add(lbLanguages);
            layout.Controls.Add(lbPairs);
            var buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
            buttons.Controls.AddRange(new Control[] { btnHelp, btnCancel, btnOK });
            layout.Controls.Add(buttons);
            layout.SetColumnSpan(buttons, 2);
            Controls.Add(layout);
            AcceptButton = btnOK;
            CancelButton = btnCancel;

            tbUserName.Text = settings.GeneralSettings.UserName;
            tbApiKey.Text = settings.SecureSettings.ApiKey;
            lbLanguages.Items.AddRange(settings.GeneralSettings.SupportedLanguages.ToArray());
            lbPairs.Items.AddRange(settings.GeneralSettings.SupportedLanguagePairs.ToArray());
            btnOK.Enabled = settings.GeneralSettings.SupportedLanguagePairs.Count > 0;
            tbUserName.TextChanged += (s, e) => btnOK.Enabled = false;
            tbApiKey.TextChanged += (s, e) => btnOK.Enabled = false;
            lnkRetrieve.LinkClicked += retrieve;
            btnOK.Click += (s, e) =>
            {
                Settings.GeneralSettings.UserName = tbUserName.Text;
                Settings.SecureSettings.ApiKey = tbApiKey.Text;
            };
            btnHelp.Click += (s, e) => (environment as IEnvironment2)?.ShowHelp("brivalor-plugin-settings.html");
        }

        private async void retrieve(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string user = tbUserName.Text, key = tbApiKey.Text;
            lnkRetrieve.Enabled = false;
            try
            {
                var answer = await Task.Run(() => BrivaLorServiceHelper.Login(user, key)
                    ? Tuple.Create(BrivaLorServiceHelper.ListSupportedLanguages(user, key), BrivaLorServiceHelper.ListSupportedLanguagePairs(user, key))
                    : null);
                if (IsDisposed)
                    return;
                if (answer == null)
                {
                    MessageBox.Show(this, LocalizationHelper.Instance.GetResourceString("InvalidUserNameText"),
                        LocalizationHelper.Instance.GetResourceString("InvalidUserNameCaption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                Settings.GeneralSettings.SupportedLanguages = answer.Item1;
                Settings.GeneralSettings.SupportedLanguagePairs = answer.Item2;
                lbLanguages.Items.Clear();
                lbLanguages.Items.AddRange(answer.Item1.ToArray());
                lbPairs.Items.Clear();
                lbPairs.Items.AddRange(answer.Item2.ToArray());
                btnOK.Enabled = true;
            }
            catch (Exception ex)
            {
                if (!IsDisposed)
                    MessageBox.Show(this, string.Format(LocalizationHelper.Instance.GetResourceString("CommunicationErrorText"), ex.Message),
                        LocalizationHelper.Instance.GetResourceString("CommunicationErrorCaption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (!IsDisposed)
                    lnkRetrieve.Enabled = true;
            }
        }
    }
}
