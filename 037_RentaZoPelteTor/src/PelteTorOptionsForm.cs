using System;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.PelteTor
{
    /// <summary>
    /// The plug-in's options: the account (changed through the Login dialog, which hands back loginText and
    /// strPassword), the system to translate with, chosen from those the service offers the account, and the
    /// confidence of its translations. OK stores them through PelteTorHelper.
    /// </summary>
    public class PelteTorOptionsForm : Form
    {
        /// <summary>The account the Login dialog handed back ("Anonymous" for anonymous use).</summary>
        public string loginText;
        public string strPassword;

        private readonly Label accountLabel = new Label { Left = 12, Top = 15, Width = 260 };
        private readonly Button loginButton = new Button { Text = "Login...", Left = 280, Top = 10, Width = 90 };
        private readonly ComboBox systemCombo = new ComboBox { Left = 12, Top = 50, Width = 358, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly Label confidenceLabel = new Label { Text = "Confidence:", Left = 12, Top = 88, Width = 100 };
        private readonly NumericUpDown confidenceBox = new NumericUpDown { Left = 120, Top = 85, Width = 70, DecimalPlaces = 2, Increment = 0.05m, Maximum = 1 };
        private readonly Label errorLabel = new Label { Left = 12, Top = 115, Width = 358, ForeColor = System.Drawing.Color.Red };
        private readonly Button okButton = new Button { Text = "OK", Left = 214, Top = 145, DialogResult = DialogResult.OK };
        private readonly Button cancelButton = new Button { Text = "Cancel", Left = 295, Top = 145, DialogResult = DialogResult.Cancel };

        public PelteTorOptionsForm()
        {
            Text = "Let'sMT! plugin settings";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(382, 180);
            Controls.AddRange(new Control[] { accountLabel, loginButton, systemCombo, confidenceLabel, confidenceBox, errorLabel, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;

            var settings = PelteTorHelper.Instance.Settings;
            loginText = settings.Login;
            strPassword = settings.Password;
            confidenceBox.Value = (decimal)Math.Max(0, Math.Min(1, settings.Confidence));
            loginButton.Click += (s, e) =>
            {
                using (var login = new Login(this))
                    login.ShowDialog(this);
                FillSystems();
            };
            okButton.Click += (s, e) => Save();
            FillSystems();
        }

        private string Credential => loginText == "Anonymous" && strPassword == "Anonymous" ? "" : loginText + '\t' + strPassword;

        private void FillSystems()
        {
            accountLabel.Text = string.IsNullOrEmpty(loginText) ? "Not logged in" : "Account: " + loginText;
            systemCombo.Items.Clear();
            errorLabel.Text = "";
            if (string.IsNullOrEmpty(loginText))
                return;
            try
            {
                foreach (var system in new PelteTorTranslationProvider(Credential).GetSystemList())
                    systemCombo.Items.Add(system);
            }
            catch (Exception e)
            {
                errorLabel.Text = e.Message;
            }
            systemCombo.SelectedItem = systemCombo.Items.Cast<PelteTorSystem>().FirstOrDefault(s => s.ID == PelteTorHelper.Instance.Settings.SMTSystemID);
        }

        private void Save()
        {
            var old = PelteTorHelper.Instance.Settings;
            var system = systemCombo.SelectedItem as PelteTorSystem;
            PelteTorHelper.Instance.UpdateSettings(new PelteTorSettings
            {
                Login = loginText,
                Password = strPassword,
                Profile = system?.Profile,
                SMTSystemID = system?.ID,
                SMTSystemName = system?.Name,
                Confidence = (double)confidenceBox.Value,
                PluginEnabled = old.PluginEnabled,
                ServiceUrl = old.ServiceUrl
            });
        }
    }
}
