/*
 * Writes an ExportTask to an indented JSON file and rebuilds an ExportTask from such a file.
 * SerializeSetup maps the task to a DTO through DocConverterMapper, adds row-derived fields, and
 * writes JSON with null properties left out. DeserializeSetup reads the file back as an untyped
 * JObject and pulls each value by property name, building the nested pieces first: document info
 * with its language pair and extra export info, then the tag definition and unfinished-document
 * options. It passes them all to the ExportTask constructor. Because nulls are not written, many
 * reads check ContainsKey first and fall back to null or Guid.Empty.
 */
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using System.Collections.Generic;
using System.IO;
using Bridarix.Utils;
using System;
using Newtonsoft.Json;
using RentaZo.DocConverterFramework.Mappers;
using RentaZo.DocConverterFramework.Sdk;
using Newtonsoft.Json.Linq;
using RentaZo.CoreStructures;
using static RentaZo.DocConverterFramework.Sdk.DocumentExportInfo;
using RentaZo.DocConverterFramework.Sdk.FontSubstitution;

namespace RentaZo.DocConverterFramework
{
    public static class ExportWorkerImplementationSetupSerializationHelper
    {
        public static void SerializeSetup(ExportTask exportTask, string serializedExportSetupFilePath)
        {
            ExportTaskDTO exportTaskDto = DocConverterMapper.ToExportTaskDto(exportTask);
            // Rows are applied to the DTO after mapping and before serialization, so whatever
            // SetNonMappedFields sets ends up in the JSON.
            exportTaskDto.SetNonMappedFields(exportTask.Rows);
            // NullValueHandling.Ignore drops null properties from the output, which is why the
            // reader treats absent keys as null.
            string jsonSetupData = JsonConvert.SerializeObject(exportTaskDto, new JsonSerializerSettings
            {
                Formatting = Formatting.Indented,
                NullValueHandling = NullValueHandling.Ignore
            });
            (exportTask.FileSystem ?? new System.IO.Abstractions.FileSystem()).File.WriteAllText(serializedExportSetupFilePath, jsonSetupData);
        }

