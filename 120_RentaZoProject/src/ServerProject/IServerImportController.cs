using RentaZo.Common;
using RentaZo.Common.Framework;
using RentaZo.Common.Job;
using RentaZo.Common.Model;
using RentaZo.Common.Utils;
using RentaZo.DocConverterFramework;
using RentaZo.Project.ExportPath;
using RentaZo.Project.Logic;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.ReferenceDocuments;
using RentaZo.Security;
using RentaZo.TranslationMemory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.Project.ServerProject
{
    /// <summary>
    /// Do not use directly!
    /// </summary>
    interface IServerImportController : IJob, IJobInfoProvider, IDisposable
    {
        /// <summary>
        /// stores all import results. has result for each success document import
        /// </summary>
        List<ImportResultMeta> ImportResultMetas { get; }
        string[] SourceFiles { get; set; }
        /// <summary>
        /// Controls whether the optional import settings dialog is offered.
        /// </summary>
        bool ShowImportConfigForm { get; set; }
        RentaZo.Project.ExportPath.ExportPathRule ExportPathRule { get; set; }
        string BasePath { get; set; }
        /// <summary>
        /// Get-only, so callers fill this existing dictionary instead of replacing it. Each entry
        /// maps a string key to the hint used when matching a reimported document.
        /// </summary>
        Dictionary<string, ProjectImportControllerBase.ReimportMatchHint> ReimportMatchHints { get; }
        /// <summary>
        /// Get-only: one import report per document, produced by the import itself rather than
        /// supplied by the caller.
        /// </summary>
        ImportReport[] Reports { get; }
        /// <summary>
        /// When true, the import runs in update-only mode rather than as a full import.
        /// </summary>
        bool RestrictedToUpdate { get; set; }
        bool Prepare(Form ownerForm);
        /// <summary>
        /// Re-evaluate the export path rule for each translation doc being re-imported &amp; take the final export path from the document properties.
        /// Used when the source files' properties (doc metadata) have changed and a document has to be (re)imported. In this case the export path rule
        /// is resolved based on this imported metadata.
        /// </summary>
        bool ReimportExportPathReEvaluate { get; set; }
    }
}
