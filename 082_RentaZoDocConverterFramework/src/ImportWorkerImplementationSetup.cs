/*
 * Holds the segment matchers, import tasks and auto-populate flag of one import run, and turns
 * them into an indented JSON file and back so the run can be replayed without the source files.
 * Writing maps each task, recursing through embedded objects, to a DTO: the LQA model becomes a
 * string, segmentation rules become base64 strings, and only matchers that are SegmentationHandler
 * instances are kept. Reading parses the file as a JObject and checks the required keys. It
 * rebuilds the matchers, then restores each task's string-held fields from the raw JSON before
 * building the ImportTask, because construction reads those restored values.
 */
using System.Collections.Generic;
using System.IO;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.DTO;
using RentaZo.DocConverterFramework.Import;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.SegmentationRules;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Bridarix.Utils.Serialization;
using RentaZo.DocConverterFramework.Mappers;
using RentaZo.Common;
using System.Text;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;

namespace RentaZo.DocConverterFramework
{
    /// <summary>
    /// Stores the serialized state of the importer, so that the import can be later re-done
    /// (for debugging), without having access to the original files.
    /// </summary>
    public class ImportWorkerImplementationSetup
    {
        /// <summary>
        /// Constructs ImportWorkerImplementationSetup
        /// </summary>
        /// <param name="segmentMatchers">Dictionary of segment matches.</param>
        /// <param name="importTasks">List of import tasks.</param>
        /// <param name="autoPopulateTarget">Whether to autopopulate target.</param>
        public ImportWorkerImplementationSetup(Dictionary<string, ISegmentMatcher> segmentMatchers, List<ImportTask> importTasks,
            bool autoPopulateTarget)
        {
            // Stores the given references as they are; the dictionary and list are not copied, so
            // later changes made through them are visible here.
            SegmentMatchers = segmentMatchers;
            ImportTasks = importTasks;
            AutoPopulateTarget = autoPopulateTarget;
        }

        #region properties

        /// <summary>
        /// A dictionary of the segment matchers, mapped to the source language
        /// </summary>
        public Dictionary<string, ISegmentMatcher> SegmentMatchers { get; }

        /// <summary>
        /// Importtasks to process
        /// </summary>
        public List<ImportTask> ImportTasks { get; }

        /// <summary>
        /// whether target should be autopopulated or not
        /// </summary>
        public bool AutoPopulateTarget { get; }

        #endregion
    }

    /// <summary>
    /// Helper to serialize or deserialize ImportWorkerImplementationSetup.
    /// </summary>
    public static class ImportWorkerImplementationSetupSerializationHelper
    {
        /// <summary>
        /// Root shape of the JSON file: its property names are the exact keys that DeserializeSetup
        /// looks up, so renaming one breaks reading of files written earlier.
        /// </summary>
        private class ImportWorkerImplementationSetupDTO
        {
            public ImportWorkerImplementationSetupDTO(bool autoPopulateTarget)
            {
                // Starts with empty collections so the DTO is usable before SerializeSetup or
                // DeserializeSetup replace them.
                SegmentMatchersDto = new Dictionary<string, SegmentationHandlerDTO>();
                ImportTasksDto = new List<ImportTaskDTO>();
                AutoPopulateTarget = autoPopulateTarget;
            }

            #region Properties

            /// <summary>
            /// A dictionary of DTOs of the segment matchers that included segmentation rules strings
            /// </summary>
            public Dictionary<string, SegmentationHandlerDTO> SegmentMatchersDto { get; set; }

            /// <summary>
            /// Imporntask dtos to process
            /// </summary>
            public List<ImportTaskDTO> ImportTasksDto { get; set; }

            /// <summary>
            /// whether target should be autopopulated or not
            /// </summary>
            public bool AutoPopulateTarget { get; }

            #endregion

        }

