/*
 * Holds an import path and a flag, true by default, that says whether this path takes priority
 * over the bilingual file's import path; Clone's memberwise copy duplicates both readonly fields.
 */
namespace RentaZo.DocConverterFramework
{
    using System;

    public class SourceFilePathOverrideAspect : ICloneable
    {
        public readonly string ImportPath;
        public readonly bool PreferOverBilingualFileImportPath;

        public SourceFilePathOverrideAspect(string importPath, bool preferOverBilingualFileImportPath = true)
        {
            this.ImportPath = importPath;
            this.PreferOverBilingualFileImportPath = preferOverBilingualFileImportPath;
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
