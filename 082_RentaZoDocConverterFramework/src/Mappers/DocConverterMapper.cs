/*
 * Converts framework task and option objects into their DTO counterparts as extension methods.
 * Each method returns null for null input and otherwise copies members one to one, so
 * reference-typed values such as lists, arrays and the import options are shared with the source
 * rather than duplicated. Members that the import and segmentation DTOs mark JsonIgnore are copied
 * here as objects, while their string or DTO forms are left empty. Those forms come from each
 * DTO's SetNonMappedFields, which the caller runs after mapping.
 */
using RentaZo.DocConverterFramework.DTO;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.TranslationEnvironment.SegmentationRules;

namespace RentaZo.DocConverterFramework.Mappers
{
    /// <summary>
    /// Conversion of original objects to DTO objects.
    /// </summary>
    public static class DocConverterMapper
    {
        /// <summary>
        /// Copies nine export task members by plain assignment, with no conversion to strings or
        /// nested DTOs.
        /// </summary>
        public static ExportTaskDTO ToExportTaskDto(this ExportTask source)
        {
            if (source is null)
                return null;

            return new ExportTaskDTO
            {
                FilterName = source.FilterName,
                TargetPath = source.TargetPath,
                SkeletonDir = source.SkeletonDir,
                DocumentExportInfo = source.DocumentExportInfo,
                SourceExportMode = source.SourceExportMode,
                Status = source.Status,
                ExportError = source.ExportError,
                TagDefinition = source.TagDefinition,
                UnfinishedDocumentOptions = source.UnfinishedDocumentOptions
            };
        }

        /// <summary>
        /// The result holds ImportOptions, EmbeddedObjects and DocumentLQAModel as objects, but
        /// ImportOptionsDto, EmbeddedObjectsDto, DocumentLQAModelString and OptionAspects are still
        /// null. ImportTaskDTO.SetNonMappedFields has to follow, and it reads the ImportOptions set
        /// here.
        /// </summary>
        public static ImportTaskDTO ToImportTaskDto(this ImportTask source)
        {
            // A null task maps to null rather than throwing, so callers can map optional values
            // without their own checks.
            if (source is null)
                return null;

            // EmbeddedObjects is copied as the same array reference; EmbeddedObjectsDto, the form
            // that reaches JSON, is supplied separately through SetNonMappedFields.
            return new ImportTaskDTO
            {
                ImportOptions = source.ImportOptions,
                StorageFolder = source.StorageFolder,
                PreviewStorageFolder = source.PreviewStorageFolder,
                TempWorkingDirFolder = source.TempWorkingDirFolder,
                Content = source.Content,
                Status = source.Status,
                CommonStorageFolder = source.CommonStorageFolder,
                ImportError = source.ImportError,
                KnownProblem = source.KnownProblem,
                KnownProblemLangMismatchDocSourceLang = source.KnownProblemLangMismatchDocSourceLang,
                KnownProblemLangMismatchDocTargetLang = source.KnownProblemLangMismatchDocTargetLang,
                PreviewStatus = source.PreviewStatus,
                MultiDocGroupId = source.MultiDocGroupId,
                LangIndependentGroupId = source.LangIndependentGroupId,
                SourceLangCode = source.SourceLangCode,
                IsLocalProjectTranslationDocImport = source.IsLocalProjectTranslationDocImport,
                Report = source.Report,
                EmbeddedObjects = source.EmbeddedObjects,
                EmbeddedObjectPathGuard = source.EmbeddedObjectPathGuard,
                IsEmbeddedObjectsImportTask = source.IsEmbeddedObjectsImportTask,
                DetectedSourceLanguage = source.DetectedSourceLanguage,
                DetectedTargetLanguages = source.DetectedTargetLanguages,
                DocumentLevelComments = source.DocumentLevelComments,
                HasSkeleton = source.HasSkeleton,
                HasPreview = source.HasPreview,
                FilterName = source.FilterName,
                NoSplitJoinForWholeDocument = source.NoSplitJoinForWholeDocument,
                TagDefinition = source.TagDefinition,
                DocumentLQAModel = source.DocumentLQAModel,
                ExternalPreviewInfo = source.ExternalPreviewInfo,
                OriginalPathWithoutVersion = source.OriginalPathWithoutVersion
            };
        }

        /// <summary>
        /// Copies all 27 properties of ImportOptionsDTO. Its two string fields stay null until
        /// ImportOptionsDTO.SetNonMappedFields serializes ImportConfig and ImportMetaData, which
        /// are JsonIgnore and otherwise would not reach JSON.
        /// </summary>
        public static ImportOptionsDTO ToImportOptionsDto(this ImportOptions source)
        {
            if (source is null)
                return null;

            // TargetLangCodes is the same List instance as the source's, so changing one list
            // changes the other.
            return new ImportOptionsDTO
            {
                OriginalPath = source.OriginalPath,
                RelativePath = source.RelativePath,
                FileExtension = source.FileExtension,
                CreatePreview = source.CreatePreview,
                ImportEmbeddedObjects = source.ImportEmbeddedObjects,
                ImportEmbeddedImages = source.ImportEmbeddedImages,
                CanEmitBreakingWS = source.CanEmitBreakingWS,
                DocumentName = source.DocumentName,
                DocumentRelativePath = source.DocumentRelativePath,
                TargetLangCodes = source.TargetLangCodes,
                PossibleTargetLangs = source.PossibleTargetLangs,
                BilingualFormat = source.BilingualFormat,
                ParsedDocumentBirthId = source.ParsedDocumentBirthId,
                CreatorRentaZoVersion = source.CreatorRentaZoVersion,
                ImportConfig = source.ImportConfig,
                ImportTimeStampToStore = source.ImportTimeStampToStore,
                ReimportOptions = source.ReimportOptions,
                FilterConfigName = source.FilterConfigName,
                FilterConfigProvidedByUser = source.FilterConfigProvidedByUser,
                ImportConfigDeterminedBasedOnExamination = source.ImportConfigDeterminedBasedOnExamination,
                ImportConfigNewCreatedBasedOnExamination = source.ImportConfigNewCreatedBasedOnExamination,
                ImportConfigDeterminedByTemplate = source.ImportConfigDeterminedByTemplate,
                AutoSelectedConfigType = source.AutoSelectedConfigType,
                Skip = source.Skip,
                AdditionalFileInfo = source.AdditionalFileInfo,
                ImportMetaData = source.ImportMetaData,
                IsPartOfChainFilter = source.IsPartOfChainFilter
            };
        }

        /// <summary>
        /// Copies only the two rule objects; the strings and language codes that reach JSON are set
        /// later by SegmentationHandlerDTO.SetNonMappedFields.
        /// </summary>
        public static SegmentationHandlerDTO ToSegmentationHandlerDto(this SegmentationHandler source)
        {
            if (source is null)
                return null;

            return new SegmentationHandlerDTO
            {
                SourceSegmentationRulesData = source.SourceSegmentationRulesData,
                TargetSegmentationRulesData = source.TargetSegmentationRulesData
            };
        }
    }
}
