/*
 * Defines the wizard's user settings, serialized to Settings.xml in the app data folder, with
 * auto-start kept in the Windows registry instead of the XML. The store falls back to default
 * settings when loading yields nothing.
 */
using System.IO;
using System.Xml.Serialization;
using RentaZo.ClientBackup.Logic.Utility;
using RentaZo.Common;

namespace RentaZo.ClientBackup.Wizard.Settings;

public class Settings
{
    /// <summary>
    /// Read from the registry each time a Settings object is created, deserialization included; the
    /// setter writes to the registry at once.
    /// </summary>
    [XmlIgnore]
    private bool isAutoStartEnabled = RegistryHelper.IsAutoStartOnWindowsStartupEnabled();

    [XmlIgnore]
    public bool IsAutoStartEnabled
    {
        get => isAutoStartEnabled;
        set
        {
            isAutoStartEnabled = value;
            RegistryHelper.SetAutoStartOnWindowsStartup(value);
        }
    }

    public bool DeleteLogsOlderThan30Days { get; set; }

    /// <summary>
    /// Collects XML elements this class does not know, so they are written back on save and not
    /// lost.
    /// </summary>
    [XmlAnyElement] public System.Xml.XmlElement[] __forwardCompatibleElements;
}

public class SettingsStore : XmlStore<Settings>
{
    static readonly string path = Path.Combine(BackupWizardAppHelper.BackupWizardAppDataDir, "Settings.xml");
    public static SettingsStore Instance { get; } = new();

    public SettingsStore() : base(path)
    {
    }

    /// <summary>
    /// Hides the base Load, so only calls made through a SettingsStore reference get the
    /// default-settings fallback.
    /// </summary>
    public new void Load()
    {
        base.Load();
        if (Data == null)
        {
            Data = new Settings();
        }
    }
}