        /// <summary>
        /// Serializes setup.
        /// </summary>
        /// <param name="setup">ImportWorker setup.</param>
        /// <param name="serializedImportSetupFilePath">Path to serialize file to</param>
        public static void SerializeSetup(ImportWorkerImplementationSetup setup, string serializedImportSetupFilePath)
        {
            // Builds the DTO from the setup, serializes it and writes it through the converter
            // file system abstraction rather than System.IO directly.
            var currentFileSystem = DocConverterFileSystem.Default;
            var setupDTO = new ImportWorkerImplementationSetupDTO(setup.AutoPopulateTarget);
            setupDTO.ImportTasksDto = CreateImportTasksDTO(setup.ImportTasks);
            setupDTO.SegmentMatchersDto = CreateSegmentationHandlerDTO(setup.SegmentMatchers);
            // NullValueHandling.Ignore leaves null properties out of the file, so readers must
            // treat absent keys the same as null values.
            var jsonString = JsonConvert.SerializeObject(setupDTO,
                new JsonSerializerSettings { Formatting = Formatting.Indented, NullValueHandling = NullValueHandling.Ignore });
            currentFileSystem.File.WriteAllText(serializedImportSetupFilePath, jsonString);
        }

        /// <summary>
        /// Deserializes ImportWorkerImplementationSetup from serialized file.
        /// </summary>
        /// <param name="serializedImportSetupFilePath">The path to the serialized file</param>
        public static ImportWorkerImplementationSetup DeserializeSetup(string serializedImportSetupFilePath)
        {
            var currentFileSystem = DocConverterFileSystem.Default;
            // A missing file is reported as FileNotFoundException carrying the path as its
            // message.
            if (!currentFileSystem.File.Exists(serializedImportSetupFilePath))
            {
                throw new FileNotFoundException(serializedImportSetupFilePath);
            }

            var jsonString = currentFileSystem.File.ReadAllText(serializedImportSetupFilePath);
            JObject jSonObject;
            try
            {
                // Any parse error is turned into FileFormatException below, so callers see one
                // exception type for unreadable content.
                jSonObject = JsonConvert.DeserializeObject(jsonString) as JObject;
            }
            catch
            {
                throw new FileFormatException("This is not the file we expected!");
            }
            // creating ImportWorkerImplementationSetupDTO
            var setupDTO = jSonObject.ContainsKey("AutoPopulateTarget")
                ? new ImportWorkerImplementationSetupDTO(jSonObject.GetValue("AutoPopulateTarget").ToObject<bool>())
                : null;
            // The AutoPopulateTarget key serves as the marker of a valid setup file: without it
            // the file is rejected before anything else is read.
            if (setupDTO == null)
            {
                throw new FileFormatException("This is not the file we expected!");
            }

            var segmentMatchers = new Dictionary<string, ISegmentMatcher>();
            // SegmentMatchersDto is required, though it may be an empty object; a missing key
            // throws, while a missing ImportTasksDto only yields an empty task list.
            if (jSonObject.ContainsKey("SegmentMatchersDto"))
            {
                setupDTO.SegmentMatchersDto =
                    JsonConvert.DeserializeObject<Dictionary<string, SegmentationHandlerDTO>>(
                        jSonObject.GetValue("SegmentMatchersDto").ToString(),
                        new JsonSerializerSettings { Formatting = Formatting.Indented });
                foreach (var segmentMatcher in setupDTO.SegmentMatchersDto)
                {
                    // Each base64 string is decoded back into rules data, which is then loaded
                    // into a fresh SegmentationHandler together with languages rebuilt from the
                    // stored codes.
                    segmentMatcher.Value.SourceSegmentationRulesData =
                        Deserialize(segmentMatcher.Value.SourceSegmentationRulesDataString);

                    segmentMatcher.Value.TargetSegmentationRulesData =
                        Deserialize(segmentMatcher.Value.TargetSegmentationRulesDataString);

                    var segmentationHandler = new SegmentationHandler();
                    segmentationHandler.SetSegmentationRuleData(segmentMatcher.Value.SourceSegmentationRulesData,
                        segmentMatcher.Value.TargetSegmentationRulesData);
                    segmentationHandler.SourceSegmentationLanguage =
                        new Language(segmentMatcher.Value.SourceSegmentationLanguageLangCode);
                    segmentationHandler.TargetSegmentationLanguage =
                        new Language(segmentMatcher.Value.TargetSegmentationLanguageLangCode);

                    // The JSON key, the same key the dictionary had when written, maps to the
                    // rebuilt handler.
                    segmentMatchers.Add(segmentMatcher.Key, segmentationHandler);
                }
            }
            else
            {
                throw new FileFormatException("This is not the file we expected!");
            }

            var importTasks = new List<ImportTask>();
            if (jSonObject.ContainsKey("ImportTasksDto"))
            {
                setupDTO.ImportTasksDto =
                    JsonConvert.DeserializeObject<List<ImportTaskDTO>>(
                        jSonObject.GetValue("ImportTasksDto").ToString(),
                        new JsonSerializerSettings { Formatting = Formatting.Indented });
                // Index i pairs each typed DTO with the raw JObject at the same position, because
                // some values such as the import timestamp are read from raw tokens rather than
                // from the typed DTO.
                for (var i = 0; i < setupDTO.ImportTasksDto.Count; i++)
                {
                    var importTaskobject = jSonObject.SelectToken("ImportTasksDto")[i] as JObject;
                    var importTaskDto = setupDTO.ImportTasksDto[i];
                    SetImportTaskDtoNonSerializedFields(importTaskDto, importTaskobject);
                    // Embedded objects are rebuilt first so that CreateImportTaskFromDto can copy
                    // the finished array into the new task.
                    importTaskDto.EmbeddedObjects =
                        CreateEmbeddedObjectsFromDto(importTaskDto.EmbeddedObjectsDto,
                            jSonObject.SelectToken("ImportTasksDto")[i].SelectToken("EmbeddedObjectsDto") as JArray);
                    importTasks.Add(CreateImportTaskFromDto(importTaskDto));
                }
            }

            return new ImportWorkerImplementationSetup(segmentMatchers, importTasks, setupDTO.AutoPopulateTarget);
        }

