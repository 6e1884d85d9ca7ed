/*
 * Supplies the local-project steps of SDL package TM import as overrides of
 * SdlTmResourceFunctions. They read the project's TMs, create and register local TMs, import
 * segments, stamp entries with project metadata and link each TM into the project document.
 * Without a server, the server TM list is empty and nothing is saved after import. When import
 * settings are present, they decide which TMs are imported and into which existing TM; otherwise
 * the constructor's TM set is used.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using RentaZo.Common.Job;
using RentaZo.Project.ImportExport.SDLPackage.Resources;
using RentaZo.Networking.Common;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using static RentaZo.TranslationMemory.TMFunctions;
using System.IO;
using RentaZo.Languages;
using RentaZo.Project.PackageImport.Models.ImportSettings;
using RentaZo.Project.PackageImport.Models.ImportSettings.SDL;
using RentaZo.Project.PackageImport.Models.ImportSettings.Handoff;
using RentaZo.TMEngineWrapper;

namespace RentaZo.Project.LogicAndData.SDLPackage
{
    class LocalSdlTmResourceFunctions : SdlTmResourceFunctions
    {
        /// <summary>
        /// Project whose TM list is read and extended during the import.
        /// </summary>
        private readonly ProjectDocument projectDoc;
        /// <summary>
        /// May be null, which every use handles with the null-conditional operator, and then no
        /// per-TM selection applies.
        /// </summary>
        private readonly SDLPackageImportSettings importSettings;

        public LocalSdlTmResourceFunctions(
            ProjectDocument projectDoc,
            SDLPackageImportSettings importSettings,
            JobInfo jobInfo,
            ProjectMetadataInformation projectMetadataInformation,
            HashSet<string> translationMemories,
            List<TMGlobalInfo> importedTMs,
            bool importIntoExistingProject,
            HashSet<string> primaryTms)
            : base(jobInfo, projectMetadataInformation, translationMemories, importedTMs, importIntoExistingProject, primaryTms)
        {
            this.projectDoc = projectDoc;
            this.importSettings = importSettings;
        }

        protected override List<HeavyResourceInfo> GetServerProjectTranslationMemories()
        {
            // no local project TMs
            return new List<HeavyResourceInfo>();
        }

        /// <summary>
        /// With settings, the import paths listed there are used; with null settings, the base
        /// class's TranslationMemories set is used.
        /// </summary>
        protected override HashSet<string> GetTranslationMemoriesToImport() =>
            importSettings?.TranslationMemories.Select(x => x.ImportPath).ToHashSet()
            ?? this.TranslationMemories;

        protected override Dictionary<string, HashSet<Guid>> GetProjectTranslationMemories(List<HeavyResourceInfo> tmList)
        {
            // Groups project TM entries by language code; for example, entries (de,A), (de,B) and
            // (pl,C) give de→{A,B} and pl→{C}.
            return projectDoc.TMProjectInfos.OfType<TMProjectInfo>()
                .GroupBy(tm => tm.LanguageCode) //Select TMs by languages
                .ToDictionary(
                    x => x.Key, //key: language code (pl, de, ...)
                    x => x.Select(tm => tm.Guid).ToHashSet() //value: TM guid list
                );
        }

        protected override TMGlobalInfo GetTMGlobalInfo(Guid tmGuid)
        {
            return Registry.GetInfo(tmGuid);
        }

        protected override void CreateTranslationMemory(string tmFile, string tmAbsolutePath, out TMGlobalInfo tmGlobalinfo)
        {
            // For example, "Legal EN-DE.sdltm" gives the name "Legal EN-DE" before the uniqueness
            // check.
            string name = Path.GetFileNameWithoutExtension(tmFile).Trim();

            name = FindUniqueTMName(name);

            // The TM folder is named after the unique name, inside the TM path from the
            // application preferences.
            CreateTM(
                name,
                tmAbsolutePath,
                Path.Combine(Controls.Application.GlobalSettings.AppPreferences.Instance.TMPath, name), //path
                null, //source lang code 
                out tmGlobalinfo
            );
        }

        static string FindUniqueTMName(string originalName)
        {
            // Tries the bare name first, then appends 1, 2 and so on until the registry has no
            // resource with that name; for example, with "Legal" and "Legal1" taken, the result is
            // "Legal2".
            int count = 0;
            string itemName = originalName;
            do
            {
                if (count > 0)
                {
                    itemName = $"{originalName}{count}";
                }

                count++;
            } while (Registry.ResourceWithNameExists(itemName));

            return itemName;
        }

        protected override void ImportTranslationMemorySegments(string tmAbsolutePath, TMGlobalInfo tmGlobalinfo)
        {
            ImportTMSegments(tmAbsolutePath, tmGlobalinfo);
        }

        protected override void AddTranslationMemoryToProjectsTranslationMemoryCollection(
            Dictionary<string, HashSet<Guid>> projectTMs,
            List<HeavyResourceInfo> tmList,
            Dictionary<string, string> existingTMs,
            string tmFile,
            Guid currentTmGuid,
            TMGlobalInfo tmGlobalinfo)
        {

            void createProjectInfo(TMGlobalInfo info, string lang)
            {
                projectDoc.TMProjectInfos.Add(TMProjectInfo.CreateNewBasedOnGlobalInfo(null, null, info, lang));
            }

            // For an existing project, the TM is linked for every project target language that
            // Language.Similar matches to the TM's target. projectTMs is updated in place, so the
            // same TM is never added twice for one language.
            if (ImportIntoExistingProject)
            {
                string tmTargetLang = tmGlobalinfo.LangCodePair.TargetLangCode;

                List<string> addProjectTMs = projectDoc.TargetLangCodes.Where(x => Language.Similar(x, tmTargetLang)).ToList();
                foreach (string lang in addProjectTMs)
                {
                    if (!projectTMs.TryGetValue(lang, out HashSet<Guid> tms))
                    {
                        // Add project info if it is not exist for same language
                        createProjectInfo(tmGlobalinfo, lang);

                        // Storing the new set keeps later TMs for this language from creating a
                        // second entry for it.
                        projectTMs[lang] = new HashSet<Guid>() { currentTmGuid };
                    }
                    else if(!tms.Contains(currentTmGuid))
                    {
                        // Add new TM to existing library...
                        createProjectInfo(tmGlobalinfo, lang);
                        tms.Add(currentTmGuid);
                    }
                }
            }
            else
            {
                // Add new TM
                createProjectInfo(tmGlobalinfo, tmGlobalinfo.LanguagePair.Target.LangCode);

                // For a new project, there is one project entry for the TM's target language, and
                // the TM is also registered with ProjectTMManager.
                ProjectTMManager.Instance.AddToProject(tmGlobalinfo, tmGlobalinfo.LanguagePair.Target.LangCode);

                // The TM becomes primary when it is a package primary and the only package primary
                // sharing its existingTMs value, or when no other TM shares that value. For
                // example, with a:de and b:de where only a is primary, a is primary and b is not;
                // a lone c:pl is primary either way.
                bool newTmIsPrimary = existingTMs.Where(tm => PrimaryTMs.Contains(tm.Key) && tm.Value == existingTMs[tmFile]).Count() == 1 && PrimaryTMs.Contains(tmFile) ||
                                      existingTMs.Where(tm => tm.Value == existingTMs[tmFile]).Count() == 1;// no primary TM in SDl package, but existing TM into new TM project 
                                            
                if (newTmIsPrimary)
                {
                    ProjectTMManager.Instance.SetPrimary(tmGlobalinfo, tmGlobalinfo.LanguagePair.Target.LangCode);
                }
            }
        }

        protected override void DeleteTMGlobalInfo(Guid tmGuid)
        {
            TMFunctions.UnregisterAndDeleteLocal(tmGuid, true, true);
        }

        protected override Guid? GetFirstTranslationMemoryGuidToImportInto(string tmFile)
        {
            // Search the tm file into import settings, and it's TM guid
            return importSettings?.TranslationMemories
                .FirstOrDefault(x => x.ImportPath == tmFile)?.Target?.Guid;
        }

        protected override void SaveChangesAfterTranslationMemoryImport(HeavyResourceInfo[] tmList)
        {
            // no processing needed for local package
        }

        /// <summary>
        /// The guid comes from registering the info as a local TM.
        /// </summary>
        protected override Guid GetTmGlobalInfoGuid(TMGlobalInfo tmGlobalInfo) => TMFunctions.CreateLocal(tmGlobalInfo);

        protected override void SetTmEntryMetaData(TMEntry entry)
        {
            // Every entry receives the project's subject, domain, client ID and project ID.
            entry.Subject = projectDoc.ProjectInfo.CoreInfo.Subject;
            entry.Domain = projectDoc.ProjectInfo.CoreInfo.Domain;
            entry.ClientID = projectDoc.ProjectInfo.CoreInfo.ClientID;
            entry.ProjectID = projectDoc.ProjectInfo.CoreInfo.ProjectID;
        }

        protected override (TMEngineType, string, TMEngineWrapper.TranslationMemory) GetTranslationMemoryParameters(Guid tmGuid)
        {
            // Takes the engine type and name from the global info, and passes the engine wrapper
            // on unchanged.
            var (tmGlobalInfo, tMEngineWrapper) = TMFunctions.GetTMParams(tmGuid);
            return (tmGlobalInfo.TMEngineType, tmGlobalInfo.Name, tMEngineWrapper);
        }
    }
}
