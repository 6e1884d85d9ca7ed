/*
 * Settings for a Handoff package import: the base path and name, plus init-only lists of
 * translation memory, term base, LiveDocs and light resource settings.
 */
#region

using System;
using System.Collections.Generic;

#endregion

namespace RentaZo.Project.PackageImport.Models.ImportSettings.Handoff
{
	/// <summary>
	///     Settings for Handoff packages.
	/// </summary>
	public record HandoffPackageImportSettings(string PackagePath, string PackageName) : PackageImportSettings(PackagePath, PackageName)
	{
		/// <summary>
		/// Each list defaults to an empty array, so an unset list reads as empty, not null.
		/// </summary>
		public IReadOnlyCollection<ResourceImportSettings<TargetTM>> TranslationMemories { get; init; }
			= Array.Empty<ResourceImportSettings<TargetTM>>();

		public IReadOnlyCollection<ResourceImportSettings<TargetTB>> Termbases { get; init; } =
			Array.Empty<ResourceImportSettings<TargetTB>>();

		public IReadOnlyCollection<ResourceImportSettings<TargetLD>> LiveDocs { get; init; } =
			Array.Empty<ResourceImportSettings<TargetLD>>();

		public IReadOnlyCollection<LightResourceImportSettings> LightResources { get; init; } =
			Array.Empty<LightResourceImportSettings>();
	}
}
