/*
 * Plugin settings split into a general part and a secure part. The general part holds the memory
 * ids, the memory to update and the service address; the secure part holds the license key. The
 * class converts between these settings and the ProjectSettings the PluginManager uses: Update
 * copies values back in, and GetProjectSettings builds a fresh object. ServiceUrl takes part in
 * neither step.
 */
using RentaZo.FenneVia.Core;
using RentaZo.MTInterfaces;

namespace RentaZo.FenneVia;

public class FenneViaOptions : PluginSettingsObject<FenneViaGeneralSettings, FenneViaSecureSetting>
{
    public FenneViaOptions(PluginSettings serializedSettings) : base(serializedSettings)
    {
    }

    public FenneViaOptions(FenneViaGeneralSettings generalSettings, FenneViaSecureSetting secureSettings) : base(generalSettings, secureSettings)
    {
    }

    public void Update(ProjectSettings settings)
    {
        GeneralSettings.Memories = settings.Memories;
        GeneralSettings.UpdateMemory = settings.UpdateMemory;
        SecureSettings.LicenseKey = settings.LicenseKey;
    }

    public ProjectSettings GetProjectSettings()
    {
        return new ProjectSettings(SecureSettings.LicenseKey)
        {
            Memories = GeneralSettings.Memories,
            UpdateMemory = GeneralSettings.UpdateMemory
        };
    }
}

public class FenneViaGeneralSettings
{
    /// <summary>
    /// Starts as an empty array rather than null.
    /// </summary>
    public long[] Memories = new long[0];
    public long UpdateMemory;
    /// <summary>The service's address; empty: the service's own.</summary>
    public string ServiceUrl;
}

public class FenneViaSecureSetting : ICredentialStore
{
    public string LicenseKey;

    /// <summary>
    /// Interface access goes straight to the LicenseKey field, so the field and the
    /// ICredentialStore methods always see the same value.
    /// </summary>
    public void StoreLicenseKey(string licenseKey)
    {
        LicenseKey = licenseKey;
    }

    public string RetrieveLicenseKey()
    {
        return LicenseKey;
    }
}
