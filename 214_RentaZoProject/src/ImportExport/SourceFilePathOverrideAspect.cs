using System;

using RentaZo.Common;

namespace RentaZo.Project.ImportExport
{
    /// <summary>
    /// Override an autosearch file by a different file.
    /// </summary>
    public class SourceFilePathOverrideAspect : ICloneable
    {
        public readonly string ImportPath;

        /// <summary>
        /// true if a local file is preferred over a file found in server settings
        /// </summary>
        public readonly bool PreferOverBilingualFileImportPath;

        /// <summary>
        /// With no second argument, the local path is preferred over the bilingual file import
        /// path.
        /// </summary>
        public SourceFilePathOverrideAspect(string importPath, bool preferOverBilingualFileImportPath = true)
        {
            this.ImportPath = importPath;
            this.PreferOverBilingualFileImportPath = preferOverBilingualFileImportPath;
        }

        public object Clone()
        {
            // A shallow copy is enough because both fields are readonly and the string is
            // immutable.
            return this.MemberwiseClone();
        }
    }
}
