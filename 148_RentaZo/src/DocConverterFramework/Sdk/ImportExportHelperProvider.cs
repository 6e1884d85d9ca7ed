using RentaZo.DocConverterFramework.Sdk.ImportExport;

namespace RentaZo.DocConverterFramework.Sdk
{
	/// <summary>
	/// This class provides static access to an instantiated IImportExportHelper.
	/// </summary>
	public class ImportExportHelperProvider
	{
		/// <summary>
		/// Global mutable slot. It stays null until something assigns it.
		/// </summary>
		public static IImportExportHelper Instance { get; set; }
	}
}
