/*
 * An import path with an optional target; HasTarget is false when Target is null.
 */
#nullable disable

namespace RentaZo.Project.PackageImport.Models.ImportSettings
{
	public record ResourceImportSettings<TTarget>(string ImportPath, TTarget Target = default)
	{
		public bool HasTarget => Target != null;
	}
}
