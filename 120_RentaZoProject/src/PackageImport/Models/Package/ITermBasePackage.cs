/*
 * Exposes a package's term bases read-only; the out parameter lets derived types stand in as
 * PackageTermBase.
 */
using System.Collections.Generic;

namespace RentaZo.Project.PackageImport.Models.Package
{
    public interface ITermBasePackage<out TTermBase> where TTermBase : PackageTermBase
    {
        IReadOnlyCollection<TTermBase> TermBases
        {
            get;
        }
    }
}
