/*
 * Reads an XLIFF document through an XmlTextReader in parts: file tag, header, rows, skeleton and
 * preview. Getters expose document-level data: language codes, identifiers, name, tag definition,
 * external preview info, LQA model, major version info and row history. Rows are gathered into the
 * Rows sequence. Skeleton and preview content goes into directories given by the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;
using static RentaZo.CoreStructures.VersioningAspect;

namespace RentaZo.DocConverterFramework
{
    public interface IXliffImportPolicy
    {
        void ReadFileTag(XmlTextReader xliff);
        void ReadHeader(XmlTextReader xliff);
        Guid BirthId { get; }
        string SourceLangCode { get; }
        string TargetLangCode { get; }
        /// <summary>
        /// Aspect is typed as object, so callers must cast it to the type they expect.
        /// </summary>
        object Aspect { get; }
        bool NoSplitJoin { get; }
        string DocumentName { get; }
        Guid LangIndependentGroupId { get; }
        Guid MultiDocGroupId { get; }
        TagDefinition TagDefinition { get; }
        ExternalPreviewInfo ExternalPreviewInfo { get; }
        LQAModel LQAModel { get; }
        void ReadRows(XmlTextReader xliff, string endTagName, Stream progressStream);
        IEnumerable<TranslationRowImpl> Rows { get; }
        void ReadSkeleton(XmlTextReader xliff, string skeletonDir);
        /// <summary>
        /// Unlike ReadSkeleton, ReadPreview returns a bool, so its caller gets a success result
        /// back.
        /// </summary>
        bool ReadPreview(XmlTextReader xliff, string previewDir);

        MajorVersionInfo MajorVersionInfo { get; }

        List<RowHistoryData> RowHistory { get; }
    }
}
