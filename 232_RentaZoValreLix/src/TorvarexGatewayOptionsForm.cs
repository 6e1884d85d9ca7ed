using System;
using System.Windows.Forms;

namespace RentaZo.ValreLix
{
    /// <summary>
    /// The plug-in's options: the gateway's address, the user name and the password; OK asks the gateway for the
    /// account's engines and stays on the form with its message when it refuses. Empty fields are refused before any call.
    /// </summary>
    internal class TorvarexGatewayOptionsForm : Form
    {
        private readonly TextBox uriBox = new TextBox { Left = 110, Top = 12, Width = 260 };
        private readonly TextBox userBox = new TextBox { Left = 110, Top = 42, Width = 260 };
        private readonly TextBox passwordBox = new TextBox { Left = 110, Top = 72, Width = 260, UseSystemPasswordChar = true };
        private readonly Label errorLabel = new Label { Left = 12, Top = 102, Width = 358, Height = 32, ForeColor = System.Drawing.Color.Red };
        private readonly Button okButton = new Button { Text = "OK", Left = 214, Top = 140 };
        private readonly Button cancelButton = new Button { Text = "Cancel", Left = 295, Top = 140, DialogResult = DialogResult.Cancel };

        public TorvarexGatewayPluginOptions Options { get; private set; }

        public TorvarexGatewayOptionsForm(TorvarexGatewayPluginOptions options)
        {
            Options = options;
            Text = "Torvarex Gateway MT plugin settings";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(382, 175);
            Controls.AddRange(new Control[] { new Label { Text = "Gateway URL:", Left = 12, Top = 15, Width = 95 }, uriBox,
                new Label { Text = "User name:", Left = 12, Top = 45, Width = 95 }, userBox,
                new Label { Text = "Password:", Left = 12, Top = 75, Width = 95 }, passwordBox, errorLabel, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
            uriBox.Text = options.GeneralSettings.Uri;
            userBox.Text = options.GeneralSettings.UserName;
            passwordBox.Text = options.SecureSettings.Password;
            okButton.Click += (s, e) => Check();
        }

        private void Check()
        {
            if (string.IsNullOrWhiteSpace(uriBox.Text) || string.IsNullOrWhiteSpace(userBox.Text) || string.IsNullOrEmpty(passwordBox.Text))
            {
                errorLabel.Text = "Enter the gateway URL, the user name and the password.";
                return;
            }
            var options = new TorvarexGatewayPluginOptions(new TorvarexGatewayGeneralSettings { Uri = uriBox.Text.Trim(), UserName = userBox.Text.Trim() },
                new TorvarexGatewaySecureSettings { Password = passwordBox.Text });
            try
            {
                new TorvarexGatewayServiceWrapper(options).GetEngines();
            }
            catch (Exception e)
            {
                errorLabel.Text = e.Message;
                return;
            }
            Options = options;
            DialogResult = DialogResult.OK;
        }
    }
}
