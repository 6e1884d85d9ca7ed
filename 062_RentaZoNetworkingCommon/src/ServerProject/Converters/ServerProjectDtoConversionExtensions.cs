/*
 * Converts server-project document metadata between domain objects and DTOs, in both directions.
 * Each domain type has a ToDto extension and a matching extension that converts back. The work is
 * recursive: a translation-doc collection hands each doc info down through document info, static
 * and dynamic info, segment counts, comments, image info, analyzed sizes, workflow, assignments
 * and divisions, and each step calls the next pair. When converting back, a clean DTO is
 * reproduced by calling ResetDirty after every other field has been set. Enum pairs are mapped
 * member by member by name, and any value that is not listed throws.
 */
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.HeavyResources.Converters;
using RentaZo.Networking.Common.Model.Segments.Converters;
using RentaZo.Networking.Common.Models.Segments;
using RentaZo.Networking.Common.ServerProject.Models;
using RentaZo.Networking.Common.ServerProject.Models.DocumentAssignmentInfo;
using System;
using System.Linq;
using BiddingStatusDto = RentaZo.Networking.Common.ServerProject.Models.BiddingStatusDto;
using BiddingUserStatusDto = RentaZo.Networking.Common.ServerProject.Models.BiddingUserStatusDto;
using ChangeTrackingEnabledStatesDto = RentaZo.Networking.Common.ServerProject.Models.ChangeTrackingEnabledStatesDto;
using CommentAppliesToDto = RentaZo.Networking.Common.ServerProject.Models.CommentAppliesToDto;
using CommentOriginDto = RentaZo.Networking.Common.ServerProject.Models.CommentOriginDto;

namespace RentaZo.Networking.Common.ServerProject.Converters
{
    /// <summary>
    /// The class has no fields, so its methods share no state and may be called in any order. Many
    /// overloads share the name ToDto, and each Select(ToDto) relies on overload resolution by
    /// element type. Adding a ToDto whose parameter type also fits an element type could make one
    /// of those method groups ambiguous or make it pick a different overload.
    /// </summary>
    public static class ServerProjectDtoConversionExtensions
    {
        /// <summary>
        /// A null collection gives a DTO whose DocInfos is null, not an empty list, because the
        /// null-conditional skips both Select and ToList. Each element is converted by the
        /// ServerProjectTranslationDocInfo2 overload.
        /// </summary>
        public static ServerProjectTranslationDocInfoCollectionDto ToDto(this ServerProjectTranslationDocInfoCollection2 docs)
        {
            return new ServerProjectTranslationDocInfoCollectionDto
            {
                DocInfos = docs?.Select(ToDto).ToList(),
            };
        }

        /// <summary>
        /// Unlike the forward direction, docs itself is dereferenced without a check, so it must
        /// not be null. A null DocInfos reaches the collection constructor as a null sequence.
        /// Otherwise the projection is lazy and runs only when the constructor or later code
        /// enumerates it.
        /// </summary>
        public static ServerProjectTranslationDocInfoCollection2 ToTranslationDocInfoCollection2(this ServerProjectTranslationDocInfoCollectionDto docs)
        {
            return new ServerProjectTranslationDocInfoCollection2(docs.DocInfos?.Select(ToServerProjectTranslationDocInfo2));
        }

        /// <summary>
        /// DocumentInfo and WorkflowInfo are converted unconditionally, and their converters read
        /// their members, so both must be non-null. A null Divisions array maps to a null array,
        /// and each division is converted by the DocDivisionInfo2 overload.
        /// </summary>
        public static ServerProjectTranslationDocInfoDto ToDto(this ServerProjectTranslationDocInfo2 info)
        {
            return new ServerProjectTranslationDocInfoDto
            {
                DocumentInfo = info.DocumentInfo.ToDto(),
                WorkflowInfo = info.WorkflowInfo.ToDto(),
                Divisions = info.Divisions?.Select(ToDto).ToArray(),
            };
        }

        /// <summary>
        /// This mirrors the forward overload. Arguments go to the constructor in the order document
        /// info, workflow info, divisions. Divisions are materialized with ToArray, so the
        /// constructor receives a finished array, or null when the DTO had none.
        /// </summary>
        public static ServerProjectTranslationDocInfo2 ToServerProjectTranslationDocInfo2(this ServerProjectTranslationDocInfoDto info)
        {
            return new ServerProjectTranslationDocInfo2(
                info.DocumentInfo.ToDocumentInfo(),
                info.WorkflowInfo.ToDocumentWorkflowInfo2(),
                info.Divisions?.Select(x => x.ToDocDivisionInfo2()).ToArray());
        }

        /// <summary>
        /// ImageInfo is the only optional part and is guarded explicitly. StaticInfo, DynamicInfo,
        /// SegmentStatistics, DocumentComments and AnalyzedSize are dereferenced by their
        /// converters and must be present. DBDocumentID and StorageClusterSize are copied as plain
        /// values.
        /// </summary>
        public static DocumentInfoDto ToDto(this DocumentInfo info)
        {
            return new DocumentInfoDto
            {
                StaticInfo = info.StaticInfo.ToDto(),
                DynamicInfo = info.DynamicInfo.ToDto(),
                SegmentStatistics = info.SegmentStatistics.ToDto(),
                DocumentComments = info.DocumentComments.ToDto(),
                ImageInfo = (info.ImageInfo != null ? info.ImageInfo.ToDto() : null),
                AnalyzedSize = info.AnalyzedSize.ToDto(),
                DBDocumentID = info.DBDocumentID,
                StorageClusterSize = info.StorageClusterSize,
            };
        }

        /// <summary>
        /// The six converted parts go to the constructor positionally: static, dynamic, segment
        /// counts, comments, image, analyzed size. A null ImageInfo DTO yields a null image part.
        /// </summary>
        public static DocumentInfo ToDocumentInfo(this DocumentInfoDto info)
        {
            return new DocumentInfo(
                info.StaticInfo.ToDocumentStaticInfo(),
                info.DynamicInfo.ToDocumentDynamicInfo(),
                info.SegmentStatistics.ToSegmentCounts(),
                info.DocumentComments.ToDocumentComments(),
                (info.ImageInfo != null ? info.ImageInfo.ToImageDocumentInfo() : null),
                info.AnalyzedSize.ToDocumentAnalyzedSize())
            {
                // DBDocumentID and StorageClusterSize are not constructor parameters, so the
                // initializer assigns them after the constructor has finished.
                DBDocumentID = info.DBDocumentID,
                StorageClusterSize = info.StorageClusterSize,
            };
        }

        /// <summary>
        /// WorkflowStatus is copied as it is. Assignments and SubvendorTasks stay null when absent,
        /// because their converters are reached through null-conditional calls.
        /// </summary>
        public static DocumentWorkflowInfoDto ToDto(this DocumentWorkflowInfo2 info)
        {
            return new DocumentWorkflowInfoDto
            {
                WorkflowStatus = info.WorkflowStatus,
                Assignments = info.Assignments?.ToDto(),
                SubvendorTasks = info.SubvendorTasks?.ToDto()
            };
        }

