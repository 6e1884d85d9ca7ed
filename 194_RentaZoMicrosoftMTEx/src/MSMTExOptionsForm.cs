using System;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.MicrosoftMTEx
{
    /// <summary>
    /// The plug-in's settings dialog: subscription key, region (location), custom endpoint and category. OK keeps the
    /// dialog open while the key is empty.
    /// </summary>
    public class MSMTExOptionsForm : Form
    {
        private readonly TextBox keyBox = new TextBox(), locationBox = new TextBox(), endpointBox = new TextBox(), categoryBox = new TextBox();

        /// <summary>The settings as the dialog leaves them (the edited values after OK).</summary>
        public Options Settings { get; private set; }

        public MSMTExOptionsForm(Options options, Func<string, string, Control> customControlFactory)
        {
            Settings = options;
            Text = RentaZoResourceManager.Instance.GetString("MicrosoftMTEx.FriendlyName");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
            void Row(string key, TextBox box, string value)
            {
                table.Controls.Add(new Label { Text = RentaZoResourceManager.Instance.GetString(key), AutoSize = true });
                box.Text = value ?? string.Empty;
                box.Width = 300;
                table.Controls.Add(box);
            }
            Row("MicrosoftMTEx.Options.SubscriptionKey", keyBox, options.SecureSettings?.SubscriptionKey);
            Row("MicrosoftMTEx.Options.Location", locationBox, options.GeneralSettings.Location);
            Row("MicrosoftMTEx.Options.CustomEndpoint", endpointBox, options.GeneralSettings.CustomEndpoint);
            Row("MicrosoftMTEx.Options.Category", categoryBox, options.GeneralSettings.CategoryID);
            var ok = new Button { Text = RentaZoResourceManager.Instance.GetString("MicrosoftMTEx.Options.OK") };
            var cancel = new Button { Text = RentaZoResourceManager.Instance.GetString("MicrosoftMTEx.Options.Cancel"), DialogResult = DialogResult.Cancel };
            ok.Click += (s, e) => Accept();
            table.Controls.Add(ok);
            table.Controls.Add(cancel);
            Controls.Add(table);
            AcceptButton = ok;
            CancelButton = cancel;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
        }

        /// <summary>
        /// OK: an empty key is refused with a message; else the edited values become <see cref="Settings"/>.
        /// </summary>
        internal bool Accept()
        {
            if (string.IsNullOrWhiteSpace(keyBox.Text))
            {
                MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("MicrosoftMTEx.Options.KeyMissing"), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            var general = Settings.GeneralSettings;
            general.Location = locationBox.Text.Trim();
            general.CustomEndpoint = endpointBox.Text.Trim();
            general.CategoryID = categoryBox.Text.Trim();
            Settings = new Options(general, new OptionsSecure { SubscriptionKey = keyBox.Text.Trim() });
            DialogResult = DialogResult.OK;
            return true;
        }
    }
}
