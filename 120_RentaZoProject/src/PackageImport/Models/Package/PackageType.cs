namespace RentaZo.Project.PackageImport.Models.Package
{
    /// <summary>
    /// Values an importer factory can be asked for; SDL is the only one an importer stands for. TransitXLIFF and
    /// Unknown are the other kinds the settings factory (ImportSettingsFactory) names, for which it has no settings.
    /// </summary>
    public enum PackageType
    {
        SDL,
        TransitXLIFF,
        Unknown
    }
}
