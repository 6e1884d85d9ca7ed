/*
 * Converts legacy project document records into the new project document structures. Translation
 * documents go through ConvertTranslationInfoCollection first. Their results are then passed to
 * ConvertViewInfoCollection, which indexes them by target language plus name so each view can
 * refer to its source documents by GUID while reading view headers from the old database. Both
 * paths share the workflow and segment-count conversions, and a static name-to-GUID map gives
 * every document name one source identifier for as long as the process runs.
 */
using System;
using System.Collections.Generic;

using RentaZo.Project;
using RentaZo.Migration.Document;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using System.IO;
using RentaZo.Common;

namespace RentaZo.Project.Migration
{
    public class ConverterFactory
    {
        /// <summary>
        /// Shared by all conversions and never cleared, so documents with the same name, even in
        /// different languages or across projects converted in one process, get the same source
        /// identifier.
        /// </summary>
        private static Dictionary<string, Guid> docNameToSourceIdMapping = new Dictionary<string, Guid>();

        /// <summary>
        /// konvertalja a projectben tarolt fileok konverteralt informaciojat.
        /// </summary>
        public static ProjectTranslationDocumentInfo ConvertProjectTranslationInfo(LegacyTranslationDocInfo tdi, string newProjectDocumentDir, string oldDocDirPath)
        {
            return new ProjectTranslationDocumentInfo(ConvertTranslationInfo(tdi, newProjectDocumentDir, oldDocDirPath), ConvertTranslationInfoWorkflow(tdi));
        }

        public static ProjectTranslationDocumentInfo ConvertProjectViewInfo(LegacyTranslationViewInfo tdi, string oldDbPath, Dictionary<string,Guid> sourceDocuments)
        {
            return new ProjectTranslationDocumentInfo(ConvertViewInfo(tdi, oldDbPath, sourceDocuments), ConvertTranslationInfoWorkflow(tdi));
        }

        private static WorkflowInfo ConvertTranslationInfoWorkflow(LegacyDocumentInfo tdi)
        {
            // Legacy translation status is scaled by 1000, e.g. 3 becomes 3000; view records are
            // not LegacyTranslationDocInfo and get 0.
            WorkflowInfo wfi = new WorkflowInfo()
            {
                Deadline = new TimeStamp(tdi.Deadline.AsUtcDateTime()),
                IsDeleted = tdi.IsDeleted,
                Reviewer1HandoffStatus = (byte)tdi.Reviewer1HoStatus,
                Reviewer2HandoffStatus = (byte)tdi.Reviewer2HoStatus,
                TranslatorHandoffStatus = (byte)tdi.TranslatorHoStatus,
                WorkFlowStatus = tdi is LegacyTranslationDocInfo ? (ushort)(((LegacyTranslationDocInfo)tdi).WorkflowStatus * 1000)
                : (ushort)0
            };

            // BasicWorkflowInfo receives the per-role names and deadlines, which the initializer
            // above leaves out.
            wfi.BasicWorkflowInfo.Reviewer1Deadline = new TimeStamp(tdi.Reviewer1Deadline.AsUtcDateTime());
            wfi.BasicWorkflowInfo.Reviewer1Name = tdi.Reviewer1Name;
            wfi.BasicWorkflowInfo.Reviewer2Deadline = new TimeStamp(tdi.Reviewer2Deadline.AsUtcDateTime());
            wfi.BasicWorkflowInfo.Reviewer2Name = tdi.Reviewer2Name;
            wfi.BasicWorkflowInfo.TranslatorDeadline = new TimeStamp(tdi.TranslatorDeadline.AsUtcDateTime());
            wfi.BasicWorkflowInfo.TranslatorName = tdi.TranslatorName;

            return wfi;
        }

        private static DocumentInfo ConvertTranslationInfo(LegacyTranslationDocInfo tdi, string newProjectDocumentDir, string oldDocDirPath)
        {
            // A file named after the document with a .chi extension in the old document folder is
            // taken to mean an image document.
            bool isImage = File.Exists(Path.Combine(oldDocDirPath, tdi.Name + ".chi"));
            // Path.GetFileName keeps only the last segment of the random folder, so just the
            // folder name is stored. The boolean is true only for non-abstract, non-image
            // documents whose filter is neither the TTX nor the StarTransit converter. A fresh
            // GUID is made on every conversion, and DocumentGuid fills two slots.
            return new DocumentInfo(new DocumentStaticInfo(tdi.DocumentGuid, tdi.TargetLangCode,
                tdi.TranslationDocumentType, Path.GetFileName(DocumentInfo.GetRandomDocumentFolder(newProjectDocumentDir)),
                createSourceIdentifierFromName(tdi.Name), tdi.DocumentGuid, tdi.SourceFilePath, tdi.FilterName,
                !tdi.IsAbstractDocument && !isImage && tdi.FilterName != "RentaZo.DocConverters.TTX.TTXConverter" && tdi.FilterName != "RentaZo.DocConverters.StarTransit.TransitConverter", 
                Guid.NewGuid(), Guid.Empty, null, null, TimeStamp.MinValue, null, null),
                new DocumentDynamicInfo(tdi.Name) { CurrentSegmentIndex = tdi.CurrentSegmentIndex, MajorVersion = tdi.MajorVersion, 
                    MinorVersion = tdi.MinorVersion, SynchronizationInProgress = tdi.SynchronizationInProgress, ExportPath = tdi.ExportPath},
                ConvertTranslationInfoSegmentCounts(tdi),
                new DocumentComments(),
                (ImageDocumentInfo)null,
                DocumentAnalyzedSize.CreateNotAvailable());
        }