        /// <summary>
        /// Both collections are constructor arguments and may be null when the DTO omitted them.
        /// WorkflowStatus is set afterwards in the initializer.
        /// </summary>
        public static DocumentWorkflowInfo2 ToDocumentWorkflowInfo2(this DocumentWorkflowInfoDto info)
        {
            return new DocumentWorkflowInfo2(
                info.Assignments?.ToDocumentAssignmentInfoCollection2(),
                info.SubvendorTasks?.ToSubvendorTaskCollection())
            {
                WorkflowStatus = info.WorkflowStatus
            };
        }

        /// <summary>
        /// A division has no comments or image part, so only five parts are converted. WorkflowInfo
        /// uses the same workflow converter as whole documents, so each division carries its own
        /// assignments and subvendor tasks.
        /// </summary>
        public static DocDivisionInfoDto ToDto(this DocDivisionInfo2 info)
        {
            return new DocDivisionInfoDto
            {
                StaticInfo = info.StaticInfo.ToDto(),
                DynamicInfo = info.DynamicInfo.ToDto(),
                SegmentStatistics = info.SegmentStatistics.ToDto(),
                WorkflowInfo = info.WorkflowInfo.ToDto(),
                AnalyzedSize = info.AnalyzedSize.ToDto()
            };
        }

        /// <summary>
        /// All five DTO parts are required here, including WorkflowInfo. The static and dynamic
        /// parts use the division-specific converters, while segment counts, workflow and analyzed
        /// size share the document converters.
        /// </summary>
        public static DocDivisionInfo2 ToDocDivisionInfo2(this DocDivisionInfoDto info)
        {
            return new DocDivisionInfo2(
                info.StaticInfo.ToDivisionStaticInfo(),
                info.DynamicInfo.ToDivisionDynamicInfo(),
                info.SegmentStatistics.ToSegmentCounts(),
                info.WorkflowInfo.ToDocumentWorkflowInfo2(),
                info.AnalyzedSize.ToDocumentAnalyzedSize());
        }

        /// <summary>
        /// Copies each static field. ViewInfo is optional and guarded, and ImportedAt becomes null
        /// when its timestamp is null. The two skeleton flags are read through the
        /// IDocInfoSkeletonFlagAccessor interface, not as members of DocumentStaticInfo.
        /// </summary>
        public static DocumentStaticInfoDto ToDto(this DocumentStaticInfo info)
        {
            var dto = new DocumentStaticInfoDto
            {
                ImportedAt = info.ImportedAt.ToDto(),
                BirthId = info.BirthId,
                Dirty = info.Dirty,
                ViewInfo = (info.ViewInfo != null ? info.ViewInfo.ToDto() : null),
                DocumentGuid = info.DocumentGuid,
                DocumentType = info.DocumentType,
                FilterConfigName = info.FilterConfigName,
                ExternalToolDocumentId = info.ExternalToolDocumentId,
                FilterName = info.FilterName,
                LangIndependentGroupId = info.LangIndependentGroupId,
                MultiDocGroupId = info.MultiDocGroupId,
                ParentDocumentBirthId = info.ParentDocumentBirthId,
                OriginalFile = info.OriginalFile,
                PackageId = info.PackageId,
                ParentDocumentImportPath = info.ParentDocumentImportPath,
                StorageDirectoryName = info.StorageDirectoryName,
                TargetLangCode = info.TargetLangCode,
                SkeletonFilesExistAndAreAvailableInProject = ((IDocInfoSkeletonFlagAccessor)info).SkeletonFilesExistAndAreAvailableInProject,
                SkeletonFilesExistButShouldBeDownloadedFromServer = ((IDocInfoSkeletonFlagAccessor)info).SkeletonFilesExistButShouldBeDownloadedFromServer,
            };
            return dto;
        }

        /// <summary>
        /// Most values go through a long positional constructor whose order differs from the DTO
        /// property order, so match arguments by name when editing.
        /// SkeletonFilesExistAndAreAvailableInProject is a constructor argument, while its sibling
        /// flag is set afterwards through the interface.
        /// </summary>
        public static DocumentStaticInfo ToDocumentStaticInfo(this DocumentStaticInfoDto info)
        {
            var si = new DocumentStaticInfo(info.DocumentGuid, info.TargetLangCode, info.DocumentType, 
                info.StorageDirectoryName, info.LangIndependentGroupId,
                info.BirthId, info.OriginalFile, info.FilterName, info.SkeletonFilesExistAndAreAvailableInProject, 
                info.MultiDocGroupId, info.ParentDocumentBirthId, info.ParentDocumentImportPath,
                info.FilterConfigName, info.ImportedAt.ToTimeStamp(), info.ExternalToolDocumentId, info.PackageId);
            // SetViewInfo receives null when the DTO has no view info, because the
            // null-conditional skips ToViewSource.
            si.SetViewInfo(info.ViewInfo?.ToViewSource());
            ((IDocInfoSkeletonFlagAccessor)si).SkeletonFilesExistButShouldBeDownloadedFromServer = info.SkeletonFilesExistButShouldBeDownloadedFromServer;
            // The reset comes after SetViewInfo and the skeleton flag assignment, so any dirty
            // marking those setters cause is also cleared for a clean DTO. When the DTO was dirty,
            // the object keeps whatever dirty state construction and these setters left.
            if (!info.Dirty)
            {
                si.ResetDirty();
            }
            return si;
        }

        /// <summary>
        /// Besides plain copies and timestamp conversions, the change-tracking settings are
        /// flattened into a dictionary. It has one entry per role in
        /// ChangeTrackingDocumentSettings.EnabledStateRoles, each holding that role's
        /// GetChangeTrackingEnabledStateForRole result mapped to the DTO enum. ToDictionary throws
        /// if the role list yields the same key twice.
        /// </summary>
        public static DocumentDynamicInfoDto ToDto(this DocumentDynamicInfo info)
        {
            return new DocumentDynamicInfoDto
            {
                DocumentName = info.DocumentName,
                LQAModelLastChangedTimeStamp = info.LQAModelLastChangedTimeStamp.ToDto(),
                CurrentSegmentIndex = info.CurrentSegmentIndex,
                Dirty = info.Dirty,
                IsQuickSynchPossible = info.IsQuickSynchPossible,
                ExportPath = info.ExportPath,
                LastSaved = info.LastSaved.ToDto(),
                LastSplitJoin = info.LastSplitJoin.ToDto(),
                LocalCopyHasPendingChanges = info.LocalCopyHasPendingChanges,
                MajorVersion = info.MajorVersion,
                MinorVersion = info.MinorVersion,
                NoSplitJoin = info.NoSplitJoin,
                ServerLastSplitJoinTimeStamp = info.ServerLastSplitJoinTimeStamp.ToDto(),
                SynchronizationInProgress = info.SynchronizationInProgress,
                ChangeTrackingEnabledStates = new ChangeTrackingDocumentSettingsDto()
                {
                    Settings = ChangeTrackingDocumentSettings.EnabledStateRoles.ToDictionary
                        (x => x, x => info.GetChangeTrackingEnabledStateForRole(x).ToDto())
                }
            };
        }