        /// <summary>
        /// Reads through DocConverterFileSystem.Default rather than a task's file system, because
        /// no task exists until the end of this method.
        /// </summary>
        public static ExportTask DeserializeSetup(string serializedExportSetupFilePath)
        {
            var fileSystem = DocConverterFileSystem.Default;
            if (!fileSystem.File.Exists(serializedExportSetupFilePath))
            {
                // The exception message is just the requested path.
                throw new FileNotFoundException(serializedExportSetupFilePath);
            }

            string jsonSetupData = fileSystem.File.ReadAllText(serializedExportSetupFilePath);

            JObject exportSetup = null;
            try
            {
                // Any parse error is rethrown below as a FileFormatException, and the original
                // exception is discarded.
                exportSetup = JsonConvert.DeserializeObject(jsonSetupData) as JObject;
            }
            catch
            {
                throw new FileFormatException("This is not the file we expected!");
            }

            // The "RowsCopy" array is deserialized and then wrapped in a new
            // ReadOnlyRowCollection.
            var rows = exportSetup.ContainsKey("RowsCopy") ? new ReadOnlyRowCollection(exportSetup.GetValue("RowsCopy").ToObject<ReadOnlyRowCollection>()) : null;
            var filterName = exportSetup.ContainsKey("FilterName") ? exportSetup.GetValue("FilterName").ToObject<string>() : null;
            var targetPath = exportSetup.ContainsKey("TargetPath") ? exportSetup.GetValue("TargetPath").ToObject<string>() : null;
            var skeletonDir = exportSetup.ContainsKey("SkeletonDir") ? exportSetup.GetValue("SkeletonDir").ToObject<string>() : null;

            // Document-level values live in the nested "DocumentExportInfo" object, not at the top
            // level.
            var documentExportInfomation = exportSetup.ContainsKey("DocumentExportInfo") ? exportSetup.GetValue("DocumentExportInfo").ToObject<JObject>() : null;
            var documentName = documentExportInfomation.ContainsKey("DocumentName") ? documentExportInfomation.GetValue("DocumentName").ToObject<string>() : null;
            // A missing GUID becomes Guid.Empty, not null, because Guid is a value type.
            var documentGuid = documentExportInfomation.ContainsKey("DocumentGuid") ? documentExportInfomation.GetValue("DocumentGuid").ToObject<Guid>() : Guid.Empty;
            var documentBirthId = documentExportInfomation.ContainsKey("DocumentBirthId") ? documentExportInfomation.GetValue("DocumentBirthId").ToObject<Guid>() : Guid.Empty;

            var languageId = documentExportInfomation.ContainsKey("LanguagePair") ? documentExportInfomation.GetValue("LanguagePair").ToObject<JObject>() : null;
            // Gives the source language code only when "Source" exists and contains "LangCode".
            // For example, {"Source":{"LangCode":"en"}} yields "en", while {"Source":{}} yields
            // null.
            var langSourceCode = languageId.ContainsKey("Source") ? languageId.GetValue("Source").ToObject<JObject>().ContainsKey("LangCode") ? languageId.GetValue("Source").ToObject<JObject>().GetValue("LangCode").ToObject<string>() : null : null;
            var langTargetCode = languageId.ContainsKey("Target") ? languageId.GetValue("Target").ToObject<JObject>().ContainsKey("LangCode") ? languageId.GetValue("Target").ToObject<JObject>().GetValue("LangCode").ToObject<string>() : null : null;
            var langPair = new LanguagePair(langSourceCode, langTargetCode);

            var exportExtraInfo = documentExportInfomation.ContainsKey("ExportExtraInfo") ? documentExportInfomation.GetValue("ExportExtraInfo").ToObject<JObject>() : null;
            // Built only when the key is present. Its four members are read from the same nested
            // object, each with its own ToObject conversion.
            FontSubstitutionData fontSubstitutionData = exportExtraInfo.ContainsKey("FontSubstitutionData") ? new FontSubstitutionData
            {
                exceptionList = exportExtraInfo.GetValue("FontSubstitutionData").ToObject<JObject>().GetValue("exceptionList").ToObject<List<FstExceptions>>(),
                scriptsToSubstitutionFontNameList = exportExtraInfo.GetValue("FontSubstitutionData").ToObject<JObject>().GetValue("scriptsToSubstitutionFontNameList").ToObject<List<ScriptToSubstitutionFont>>(),
                Timestamp = exportExtraInfo.GetValue("FontSubstitutionData").ToObject<JObject>().GetValue("Timestamp").ToObject<DateTime>(),
                FontNameList = exportExtraInfo.GetValue("FontSubstitutionData").ToObject<JObject>().GetValue("FontNameList").ToObject<List<string>>(),
            } : null;
            // The four flags are passed in the order info, warning, error, other, and they are
            // read without ContainsKey checks.
            CommentExportBehaviourInfo commentExportBehaviour = new CommentExportBehaviourInfo(
                exportExtraInfo.GetValue("CommentExportBehaviour").ToObject<JObject>().GetValue("ExportInfoLevelComments").ToObject<bool>(),
                exportExtraInfo.GetValue("CommentExportBehaviour").ToObject<JObject>().GetValue("ExportWarningLevelComments").ToObject<bool>(),
                exportExtraInfo.GetValue("CommentExportBehaviour").ToObject<JObject>().GetValue("ExportErrorLevelComments").ToObject<bool>(),
                exportExtraInfo.GetValue("CommentExportBehaviour").ToObject<JObject>().GetValue("ExportOtherLevelComments").ToObject<bool>());
            // The comment list comes from the "Comments" property inside "DocumentComments", and
            // the value is null when that outer key is absent.
            DocumentComments documentComments = exportExtraInfo.ContainsKey("DocumentComments") ? new DocumentComments(exportExtraInfo.GetValue("DocumentComments").ToObject<JObject>().GetValue("Comments").ToObject<IEnumerable<Comment>>()) : null;
            // The enum is converted from whatever JSON value the serializer wrote for it, either a
            // name or a number.
            TrackChangesExport trackChangesExportType = exportExtraInfo.GetValue("TrackChangesExportType").ToObject<TrackChangesExport>();
            ExportAdditionalInfo exportAdditionalInfo = new ExportAdditionalInfo(fontSubstitutionData, commentExportBehaviour, documentComments, trackChangesExportType);

            bool isSelectionExport = documentExportInfomation.GetValue("IsSelectionExport").ToObject<bool>();

            // SourceFilePath is not a constructor parameter, so it is assigned to the built object
            // afterwards.
            var documentExportSetup = new DocumentExportInfo(documentName, documentGuid, documentBirthId, langPair, exportAdditionalInfo, isSelectionExport);

            var sourceFilePath = documentExportInfomation.ContainsKey("SourceFilePath") ? documentExportInfomation.GetValue("SourceFilePath").ToObject<string>() : null;
            documentExportSetup.SourceFilePath = sourceFilePath;

            // Newtonsoft stores a byte[] as a base64 string, and ToObject<byte[]> decodes it back.
            var tagDefinitionBytes = exportSetup.ContainsKey("TagDefinitionBytes") ? exportSetup.GetValue("TagDefinitionBytes").ToObject<byte[]>() : null;
            TagDefinition tagDefinition = new TagDefinition(new ByteBuffer(tagDefinitionBytes));

            var unfinishedDocOptions = exportSetup.ContainsKey("UnfinishedDocumentOptions") ? exportSetup.GetValue("UnfinishedDocumentOptions").ToObject<JObject>() : null;
            // The options are null when "UnfinishedDocumentOptions" is absent. Otherwise all four
            // flags must be present.
            ExportUnfinishedDocumentOptions exportUnfinishedDocumentOptions = unfinishedDocOptions == null ? null
                : new ExportUnfinishedDocumentOptions(
                unfinishedDocOptions.GetValue("CopySourceToEmptyTarget").ToObject<bool>(),
                unfinishedDocOptions.GetValue("FixFaultyTargetsByAddingMissingTags").ToObject<bool>(),
                unfinishedDocOptions.GetValue("RevertFaultyTargetsToSource").ToObject<bool>(),
                unfinishedDocOptions.GetValue("CopySourceToUnconfirmedRows").ToObject<bool>());

            ExportTask.SourceExportModes sourceExportMode = exportSetup.GetValue("SourceExportMode").ToObject<ExportTask.SourceExportModes>();

            // The arguments follow the ExportTask constructor's order: rows, filter, target,
            // skeleton dir, document info, tags, unfinished options, source mode.
            ExportTask unserializedTask = new ExportTask(rows, filterName, targetPath, skeletonDir, documentExportSetup, tagDefinition, exportUnfinishedDocumentOptions, sourceExportMode);
            return unserializedTask;

        }
    }
}
