/*
 * Exposes a package's documents read-only; the out parameter lets derived document types stand in
 * as PackageDocument.
 */
using System.Collections.Generic;

namespace RentaZo.Project.PackageImport.Models.Package
{
    public interface IDocumentPackage<out TDocument> where TDocument : PackageDocument
    {
        IReadOnlyCollection<TDocument> Documents
        {
            get;
        }
    }
}
