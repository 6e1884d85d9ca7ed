/*
 * Exposes a package's translation memories read-only; covariance through the out parameter lets
 * derived types stand in as PackageTranslationMemory.
 */
using System.Collections.Generic;

namespace RentaZo.Project.PackageImport.Models.Package
{
    public interface ITranslationMemoryPackage<out TTranslationMemory> where TTranslationMemory : PackageTranslationMemory
    {
        IReadOnlyCollection<TTranslationMemory> TranslationMemories
        {
            get;
        }
    }
}
