/*
 * Runs the server document import for a single package file, bringing it into a new server project
 * as new documents. Prepare builds one import task for the package and refines it with two
 * examiners in order, each replacing importTasks with its result. It then prepares segmentation
 * for every language involved. The update and reimport hooks return empty or null results, so no
 * existing documents are matched.
 */
#region



#endregion

using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ImportExport;
using RentaZo.Project.ServerProject;
using RentaZo.Project.TranslationDocImportExport;
using SourceFilePathOverrideAspect = RentaZo.Project.ImportExport.SourceFilePathOverrideAspect;

namespace RentaZo.Project.ServerProject.WorldserverPackage
{
    internal class WorldserverDocumentsServerImportJob : ServerImportControllerBase
    {
        // ReSharper disable once TooManyDependencies
        public WorldserverDocumentsServerImportJob(
            ServerProjectInfo projectInfo,
            string temporaryFolder,
            string serverAddress)
            : base(
                projectInfo,
                temporaryFolder,
                serverAddress)
        {
        }

        // ReSharper disable UnusedMembers.Global
        internal bool Prepare(DocumentConverterConfigurationBase filterConfig, ImportMetaData importMetaData, string worldServerPackagePath)
        {
            // The package path serves as both of the first two paths, and the project's target
            // languages fill both target lists. The task imports as new documents under a fresh
            // multi-document group id.
            importTasks = new[]
            {
                new ImportTask(
                    projectInfo.SourceLangCode,
                    new ImportOptions(worldServerPackagePath, worldServerPackagePath, projectInfo.TargetLangCodes, projectInfo.TargetLangCodes, null)
                {
                    ImportMetaData = importMetaData,
                    ImportConfig = filterConfig
                },
                new SourceFilePathOverrideAspect(worldServerPackagePath, true),
                new TranslationDocImportOptions() { ImportAction = TranslationDocImportOptions.ImportActions.ImportAsNew }) { MultiDocGroupId = Guid.NewGuid() }
            };

            // The empty match list means no document in the project is considered for update.
            LocalProjectImportExaminer examiner0 = new LocalProjectImportExaminer(importTasks, new DocumentMatchForUpdate[0], projectInfo.TargetLangCodes, null, null, null);
            examiner0.ExecuteNoSession();
            importTasks = examiner0.ImportTasks;

            // Runs after the first examiner, on the tasks that examiner returned.
            ProjectImportExaminerAfterConfiguration examiner1 = new ProjectImportExaminerAfterConfiguration(importTasks);
            examiner1.ExecuteNoSession();
            importTasks = examiner1.ImportTasks;
            
            // Collects the source language plus each distinct target language of the tasks; for
            // example, source "en" with targets "de" and "de" gives "en" and "de".
            IEnumerable<string> languages = new List<string> { projectInfo.SourceLangCode }
                                            .Union(importTasks.SelectMany(i => i.ImportOptions.TargetLangCodes)
                                                   .Distinct());

            // When segmentation cannot be prepared, the tasks are disposed and false tells the
            // caller not to run the import.
            if (!prepareSegmentation(languages))
            {
                importTasks.Dispose();
                return false;
            }

            return true;
        }

        protected override IEnumerable<DocumentMatchForUpdate> listDocumentsInProject()
        {
            // The new project has no documents to match against.
            return new DocumentMatchForUpdate[0];
        }

        /// <summary>
        /// No embedded reimport is done here, so no matches are returned.
        /// </summary>
        protected override IEnumerable<DocumentMatchForReimport> getDocumentMatchForEmbeddedReimport(
            ImportTask parentImportTask,
            ImportTask embeddedImportTask)
        {
            return null;
        }

        /// <summary>
        /// There are no reimport options, because every document is imported as new.
        /// </summary>
        protected override ReimportOptions getReimportOptions(string sourceFile)
        {
            return null;
        }

        protected override void updateReimportOptions(ImportTask[] importTasks)
        {
        }

        protected override IEnumerable<DocumentMatchForReimport> getDocumentMatchesForReimport(string sourceFile)
        {
            return null;
        }

        protected override LocalProjectTemplateFilterConfigHelper TemplateFilterConfigHelper => null;
    }
}
