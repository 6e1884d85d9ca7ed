namespace RentaZo.Project.PackageImport.Models.Package
{
    /// <summary>
    /// Values an importer factory can be asked for; SDL is the only one.
    /// </summary>
    public enum PackageType
    {
        SDL
    }
}
