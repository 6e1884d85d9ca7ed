namespace RentaZo.Project.PackageImport.Models.ImportSettings
{
	/// <summary>
	///     Settings for package import.
	/// </summary>
	public abstract record PackageImportSettings(string PackagePath, string PackageName);
}