        /// <summary>
        /// The name and the change-tracking settings are constructor arguments, and the other plain
        /// values go through the initializer. The four timestamps are then assigned through
        /// IDocumentDynamicInfoStorageService and IDocumentDynamicInfoServerSync.
        /// ChangeTrackingEnabledStates must be non-null and must hold every key that
        /// ToChangeTrackingDocumentSettings reads.
        /// </summary>
        public static DocumentDynamicInfo ToDocumentDynamicInfo(this DocumentDynamicInfoDto info)
        {
            var di = new DocumentDynamicInfo(info.DocumentName, info.ChangeTrackingEnabledStates.ToChangeTrackingDocumentSettings()) {
                CurrentSegmentIndex = info.CurrentSegmentIndex,
                ExportPath = info.ExportPath,
                IsQuickSynchPossible = info.IsQuickSynchPossible,
                LocalCopyHasPendingChanges = info.LocalCopyHasPendingChanges,
                MajorVersion = info.MajorVersion,
                MinorVersion = info.MinorVersion,
                SynchronizationInProgress = info.SynchronizationInProgress,
                NoSplitJoin = info.NoSplitJoin,
            };
            ((IDocumentDynamicInfoStorageService)di).LastSaved = info.LastSaved.ToTimeStamp();
            ((IDocumentDynamicInfoStorageService)di).LastSplitJoin = info.LastSplitJoin.ToTimeStamp();
            ((IDocumentDynamicInfoServerSync)di).LQAModelLastChangedTimeStamp = info.LQAModelLastChangedTimeStamp.ToTimeStamp();
            ((IDocumentDynamicInfoServerSync)di).ServerLastSplitJoinTimeStamp = info.ServerLastSplitJoinTimeStamp.ToTimeStamp();
            // This stays below every assignment so that, for a clean DTO, any dirty marking by the
            // interface setters above is cleared as well. A dirty DTO skips the reset.
            if (!info.Dirty)
            {
                di.ResetDirty();
            }
            return di;
        }

        /// <summary>
        /// A flat field-for-field copy. It includes Dirty, which the reverse conversion uses to
        /// decide whether to reset.
        /// </summary>
        public static SegmentCountsDto ToDto(this SegmentCounts counts)
        {
            return new SegmentCountsDto
            {
                CharsAll = counts.CharsAll,
                SegmentsAll = counts.SegmentsAll,
                WordsAll = counts.WordsAll,
                CharsConfirmed = counts.CharsConfirmed,
                CharsLocked = counts.CharsLocked,
                CharsProofread = counts.CharsProofread,
                CharsReviewer1Confirmed = counts.CharsReviewer1Confirmed,
                SegmentsConfirmed = counts.SegmentsConfirmed,
                SegmentsEdited = counts.SegmentsEdited,
                SegmentsEmpty = counts.SegmentsEmpty,
                SegmentsLocked = counts.SegmentsLocked,
                SegmentsProofread = counts.SegmentsProofread,
                SegmentsRejected = counts.SegmentsRejected,
                SegmentsReviewer1Confirmed = counts.SegmentsReviewer1Confirmed,
                WordsConfirmed = counts.WordsConfirmed,
                WordsLocked = counts.WordsLocked,
                WordsProofread = counts.WordsProofread,
                WordsReviewer1Confirmed = counts.WordsReviewer1Confirmed,
                SegmentsPreTranslated = counts.SegmentsPreTranslated,
                SegmentsFragmentAssembledAndMTTranslated = counts.SegmentsFragmentAssembledAndMTTranslated,
                SegmentsMTTranslated = counts.SegmentsMTTranslated, 
                Dirty = counts.Dirty
            };
        }

        /// <summary>
        /// The constructor takes twenty-one counts positionally, grouped its own way: confirmed,
        /// proofread and all triples, then empty, pre-translated, fragment-assembled, edited and
        /// rejected, then the locked and reviewer-1 triples, and finally SegmentsMTTranslated. This
        /// is not the DTO's order. Swapping two arguments of the same type still compiles but
        /// silently exchanges the counts.
        /// </summary>
        public static SegmentCounts ToSegmentCounts(this SegmentCountsDto counts)
        {
            var sc = new SegmentCounts(counts.SegmentsConfirmed, counts.WordsConfirmed, counts.CharsConfirmed, 
                counts.SegmentsProofread, counts.WordsProofread, counts.CharsProofread, 
                counts.SegmentsAll, counts.WordsAll, counts.CharsAll, 
                counts.SegmentsEmpty, counts.SegmentsPreTranslated, counts.SegmentsFragmentAssembledAndMTTranslated,
                counts.SegmentsEdited, counts.SegmentsRejected, counts.SegmentsLocked, counts.WordsLocked, counts.CharsLocked, 
                counts.SegmentsReviewer1Confirmed, counts.WordsReviewer1Confirmed, counts.CharsReviewer1Confirmed, counts.SegmentsMTTranslated);
            // Dirty is not a constructor argument, so a clean DTO is reproduced by resetting after
            // construction.
            if (!counts.Dirty)
                sc.ResetDirty();
            return sc;
        }

        /// <summary>
        /// Comments must be non-null because Select is called on it directly. ServerTimeStamp is
        /// read through IDocumentCommentsStorage and may be null, which gives a null DTO timestamp.
        /// </summary>
        public static DocumentCommentsDto ToDto(this DocumentComments comms)
        {
            return new DocumentCommentsDto
            {
                Comments = comms.Comments.Select(ToDto).ToList(),
                Dirty = comms.Dirty,
                ServerTimeStamp = ((IDocumentCommentsStorage)comms).ServerTimeStamp.ToDto()
            };
        }

        /// <summary>
        /// The comments reach the constructor as a lazy projection, so ToComment runs only when the
        /// constructor or later code enumerates it. The server timestamp is set through the storage
        /// interface before the dirty check.
        /// </summary>
        public static DocumentComments ToDocumentComments(this DocumentCommentsDto comms)
        {
            var dc = new DocumentComments(comms.Comments.Select(ToComment));
            ((IDocumentCommentsStorage)dc).ServerTimeStamp = comms.ServerTimeStamp.ToTimeStamp();
            // Here ResetDirty is called through IDocumentCommentsStorage, while the other types in
            // this class call it on the object directly.
            if (!comms.Dirty)
            {
                ((IDocumentCommentsStorage)dc).ResetDirty();
            }
            return dc;
        }

