/*
 * Carries a document export request and its outcome. ExportDocumentsRequest names a project, a set
 * of documents and one ExportMode, together with the settings object for that mode.
 * ExportDocumentsResult returns one success flag per document plus a FileResult. The request's
 * constructors chain so that the mode and its matching settings are always set together.
 */
using RentaZo.Networking.Common.MiroNex.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Export
{
    /// <summary>
    /// At most one of the two settings fields is set, namely the one matching ExportMode, and the
    /// other stays null.
    /// </summary>
    [DataContract]
    public class ExportDocumentsRequest
    {
        [DataMember]
        public readonly Guid ProjectId;
        [DataMember]
        public readonly Guid[] DocumentIds;
        [DataMember]
        public readonly ExportMode ExportMode;
        [DataMember]
        public readonly MQXliffExportSettings MQXliffExportSettings;
        [DataMember]
        public readonly TwoColumnRtfExportSettings TwoColumnRtfExportSettings;

        /// <summary>
        /// Runs the ExportMode constructor first with ExportMode.MQXliff, then stores the settings,
        /// leaving TwoColumnRtfExportSettings null. A literal null as the third argument does not
        /// compile because it matches both settings overloads, so cast it to pick one.
        /// </summary>
        public ExportDocumentsRequest(Guid projectId, IEnumerable<Guid> documentIds, MQXliffExportSettings mQXliffExportSettings)
            : this(projectId, documentIds, ExportMode.MQXliff)
        {
            this.MQXliffExportSettings = mQXliffExportSettings;
        }

        /// <summary>
        /// For example, passing rtfSettings yields ExportMode.TwoColumnRtf with
        /// TwoColumnRtfExportSettings set to rtfSettings and MQXliffExportSettings null.
        /// </summary>
        public ExportDocumentsRequest(Guid projectId, IEnumerable<Guid> documentIds, TwoColumnRtfExportSettings twoColumnRtfExportSettings)
            : this(projectId, documentIds, ExportMode.TwoColumnRtf)
        {
            this.TwoColumnRtfExportSettings = twoColumnRtfExportSettings;
        }

        /// <summary>
        /// Called directly, this constructor leaves both settings fields null.
        /// </summary>
        public ExportDocumentsRequest(Guid projectId, IEnumerable<Guid> documentIds, ExportMode exportMode)
        {
            ProjectId = projectId;
            // ToArray enumerates the sequence once and copies it into a new array, so later
            // changes to the source do not reach DocumentIds. A null documentIds throws
            // ArgumentNullException.
            DocumentIds = documentIds.ToArray();
            ExportMode = exportMode;
        }
    }

    [DataContract]
    public class ExportDocumentsResult
    {
        [DataMember]
        public readonly ExportResultForDocument[] ExportResultForDocuments;
        [DataMember]
        public readonly FileResult FileResult;

        public ExportDocumentsResult(ExportResultForDocument[] exportResultForDocuments, FileResult fileResult)
        {
            ExportResultForDocuments = exportResultForDocuments;
            FileResult = fileResult;
        }
    }

    /// <summary>
    /// Success is reported per document, so a single export can succeed for some documents and fail
    /// for others.
    /// </summary>
    [DataContract]
    public class ExportResultForDocument
    {
        [DataMember]
        public readonly Guid DocGuid;
        [DataMember]
        public readonly bool Success;

        public ExportResultForDocument(Guid docGuid, bool success)
        {
            DocGuid = docGuid;
            Success = success;
        }
    }

    [DataContract]
    public class MQXliffExportSettings
    {
        [DataMember]
        public readonly bool IncludeSkeletonAndPreview;
        [DataMember]
        public readonly bool IncludeMajorVersionHistory;
        [DataMember]
        public readonly bool SaveCompressedFile;

        public MQXliffExportSettings(bool includeSkeletonAndPreview, bool includeMajorVersionHistory, bool saveCompressedFile)
        {
            IncludeSkeletonAndPreview = includeSkeletonAndPreview;
            IncludeMajorVersionHistory = includeMajorVersionHistory;
            SaveCompressedFile = saveCompressedFile;
        }
    }

    [DataContract]
    public class TwoColumnRtfExportSettings
    {
        [DataMember]
        public readonly bool ExportComments;
        [DataMember]
        public readonly bool ExportSegmentStatus;
        [DataMember]
        public readonly bool TwoTargetColumnsInTable;
        [DataMember]
        public readonly bool SecondTargetColumnEmpty;
        [DataMember]
        public readonly bool FormatTagsWithInternalStyle;
        [DataMember]
        public readonly bool ExportFullTextOfITags;
        [DataMember]
        public readonly bool ExportLockedSegments;
        [DataMember]
        public readonly bool ExportInOneRtf;

        public TwoColumnRtfExportSettings(bool exportComments, bool exportSegmentStatus, bool twoTargetColumnsInTable, bool secondTargetColumnEmpty, bool formatTagsWithInternalStyle, bool exportFullTextOfITags, bool exportLockedSegments, bool exportInOneRtf)
        {
            ExportComments = exportComments;
            ExportSegmentStatus = exportSegmentStatus;
            TwoTargetColumnsInTable = twoTargetColumnsInTable;
            SecondTargetColumnEmpty = secondTargetColumnEmpty;
            FormatTagsWithInternalStyle = formatTagsWithInternalStyle;
            ExportFullTextOfITags = exportFullTextOfITags;
            ExportLockedSegments = exportLockedSegments;
            ExportInOneRtf = exportInOneRtf;
        }
    }
}
