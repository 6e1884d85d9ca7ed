/*
 * Holds the data for importing files into a project. ImportFileSettings describes one uploaded
 * file with its filter, action, target languages and bilingual format. ImportOptions and
 * UpdateOptions carry the import and update switches, and ServerDocumentImportResult reports each
 * file's outcome. The settings and options classes expose writable fields, while UploadedFile and
 * the result class are readonly.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import
{
    /// <summary>
    /// All fields are public and writable, so any holder can replace UploadedFile or TargetLangs
    /// after construction. TargetLangs keeps the passed array itself, not a copy.
    /// </summary>
    [DataContract]
    public class ImportFileSettings
    {
        [DataMember]
        public UploadedFile UploadedFile;

        [DataMember]
        public FilterAndConfig FilterAndConfig;

        [DataMember]
        public ImportActions ImportAction;

        [DataMember]
        public string[] TargetLangs;

        [DataMember]
        public BilingualFormats BilingualType;

        public ImportFileSettings(UploadedFile uploadedFile, FilterAndConfig filterAndConfig, ImportActions importAction, String[] targetLangs, BilingualFormats bilingualType)
        {
            UploadedFile = uploadedFile;
            FilterAndConfig = filterAndConfig;
            FilterAndConfig = filterAndConfig;
            ImportAction = importAction;
            TargetLangs = targetLangs;
            BilingualType = bilingualType;
        }
    }

    /// <summary>
    /// Four independent writable flags, taken in field order by the constructor.
    /// </summary>
    [DataContract]
    public class ImportOptions
    {
        [DataMember]
        public bool CreatePreview;
        [DataMember]
        public bool RecordVersionHistory;
        [DataMember]
        public bool ImportEmbeddedObjects;
        [DataMember]
        public bool ImportEmbeddedImages;
        public ImportOptions(bool createPreview, bool recordVersionHistory, bool importEmbeddedObjects, bool importEmbeddedImages)
        {
            CreatePreview = createPreview;
            RecordVersionHistory = recordVersionHistory;
            ImportEmbeddedObjects = importEmbeddedObjects;
            ImportEmbeddedImages = importEmbeddedImages;
        }
    }


    /// <summary>
    /// Names the file by its source string rather than by an UploadedFile id, and reports the
    /// ImportActions used together with Success for that file.
    /// </summary>
    [DataContract]
    public class ServerDocumentImportResult
    {
        [DataMember] public readonly string SourceFile;
        [DataMember] public readonly ImportActions Action;
        [DataMember] public readonly bool Success;

        public ServerDocumentImportResult(string sourceFile, ImportActions action, bool success)
        {
            SourceFile = sourceFile;
            Action = action;
            Success = success;
        }
    }

    /// <summary>
    /// Each option is bool?, so it can be true, false or null. Null stands for a value left unset,
    /// which is different from false.
    /// </summary>
    [DataContract]
    public class UpdateOptions
    {
        [DataMember] public bool? MQXLIFFUseReceivedSegmentationIfPossible;
        [DataMember] public bool? MQXLIFFMakeChangedRowsEdited;
        [DataMember] public bool? BilingualRTFSourceMustBeIdentical;
        [DataMember] public bool? TableRTFSourceMustBeIdentical;
        [DataMember] public bool? TableRTFTagFormattingMustMatch;
        [DataMember] public bool? TableRTFChangeTrackingEnabled;

        public UpdateOptions(
            bool? mQXLIFFUseReceivedSegmentationIfPossible,
            bool? mQXLIFFMakeChangedRowsEdited,
            bool? bilingualRTFSourceMustBeIdentical,
            bool? tableRTFSourceMustBeIdentical,
            bool? tableRTFTagFormattingMustMatch,
            bool? tableRTFChangeTrackingEnabled)
        {
            this.MQXLIFFUseReceivedSegmentationIfPossible = mQXLIFFUseReceivedSegmentationIfPossible;
            this.MQXLIFFMakeChangedRowsEdited = mQXLIFFMakeChangedRowsEdited;
            this.BilingualRTFSourceMustBeIdentical = bilingualRTFSourceMustBeIdentical;
            this.TableRTFSourceMustBeIdentical = tableRTFSourceMustBeIdentical;
            this.TableRTFTagFormattingMustMatch = tableRTFTagFormattingMustMatch;
            this.TableRTFChangeTrackingEnabled = tableRTFChangeTrackingEnabled;
        }
    }

    /// <summary>
    /// FileId, FileName and FilePath are stored side by side. Nothing here checks that FileName
    /// matches the end of FilePath or that FileId is non-empty.
    /// </summary>
    [DataContract]
    public class UploadedFile
    {
        [DataMember]
        public readonly Guid FileId;

        [DataMember]
        public readonly string FileName;

        [DataMember]
        public readonly string FilePath;
        public UploadedFile(Guid fileId, string fileName, string filePath)
        {
            FileId = fileId;
            FileName = fileName;
            FilePath = filePath;
        }
    }
}