        /// <summary>
        /// Instructions and Transcript are converted to segment DTOs, and the domain Status goes to
        /// the DTO property ImageDocumentStatus. The two local-copy flags and the two server
        /// timestamps are read through IDocumentImageInfoStorage, and a null timestamp gives a null
        /// DTO timestamp.
        /// </summary>
        public static ImageDocumentInfoDto ToDto(this ImageDocumentInfo info)
        {
            return new ImageDocumentInfoDto()
            {
                DirtyImageProperties = info.DirtyImageProperties,
                DirtyLocalizedImage = info.DirtyLocalizedImage,
                Instructions = info.Instructions.ToDto(),
                Transcript = info.Transcript.ToDto(),
                Locked = info.Locked,
                ImageDocumentStatus = info.Status,
                SourceFileHash = info.SourceFileHash.ToArray(),

                LocalizedImageFileName = info.LocalizedImageFileName,
                LocalCopyChangedLocalizedImageFile = ((IDocumentImageInfoStorage)info).LocalCopyChangedLocalizedImageFile,
                LocalCopyChangedImageProperties = ((IDocumentImageInfoStorage)info).LocalCopyChangedImageProperties,

                LocalizedImageFileServerTimestamp = ((IDocumentImageInfoStorage)info).LocalizedImageFileServerTimestamp.ToDto(),
                ImagePropertiesServerTimestamp = ((IDocumentImageInfoStorage)info).ImagePropertiesServerTimestamp.ToDto()
            };
        }

        /// <summary>
        /// SourceFileHash is the only constructor argument. Everything else is set by the
        /// initializer or afterwards through IDocumentImageInfoStorage, and either timestamp may
        /// come back null.
        /// </summary>
        public static ImageDocumentInfo ToImageDocumentInfo(this ImageDocumentInfoDto info)
        {
            var res = new ImageDocumentInfo(info.SourceFileHash)
            {
                Instructions = info.Instructions.ToSegment(),
                Transcript = info.Transcript.ToSegment(),
                Status = info.ImageDocumentStatus,
                LocalizedImageFileName = info.LocalizedImageFileName,
                Locked = info.Locked
            };
            ((IDocumentImageInfoStorage)res).LocalCopyChangedLocalizedImageFile = info.LocalCopyChangedLocalizedImageFile;
            ((IDocumentImageInfoStorage)res).LocalCopyChangedImageProperties = info.LocalCopyChangedImageProperties;
            ((IDocumentImageInfoStorage)res).LocalizedImageFileServerTimestamp = info.LocalizedImageFileServerTimestamp.ToTimeStamp();
            ((IDocumentImageInfoStorage)res).ImagePropertiesServerTimestamp = info.ImagePropertiesServerTimestamp.ToTimeStamp();

            // One reset covers both dirty flags, so it happens only when neither flag was set in
            // the DTO. If just one flag was dirty, nothing is reset, and the other flag keeps the
            // state left by construction and the setters.
            if (!info.DirtyLocalizedImage && !info.DirtyImageProperties)
            {
                res.ResetDirty();
            }

            return res;
        }

        /// <summary>
        /// Each of the three parts has its own overload. PTAVectors uses the
        /// PostTranslationAnalysisVectors overload, which writes the same AnalysisVectorsDto shape.
        /// </summary>
        public static DocumentAnalyzedSizeDto ToDto(this DocumentAnalyzedSize size)
        {
            return new DocumentAnalyzedSizeDto
            {
                WeightedCounts = size.WeightedCounts.ToDto(),
                AnalysisVectors = size.AnalysisVectors.ToDto(),
                PTAVectors = size.PTAVectors.ToDto()
            };
        }

        /// <summary>
        /// The same AnalysisVectorsDto type is read with two different converters, once as analysis
        /// vectors and once as post-translation vectors.
        /// </summary>
        public static DocumentAnalyzedSize ToDocumentAnalyzedSize(this DocumentAnalyzedSizeDto size)
        {
            return new DocumentAnalyzedSize(size.WeightedCounts.ToWeightedCounts(), 
                size.AnalysisVectors.ToAnalysisVectors(), size.PTAVectors.ToPostTranslationAnalysisVectors());
        }

        /// <summary>
        /// MemberDocuments and the row origins are materialized into lists, and the containment
        /// flag is copied as it is.
        /// </summary>
        public static ViewSourceDto ToDto(this ViewSource src)
        {
            return new ViewSourceDto
            {
                MemberDocuments = src.MemberDocuments.ToList(),
                RowSourceInfos = src.RowSourceInfos.Select(ToDto).ToList(),
                ContainsAllRowsOfMemberDocuments = src.ContainsAllRowsOfMemberDocuments
            };
        }

        /// <summary>
        /// MemberDocuments is passed on directly, while the row origins are projected and
        /// materialized with ToList before they reach the constructor.
        /// </summary>
        public static ViewSource ToViewSource(this ViewSourceDto src)
        {
            return new ViewSource(src.MemberDocuments, src.RowSourceInfos.Select(ToRowOrigin).ToList(), src.ContainsAllRowsOfMemberDocuments);
        }

        /// <summary>
        /// Null maps to null in both timestamp directions. That is what lets the optional
        /// timestamps throughout this class pass through without explicit checks.
        /// </summary>
        public static TimeStampDto ToDto(this TimeStamp time)
        {
            return (time != null) ? new TimeStampDto { Time = time.Time } : null;
        }

        /// <summary>
        /// A non-null DTO is rebuilt from its Time value alone.
        /// </summary>
        public static TimeStamp ToTimeStamp(this TimeStampDto time)
        {
            return time == null ? null : new TimeStamp(time.Time);
        }

        /// <summary>
        /// Copies the document index and row index unchanged.
        /// </summary>
        public static RowOriginDto ToDto(this RowOrigin origin)
        {
            return new RowOriginDto
            {
                DocumentIndex = origin.DocumentIndex,
                RowIndex = origin.RowIndex
            };
        }

        /// <summary>
        /// Constructor order is document index, then row index.
        /// </summary>
        public static RowOrigin ToRowOrigin(this RowOriginDto origin)
        {
            return new RowOrigin(origin.DocumentIndex, origin.RowIndex);
        }

        /// <summary>
        /// AppliesTo and Origin go through the by-name mappers further down, so a value not listed
        /// there throws ArgumentOutOfRangeException. CreationTime may be null and stays null.
        /// </summary>
        public static CommentDto ToDto(this Comment comm)
        {
            return new CommentDto
            {
                AppliesTo = comm.AppliesTo.ToDto(),
                Category = comm.Category,
                CommentID = comm.CommentID,
                CreationTime = comm.CreationTime.ToDto(),
                CreatorUser = comm.CreatorUser,
                IsDeleted = comm.IsDeleted,
                Origin = comm.Origin.ToDto(),
                Text = comm.Text
            };
        }

