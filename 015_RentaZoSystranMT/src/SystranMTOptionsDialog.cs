using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;
using RentaZo.MTInterfaces;

namespace RentaZo.SystranMT
{
    /// <summary>
    /// The plug-in's settings dialog (not in the part), written from its caller (PluginDirector.EditOptions) and the texts
    /// LocalizationHelper holds for it: the interface version, the server's URL, the user name and password (version 7)
    /// or the API key (version 8); "Check login and refresh data" retrieves the server's language pairs and profiles
    /// (LanguageAndProfileRetriever), "Assign profile" assigns one to a pair (ProfilAssignDialog). OK keeps the settings
    /// only when they are complete and retrieved; <see cref="Settings"/> holds the edited settings.
    /// </summary>
    public class SystranMTOptionsDialog : Form
    {
        private readonly IEnvironment environment;
        private readonly IHttpClientFactory httpClientFactory;
        private readonly ComboBox versionCbx = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Bounds = new Rectangle(120, 12, 120, 21) };
        private readonly TextBox urlTbx = new TextBox { Bounds = new Rectangle(120, 40, 340, 20) };
        private readonly TextBox userTbx = new TextBox { Bounds = new Rectangle(120, 68, 340, 20) };
        private readonly TextBox passwordTbx = new TextBox { Bounds = new Rectangle(120, 96, 340, 20), UseSystemPasswordChar = true };
        private readonly TextBox apiKeyTbx = new TextBox { Bounds = new Rectangle(120, 124, 340, 20), UseSystemPasswordChar = true };
        private readonly ListBox assignedLbx = new ListBox { Bounds = new Rectangle(12, 210, 448, 100) };
        private bool dirty;

        public Options Settings { get; }

        public SystranMTOptionsDialog(Options options, IEnvironment environment, IHttpClientFactory httpClientFactory)
        {
            this.environment = environment;
            this.httpClientFactory = httpClientFactory;
            Settings = new Options(options.GetSerializedSettings());
            Text = LocalizationHelper.Instance.GetResourceString("FriendlyName");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(472, 360);

            versionCbx.Items.AddRange(new object[] { ApiVersion.Systran7, ApiVersion.Systran8 });
            versionCbx.SelectedItem = Settings.GeneralSettings.Version;
            urlTbx.Text = Settings.GeneralSettings.Url;
            userTbx.Text = Settings.GeneralSettings.User;
            passwordTbx.Text = Settings.SecureSettings.Password;
            apiKeyTbx.Text = Settings.SecureSettings.ApiKey;
            int y = 15;
            foreach (string label in new[] { "Version", "URL", "User", "Password", "API key" })
            {
                Controls.Add(new Label { Text = label, Bounds = new Rectangle(12, y, 100, 20) });
                y += 28;
            }
            Controls.AddRange(new Control[] { versionCbx, urlTbx, userTbx, passwordTbx, apiKeyTbx, assignedLbx });
            versionCbx.SelectedIndexChanged += (s, e) => { dirty = true; ShowVersionFields(); };
            foreach (TextBox tbx in new[] { urlTbx, userTbx, passwordTbx, apiKeyTbx })
                tbx.TextChanged += (s, e) => dirty = true;
            ShowVersionFields();

            var checkBtn = new Button { Text = LocalizationHelper.Instance.GetResourceString("Options.CheckLogin"), Bounds = new Rectangle(120, 152, 220, 25) };
            checkBtn.Click += (s, e) => Retrieve();
            Controls.Add(checkBtn);
            Controls.Add(new Label { Text = LocalizationHelper.Instance.GetResourceString("Options.AssignedProfileGrBox"), Bounds = new Rectangle(12, 188, 200, 20) });
            var assignBtn = new Button { Text = LocalizationHelper.Instance.GetResourceString("Options.AssignProfileBtn"), Bounds = new Rectangle(12, 320, 120, 25) };
            assignBtn.Click += (s, e) => AssignProfile();
            Controls.Add(assignBtn);
            var okBtn = new Button { Text = "OK", Bounds = new Rectangle(304, 320, 75, 25) };
            okBtn.Click += (s, e) => Ok();
            var cancelBtn = new Button { Text = "Cancel", Bounds = new Rectangle(385, 320, 75, 25) };
            cancelBtn.Click += (s, e) => Cancel();
            Controls.Add(okBtn);
            Controls.Add(cancelBtn);
            AcceptButton = okBtn;
            ShowAssigned();
            dirty = false;
        }

