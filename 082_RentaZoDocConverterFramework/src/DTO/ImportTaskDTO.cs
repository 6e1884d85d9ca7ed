/*
 * Holds an import task as a record for Json.NET. The options, the embedded tasks and the LQA model
 * are marked JsonIgnore, and each is paired with a form that does serialize: ImportOptionsDto,
 * EmbeddedObjectsDto and DocumentLQAModelString. SetNonMappedFields fills those three, plus
 * OptionAspects, after the mapper has copied the remaining members.
 */
using System;
using System.Collections.Generic;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common;
using Bridarix.Utils;
using System.Xml.Serialization;
using Newtonsoft.Json;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverterFramework.DTO
{
    /// <summary>
    /// Import task is a record class that needs to be serialized and deserialized accross process boundaries.
    /// </summary>
    public class ImportTaskDTO
    {
        [JsonIgnore] // Serialized separately in Base64.
        public ImportOptions ImportOptions { get; set; }
        public ImportOptionsDTO ImportOptionsDto { get; set; }
        public string StorageFolder { get; set; }
        public string PreviewStorageFolder { get; set; }
        public string TempWorkingDir { get; set; }
        public string TempWorkingDirFolder { get; set; }
        public ImportResult Content { get; set; }
        public ImportTask.ImportStatus Status { get; set; }
        public CommonStorage CommonStorageFolder { get; set; }
        public Exception ImportError { get; set; }
        public ImportTask.KnownIssues KnownProblem { get; set; }
        public string KnownProblemLangMismatchDocSourceLang { get; set; }
        public string KnownProblemLangMismatchDocTargetLang { get; set; }
        public ImportTask.PreviewCreationStatus PreviewStatus { get; set; }
        public Guid? MultiDocGroupId { get; set; }
        public Guid LangIndependentGroupId { get; set; }
        public string SourceLangCode { get; set; }
        public bool IsLocalProjectTranslationDocImport { get; set; }
        public ImportReport Report { get; set; }

        [JsonIgnore]
        public ImportTask[] EmbeddedObjects { get; set; }
        /// <summary>
        /// Holds ImportTaskDTO values, so embedded tasks nest to any depth within the same JSON.
        /// </summary>
        public ImportTaskDTO[] EmbeddedObjectsDto { get; set; }
        public IDisposable EmbeddedObjectPathGuard { get; set; }
        public bool IsEmbeddedObjectsImportTask { get; set; } //Temporary filter converter cannot be detected based on embedded objects. This will solve the problem.
        public string DetectedSourceLanguage { get; set; }
        public string[] DetectedTargetLanguages { get; set; }
        public List<Comment> DocumentLevelComments { get; set; }
        public bool HasSkeleton { get; set; }
        public bool HasPreview { get; set; }
        public string FilterName { get; set; }
        public bool NoSplitJoinForWholeDocument { get; set; }
        public TagDefinition TagDefinition { get; set; }

        [JsonIgnore]
        public LQAModel DocumentLQAModel { get; set; }

        /// <summary>
        /// Text form of DocumentLQAModel, which is excluded from JSON; it is set only through
        /// SetNonMappedFields.
        /// </summary>
        public string DocumentLQAModelString { get; set; }

        public ExternalPreviewInfo ExternalPreviewInfo { get; set; }

        public string OriginalPathWithoutVersion { get; set; }

        /// <summary>
        /// Keyed by type, with each entry holding serialized bytes; it is filled from
        /// ImportOptions.SerializeISerializableAspects.
        /// </summary>
        public Dictionary<Type, byte[]> OptionAspects { get; set; }

        /// <summary>
        /// ImportOptions must already be set, as ToImportTaskDto sets it, because OptionAspects is
        /// read from it. The three arguments are stored as given, so the caller converts the
        /// options, embedded tasks and LQA model beforehand.
        /// </summary>
        public void SetNonMappedFields(ImportOptionsDTO importOptions, ImportTaskDTO[] embeddedObjects, string lQAModelString)
        {
            ImportOptionsDto = importOptions;
            EmbeddedObjectsDto = embeddedObjects;
            DocumentLQAModelString = lQAModelString;
            OptionAspects = ImportOptions.SerializeISerializableAspects();
        }
    }
}