        /// <summary>
        /// Same steps as the top-level task loop, applied recursively: the DTO at index i and
        /// jObj[i] describe the same task, and recursion ends at tasks whose embedded array is
        /// empty.
        /// </summary>
        private static ImportTask[] CreateEmbeddedObjectsFromDto(ImportTaskDTO[] embeddedObjectsDto, JArray jObj)
        {
            var embeddedObjectsImportTasks = new List<ImportTask>();

            for (int i = 0; i < embeddedObjectsDto.Length; i++)
            {
                var embeddedJobject = jObj[i] as JObject;
                SetImportTaskDtoNonSerializedFields(embeddedObjectsDto[i], embeddedJobject);

                embeddedObjectsDto[i].EmbeddedObjects =
                    CreateEmbeddedObjectsFromDto(embeddedObjectsDto[i].EmbeddedObjectsDto,
                            embeddedJobject.SelectToken("EmbeddedObjectsDto") as JArray);

                embeddedObjectsImportTasks.Add(CreateImportTaskFromDto(embeddedObjectsDto[i]));
            }

            return embeddedObjectsImportTasks.ToArray();
        }

        /// <summary>
        /// The constructor takes the paths and language lists, and the initializer copies every
        /// other option. This runs last in SetImportTaskDtoNonSerializedFields, so the restored
        /// config, metadata and timestamp are included.
        /// </summary>
        private static ImportOptions CreateImportOptionsFromDto(ImportOptionsDTO importOptionsDto)
        {
            var importOptions = new ImportOptions(importOptionsDto.OriginalPath, importOptionsDto.RelativePath,
                    importOptionsDto.TargetLangCodes, importOptionsDto.PossibleTargetLangs)
            {
                CreatePreview = importOptionsDto.CreatePreview,
                ImportEmbeddedObjects = importOptionsDto.ImportEmbeddedObjects,
                ImportEmbeddedImages = importOptionsDto.ImportEmbeddedImages,
                CanEmitBreakingWS = importOptionsDto.CanEmitBreakingWS,
                DocumentName = importOptionsDto.DocumentName,
                DocumentRelativePath = importOptionsDto.DocumentRelativePath,
                BilingualFormat = importOptionsDto.BilingualFormat,
                ParsedDocumentBirthId = importOptionsDto.ParsedDocumentBirthId,
                CreatorRentaZoVersion = importOptionsDto.CreatorRentaZoVersion,
                ImportConfig = importOptionsDto.ImportConfig,
                ImportTimeStampToStore = importOptionsDto.ImportTimeStampToStore,
                ReimportOptions = importOptionsDto.ReimportOptions,
                FilterConfigProvidedByUser = importOptionsDto.FilterConfigProvidedByUser,
                ImportConfigDeterminedBasedOnExamination = importOptionsDto.ImportConfigDeterminedBasedOnExamination,
                ImportConfigNewCreatedBasedOnExamination = importOptionsDto.ImportConfigNewCreatedBasedOnExamination,
                ImportConfigDeterminedByTemplate = importOptionsDto.ImportConfigDeterminedByTemplate,
                AutoSelectedConfigType = importOptionsDto.AutoSelectedConfigType,
                AdditionalFileInfo = importOptionsDto.AdditionalFileInfo,
                ImportMetaData = importOptionsDto.ImportMetaData,
                IsPartOfChainFilter = importOptionsDto.IsPartOfChainFilter
            };
            return importOptions;
        }