        private ApiVersion Version => (ApiVersion)versionCbx.SelectedItem;

        private void ShowVersionFields()
        {
            userTbx.Enabled = passwordTbx.Enabled = Version == ApiVersion.Systran7;
            apiKeyTbx.Enabled = Version == ApiVersion.Systran8;
        }

        private void ShowAssigned()
        {
            assignedLbx.Items.Clear();
            foreach (Profile p in Settings.GeneralSettings.AssignedProfils)
                assignedLbx.Items.Add(p.Source + " > " + p.Target + ": " + p.Name);
        }

        private void Store()
        {
            Settings.GeneralSettings.Version = Version;
            Settings.GeneralSettings.Url = urlTbx.Text.Trim();
            Settings.GeneralSettings.User = userTbx.Text;
            Settings.SecureSettings.Password = passwordTbx.Text;
            Settings.SecureSettings.ApiKey = apiKeyTbx.Text.Trim();
        }

        private bool Complete => urlTbx.Text.Trim().Length > 0 && (Version == ApiVersion.Systran8
            ? apiKeyTbx.Text.Trim().Length > 0
            : userTbx.Text.Length > 0 && passwordTbx.Text.Length > 0);

        private void Retrieve()
        {
            if (!Complete)
            {
                Message("Options.Incomplete", MessageBoxButtons.OK);
                return;
            }
            Store();
            try
            {
                var retrieved = Version == ApiVersion.Systran8
                    ? LanguageAndProfileRetriever.RetrieveForVersion8(Settings.GeneralSettings.Url, Settings.SecureSettings.ApiKey, httpClientFactory)
                    : LanguageAndProfileRetriever.RetrieveForVersion7(Settings.GeneralSettings.Url, Settings.GeneralSettings.User, Settings.SecureSettings.Password);
                Settings.GeneralSettings.LanguagePairs = retrieved.Item1;
                Settings.GeneralSettings.Profiles = retrieved.Item2;
                Settings.GeneralSettings.ActiveProfile = retrieved.Item2.Count > 0 ? 0 : -1;
                dirty = true;
            }
            catch (HttpRequestException)
            {
                Message("Options.ServerConnectionError", MessageBoxButtons.OK);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, LocalizationHelper.Instance.GetResourceString("Options.RetrieveError.Message") + Environment.NewLine + ex.Message,
                    LocalizationHelper.Instance.GetResourceString("Options.RetrieveError.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void AssignProfile()
        {
            var pairs = Settings.GeneralSettings.LanguagePairs;
            var bySource = pairs.GroupBy(p => p.SrcLangCode).ToDictionary(g => g.Key, g => g.Select(p => p.TrgLangCode).ToList());
            var profiles = Settings.GeneralSettings.Profiles.Where(p => p.Source != null && p.Target != null)
                .GroupBy(p => p.Source + "-" + p.Target).ToDictionary(g => g.Key, g => g.ToList());
            var names = pairs.SelectMany(p => new[] { p.SrcLangCode, p.TrgLangCode }).Distinct().ToDictionary(c => c, c => c);
            var assigned = Settings.GeneralSettings.AssignedProfils.Select(p => p.Source + "-" + p.Target).ToList();
            using (var dlg = new ProfilAssignDialog(bySource, profiles, names, assigned, environment))
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;
                var p = dlg.AssignedProfile;
                Settings.GeneralSettings.AssignedProfils.Add(new Profile(p.Code, p.Name, names[p.Source], names[p.Target]));
                dirty = true;
                ShowAssigned();
            }
        }

        private void Ok()
        {
            if (!Complete)
            {
                if (Message("Options.Incomplete", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    DialogResult = DialogResult.Cancel;
                return;
            }
            Store();
            if (Settings.GeneralSettings.LanguagePairs.Count == 0)
            {
                Message("Options.NotRetrieved", MessageBoxButtons.OK);
                return;
            }
            DialogResult = DialogResult.OK;
        }

        private void Cancel()
        {
            if (!dirty || Message("Options.ConfirmCancel", MessageBoxButtons.YesNo) == DialogResult.Yes)
                DialogResult = DialogResult.Cancel;
        }

        private DialogResult Message(string key, MessageBoxButtons buttons) =>
            MessageBox.Show(this, LocalizationHelper.Instance.GetResourceString(key + ".Message"), LocalizationHelper.Instance.GetResourceString(key + ".Caption"),
                buttons, MessageBoxIcon.Warning);
    }
}
