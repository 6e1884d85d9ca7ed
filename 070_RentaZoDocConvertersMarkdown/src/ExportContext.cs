using System.Collections.Generic;
using System.IO.Abstractions;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using Newtonsoft.Json;

namespace RentaZo.DocConverters.Markdown
{
    /// <summary>
    /// Context while exporting.
    /// </summary>
    internal class ExportContext
    {
        /// <summary>
        /// List of sections that need to be changed to be exported.
        /// </summary>
        public List<TranslatableSection> Sections { get; private set; }

        /// <summary>
        /// Params for export.
        /// </summary>
        public ExportFileParams ExportFileParams { get; private set; }
        
        /// <summary>
        /// Progress context.
        /// </summary>
        public IProgressContext ProgressContext { get; private set; }

        /// <summary>
        /// Constructor of ExportContext.
        /// </summary>
        /// <param name="sections">The list of sections which translatable texts need to be set.</param>
        /// <param name="exportFileParams">Export params.</param>
        /// <param name="progressContext">The progress context.</param>
        public ExportContext(List<TranslatableSection> sections, ExportFileParams exportFileParams, IProgressContext progressContext)
        {
            // The list is kept by reference, so changes made by the caller are seen here too.
            Sections = sections;
            ExportFileParams = exportFileParams;
            ProgressContext = progressContext;
        }
    }
}