        /// <summary>
        /// Builds the runtime task from a DTO whose ImportOptions, LQA model and EmbeddedObjects
        /// have already been restored.
        /// </summary>
        private static ImportTask CreateImportTaskFromDto(ImportTaskDTO importTaskDto)
        {
            var objectAspects = DeserializeObjectAspects(importTaskDto.OptionAspects);
            // An empty DetectedTargetLanguages array becomes null in the task, while a non-empty
            // one is kept. For example, [] gives null and ["deu"] stays ["deu"].
            var importTask = new ImportTask(importTaskDto.SourceLangCode, importTaskDto.ImportOptions,
                importTaskDto.IsEmbeddedObjectsImportTask, objectAspects)
            {
                Status = importTaskDto.Status,
                CommonStorageFolder = importTaskDto.CommonStorageFolder,
                ImportError = importTaskDto.ImportError,
                KnownProblem = importTaskDto.KnownProblem,
                KnownProblemLangMismatchDocSourceLang = importTaskDto.KnownProblemLangMismatchDocSourceLang,
                KnownProblemLangMismatchDocTargetLang = importTaskDto.KnownProblemLangMismatchDocTargetLang,
                PreviewStatus = importTaskDto.PreviewStatus,
                MultiDocGroupId = importTaskDto.MultiDocGroupId,
                LangIndependentGroupId = importTaskDto.LangIndependentGroupId,
                IsLocalProjectTranslationDocImport = importTaskDto.IsLocalProjectTranslationDocImport,
                Report = importTaskDto.Report,
                EmbeddedObjects = importTaskDto.EmbeddedObjects,
                EmbeddedObjectPathGuard = importTaskDto.EmbeddedObjectPathGuard,
                DetectedSourceLanguage = importTaskDto.DetectedSourceLanguage,
                DetectedTargetLanguages = importTaskDto.DetectedTargetLanguages.Length > 0 ?
                    importTaskDto.DetectedTargetLanguages : null,
                DocumentLevelComments = importTaskDto.DocumentLevelComments,
                FilterName = importTaskDto.FilterName,
                NoSplitJoinForWholeDocument = importTaskDto.NoSplitJoinForWholeDocument,
                TagDefinition = importTaskDto.TagDefinition,
                DocumentLQAModel = importTaskDto.DocumentLQAModel,
                ExternalPreviewInfo = importTaskDto.ExternalPreviewInfo
            };

            return importTask;
        }

