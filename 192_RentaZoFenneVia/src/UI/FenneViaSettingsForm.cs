using System;
using System.Windows.Forms;
using RentaZo.FenneVia.Core;

namespace RentaZo.FenneVia.UI;

/// <summary>
/// The plug-in's settings dialog (not in the first commit; written from the director, its one caller, in its plainest
/// form): the licence key, kept in the credential store and in the manager's settings when the user accepts; the selected
/// memories stay as they are.
/// </summary>
public class FenneViaSettingsForm : Form
{
    private readonly PluginManager pluginManager;
    private readonly ICredentialStore credentials;
    private readonly TextBox tbLicenseKey = new TextBox { Dock = DockStyle.Top };

    public FenneViaSettingsForm(PluginManager pluginManager, ICredentialStore credentials, Action showHelp)
    {
        this.pluginManager = pluginManager;
        this.credentials = credentials;
        Text = "FenneVia plugin";
        Width = 420;
        Height = 140;
        tbLicenseKey.Text = credentials.RetrieveLicenseKey();
        var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
        var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
        var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
        var help = new Button { Text = "Help" };
        help.Click += (s, e) => showHelp();
        buttons.Controls.AddRange(new Control[] { cancel, ok, help });
        Controls.Add(tbLicenseKey);
        Controls.Add(new Label { Text = "License key", Dock = DockStyle.Top });
        Controls.Add(buttons);
        AcceptButton = ok;
        CancelButton = cancel;
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
        base.OnFormClosing(e);
        if (DialogResult != DialogResult.OK)
            return;
        var key = tbLicenseKey.Text.Trim();
        credentials.StoreLicenseKey(key.Length == 0 ? null : key);
        var current = pluginManager.Settings;
        pluginManager.Settings = new ProjectSettings(credentials.RetrieveLicenseKey()) { Memories = current.Memories, UpdateMemory = current.UpdateMemory };
    }
}
