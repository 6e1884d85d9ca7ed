/*
 * Pairs a package import's success flag with the set of affected light resources.
 */
namespace RentaZo.Project.PackageImport.Importers;

using System.Collections.Generic;

internal record PackageImportResult(bool Success, ISet<string> AffectedLightResources)
{
}