        /// <summary>
        /// Each aspect is stored as a byte array and read back with a binary formatter taken from
        /// the service provider. The dictionary's Type keys are not used, and the results follow
        /// the dictionary's enumeration order.
        /// </summary>
        private static object[] DeserializeObjectAspects(Dictionary<Type, byte[]> optionAspects)
        {
            var objectAspects = new List<object>();
            foreach (var optionAspect in optionAspects)
            {
                var binaryFormatter = MSDependencyContainer.Instance.ServiceProvider.GetBinaryFormatter();
                // A new formatter is fetched for each entry, and its existing binder is wrapped in
                // a known-types binder before deserializing.
                binaryFormatter.Binder = new Bridarix.Utils.Serialization.KnownTypesSerializationBinder(binaryFormatter.Binder);
                var aspectData = new MemoryStream(optionAspect.Value);

                var objectAspect = binaryFormatter.Deserialize(aspectData);
                objectAspects.Add(objectAspect);
            }

            return objectAspects.ToArray();
        }

        private static void SetImportTaskDtoNonSerializedFields(ImportTaskDTO importTaskDto, JObject jSonObject)
        {
            // Turns the LQA string back into bytes with Encoding.Default, mirroring
            // CreateImportTasksDTO, which built the string with the same encoding; both sides must
            // use the same encoding.
            var lqaModel = Encoding.Default.GetBytes(importTaskDto.DocumentLQAModelString);
            ByteBuffer buffer = new ByteBuffer(lqaModel);
            importTaskDto.DocumentLQAModel = new LQAModel(buffer);

            var importOptionsObject = jSonObject.SelectToken("ImportOptionsDto") as JObject;
            var importTimestampObject = importOptionsObject.SelectToken("ImportTimeStampToStore");
            // The timestamp defaults to 0 when ImportTimeStampToStore is absent. uint.TryParse
            // also leaves 0 when the Time value is not a valid unsigned number: "1234" gives 1234,
            // and "abc" or "-5" gives 0.
            uint importTimeStamp;
            if (importTimestampObject == null)
            {
                importTimeStamp = 0;
            }
            else
            {
                uint.TryParse(importTimestampObject.SelectToken("Time").ToString(), out importTimeStamp);
            }
            // Fills language defaults: an empty or null source language becomes "eng", and a null
            // target array becomes a one-element array holding "hun".
            if (string.IsNullOrEmpty(importTaskDto.DetectedSourceLanguage))
            {
                importTaskDto.DetectedSourceLanguage = "eng";
            }
            if (importTaskDto.DetectedTargetLanguages == null)
            {
                importTaskDto.DetectedTargetLanguages = new List<string> { "hun" }.ToArray();
            }
            importTaskDto.ImportOptionsDto.ImportTimeStampToStore = new Bridarix.Utils.TimeStamp(importTimeStamp);
            // The converter config travels as XML text and is rebuilt through the converter
            // factory provider.
            importTaskDto.ImportOptionsDto.ImportConfig = DocumentConverterFactoryProvider.Instance.GetConverterConfigFromXmlText(
                importTaskDto.ImportOptionsDto.ImportConfigString);
            ImportMetaData importMetaData;
            string xmlCorrespondingConfiguration;
            // Loading the metadata may also return the XML of a corresponding configuration, which
            // is parsed and attached only when it is present.
            ImportMetaData.LoadMetaDataFromString(importTaskDto.ImportOptionsDto.ImportMetaDataString, true, out importMetaData, out xmlCorrespondingConfiguration);
            importTaskDto.ImportOptionsDto.ImportMetaData = importMetaData;
            if (xmlCorrespondingConfiguration != null)
            {
                importTaskDto.ImportOptionsDto.ImportMetaData.CorrespondingConfiguration =
                    DocumentConverterFactoryProvider.Instance.GetConverterConfigFromXmlText(
                    xmlCorrespondingConfiguration);
            }
            // Must run after the timestamp, config and metadata are set on the options DTO,
            // because it copies those values into the new ImportOptions.
            importTaskDto.ImportOptions = CreateImportOptionsFromDto(importTaskDto.ImportOptionsDto);
        }

