using System;
using System.Xml;
using System.Collections.Generic;

using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Activator.Common;
using IDocumentInfo = RentaZo.CoreStructures.IDocumentInfo; // 071's document info (the namespaces of the older copy are in no part)

namespace RentaZo.DocConverters.XLIFF.BilingXliff
{
    public interface IImportPolicy
    {
        string DocumentDirectory { get; }
        bool SkipCurrentDoc { get; set; }

        void ResetBeforeNewFileImport();

        /// <summary>
        /// Guids of documents to leave out of the import, while SkipCurrentDoc flags only the
        /// document now being read.
        /// </summary>
        List<Guid> DocumentGuidsToSkip { get; }
        /// <summary>
        /// Document guid - if exists
        /// </summary>
        Guid DocumentGuid { get; set; }
        string DocNameByImport { get; }
        string CurrentDocName { get; }
        IProgressListener ProgressListener { get; set; }

        List<String> SkeletalFiles { get; }
        RentaZoVersion CreatorToolVersion { get; }
        IDocumentInfo DocumentInfo { get; }
        /// <summary>
        /// Settable separately from WorkingDirectory, which the application supplies.
        /// </summary>
        string TempWorkingDirectory { get; set; }
        /// <summary>
        /// gets or sets the working directory. It is supplied by application
        /// </summary>
        string WorkingDirectory { get; set; }

        void ReadHeader(XmlTextReader xliff);
        void ReadFileOpenTag(XmlTextReader xliff);
        void StartBodyImport();
        void ReadRow(XmlTextReader xliff);
        void FinishFile();
    }
    /// <summary>
    /// Carries no arguments, so the handler decides how far one step moves the progress.
    /// </summary>
    public delegate void StepGlobalProgressDelegate();
}
