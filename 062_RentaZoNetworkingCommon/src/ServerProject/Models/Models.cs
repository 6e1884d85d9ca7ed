/*
 * Defines protobuf-net messages describing server-project documents: translation-document info
 * with workflow and divisions, static document properties, subvendor tasks, row-based views,
 * image-document state, user and group headers, and segment and weighted counts. The types hold
 * data only and reference one another; TimeStampDto and the header types are reused across other
 * models. Each tag number is the wire identity of its member, so renumbering one breaks data
 * already written.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.Models.Segments;
using RentaZo.Networking.Common.Models;
using ProtoBuf;

namespace RentaZo.Networking.Common.ServerProject.Models
{
    /// <summary>
    /// Sent as the DocumentInfoBaseDto subtype under include tag 1; its own tags 1-3 live inside
    /// the nested subtype message, so they don't collide with the base.
    /// </summary>
    [ProtoContract]
    public class ServerProjectTranslationDocInfoDto : RentaZo.Networking.Common.ServerProject.Models.DocumentInfo.DocumentInfoBaseDto
    {
        [ProtoMember(1)] public DocumentInfoDto DocumentInfo { get; init; }
        [ProtoMember(2)] public DocumentWorkflowInfoDto WorkflowInfo { get; init; }
        [ProtoMember(3)] public DocDivisionInfoDto[] Divisions { get; init; }
    }

    [ProtoContract]
    public class DocumentStaticInfoDto
    {
        [ProtoMember(1)] public string TargetLangCode { get; init; }
        /// <summary>
        /// The only property in this class with a normal setter, so DocumentGuid can be changed
        /// after the object is built; every other one is init-only.
        /// </summary>
        [ProtoMember(2)] public Guid DocumentGuid { get; set; }
        [ProtoMember(3)] public Guid BirthId { get; init; }
        [ProtoMember(4)] public string StorageDirectoryName { get; init; }
        [ProtoMember(5)] public Guid LangIndependentGroupId { get; init; }
        [ProtoMember(6)] public Guid MultiDocGroupId { get; init; }
        [ProtoMember(7)] public Guid ParentDocumentBirthId { get; init; }
        [ProtoMember(8)] public string ParentDocumentImportPath { get; init; }
        [ProtoMember(9)] public ViewSourceDto ViewInfo { get; init; }
        [ProtoMember(10)] public string OriginalFile { get; init; }
        [ProtoMember(11)] public string FilterName { get; init; }
        [ProtoMember(12)] public string FilterConfigName { get; init; }
        /// <summary>
        /// A single byte, so only values 0 to 255 fit.
        /// </summary>
        [ProtoMember(13)] public byte DocumentType { get; init; }
        [ProtoMember(14)] public string ExternalToolDocumentId { get; init; }
        /// <summary>
        /// TimeStampDto is a class, so this reference can be null, unlike the DateTime fields used
        /// elsewhere.
        /// </summary>
        [ProtoMember(15)] public TimeStampDto ImportedAt { get; init; }
        /// <summary>
        /// Nullable, so a missing package id stays null and is distinct from Guid.Empty.
        /// </summary>
        [ProtoMember(16)] public Guid? PackageId { get; init; }
        [ProtoMember(17)] public bool Dirty { get; init; }
        [ProtoMember(18)] public bool SkeletonFilesExistAndAreAvailableInProject { get; init; }
        [ProtoMember(19)] public bool SkeletonFilesExistButShouldBeDownloadedFromServer { get; init; }
    }

    [ProtoContract]
    public class DocumentWorkflowInfoDto
    {
        /// <summary>
        /// Status travels as a raw ushort, not an enum type.
        /// </summary>
        [ProtoMember(1)] public ushort WorkflowStatus { get; init; }
        [ProtoMember(2)] public DocumentAssignmentInfoCollectionDto Assignments { get; init; }
        [ProtoMember(3)] public SubvendorTaskCollectionDto SubvendorTasks { get; init; }
    }

    [ProtoContract]
    public class SubvendorTaskDto
    {
        [ProtoMember(1)] public ushort Role { get; init; }
        [ProtoMember(2)] public TimeStampDto Deadline { get; init; }
    }

    [ProtoContract]
    public class SubvendorTaskCollectionDto
    {
        /// <summary>
        /// The flag is carried apart from Tasks; nothing here ties it to whether the array has
        /// entries.
        /// </summary>
        [ProtoMember(1)] public bool IsOpenSubvendorWorkflow { get; init; }
        [ProtoMember(2)] public SubvendorTaskDto[] Tasks { get; init; }
    }

    [ProtoContract]
    public class GetDocumentConfigResponseDto
    {
        /// <summary>
        /// Nullable, so a response without a job id keeps JobID null.
        /// </summary>
        [ProtoMember(1)] public Guid? JobID { get; init; }
        [ProtoMember(2)] public DocumentConfigForReimportDto[] Configs { get; init; }
    }

    [ProtoContract]
    public class ServerProjectTranslationDocInfoCollectionDto
    {
        /// <summary>
        /// No initialiser, so an empty list is written as nothing and arrives as null after a round
        /// trip.
        /// </summary>
        [ProtoMember(1)] public List<ServerProjectTranslationDocInfoDto> DocInfos { get; init; }
    }

    [ProtoContract]
    public class RowOriginDto
    {
        /// <summary>
        /// A short, so the index range is -32768 to 32767.
        /// </summary>
        [ProtoMember(1)] public short DocumentIndex { get; init; }
        [ProtoMember(2)] public int RowIndex { get; init; }
    }

    /// <summary>
    /// Holds a list of member document guids and a list of row origins, each made of a short
    /// document index and an int row index.
    /// </summary>
    [ProtoContract]
    public class ViewSourceDto
    {
        [ProtoMember(1)] public List<Guid> MemberDocuments { get; init; }
        [ProtoMember(2)] public List<RowOriginDto> RowSourceInfos { get; init; }
        [ProtoMember(3)] public bool ContainsAllRowsOfMemberDocuments { get; init; }
    }

    [ProtoContract]
    public class ImageDocumentInfoDto
    {
        /// <summary>
        /// Image properties and the localized image file each get their own dirty flag,
        /// local-change flag and server timestamp.
        /// </summary>
        [ProtoMember(1)] public bool DirtyImageProperties { get; init; }
        [ProtoMember(2)] public bool DirtyLocalizedImage { get; init; }
        [ProtoMember(3)] public bool LocalCopyChangedImageProperties { get; init; }
        [ProtoMember(4)] public bool LocalCopyChangedLocalizedImageFile { get; init; }
        [ProtoMember(5)] public TimeStampDto ImagePropertiesServerTimestamp { get; init; }
        [ProtoMember(6)] public TimeStampDto LocalizedImageFileServerTimestamp { get; init; }
        [ProtoMember(7)] public bool Locked { get; init; }
        [ProtoMember(8)] public SegmentDto Instructions { get; init; }
        [ProtoMember(9)] public SegmentDto Transcript { get; init; }
        [ProtoMember(10)] public byte[] SourceFileHash { get; init; }
        [ProtoMember(11)] public string LocalizedImageFileName { get; init; }
        [ProtoMember(12)] public ImageDocumentStatus ImageDocumentStatus { get; init; }
    }

    [ProtoContract]
    public class GroupHeaderInfoDto
    {
        [ProtoMember(1)] public Guid GroupGuid { get; init; }
        [ProtoMember(2)] public string GroupName { get; init; }
        /// <summary>
        /// Nullable, so a missing date stays null instead of DateTime.MinValue.
        /// </summary>
        [ProtoMember(3)] public DateTime? Delivered { get; init; }
    }

    [ProtoContract]
    public class UserHeaderInfoDto
    {
        [ProtoMember(1)] public Guid UserGuid { get; init; }
        [ProtoMember(2)] public string UserName { get; init; }
        /// <summary>
        /// Nullable, so a missing date stays null instead of DateTime.MinValue.
        /// </summary>
        [ProtoMember(3)] public DateTime? Delivered { get; init; }
        [ProtoMember(4)] public DateTime? WorkStarted { get; init; }
    }
    
    [ProtoContract]
    public class SegmentCountsDto
    {
        /// <summary>
        /// Several categories carry segment, word and character triples, while others carry only
        /// segments. Values are stored as given, with no check that any category stays within the
        /// All totals.
        /// </summary>
        [ProtoMember(1)] public bool Dirty { get; init; }
        [ProtoMember(2)] public int SegmentsConfirmed { get; init; }
        [ProtoMember(3)] public int WordsConfirmed { get; init; }
        [ProtoMember(4)] public int CharsConfirmed { get; init; }
        [ProtoMember(5)] public int SegmentsProofread { get; init; }
        [ProtoMember(6)] public int WordsProofread { get; init; }
        [ProtoMember(7)] public int CharsProofread { get; init; }
        [ProtoMember(8)] public int SegmentsReviewer1Confirmed { get; init; }
        [ProtoMember(9)] public int WordsReviewer1Confirmed { get; init; }
        [ProtoMember(10)] public int CharsReviewer1Confirmed { get; init; }
        [ProtoMember(11)] public int SegmentsAll { get; init; }
        [ProtoMember(12)] public int WordsAll { get; init; }
        [ProtoMember(13)] public int CharsAll { get; init; }
        [ProtoMember(14)] public int SegmentsEmpty { get; init; }
        [ProtoMember(15)] public int SegmentsPreTranslated { get; init; }
        [ProtoMember(16)] public int SegmentsFragmentAssembledAndMTTranslated { get; init; }
        [ProtoMember(17)] public int SegmentsMTTranslated { get; init; }
        [ProtoMember(18)] public int SegmentsEdited { get; init; }
        [ProtoMember(19)] public int SegmentsRejected { get; init; }
        [ProtoMember(20)] public int SegmentsLocked { get; init; }
        [ProtoMember(21)] public int WordsLocked { get; init; }
        [ProtoMember(22)] public int CharsLocked { get; init; }
    }
    
    [ProtoContract]
    public class WeightedCountsDto
    {
        /// <summary>
        /// Floats, so weighted counts may be fractional; a float keeps about seven significant
        /// digits.
        /// </summary>
        [ProtoMember(1)] public float Words { get; init; }
        [ProtoMember(2)] public float Chars { get; init; }
        [ProtoMember(3)] public Guid ReportID { get; init; }
        /// <summary>
        /// CountsAvailable travels beside the numbers; this type does not tie it to their values.
        /// </summary>
        [ProtoMember(4)] public bool CountsAvailable { get; init; }
    }

    [ProtoContract]
    public class TimeStampDto
    {
        /// <summary>
        /// Unsigned 32-bit, so values run from 0 to 4,294,967,295 and cannot be negative.
        /// </summary>
        [ProtoMember(1)] public uint Time { get; init; }
    }
}
