/*
 * Holds the LiveDocs-specific options attached to an import task as an aspect: whether to store
 * the file as binary, plus keywords and a description.
 */
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;

namespace RentaZo.ReferenceDocuments.Import
{
    public class LiveDocsImportOptions : ICloneable
    {
        public bool ImportAsBinary { get; set; }
        public List<string> Keywords;
        public string Description;

        #region Cloneable Pattern
        /// <summary>
        /// MemberwiseClone is shallow, so the clone and the original share the same Keywords list.
        /// </summary>
        public object Clone() => (LiveDocsImportOptions)MemberwiseClone();
        #endregion
    }

    public static class LiveDocsImportOptionsExtensions
    {
        /// <summary>
        /// Reads the flag from the task's LiveDocsImportOptions aspect. The controller uses it to
        /// choose binary storage.
        /// </summary>
        public static bool ImportAsBinary(this RentaZo.DocConverterFramework.Sdk.ImportTask t)
        {
            return t.ImportOptions.GetAspect<LiveDocsImportOptions>().ImportAsBinary;
        }
    }
}