        /// <summary>
        /// Creates a GUID the first time a name is seen and returns that same GUID afterwards; e.g.
        /// converting "a" twice yields one GUID both times, whether it came from a translation or a
        /// view.
        /// </summary>
        private static Guid createSourceIdentifierFromName(string docName)
        {
            if (!docNameToSourceIdMapping.ContainsKey(docName))
            {
                docNameToSourceIdMapping[docName] = Guid.NewGuid();
            }

            return docNameToSourceIdMapping[docName];
        }

        private static DocumentInfo ConvertViewInfo(LegacyTranslationViewInfo tdi, string oldDbPath, Dictionary<string,Guid> sourceDocuments)
        {
            // Reads the view's header from the old database, which ConvertViewInfoCollection opens
            // around these calls.
            LegacyTranslationDocData document = Translation2SQLCeSerialiser.LoadDocHeader(oldDbPath, tdi.Name, tdi.TargetLangCode);
            List<Guid> sourceDocs = new List<Guid>();
            foreach (String sourceName in document.viewInfo.documentNames)
            {
                // The key is target language plus source name, matching the map
                // ConvertViewInfoCollection builds; a source with no converted document throws
                // KeyNotFoundException.
                sourceDocs.Add( sourceDocuments[tdi.TargetLangCode + sourceName]);
            }

            List<RowOrigin> rowIndexes = new List<RowOrigin>();
            foreach (LegacyDocIndexTtpe rowOrigin in document.viewInfo.rowIndexList)
            {
                // Each row keeps its document ID and its index within that document as stored in
                // the legacy view.
                rowIndexes.Add(new RowOrigin(rowOrigin.docID, rowOrigin.docIdx));
            }
            ViewSource viewSource = new ViewSource(sourceDocs,rowIndexes, false);

            // Unlike translation documents, only the segment index and export path are copied into
            // the dynamic info.
            return new DocumentInfo(new DocumentStaticInfo(tdi.DocumentGuid, tdi.TargetLangCode, viewSource, createSourceIdentifierFromName(tdi.Name)),
                new DocumentDynamicInfo(tdi.Name) { CurrentSegmentIndex = tdi.CurrentSegmentIndex, ExportPath = tdi.ExportPath},
                ConvertTranslationInfoSegmentCounts(tdi), new DocumentComments(),
                (ImageDocumentInfo)null, DocumentAnalyzedSize.CreateNotAvailable());
        }

        private static SegmentCounts ConvertTranslationInfoSegmentCounts(LegacyDocumentInfo tdi)
        {
            // Legacy completed counts are treated as including proofread ones, so confirmed is
            // completed minus proofread; e.g. 10 completed with 4 proofread gives 6 confirmed and
            // 4 proofread.
            return new SegmentCounts() {
                CharsAll = tdi.AllCharCount,
                CharsConfirmed = tdi.CompletedCharCount - tdi.ProofreadCharCount,
                CharsLocked = tdi.LockedCharCount,
                CharsProofread = tdi.ProofreadCharCount,
                SegmentsAll = tdi.AllSegmentCount,
                SegmentsConfirmed = tdi.CompletedSegmentCount - tdi.ProofreadSegmentCount,
                SegmentsLocked = tdi.LockedSegmentCount,
                SegmentsProofread = tdi.ProofreadSegmentCount,
                WordsAll = tdi.AllWordCount,
                WordsConfirmed = tdi.CompletedWordCount - tdi.ProofreadWordCount,
                WordsLocked = tdi.LockedWordCount,
                WordsProofread = tdi.ProofreadWordCount
            };
        }

        /// <summary>
        /// konvertalja a kollekciokban tarolt
        /// </summary>
        public static ProjectTranslationDocumentInfoCollection ConvertTranslationInfoCollection(LegacyTranslationInfoCollection coll, string newProjectDocumentDir, string oldDocDirPath)
        {
            ProjectTranslationDocumentInfoCollection converted = new ProjectTranslationDocumentInfoCollection();

            // Each element is cast to LegacyTranslationDocInfo, so any other item type throws
            // InvalidCastException; output order follows the input.
            foreach (LegacyTranslationDocInfo item in ((System.Collections.CollectionBase)coll))
            {
                converted.Add(ConvertProjectTranslationInfo(item, newProjectDocumentDir, oldDocDirPath));
            }

            return converted;
        }
        public static ProjectTranslationDocumentInfoCollection ConvertViewInfoCollection(string oldDbPath, LegacyViewInfoCollection coll, ProjectTranslationDocumentInfoCollection projectDocuments)
        {
            Dictionary<String, Guid> sourceDocMapping = new Dictionary<string, Guid>();
            // Later documents with the same language and name overwrite earlier entries.
            foreach (ProjectTranslationDocumentInfo projTranslationInfo in projectDocuments)
            {
                sourceDocMapping[projTranslationInfo.TargetLangCode + projTranslationInfo.Name] = projTranslationInfo.DocumentInfo.DocumentGuid;
            }

            ProjectTranslationDocumentInfoCollection converted = new ProjectTranslationDocumentInfoCollection();

            // The database is opened once for all views; CloseProjectDB runs even if a conversion
            // throws.
            Translation2SQLCeSerialiser.OpenProjectDB(oldDbPath);
            try
            {
                // coll must actually be a List of view records, or the cast throws.
                foreach (LegacyTranslationViewInfo item in ((List<LegacyTranslationViewInfo>)coll))
                {
                    converted.Add(ConvertProjectViewInfo(item, oldDbPath, sourceDocMapping));
                }
            }
            finally
            {
                Translation2SQLCeSerialiser.CloseProjectDB();
            }

            return converted;
        }
    }
}
