namespace RentaZo.ReferenceDocuments.GUI.Import
{
    using System;

    /// <summary>
    /// Container class for live documents import options.
    /// </summary>
    internal class LiveDocsImportOptions : ICloneable
    {
        /// <summary>
        /// Gets or sets whether the original binary content of the files should be stored (instead of just "extracting" them).
        /// </summary>
        public bool ImportAsBinary { get; set; }

        /// <summary>
        /// A shallow copy is enough because the only state is a bool.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone() as LiveDocsImportOptions;
        }
    }
}