        #region Helper functions that setup dtos

        /// <summary>
        /// Only SegmentationHandler instances are written, and other ISegmentMatcher
        /// implementations are skipped, so they are absent after a round trip. Rules data becomes
        /// base64 and languages become their codes.
        /// </summary>
        private static Dictionary<string, SegmentationHandlerDTO> CreateSegmentationHandlerDTO(Dictionary<string, ISegmentMatcher> segmentMatchers)
        {
            var segmentationHandlerDictionary = new Dictionary<string, SegmentationHandlerDTO>();

            foreach (var segmentMatcher in segmentMatchers)
            {
                if (segmentMatcher.Value is SegmentationHandler segmentationHandler)
                {
                    var segmentationHandlerDto = segmentationHandler.ToSegmentationHandlerDto();
                    segmentationHandlerDto.SetNonMappedFields(
                        Base64StringSerializationHelper.SerializeToBase64String<SegmentationRulesData>(segmentationHandlerDto.SourceSegmentationRulesData),
                        Base64StringSerializationHelper.SerializeToBase64String<SegmentationRulesData>(segmentationHandlerDto.TargetSegmentationRulesData),
                        segmentationHandler.SourceSegmentationLanguage.LangCode,
                        segmentationHandler.TargetSegmentationLanguage.LangCode);
                    segmentationHandlerDictionary.Add(segmentMatcher.Key, segmentationHandlerDto);
                }
            }

            return segmentationHandlerDictionary;
        }

        private static SegmentationRulesData Deserialize(string base64String)
        {
            return Base64StringSerializationHelper.DeserializeBase64String<SegmentationRulesData>(base64String);
        }

        /// <summary>
        /// Creates DTOs of the import tasks, including their embedded objects.
        /// </summary>
        /// <param name="importTasks">List of import tasks</param>
        /// <returns>Collection of importTaskDTO</returns>
        public static List<ImportTaskDTO> CreateImportTasksDTO(List<ImportTask> importTasks)
        {
            // Converts tasks in list order and recurses into each task's EmbeddedObjects; an empty
            // input gives an empty list.
            var importTasksDto = new List<ImportTaskDTO>();
            foreach (var importTask in importTasks)
            {
                var importOptionsDto = importTask.ImportOptions.ToImportOptionsDto();
                importOptionsDto.SetNonMappedFields();
                var buffer = new ByteBuffer(84975);
                // The LQA model is compact-saved into a byte buffer, and the raw bytes are turned
                // into a string with Encoding.Default so they can sit in the JSON as text.
                importTask.DocumentLQAModel.CompactSave(buffer);
                byte[] bytes = buffer.GetRawBufferCopy();
                String LQAModelString = Encoding.Default.GetString(bytes);
                var importTaskDto = importTask.ToImportTaskDto();
                var embeddedObjectsDtoList = CreateImportTasksDTO(new List<ImportTask>(importTask.EmbeddedObjects));
                // Attaches the options DTO, the embedded task DTOs and the LQA string, which the
                // plain mapping does not fill.
                importTaskDto.SetNonMappedFields(importOptionsDto, embeddedObjectsDtoList.ToArray(), LQAModelString);
                importTasksDto.Add(importTaskDto);
            }

            return importTasksDto;
        }

        #endregion
    }
}
