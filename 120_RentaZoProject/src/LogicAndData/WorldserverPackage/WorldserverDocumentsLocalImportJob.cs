/*
 * Imports the documents of a package file into a local project. It builds one import task for the
 * package and runs it through two examination passes, then prepares segmentation.
 */
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project;
using RentaZo.Project.ImportExport;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.TranslationDocImportExport;
using System;
using System.Linq;
using SourceFilePathOverrideAspect = RentaZo.Project.ImportExport.SourceFilePathOverrideAspect;

namespace RentaZo.Project.LogicAndData.WorldserverPackage
{
    internal class WorldserverDocumentsLocalImportJob : LocalImportController
    {
        public WorldserverDocumentsLocalImportJob(ProjectDocument projectDocument)
            : base(projectDocument, "local client")
        { }

        internal bool Prepare(DocumentConverterConfigurationBase filterConfig, ImportMetaData importMetaData, string worldServerPackagePath)
        {
            // A single task covers the whole package. The package path fills both path arguments
            // and the path-override aspect, and the project target languages fill both language
            // arguments. Each Prepare call gets a new MultiDocGroupId.
            this.importTasks = new[] { new ImportTask(projectDocument.SourceLangCode, new ImportOptions(worldServerPackagePath, worldServerPackagePath, projectDocument.TargetLangCodes, projectDocument.TargetLangCodes, null) { ImportMetaData = importMetaData, ImportConfig = filterConfig },
                new object[]
                {
                    new SourceFilePathOverrideAspect(worldServerPackagePath, true),
                    new TranslationDocImportOptions { ImportAction = TranslationDocImportOptions.ImportActions.ImportAsNew },
                }) { MultiDocGroupId = Guid.NewGuid() } };

            //  Now actually examine the package
            LocalProjectImportExaminer importExaminer = new LocalProjectImportExaminer(
                this.importTasks, new DocumentMatchForUpdate[0], projectDocument, null, null);
            importExaminer.ExecuteNoSession();
            // Each pass replaces importTasks with its own result, so the after-configuration pass
            // works on what the first examiner produced.
            this.importTasks = importExaminer.ImportTasks;

            ProjectImportExaminerAfterConfiguration importExaminerAfterConfig = new ProjectImportExaminerAfterConfiguration(this.importTasks);
            importExaminerAfterConfig.ExecuteNoSession();
            this.importTasks = importExaminerAfterConfig.ImportTasks;

            var targetLanguages = this.importTasks.SelectMany(i => i.ImportOptions.TargetLangCodes).Distinct();
            // Segmentation is prepared for the distinct target languages across all tasks. On
            // failure, the tasks are disposed and false is returned.
            if (!prepareSegmentation(targetLanguages))
            {
                this.importTasks.Dispose();
                return false;
            }
            return true;
        }
    }
}
