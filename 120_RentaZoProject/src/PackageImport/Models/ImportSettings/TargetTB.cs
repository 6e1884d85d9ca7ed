/*
 * Destination term base given by its Guid, with an add-missing-languages flag.
 */
#region

using System;

#endregion

namespace RentaZo.Project.PackageImport.Models.ImportSettings
{
	public record TargetTB(Guid Guid, bool AddMissingLanguages);
}
