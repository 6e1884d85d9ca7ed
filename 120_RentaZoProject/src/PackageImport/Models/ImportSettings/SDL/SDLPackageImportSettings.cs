#region

using System;
using System.Collections.Generic;

#endregion

namespace RentaZo.Project.PackageImport.Models.ImportSettings.SDL
{
	/// <summary>
	///     Settings for SDL packages.
	/// </summary>
	public record SDLPackageImportSettings(string PackagePath, string PackageName) : PackageImportSettings(PackagePath, PackageName)
	{
		/// <summary>
		/// Has no default and can stay null unless it is set in an initializer.
		/// </summary>
		public FilterConfiguration FilterConfiguration { get; init; }

		/// <summary>
		/// Defaults to an empty array, so an unset list enumerates as empty rather than null.
		/// </summary>
		public IReadOnlyCollection<ResourceImportSettings<TargetTM>> TranslationMemories { get; init; }
			= Array.Empty<ResourceImportSettings<TargetTM>>();

		public IReadOnlyCollection<ResourceImportSettings<TargetTB>> TermBases { get; init; }
			= Array.Empty<ResourceImportSettings<TargetTB>>();
	}
}