        /// <summary>
        /// The constructor takes ID, text, creator, creation time, category, applies-to, origin and
        /// deleted flag, positionally in that order.
        /// </summary>
        public static Comment ToComment(this CommentDto comm)
        {
            return new Comment(comm.CommentID, comm.Text, comm.CreatorUser, comm.CreationTime.ToTimeStamp(), comm.Category, comm.AppliesTo.ToCommentAppliesTo(), comm.Origin.ToCommentOrigin(), comm.IsDeleted);
        }

        /// <summary>
        /// Builds a fresh converter chain on each call. A single TagConverter instance is handed to
        /// both the SymbolConverter and the SegmentDtoConverter, so the segment converter and its
        /// symbol converter use the same tag converter.
        /// </summary>
        private static Networking.Common.Models.Segments.SegmentDto ToDto(Segment segment)
        {
            var tagConverter = new TagConverter();
            var symbolConverter = new SymbolConverter(tagConverter);
            var segmentDtoConverter = new SegmentDtoConverter(tagConverter, symbolConverter);
            return segmentDtoConverter.ToDto(segment);
        }

        /// <summary>
        /// Builds the same chain as the forward helper but calls FromDto. Nothing is cached between
        /// calls.
        /// </summary>
        private static Segment ToSegment(SegmentDto segment)
        {
            var tagConverter = new TagConverter();
            var symbolConverter = new SymbolConverter(tagConverter);
            var segmentDtoConverter = new SegmentDtoConverter(tagConverter, symbolConverter);
            return segmentDtoConverter.FromDto(segment);
        }

        /// <summary>
        /// All four fields are copied whatever the value of CountsAvailable.
        /// </summary>
        public static WeightedCountsDto ToDto(this WeightedCounts counts)
        {
            return new WeightedCountsDto
            {
                ReportID = counts.ReportID,
                Words = counts.Words,
                Chars = counts.Chars,
                CountsAvailable = counts.CountsAvailable
            };
        }

        /// <summary>
        /// When the DTO says counts are unavailable, WeightedCounts.NotAvailable is returned and
        /// Words, Chars and ReportID are never read. Otherwise the constructor takes words, chars
        /// and report ID, in that order.
        /// </summary>
        public static WeightedCounts ToWeightedCounts(this WeightedCountsDto counts)
        {
            if (!counts.CountsAvailable)
                return WeightedCounts.NotAvailable;

            return new WeightedCounts(counts.Words, counts.Chars, counts.ReportID);
        }

        /// <summary>
        /// The Chars and Words vectors are converted by the vector overload and must be non-null.
        /// ReportID, VectorsAvailable and IsPinned are copied.
        /// </summary>
        public static AnalysisVectorsDto ToDto(this AnalysisVectors vectors)
        {
            return new AnalysisVectorsDto
            {
                Chars = vectors.Chars.ToDto(),
                Words = vectors.Words.ToDto(),
                ReportID = vectors.ReportID,
                VectorsAvailable = vectors.VectorsAvailable,
                IsPinned = vectors.IsPinned
            };
        }
        
        /// <summary>
        /// An unavailable DTO returns AnalysisVectors.NotAvailable and its vectors are never read.
        /// Otherwise the constructor takes words before chars, the reverse of the initializer order
        /// above, followed by the report ID and the pinned flag.
        /// </summary>
        public static AnalysisVectors ToAnalysisVectors(this AnalysisVectorsDto vectors)
        {
            if (!vectors.VectorsAvailable)
                return AnalysisVectors.NotAvailable;

            return new AnalysisVectors(vectors.Words.ToDocumentAnalysisVector(), vectors.Chars.ToDocumentAnalysisVector(), vectors.ReportID, vectors.IsPinned);
        }

        /// <summary>
        /// Writes the same DTO type as the AnalysisVectors overload but never sets IsPinned, so
        /// that property keeps its default value.
        /// </summary>
        public static AnalysisVectorsDto ToDto(this PostTranslationAnalysisVectors vectors)
        {
            return new AnalysisVectorsDto
            {
                Chars = vectors.Chars.ToDto(),
                Words = vectors.Words.ToDto(),
                ReportID = vectors.ReportID,
                VectorsAvailable = vectors.VectorsAvailable
            };
        }
        
        /// <summary>
        /// Mirrors ToAnalysisVectors, except that IsPinned is not read, because the
        /// post-translation constructor takes only words, chars and report ID.
        /// </summary>
        public static PostTranslationAnalysisVectors ToPostTranslationAnalysisVectors(this AnalysisVectorsDto vectors)
        {
            if (!vectors.VectorsAvailable)
                return PostTranslationAnalysisVectors.NotAvailable;

            return new PostTranslationAnalysisVectors(vectors.Words.ToDocumentAnalysisVector(), vectors.Chars.ToDocumentAnalysisVector(), vectors.ReportID);
        }

        /// <summary>
        /// A straight copy of the nine Match, Repetition, XTranslated and NoMatch counts.
        /// </summary>
        public static AnalysisVectorDto ToDto(this DocumentAnalysisVector vec)
        {
            return new AnalysisVectorDto
            {
                Match100 = vec.Match100,
                Match101 = vec.Match101,
                Match5074 = vec.Match5074,
                Match7584 = vec.Match7584,
                Match8594 = vec.Match8594,
                Match9599 = vec.Match9599,
                Repetition = vec.Repetition,
                XTranslated = vec.XTranslated,
                NoMatch = vec.NoMatch
            };
        }
        
        /// <summary>
        /// The constructor order is XTranslated, Match101, Repetition, Match100, Match9599,
        /// Match8594, Match7584, Match5074, NoMatch, which differs from the DTO initializer order.
        /// If two of these arguments share a type, the compiler would not catch a swap.
        /// </summary>
        public static DocumentAnalysisVector ToDocumentAnalysisVector(this AnalysisVectorDto vec)
        {
            return new DocumentAnalysisVector(
                vec.XTranslated,
                vec.Match101,
                vec.Repetition,
                vec.Match100,
                vec.Match9599,
                vec.Match8594,
                vec.Match7584,
                vec.Match5074,
                vec.NoMatch);
        }

        /// <summary>
        /// A null collection gives a DTO with null DocumentAssignments. Each assignment is
        /// dispatched on its concrete type by the DocumentAssignmentInfo overload.
        /// </summary>
        public static DocumentAssignmentInfoCollectionDto ToDto(this DocumentAssignmentInfoCollection2 infos)
        {
            return new DocumentAssignmentInfoCollectionDto
            {
                DocumentAssignments = infos?.Select(ToDto).ToArray()
            };
        }

