using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.CoreStructures;
using RentaZo.Translation;

namespace RentaZo.Project
{
    public partial class ProjectDocument
    {
        /// <summary>
        /// Copies a document of the project for another target language (written from its callers, the
        /// translation document import controller's copies of an imported document for the project's other
        /// target languages; the server project's controllers clone the record the same way and keep the
        /// document's data). The copy is a new document of the project's storage with its own document
        /// folder (the source's skeleton and preview files copied in), the source's static fields but the
        /// given target language and guid (a new guid for Guid.Empty), and the source's rows: with their
        /// target side and statuses when <paramref name="copyTargetSide"/> is true (as the project's
        /// add-language copy does with its "copy target side" option), else with empty targets. The caller
        /// adds the returned record to TranslationInfos.
        /// </summary>
        public ProjectTranslationDocumentInfo CopyDocumentToLang(ProjectTranslationDocumentInfo sourceDocInfo, string targetLangCode, bool copyTargetSide, Guid documentGuid = default(Guid))
        {
            if (sourceDocInfo == null)
                throw new ArgumentNullException("sourceDocInfo");
            if (StorageService == null)
                StorageService = RentaZo.Translation.Storage.SqlCeStorageService.CreateDatabase(ProjectDirectory, ProjectGuid, GetTranslationDocumentProjectContext());

            DocumentInfo source = sourceDocInfo.DocumentInfo;
            DocumentStaticInfo st = source.StaticInfo;
            string storageDir = Path.GetFileName(DocumentInfo.GetRandomDocumentFolder(Path.Combine(ProjectDirectory, "Documents")));
            DocumentStaticInfo staticInfo = new DocumentStaticInfo(documentGuid, targetLangCode, st.DocumentType, storageDir,
                st.LangIndependentGroupId, st.BirthId, st.OriginalFile, st.FilterName, st.HasSkeleton, st.MultiDocGroupId,
                st.ParentDocumentBirthId, st.ParentDocumentImportPath, st.FilterConfigName, st.ImportedAt,
                st.ExternalToolDocumentId, st.PackageId);
            DocumentInfo copy = new DocumentInfo(staticInfo, new DocumentDynamicInfo(source.Name), new SegmentCounts(),
                new DocumentComments(), source.ImageInfo, null);
            copy.ExportPath = source.ExportPath;

            string sourceStorage = source.GetDocumentStorageDirectoryPath(ProjectDirectory);
            string copyStorage = copy.GetDocumentStorageDirectoryPath(ProjectDirectory);
            Bridarix.Utils.IOHelper.EnsureDirExists(copyStorage);
            if (Directory.Exists(sourceStorage))
                Bridarix.Utils.IOHelper.CopyContentOfFolder(sourceStorage, copyStorage, false);

            TranslationDocumentCore sourceCore = StorageService.LoadDocument(source, null);
            List<TranslationRowImpl> rows = new List<TranslationRowImpl>();
            foreach (TranslationRowImpl row in sourceCore.Rows)
            {
                rows.Add(copyTargetSide
                    ? new TranslationRowImpl(row.Source, row.Target, row.Meta, row.__Decoration.CloneThroughByteBuffer())
                    : new TranslationRowImpl(row.Source, Segment.Empty, row.Meta, new RowDecorationImpl()));
            }

            ProjectTranslationDocumentInfo result = new ProjectTranslationDocumentInfo(copy, new WorkflowInfo());
            TranslationDocumentCore core = new TranslationDocumentCore(copy, rows, null) { FullSaveNeeded = true };
            StorageService.SaveDocumentAndAllInfos(core, result.WorkflowInfo,
                StorageService.LoadTagDefinition(source, null).GetSingle(),
                StorageService.LoadExternalPreviewInfo(source, null).GetSingle(),
                StorageService.LoadDocumentLQAModel(source, null) ?? LQAModel.GetDefaultEmptyModel(), null);
            return result;
        }
    }
}
