using System.Collections.Generic;
using RentaZo.Common;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Configuration that joins the separately exported documents into a single target file.
    /// </summary>
    public interface IMultiDocConfig
    {
        /// <summary>
        /// Unites exports of the containing documents into the target file.
        /// </summary>
        /// <param name="targetFilePath">Export destinaion path</param>
        /// <param name="files">The exported containing documents, in the order specified.</param>
        /// <param name="progressContext">Progress context</param>
        void UniteExports(string targetFilePath, List<ExportUnitBase.Document> files, IProgressContext progressContext);
    }
}
