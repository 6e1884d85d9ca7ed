/*
 * Decides which package resources to import and which existing target each one goes into, keyed by
 * import path.
 */
using System.Collections.Generic;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters
{
	public class ResourceImportSettings<TTarget>
	{
		private readonly IReadOnlyDictionary<string, TTarget> importPaths;

		private ResourceImportSettings()
			: this(null)
		{
		}

		private ResourceImportSettings(IReadOnlyDictionary<string, TTarget> importPaths)
		{
			this.importPaths = importPaths; // null -> import everything
		}


		public static ResourceImportSettings<TTarget> CreateForAll()
		{
			return new ResourceImportSettings<TTarget>();
		}

		/// <summary>
		/// Passing null here gives the same import-everything behaviour as CreateForAll.
		/// </summary>
		public static ResourceImportSettings<TTarget> CreateForSpecific(IReadOnlyDictionary<string, TTarget> importPaths = null)
		{
			return new ResourceImportSettings<TTarget>(importPaths);
		}


		public bool ShouldImportResource(string importPath)
		{
			return importPaths == null || importPaths.ContainsKey(importPath);
		}

		public bool ShouldImportIntoExistingResource(string importPath, out TTarget target)
		{
			target = default;
			if (importPath == null || importPaths == null)
				return false;

			// True only for a path mapped to a non-null target; a path mapped to null, or any path
			// under import-all, is still imported but as a new resource.
			return importPaths.TryGetValue(importPath, out target) && target != null;
		}
	}
}