        /// <summary>
        /// infos itself must be non-null, while a null DocumentAssignments array becomes a null
        /// argument to the collection constructor.
        /// </summary>
        public static DocumentAssignmentInfoCollection2 ToDocumentAssignmentInfoCollection2(
            this DocumentAssignmentInfoCollectionDto infos)
        {
            return new DocumentAssignmentInfoCollection2(infos.DocumentAssignments?.Select(ToDocumentAssignmentInfo).ToArray());
        }

        /// <summary>
        /// The collection is enumerated directly, so its own enumeration decides which tasks reach
        /// the DTO. The open-workflow flag is copied alongside them.
        /// </summary>
        public static SubvendorTaskCollectionDto ToDto(this SubvendorTaskCollection tasks)
        {
            return new SubvendorTaskCollectionDto
            {
                IsOpenSubvendorWorkflow = tasks.IsOpenSubvendorWorkflow,
                Tasks = tasks.Select(ToDto).ToArray()
            };
        }

        /// <summary>
        /// In an open subvendor workflow only the first task's role and deadline are used, so Tasks
        /// must be non-null and non-empty or the indexing throws, and any later tasks are not read.
        /// Otherwise a null Tasks array yields an empty collection, and a non-null one is converted
        /// task by task.
        /// </summary>
        public static SubvendorTaskCollection ToSubvendorTaskCollection(this SubvendorTaskCollectionDto tasks)
        {
            if (tasks.IsOpenSubvendorWorkflow)
                return new SubvendorTaskCollection(tasks.Tasks[0].Role, tasks.Tasks[0].Deadline.ToTimeStamp());
            else
            {
                return (tasks.Tasks != null) ? new SubvendorTaskCollection(tasks.Tasks.Select(ToSubvendorTask)) : new SubvendorTaskCollection();
            }
        }

        /// <summary>
        /// A null Deadline stays null in the DTO.
        /// </summary>
        public static SubvendorTaskDto ToDto(this SubvendorTask task)
        {
            return new SubvendorTaskDto
            {
                Role = task.Role,
                Deadline = task.Deadline.ToDto()
            };
        }

        /// <summary>
        /// Role and deadline go to the constructor in that order.
        /// </summary>
        public static SubvendorTask ToSubvendorTask(this SubvendorTaskDto task)
        {
            return new SubvendorTask(task.Role, task.Deadline.ToTimeStamp());
        }

        /// <summary>
        /// Dispatches on the runtime type with type patterns, tested top to bottom, and the first
        /// match wins. A null info matches no type pattern and falls to default, so null and any
        /// unlisted subtype both throw ArgumentOutOfRangeException. Each DTO repeats RoleId,
        /// Deadline and IcrConfigId and adds the fields of its own kind.
        /// </summary>
        public static DocumentAssignmentInfoDto ToDto(this DocumentAssignmentInfo info)
        {
            switch (info)
            {
                case NoUserAssignmentInfo noUserAssignmentInfo:
                    return new NoUserAssignmentInfoDto
                    {
                        RoleId = noUserAssignmentInfo.RoleId,
                        Deadline = noUserAssignmentInfo.Deadline,
                        IcrConfigId = noUserAssignmentInfo.IcrConfigId
                    };

                // The domain AssignedUser becomes the DTO's User. BiddingUsers must be non-null
                // for Select, and the bidding status goes through the by-name mapper.
                case BiddingDocumentAssignmentDetailsInfo biddingDetailsInfo:
                    return new BiddingDocumentAssignmentDetailsInfoDto
                    {
                        RoleId = biddingDetailsInfo.RoleId,
                        Deadline = biddingDetailsInfo.Deadline,
                        IcrConfigId = biddingDetailsInfo.IcrConfigId,
                        BiddingGuid = biddingDetailsInfo.BiddingGuid,
                        BiddingDeadline = biddingDetailsInfo.BiddingDeadline,
                        BiddingStatus = biddingDetailsInfo.BiddingStatus.ToDto(),
                        BiddingUsers = biddingDetailsInfo.BiddingUsers.Select(ToDto).ToArray(),
                        User = biddingDetailsInfo.AssignedUser.ToDto()
                    };

                // UserGuids is assigned as it is, while Users is converted element by element and
                // must be non-null.
                case ChaotsourcingDocumentAssignmentDetailsInfo chaotsourcingInfo:
                    return new ChaotsourcingDocumentAssignmentDetailsInfoDto
                    {
                        RoleId = chaotsourcingInfo.RoleId,
                        Deadline = chaotsourcingInfo.Deadline,
                        IcrConfigId = chaotsourcingInfo.IcrConfigId,
                        UserGuids = chaotsourcingInfo.UserGuids,
                        Users = chaotsourcingInfo.Users.Select(ToDto).ToArray(),
                    };

                case SingleUserRoleAssignmentDetailsInfo singleUserInfo:
                    return new SingleUserRoleAssignmentDetailsInfoDto
                    {
                        RoleId = singleUserInfo.RoleId,
                        Deadline = singleUserInfo.Deadline,
                        IcrConfigId = singleUserInfo.IcrConfigId,
                        User = singleUserInfo.User.ToDto()
                    };

                // The group is converted by the GroupHeaderInfo overload and must be non-null.
                case SubvendorAssignmentDetailsInfo subvendorInfo:
                    return new SubvendorAssignmentDetailsInfoDto()
                    {
                        RoleId = subvendorInfo.RoleId,
                        Deadline = subvendorInfo.Deadline,
                        IcrConfigId = subvendorInfo.IcrConfigId,
                        Group = subvendorInfo.Group.ToDto()
                    };

                default:
                    throw new ArgumentOutOfRangeException(nameof(info), info, null);
            }
        }

