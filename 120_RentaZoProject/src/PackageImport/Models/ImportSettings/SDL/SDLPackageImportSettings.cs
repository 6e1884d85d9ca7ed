#region

using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace RentaZo.Project.PackageImport.Models.ImportSettings.SDL
{
	/// <summary>
	///     Settings for SDL packages.
	/// </summary>
	public record SDLPackageImportSettings(string PackagePath, string PackageName) : PackageImportSettings(PackagePath, PackageName)
	{
		/// <summary>
		/// The settings from the per-resource SDL settings (ImportSettingsFactory): a memory or term base with no
		/// destination is created from the package file, one with a destination is imported into it.
		/// </summary>
		public SDLPackageImportSettings(string packagePath, string packageName, FilterConfiguration filterConfiguration,
			IEnumerable<SDLTranslationMemoryImportSettings> translationMemories, IEnumerable<SDLTermBaseImportSettings> termBases)
			: this(packagePath, packageName)
		{
			FilterConfiguration = filterConfiguration;
			TranslationMemories = translationMemories.Select(tm => new ResourceImportSettings<TargetTM>(tm.Source.Path,
				tm.Destination == null ? null : new TargetTM(tm.Destination.Guid))).ToArray();
			TermBases = termBases.Select(tb => new ResourceImportSettings<TargetTB>(tb.Source.Path,
				tb.Destination == null ? null : new TargetTB(tb.Destination.Guid, tb.Destination.AddMissingLanguages))).ToArray();
		}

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
