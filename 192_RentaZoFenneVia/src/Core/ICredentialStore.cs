namespace RentaZo.FenneVia.Core
{
    /// <summary>Where the plug-in keeps its licence key (the plug-in's secure settings implement it; the settings form uses it).</summary>
    public interface ICredentialStore
    {
        void StoreLicenseKey(string licenseKey);

        string RetrieveLicenseKey();
    }
}
