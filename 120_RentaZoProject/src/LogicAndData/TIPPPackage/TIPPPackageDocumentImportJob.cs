/*
 * Builds the import tasks for the files found inside an extracted TIPP package and runs the
 * project's import examination steps on them, so that a later import can read each file from the
 * extracted contents folder. Each task gets three paths: the extracted copy is read, the original
 * location inside the package is recorded as the source file, and the export is sent to a sibling
 * "response-to-" folder. The two examiner jobs run one after the other and each may replace the
 * task array. Every relative path from the package is resolved through a check that keeps it
 * inside its base folder. Prepare must run before the inherited import logic uses the tasks or
 * segment matchers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.Common;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project.ImportExport;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.TranslationEnvironment;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using SourceFilePathOverrideAspect = RentaZo.Project.ImportExport.SourceFilePathOverrideAspect;

namespace RentaZo.Project.LogicAndData.TIPPPackage
{
    /// <summary>
    /// Import controller for TIPP package documents, created with the project and no further base
    /// argument; Prepare fills in the state the base class works on.
    /// </summary>
    class TIPPPackageDocumentImportJob : LocalImportController
    {
        /// <summary>
        /// Path of the package itself, used for the recorded source path and to name the response
        /// folder.
        /// </summary>
        private readonly string packagePath;
        /// <summary>
        /// Folder holding the extracted package contents, from which the files are actually read.
        /// </summary>
        private readonly string packageContentsPath;
        public TIPPPackageDocumentImportJob(ProjectDocument projectDocument, string packagePath, string packageContentsPath) : base(projectDocument, null)
        {
            this.packagePath = packagePath;
            this.packageContentsPath = packageContentsPath;
        }

        /// <summary>
        /// Each dictionary key is a path relative to the package root, and its value is passed as a
        /// one-element list. Returns true on every path that does not throw.
        /// </summary>
        internal bool Prepare(Dictionary<string, string> languageFiles, DocumentConverterConfigurationBase importConfig, ImportMetaData importMetaData)
        {
            this.importTasks = languageFiles.Select((sourceFile) =>
            {
                var result = new ImportTask(this.projectDocument.SourceLangCode,
                    new ImportOptions(
                        combineWithinFolder(this.packageContentsPath, sourceFile.Key), // source,
                        combineWithinFolder(this.packageContentsPath, sourceFile.Key), //imp
                        (IEnumerable<string>)new string[] { sourceFile.Value },
                        (IEnumerable<string>)this.projectDocument.TargetLangCodes,
                        (List<string>)null)
                    {
                        CreatePreview = true,
                        ImportEmbeddedObjects = this.importEmbeddedObjects,
                        ImportEmbeddedImages = this.importEmbeddedImages,
                        DocumentName = Path.GetFileName(sourceFile.Key),
                        ImportMetaData = importMetaData,
                        ImportConfig = importConfig
                    },
                    new SourceFilePathOverrideAspect(combineWithinFolder(this.packagePath, sourceFile.Key), true),
                    new ExportPathOverrideAspect(combineWithinFolder(Path.Combine(Path.GetDirectoryName(this.packagePath), "response-to-" + Path.GetFileName(this.packagePath)), sourceFile.Key), false),
                    new TranslationDocImportOptions()
                    {
                        ImportAction = TranslationDocImportOptions.ImportActions.Overwrite
                    }
                );

                return result;
            }).ToArray<ImportTask>();
            // Both examiners run synchronously as child jobs of this one, and the tasks they
            // return replace the array built above, so later steps see their adjustments.
            LocalProjectImportExaminer localProjectImportExaminer = new LocalProjectImportExaminer(this.importTasks, this.listDocumentsInProject(), (ProjectDocumentBase)this.projectDocument, (Func<ImportTask, ImportTask, IEnumerable<DocumentMatchForReimport>>)null, (LocalProjectTemplateFilterConfigHelper)null);
            ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish((RentaZo.Common.Job.IJob)this, (RentaZo.Common.Job.IJob)localProjectImportExaminer, false, false, false);
            this.importTasks = ((BasicImportExaminer<Controls.Job.IGuiContextProgressForm>)localProjectImportExaminer).ImportTasks;
            ProjectImportExaminerAfterConfiguration importExaminerAfterConfig = new ProjectImportExaminerAfterConfiguration(this.importTasks);
            ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish((RentaZo.Common.Job.IJob)this, (RentaZo.Common.Job.IJob)importExaminerAfterConfig, false, false, false);
            this.importTasks = importExaminerAfterConfig.ImportTasks;
            // One non-segmenting handler is registered per target language, so imported content
            // keeps the package's segmentation.
            this.segmentMatchers = new Dictionary<string, ISegmentMatcher>();
            foreach (string targetLangCode in this.projectDocument.TargetLangCodes)
                this.segmentMatchers.Add(targetLangCode, (ISegmentMatcher)new NonSegmentingSegmentationHandler());

            return true;
        }

        private static string combineWithinFolder(string basePath, string relativePath)
        {
            // Both paths are made absolute, so ".." parts are resolved before the comparison.
            string baseFull = Path.GetFullPath(basePath);
            string full = Path.GetFullPath(Path.Combine(baseFull, relativePath));
            // The trailing separator keeps a sibling such as "C:\pkg2" from passing as inside
            // "C:\pkg". With base "C:\pkg" and relative "..\x", full is "C:\x", which fails the
            // check and throws.
            string prefix = baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseFull : baseFull + Path.DirectorySeparatorChar;
            if (!full.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                throw new TIPPPackageImportException("The package refers to a file outside of the package: " + relativePath);
            return full;
        }
    }
}