        /// <summary>
        /// The reverse dispatch follows the same rules: first match wins, and null or an unknown
        /// DTO subtype throws. Deadline is assigned without conversion in every branch, both here
        /// and in the forward direction.
        /// </summary>
        public static DocumentAssignmentInfo ToDocumentAssignmentInfo(this DocumentAssignmentInfoDto info)
        {
            switch (info)
            {
                case NoUserAssignmentInfoDto noUserAssignmentInfo:
                    return new NoUserAssignmentInfo
                    {
                        RoleId = noUserAssignmentInfo.RoleId,
                        Deadline = noUserAssignmentInfo.Deadline,
                        IcrConfigId = noUserAssignmentInfo.IcrConfigId
                    };

                // The DTO's User becomes AssignedUser. It must be non-null because
                // ToUserHeaderInfo reads its members.
                case BiddingDocumentAssignmentDetailsInfoDto biddingDetailsInfo:
                    return new BiddingDocumentAssignmentDetailsInfo
                    {
                        RoleId = biddingDetailsInfo.RoleId,
                        Deadline = biddingDetailsInfo.Deadline,
                        IcrConfigId = biddingDetailsInfo.IcrConfigId,
                        BiddingGuid = biddingDetailsInfo.BiddingGuid,
                        BiddingDeadline = biddingDetailsInfo.BiddingDeadline,
                        BiddingStatus = biddingDetailsInfo.BiddingStatus.ToBiddingStatus(),
                        BiddingUsers = biddingDetailsInfo.BiddingUsers.Select(ToBiddingUser).ToArray(),
                        AssignedUser = biddingDetailsInfo.User.ToUserHeaderInfo()
                    };

                case ChaotsourcingDocumentAssignmentDetailsInfoDto chaotsourcingInfo:
                    return new ChaotsourcingDocumentAssignmentDetailsInfo()
                    {
                        RoleId = chaotsourcingInfo.RoleId,
                        Deadline = chaotsourcingInfo.Deadline,
                        IcrConfigId = chaotsourcingInfo.IcrConfigId,
                        UserGuids = chaotsourcingInfo.UserGuids,
                        Users = chaotsourcingInfo.Users.Select(ToUserHeaderInfo).ToArray()
                    };

                case SingleUserRoleAssignmentDetailsInfoDto singleUserInfo:
                    return new SingleUserRoleAssignmentDetailsInfo()
                    {
                        RoleId = singleUserInfo.RoleId,
                        Deadline = singleUserInfo.Deadline,
                        IcrConfigId = singleUserInfo.IcrConfigId,
                        User = singleUserInfo.User.ToUserHeaderInfo()
                    };

                // Role, deadline and group are constructor arguments for this kind, so only
                // IcrConfigId is left for the initializer.
                case SubvendorAssignmentDetailsInfoDto subvendorInfo:
                    return new SubvendorAssignmentDetailsInfo(subvendorInfo.RoleId, subvendorInfo.Deadline, subvendorInfo.Group.ToGroupHeaderInfo())
                    {
                        IcrConfigId = subvendorInfo.IcrConfigId
                    };

                default:
                    throw new ArgumentOutOfRangeException(nameof(info), info, null);
            }
        }

        /// <summary>
        /// Copies the four user fields, and the reverse overload below rebuilds the same four.
        /// </summary>
        public static UserHeaderInfoDto ToDto(this UserHeaderInfo user)
        {
            return new UserHeaderInfoDto()
            {
                Delivered = user.Delivered,
                UserGuid = user.UserGuid,
                UserName = user.UserName,
                WorkStarted = user.WorkStarted
            };
        }

        public static UserHeaderInfo ToUserHeaderInfo(this UserHeaderInfoDto user)
        {
            return new UserHeaderInfo()
            {
                Delivered = user.Delivered,
                UserGuid = user.UserGuid,
                UserName = user.UserName,
                WorkStarted = user.WorkStarted
            };
        }

        /// <summary>
        /// Status goes through the by-name BiddingUserStatus mapper and throws for an unlisted
        /// value.
        /// </summary>
        public static BiddingUserDto ToDto(this BiddingUser user)
        {
            return new BiddingUserDto()
            {
                Status = user.Status.ToDto(),
                UserGuid = user.UserGuid
            };
        }

        public static BiddingUser ToBiddingUser(this BiddingUserDto user)
        {
            return new BiddingUser()
            {
                Status = user.Status.ToBiddingUserStatus(),
                UserGuid = user.UserGuid
            };
        }

        public static GroupHeaderInfoDto ToDto(this GroupHeaderInfo info)
        {
            return new GroupHeaderInfoDto()
            {
                Delivered = info.Delivered,
                GroupGuid = info.GroupGuid,
                GroupName = info.GroupName
            };
        }

        /// <summary>
        /// Constructor order is GUID, name, delivered flag.
        /// </summary>
        public static GroupHeaderInfo ToGroupHeaderInfo(this GroupHeaderInfoDto info)
        {
            return new GroupHeaderInfo(info.GroupGuid, info.GroupName, info.Delivered);
        }

        /// <summary>
        /// Copies the first-row, last-row and division GUIDs.
        /// </summary>
        public static DivisionStaticInfoDto ToDto(this DivisionStaticInfo info)
        {
            return new DivisionStaticInfoDto()
            {
                FirstRowGuid = info.FirstRowGuid,
                LastRowGuid = info.LastRowGuid,
                DivisionGuid = info.DivisionGuid
            };
        }

        /// <summary>
        /// Constructor order is division GUID, first row GUID, last row GUID, which differs from
        /// the DTO initializer order.
        /// </summary>
        public static DivisionStaticInfo ToDivisionStaticInfo(this DivisionStaticInfoDto info)
        {
            return new DivisionStaticInfo(info.DivisionGuid, info.FirstRowGuid, info.LastRowGuid);
        }

        public static DivisionDynamicInfoDto ToDto(this DivisionDynamicInfo info)
        {
            return new DivisionDynamicInfoDto()
            {
                Dirty = info.Dirty,
                FirstRowIndex = info.FirstRowIndex,
                LastRowIndex = info.LastRowIndex
            };
        }

        /// <summary>
        /// Only the row indexes go to the constructor, and a clean DTO is reproduced by resetting
        /// the dirty state afterwards.
        /// </summary>
        public static DivisionDynamicInfo ToDivisionDynamicInfo(this DivisionDynamicInfoDto info)
        {
            var result = new DivisionDynamicInfo(info.FirstRowIndex, info.LastRowIndex);
            if (!info.Dirty)
                result.ResetDirty();
            
            return result;
        }

        /// <summary>
        /// This pair and the enum pairs below map member by member by name, so the numeric values
        /// of the domain and DTO enums need not match. Any value without a case, such as an integer
        /// cast to the enum, reaches the throw. A member added to either enum needs a case in both
        /// directions.
        /// </summary>
        public static BiddingUserStatusDto ToDto(this BiddingUserStatus status)
        {
            switch (status)
            {
                case BiddingUserStatus.NotDecided:
                    return BiddingUserStatusDto.NotDecided;
                case BiddingUserStatus.Rejected:
                    return BiddingUserStatusDto.Rejected;
                case BiddingUserStatus.Accepted:
                    return BiddingUserStatusDto.Accepted;
                case BiddingUserStatus.NotApplicable:
                    return BiddingUserStatusDto.NotApplicable;
            }

            throw new ArgumentOutOfRangeException(nameof(status), status, null);
        }

        /// <summary>
        /// Inverse of the mapping above, covering the same four members.
        /// </summary>
        public static BiddingUserStatus ToBiddingUserStatus(this BiddingUserStatusDto status)
        {
            switch (status)
            {
                case BiddingUserStatusDto.NotDecided:
                    return BiddingUserStatus.NotDecided;
                case BiddingUserStatusDto.Rejected:
                    return BiddingUserStatus.Rejected;
                case BiddingUserStatusDto.Accepted:
                    return BiddingUserStatus.Accepted;
                case BiddingUserStatusDto.NotApplicable:
                    return BiddingUserStatus.NotApplicable;
            }

            throw new ArgumentOutOfRangeException(nameof(status), status, null);
        }

