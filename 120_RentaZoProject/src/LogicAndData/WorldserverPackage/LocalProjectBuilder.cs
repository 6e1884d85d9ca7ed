/*
 * Builds a local project step by step and tracks the termbases and translation memories it
 * creates. PrepareAfterAlInformationSet reads the ProjectDocument fields to create storage, then
 * saves. CreateTB and CreateTM create resources and can attach them to the project. Finish saves,
 * closes the document and returns the project file path. Cleanup closes the document when needed,
 * removes the project directory, and unregisters and deletes every TB and TM this builder created.
 */
using RentaZo.Common;
using RentaZo.Common.Project;
using RentaZo.Common.ResFx;
using RentaZo.Controls.Application.GlobalSettings;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.QA;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Translation.Storage;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RentaZo.Project.LogicAndData.WorldserverPackage
{
    public class LocalProjectBuilder
    {
        public readonly ProjectDocument ProjectDocument;

        /// <summary>
        /// Every TB and TM created through this builder is recorded here so that Cleanup can delete
        /// it.
        /// </summary>
        private readonly List<Termbase.Common.TBGlobalInfo> createdTBs = new List<Termbase.Common.TBGlobalInfo>();
        private readonly List<TranslationMemory.Common.TMGlobalInfo> createdTMs = new List<TranslationMemory.Common.TMGlobalInfo>();

        public LocalProjectBuilder()
        {
            ProjectDocument = new ProjectDocument();

        }

        public void PrepareAfterAlInformationSet()
        {
            // Storage is created only once, from ProjectDirectory, ProjectGuid and the document
            // context, so those values must be set before this call.
            if (ProjectDocument.StorageService == null)
                ProjectDocument.StorageService = SqlCeStorageService.CreateDatabase(
                    ProjectDocument.ProjectDirectory,
                    ProjectDocument.ProjectGuid,
                    ProjectDocument.GetTranslationDocumentProjectContext()
                    );

            ProjectDocument.blockSaving = false;
            ProjectDocument.AutoSave();
        }


        public string Finish()
        {
            ProjectDocument.blockSaving = false;
            ProjectDocument.AutoSave();
            // The path is read before OnCloseDocument, so it comes from the document while it is
            // still open.
            var projectFilePath = ProjectDocument.GetProjectFilePath();

            ProjectDocument.OnCloseDocument();
            return projectFilePath;
        }

        public void Cleanup()
        {
            // The document is closed only when InheritGlobalSettingsCalled is set. The directory
            // is cleaned only when it is named and exists.
            if (ProjectDocument.InheritGlobalSettingsCalled)
            {
                ProjectDocument.OnCloseDocument();
            }
            if (!string.IsNullOrEmpty(ProjectDocument.ProjectDirectory) &&
                Directory.Exists(ProjectDocument.ProjectDirectory))
            {
                ProjectDocument.OnCleanup(ProjectDocument.ProjectDirectory);
            }
            foreach (var tb in createdTBs)
            {
                TBFunctions.UnregisterAndDeleteLocal(tb.Guid, true);
            }
            foreach (var tm in createdTMs)
            {
                TMFunctions.UnregisterAndDeleteLocal(tm.Guid, true, true);
            }


        }

        public Termbase.Common.TBGlobalInfo CreateTB(Termbase.Common.TBGlobalInfo tbInfo, bool assureUniqueName = true, bool addToProject = true)
        {
            if (tbInfo == null)
            {
                throw new ArgumentNullException();
            }
            string originalResourceName = tbInfo.Name;
            string resourceName = originalResourceName;

            int resourceNameCounter = 0;
            // The loop retries until CreateLocal succeeds, adding a counter to the original name
            // after each clash: Glossary, then Glossary1, then Glossary2. With assureUniqueName
            // false, the first clash is rethrown.
            while (true)
            {
                try
                {
                    // Name and Directory are written into the caller's tbInfo object before each
                    // attempt. After that, tbInfo is replaced by the result of CreateLocal.
                    tbInfo.Name = resourceName;
                    tbInfo.Directory = Path.Combine(AppPreferences.Instance.TBPath, resourceName);
                    tbInfo = TBFunctions.CreateLocal(tbInfo);
                    break;
                }
                catch (ResouceAlreadyExistsException)
                {
                    if (!assureUniqueName)
                    {
                        throw;
                    }
                    resourceName = string.Format("{0}{1}", originalResourceName, ++resourceNameCounter);
                }
            }

            createdTBs.Add(tbInfo);
            if (addToProject)
            {
                // Single throws unless the project has exactly one target language.
                string langCode = ProjectDocument.TargetLangCodes.Single();
                ProjectDocument.TBProjectInfos.Add(Termbase.Common.TBProjectInfo.CreateNewBasedOnGlobalInfo(null, null, tbInfo, langCode, 0, false, false));
            }

            return tbInfo;
        }

        internal TMGlobalInfo CreateTM(TMGlobalInfo tmInfo, TMMetaScheme tmScheme, bool assureUniqueName = true, bool addToProject = true)
        {
            if (tmInfo == null)
            {
                throw new ArgumentNullException();
            }
            if (assureUniqueName)
            {
                // Unlike CreateTB, the unique name is found before creation by asking the TM
                // registry, rather than by catching a clash.
                tmInfo.Name = findUniqueTMName(tmInfo.Name);
            }

            tmInfo.Directory = Path.Combine(AppPreferences.Instance.TMPath, tmInfo.Name);
            TMFunctions.CreateLocal(tmInfo);
            // A meta scheme is applied only when one is given and it is not the default.
            if (tmScheme != null && !tmScheme.IsDefault())
            {
                TMFunctions.SetMetaScheme(tmInfo, tmScheme);
            }
            createdTMs.Add(tmInfo);

            if (addToProject)
            {
                bool isFirstForLanguage = ProjectDocument.TMProjectInfos.Cast<TMProjectInfo>().Count(t => t.LanguageCode == tmInfo.LanguagePair.Target.LangCode) == 0;
                this.ProjectDocument.TMProjectInfos.Add(
                    TMProjectInfo.CreateNewBasedOnGlobalInfo(
                        null,
                        null,
                        tmInfo,
                        tmInfo.LanguagePair.Target.LangCode));
                TranslationMemory.ProjectTMManager.Instance.AddToProject(tmInfo, tmInfo.LanguagePair.Target.LangCode);
                // Counts project TMs for the target language before this TM has been added.
                if (isFirstForLanguage)
                {
                    // The first TM added for a target language is made primary; later ones are
                    // only added.
                    TranslationMemory.ProjectTMManager.Instance.SetPrimary(tmInfo, tmInfo.LanguagePair.Target.LangCode);
                }
            }

            return tmInfo;
        }

        private static string findUniqueTMName(string originalName)
        {
            int importIterator = 0;
            string resourceName;
            do
            {
                // Counter 0 gives the original name and counter n gives the name plus n, so MyTM,
                // MyTM1, MyTM2, and so on until the registry has no resource with that name.
                resourceName = getResourceNameIfNewImported(originalName, importIterator++);
            } while (TMFunctions.Registry.ResourceWithNameExists(resourceName));
            return resourceName;
        }

        private static string getResourceNameIfNewImported(string originalNameOfResource, int uniqueNameCounter)
        {
            string resourceName = originalNameOfResource;
            if (uniqueNameCounter > 0)
            {
                resourceName = string.Format("{0}{1}", originalNameOfResource, uniqueNameCounter);
            }
            return resourceName;
        }

        internal void UnregisterTM(TMGlobalInfo tmGlobalInfo)
        {
            // The local TM is deleted first, then removed from the project TM manager for its
            // target language.
            TMFunctions.UnregisterAndDeleteLocal(tmGlobalInfo.Guid, true, true);
            TranslationMemory.ProjectTMManager.Instance.RemoveFromProject(tmGlobalInfo, tmGlobalInfo.LanguagePair.Target.LangCode);
        }

    }
}
