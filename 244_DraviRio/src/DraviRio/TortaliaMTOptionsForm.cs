using System;
using System.Windows.Forms;

namespace DraviRio
{
    /// <summary>
    /// The plug-in's options: the API key and the service's address; OK loads the account's engines from the service
    /// into the settings, and stays on the form with the service's message when it refuses. An empty key is refused
    /// before any call.
    /// </summary>
    internal class TortaliaMTOptionsForm : Form
    {
        private readonly TextBox keyBox = new TextBox { Left = 110, Top = 12, Width = 260, UseSystemPasswordChar = true };
        private readonly TextBox urlBox = new TextBox { Left = 110, Top = 42, Width = 260 };
        private readonly Label errorLabel = new Label { Left = 12, Top = 75, Width = 358, Height = 32, ForeColor = System.Drawing.Color.Red };
        private readonly Button okButton = new Button { Text = "OK", Left = 214, Top = 112 };
        private readonly Button cancelButton = new Button { Text = "Cancel", Left = 295, Top = 112, DialogResult = DialogResult.Cancel };

        public TortaliaMTOptions Options { get; private set; }

        public TortaliaMTOptionsForm(TortaliaMTOptions options)
        {
            Options = options;
            Text = "Tortalia MT plugin settings";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(382, 147);
            Controls.AddRange(new Control[] { new Label { Text = "API key:", Left = 12, Top = 15, Width = 95 }, keyBox,
                new Label { Text = "Service URL:", Left = 12, Top = 45, Width = 95 }, urlBox, errorLabel, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
            keyBox.Text = options.SecureSettings.ApiKey;
            urlBox.Text = options.GeneralSettings.ServiceUrl;
            okButton.Click += (s, e) => LoadEngines();
        }

        private void LoadEngines()
        {
            if (string.IsNullOrWhiteSpace(keyBox.Text))
            {
                errorLabel.Text = "Enter the API key.";
                return;
            }
            var options = new TortaliaMTOptions(new TortaliaMTGeneralSettings { ServiceUrl = urlBox.Text.Trim() }, new TortaliaMTSecureSettings { ApiKey = keyBox.Text.Trim() });
            try
            {
                options.GeneralSettings.Engines = new TortaliaServiceClient(options).GetEngines();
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