        /// <summary>
        /// Maps four states. The dynamic-info ToDto applies this mapper to the state of every role
        /// in EnabledStateRoles.
        /// </summary>
        public static ChangeTrackingEnabledStatesDto ToDto(this ChangeTrackingEnabledStates states)
        {
            switch (states)
            {
                case ChangeTrackingEnabledStates.Off:
                    return ChangeTrackingEnabledStatesDto.Off;
                case ChangeTrackingEnabledStates.On:
                    return ChangeTrackingEnabledStatesDto.On;
                case ChangeTrackingEnabledStates.AlwaysOff:
                    return ChangeTrackingEnabledStatesDto.AlwaysOff;
                case ChangeTrackingEnabledStates.AlwaysOn:
                    return ChangeTrackingEnabledStatesDto.AlwaysOn;
            }

            throw new ArgumentOutOfRangeException(nameof(states), states, null);
        }

        /// <summary>
        /// Reads exactly four entries, under keys 1000, 2000, 3000 and 4, and passes them
        /// positionally in that order. Settings must be non-null, each of these keys must be
        /// present because a missing one is not handled here, and entries under any other key are
        /// ignored. The forward direction builds the dictionary from EnabledStateRoles, so a round
        /// trip needs those roles to include these four keys.
        /// </summary>
        public static ChangeTrackingDocumentSettings ToChangeTrackingDocumentSettings(
            this ChangeTrackingDocumentSettingsDto dto)
        {
            return new ChangeTrackingDocumentSettings(
                dto.Settings[1000].ToChangeTrackingEnabledStates(),
                dto.Settings[2000].ToChangeTrackingEnabledStates(),
                dto.Settings[3000].ToChangeTrackingEnabledStates(),
                dto.Settings[4].ToChangeTrackingEnabledStates());
        }

        public static ChangeTrackingEnabledStates ToChangeTrackingEnabledStates(this ChangeTrackingEnabledStatesDto states)
        {
            switch (states)
            {
                case ChangeTrackingEnabledStatesDto.Off:
                    return ChangeTrackingEnabledStates.Off;
                case ChangeTrackingEnabledStatesDto.On:
                    return ChangeTrackingEnabledStates.On;
                case ChangeTrackingEnabledStatesDto.AlwaysOff:
                    return ChangeTrackingEnabledStates.AlwaysOff;
                case ChangeTrackingEnabledStatesDto.AlwaysOn:
                    return ChangeTrackingEnabledStates.AlwaysOn;
            }

            throw new ArgumentOutOfRangeException(nameof(states), states, null);
        }

        /// <summary>
        /// Six statuses are mapped by name, and both directions throw for anything else.
        /// </summary>
        public static BiddingStatusDto ToDto(this BiddingStatus status)
        {
            switch (status)
            {
                case BiddingStatus.NotStarted:
                    return BiddingStatusDto.NotStarted;
                case BiddingStatus.Pending:
                    return BiddingStatusDto.Pending;
                case BiddingStatus.DocTaken:
                    return BiddingStatusDto.DocTaken;
                case BiddingStatus.Failed:
                    return BiddingStatusDto.Failed;
                case BiddingStatus.TimedOut:
                    return BiddingStatusDto.TimedOut;
                case BiddingStatus.NotApplicable:
                    return BiddingStatusDto.NotApplicable;
            }

            throw new ArgumentOutOfRangeException(nameof(status), status, null);
        }

        public static BiddingStatus ToBiddingStatus(this BiddingStatusDto status)
        {
            switch (status)
            {
                case BiddingStatusDto.NotStarted:
                    return BiddingStatus.NotStarted;
                case BiddingStatusDto.Pending:
                    return BiddingStatus.Pending;
                case BiddingStatusDto.DocTaken:
                    return BiddingStatus.DocTaken;
                case BiddingStatusDto.Failed:
                    return BiddingStatus.Failed;
                case BiddingStatusDto.TimedOut:
                    return BiddingStatus.TimedOut;
                case BiddingStatusDto.NotApplicable:
                    return BiddingStatus.NotApplicable;
            }

            throw new ArgumentOutOfRangeException(nameof(status), status, null);
        }

        /// <summary>
        /// Six comment targets are mapped by name in both directions, and an unlisted value throws.
        /// </summary>
        public static CommentAppliesToDto ToDto(this CommentAppliesTo cat)
        {
            switch (cat)
            {
                case CommentAppliesTo.Document:
                    return CommentAppliesToDto.Document;
                case CommentAppliesTo.Row:
                    return CommentAppliesToDto.Row;
                case CommentAppliesTo.Source:
                    return CommentAppliesToDto.Source;
                case CommentAppliesTo.Target:
                    return CommentAppliesToDto.Target;
                case CommentAppliesTo.SourceRange:
                    return CommentAppliesToDto.SourceRange;
                case CommentAppliesTo.TargetRange:
                    return CommentAppliesToDto.TargetRange;
            }

            throw new ArgumentOutOfRangeException(nameof(cat), cat, null);
        }

        public static CommentAppliesTo ToCommentAppliesTo(this CommentAppliesToDto cat)
        {
            switch (cat)
            {
                case CommentAppliesToDto.Document:
                    return CommentAppliesTo.Document;
                case CommentAppliesToDto.Row:
                    return CommentAppliesTo.Row;
                case CommentAppliesToDto.Source:
                    return CommentAppliesTo.Source;
                case CommentAppliesToDto.Target:
                    return CommentAppliesTo.Target;
                case CommentAppliesToDto.SourceRange:
                    return CommentAppliesTo.SourceRange;
                case CommentAppliesToDto.TargetRange:
                    return CommentAppliesTo.TargetRange;
            }

            throw new ArgumentOutOfRangeException(nameof(cat), cat, null);
        }

        /// <summary>
        /// Three origins are mapped by name, and an unlisted value throws in both directions.
        /// </summary>
        public static CommentOriginDto ToDto(this CommentOrigin origin)
        {
            switch (origin)
            {
                case CommentOrigin.SourceFile:
                    return CommentOriginDto.SourceFile;
                case CommentOrigin.User:
                    return CommentOriginDto.User;
                case CommentOrigin.Legacy:
                    return CommentOriginDto.Legacy;
            }

            throw new ArgumentOutOfRangeException(nameof(origin), origin, null);
        }

        public static CommentOrigin ToCommentOrigin(this CommentOriginDto origin)
        {
            switch (origin)
            {
                case CommentOriginDto.SourceFile:
                    return CommentOrigin.SourceFile;
                case CommentOriginDto.User:
                    return CommentOrigin.User;
                case CommentOriginDto.Legacy:
                    return CommentOrigin.Legacy;
            }

            throw new ArgumentOutOfRangeException(nameof(origin), origin, null);
        }

    }
}
