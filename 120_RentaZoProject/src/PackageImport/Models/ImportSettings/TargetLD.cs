/*
 * Target for a LiveDocs resource, given only by its Guid.
 */
#region

using System;

#endregion

namespace RentaZo.Project.PackageImport.Models.ImportSettings
{
	public record TargetLD(Guid Guid);
}
