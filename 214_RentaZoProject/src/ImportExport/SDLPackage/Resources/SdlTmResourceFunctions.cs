/*
 * Imports translation memory files from an SDL package into a project by running a fixed sequence
 * of abstract hooks that a subclass implements for a concrete storage. ImportTranslationMemories
 * resolves each listed file against a temp folder and reads its target language. It skips files
 * that are missing, unreadable or whose major language matches none of the requested targets, then
 * either reuses a memory chosen by the subclass or creates a new one and streams the entries into
 * it. CreateTM, ImportTMSegments and ImportTranslationMemory are helpers for those hooks: CreateTM
 * handles name collisions, ImportTranslationMemory parses entries lazily, and ImportTMSegments
 * feeds them into a build session that is committed only when the run was not cancelled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using Bridarix.Utils.Application.ErrorHandling;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Languages;
using RentaZo.Networking.Common;
using RentaZo.TMEngineWrapper;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.Import;
using Language = RentaZo.Languages.Language;
using TMException = RentaZo.TMEngineWrapper.TMException;

namespace RentaZo.Project.ImportExport.SDLPackage.Resources
{
    public abstract class SdlTmResourceFunctions
    {
        /// <summary>
        /// Project metadata whose Domain, Subject, Description, ClientID and ProjectID are copied
        /// into every TMGlobalInfo built by CreateTmGlobalInfo.
        /// </summary>
        private ProjectMetadataInformation ns;

        protected JobInfo JobInfo;
        /// <summary>
        /// Package file paths, relative to the temp folder unless rooted; GetExistingTMs probes
        /// each of them.
        /// </summary>
        protected HashSet<string> TranslationMemories;
        /// <summary>
        /// CreateTM appends every memory it creates here, so callers can see what this import
        /// added.
        /// </summary>
        protected List<TMGlobalInfo> ImportedTMs;
        protected bool ImportIntoExistingProject;
        protected HashSet<string> PrimaryTMs;

        protected SdlTmResourceFunctions(JobInfo jobInfo, ProjectMetadataInformation projectMetadataInformation,
            HashSet<string> translationMemories, List<TMGlobalInfo> importedTMs, bool importIntoExistingProject, HashSet<string> primaryTms)
        {
            ns = projectMetadataInformation;
            JobInfo = jobInfo;
            TranslationMemories = translationMemories;
            ImportedTMs = importedTMs;
            ImportIntoExistingProject = importIntoExistingProject;
            PrimaryTMs = primaryTms;
        }

        /// <summary>
        /// Returns false as soon as cancellation is seen before a file or after its segment import.
        /// Otherwise it returns true, even if files were skipped or failed, because per-file
        /// exceptions are caught and only logged.
        /// </summary>
        public bool ImportTranslationMemories(string tempFolder, HashSet<string> targetLangCodes)
        {
            JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("SdlPackageImport.JobInfo.ImportTM"));

            var tmList = GetServerProjectTranslationMemories();
            var tmsWithLoadProblem = new List<string>();
            // Files that exist but whose languages cannot be read go into tmsWithLoadProblem
            // instead, which lets the loop tell an unreadable file from a missing one.
            var existingTMs = GetExistingTMs(tempFolder, tmsWithLoadProblem);

            var tmFiles = GetTranslationMemoriesToImport();
            var projectTMs = GetProjectTranslationMemories(tmList);
            foreach (string tmFile in tmFiles)
            {
                if (JobInfo.IsCancelled) return false;

                JobInfo.LogInfo(Path.GetFileName(tmFile));
                // Resolved the same way as in GetExistingTMs, but the dictionary is still keyed by
                // the original tmFile string.
                var tmAbsolutePath = Path.IsPathRooted(tmFile) ? tmFile : Path.Combine(tempFolder, tmFile);
                if (!existingTMs.ContainsKey(tmFile))
                {
                    if (tmsWithLoadProblem.Contains(tmFile))
                    {
                        JobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("SdlPackageImport.JobInfo.TMWithSQLProblem"), Path.GetFileNameWithoutExtension(tmAbsolutePath)));
                    }
                    else
                    {
                        JobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("SdlPackageImport.JobInfo.FileDoesntExist"), tmAbsolutePath));
                    }
                    // Skipped files still advance global progress, so the count matches the number
                    // of files even when some are not imported.
                    JobInfo.CurrentGlobalProgress++;
                    continue;
                }

                var target = new Language(existingTMs[tmFile]);
                // Only the major language is compared, so codes that differ below the major
                // language still count as a match.
                if (!targetLangCodes.Any(l => target.MajorLang == new Language(l).MajorLang))
                {
                    JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("SdlPackageImport.JobInfo.LangPairDoesntMatch"));
                    JobInfo.CurrentGlobalProgress++;
                    continue;
                }

                // Starts empty so the catch block can tell whether a memory had already been
                // obtained when the failure happened.
                var tmGuid = Guid.Empty;
                var firstGuidToImportInto = GetFirstTranslationMemoryGuidToImportInto(tmFile);
                try
                {
                    TMGlobalInfo tmGlobalinfo;
                    if (firstGuidToImportInto.HasValue)
                    {
                        tmGlobalinfo = GetTMGlobalInfo(firstGuidToImportInto.Value);
                    }
                    else
                    {
                        CreateTranslationMemory(tmFile, tmAbsolutePath, out tmGlobalinfo);
                    }
                    tmGuid = tmGlobalinfo.Guid;
                    JobInfo.CurrentProgress++;
                    ImportTranslationMemorySegments(tmAbsolutePath, tmGlobalinfo);

                    if (JobInfo.IsCancelled) return false;

                    AddTranslationMemoryToProjectsTranslationMemoryCollection(projectTMs, tmList, existingTMs, tmFile, tmGuid, tmGlobalinfo);
                }
                catch (Exception)
                {
                    // Only a memory created in this iteration is deleted; an existing memory that
                    // was being imported into is kept. If creation itself threw, tmGuid is still
                    // empty and nothing is deleted.
                    if (tmGuid != Guid.Empty && !firstGuidToImportInto.HasValue)
                    {
                        DeleteTMGlobalInfo(tmGuid);
                    }
                    JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("SdlPackageImport.JobInfo.Failed"));
                }
            }

            // Saved once after all files, not per file; the early cancellation returns skip this
            // call.
            SaveChangesAfterTranslationMemoryImport(tmList.ToArray());

            return true;
        }

        /// <summary>
        /// Builds the info from the file's languages and the project metadata, then asks
        /// GetTmGlobalInfoGuid for an id. On a name collision it retries with a counter appended to
        /// the original name: for "Main", the retries are "Main1", then "Main2", never "Main12".
        /// </summary>
        protected virtual void CreateTM(String tmName, String tmDataFilePath, string directory, string serverAddress, out TMGlobalInfo tmGlobalInfo)
        {
            tmGlobalInfo = CreateTmGlobalInfo(tmName, tmDataFilePath, directory, serverAddress);

            var num = 1;
            while (true)
            {
                try
                {
                    tmGlobalInfo.Guid = GetTmGlobalInfoGuid(tmGlobalInfo);
                }
                catch (ResouceAlreadyExistsException)
                {
                    tmGlobalInfo.Name = string.Format("{0}{1}", tmName, num++);
                    continue;
                }
                break;
            }

            ImportedTMs.Add(tmGlobalInfo);
        }

        /// <summary>
        /// Lazy iterator: the file is parsed on first enumeration, and cancellation simply stops
        /// yielding, so the consuming foreach ends normally. Change and create dates are converted
        /// to UTC for each entry.
        /// </summary>
        protected IEnumerable<TMEntry> ImportTranslationMemory(String path)
        {
            var tmEntries = SdltmParserBase.ParseFile(path);

            foreach (SdltmEntry tmEntry in tmEntries)
            {
                if (JobInfo.IsCancelled)
                {
                    break;
                }

                var source = TMSdltmParser.CreateSegmentFromSdltmEntry(tmEntry.Source);
                var target = TMSdltmParser.CreateSegmentFromSdltmEntry(tmEntry.Target);
                var entry = new TMEntry(source, target, false, false, Roles.None, tmEntry.ChangeDate.ToUniversalTime(), tmEntry.ChangeUser,
                                        tmEntry.CreateDate.ToUniversalTime(), tmEntry.CreateUser);

                yield return entry;
            }
        }

        /// <summary>
        /// The session is obtained from the parameters the subclass returns for the memory's Guid.
        /// It is always disposed in the finally block, whether the run commits, returns on
        /// cancellation or throws.
        /// </summary>
        protected void ImportTMSegments(string path, TMGlobalInfo tmGlobalInfo)
        {
            int entryCount = 0;
            int skipCount = 0;

            var (tmType, tmPath, translationMemory) = GetTranslationMemoryParameters(tmGlobalInfo.Guid);
            var buildSession = TMOperationsHelper.GetBuildSession(tmType, tmPath, translationMemory, LifecycleManagedResourceTag.ImportTranslationMemory);
            // Passed by ref to the exception helper for every failing entry, so its value carries
            // over from one entry to the next.
            var continueMode = default(ContinueMode);
            try
            {
                foreach (var entry in ImportTranslationMemory(path))
                {
                    try
                    {
                        if (JobInfo.IsCancelled)
                        {
                            return;
                        }

                        entryCount++;

                        SetTmEntryMetaData(entry);

                        buildSession.AddEntry(entry,
                                              TMStorageBehavior.CreateImport(TMNewPropertyBehavior.Reject,
                                                                             TMNewPickListValueBehavior.Reject,
                                                                             TMBadPropertyTypeBehavior.AsMultiline));
                    }
                    catch (TMException tmex)
                    {
                        // Only these codes are counted as skipped entries. Other codes go
                        // uncounted but are still checked for severity below.
                        if (tmex.Code == 130 || (tmex.Code >= 141 && tmex.Code <= 143))
                        {
                            skipCount++;
                        }

                        var exsev = ExceptionHandlerHelper.CheckIfHasCritical(tmex, null, ref continueMode, null);
                        if (exsev == ErrorSeverity.Severe)
                        {
                            // A severe error aborts the whole file before Commit, so no entries
                            // from it are committed. The exception reaches
                            // ImportTranslationMemories, which logs a warning and may delete a
                            // newly created memory.
                            throw;
                        }
                    }
                }
                // When cancelled, the iterator stops early and the loop ends normally; this check
                // keeps the partially built session from being committed.
                if (JobInfo.IsCancelled)
                {
                    return;
                }
                buildSession.Commit();
            }
            finally
            {
                ((ITryDisposable)buildSession).TryDispose();
            }

            // Progress advances only after a commit; the returns inside the try block skip this.
            JobInfo.CurrentProgress++;

            if (JobInfo.IsCancelled)
            {
                return;
            }

            if (skipCount > 0)
            {
                // The message receives the skipped count first and the total entry count second.
                JobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("SdlPackageImport.JobInfo.SkippedTMEntries"), skipCount, entryCount));
            }
        }

        /// <summary>
        /// Files that are absent on disk end up in neither the result nor the problem list, which
        /// ImportTranslationMemories reports as missing.
        /// </summary>
        private Dictionary<string, string> GetExistingTMs(string tempFolder, List<string> tmsWithLoadProblem)
        {
            var existingTMs = new Dictionary<string, string>();
            foreach (string tmFile in TranslationMemories)
            {
                var tmAbsolutePath = Path.IsPathRooted(tmFile) ? tmFile : Path.Combine(tempFolder, tmFile);
                if (File.Exists(tmAbsolutePath))
                {
                    try
                    {
                        // Keys cannot repeat because TranslationMemories is a HashSet, so any
                        // exception here comes from reading the languages, and the file is
                        // recorded as a load problem.
                        existingTMs.Add(tmFile, SDLPackageParseHelper.GetTMLanguages(tmAbsolutePath).TargetLangCode);
                    }
                    catch
                    {
                        tmsWithLoadProblem.Add(tmFile);
                    }
                }
            }

            return existingTMs;
        }

        /// <summary>
        /// The languages are read from the data file again. The type is always Local, both
        /// timestamps are the current UTC time, and the engine type follows the source language.
        /// </summary>
        protected TMGlobalInfo CreateTmGlobalInfo(string tmName, string tmDataFilePath, string directory, string url)
        {
            var lang = SDLPackageParseHelper.GetTMLanguages(tmDataFilePath);
            return new TMGlobalInfo(TMType.Local, tmName, directory, url, new LanguagePair(lang.SourceLangCode, lang.TargetLangCode),
                                    ns.Domain, ns.Subject, ns.Description, string.Empty, ns.ClientID, ns.ProjectID,
                                    false, true, false, true, false, true, false, DateTime.UtcNow, DateTime.UtcNow,
                                    TMOperationsHelper.GetTmEngineTypeForSourceLanguage(lang.SourceLangCode), DBSchemaState.UpToDate);
        }

        /// <summary>
        /// Hooks called by ImportTranslationMemories in this order: server list, files to import,
        /// project mapping, then per file a target lookup or creation, segment import, and
        /// collection update, with deletion used only on failure.
        /// </summary>
        protected abstract List<HeavyResourceInfo> GetServerProjectTranslationMemories();
        protected abstract HashSet<string> GetTranslationMemoriesToImport();
        protected abstract Dictionary<string, HashSet<Guid>> GetProjectTranslationMemories(List<HeavyResourceInfo> tmList);
        protected abstract TMGlobalInfo GetTMGlobalInfo(Guid tmGuid);
        protected abstract void CreateTranslationMemory(string tmFile, string tmAbsolutePath, out TMGlobalInfo tmGlobalinfo);
        protected abstract void ImportTranslationMemorySegments(string tmAbsolutePath, TMGlobalInfo tmGlobalinfo);
        protected abstract void AddTranslationMemoryToProjectsTranslationMemoryCollection(Dictionary<string, HashSet<Guid>> projectTMs, List<HeavyResourceInfo> tmList, Dictionary<string, string> existingTMs, string tmFile, Guid currentTmGuid, TMGlobalInfo tmGlobalinfo);
        protected abstract void DeleteTMGlobalInfo(Guid tmGuid);
        protected abstract Guid? GetFirstTranslationMemoryGuidToImportInto(string tmFile);
        protected abstract void SaveChangesAfterTranslationMemoryImport(HeavyResourceInfo[] tmList);
        protected abstract Guid GetTmGlobalInfoGuid(TMGlobalInfo tmGlobalInfo);
        protected abstract void SetTmEntryMetaData(TMEntry entry);

        /// <summary>
        /// Supplies the engine type, path and memory object that ImportTMSegments passes on to get
        /// its build session.
        /// </summary>
        protected abstract (TMEngineType TMType, string Path, TMEngineWrapper.TranslationMemory TranslationMemory) GetTranslationMemoryParameters(Guid tmGuid);
    }
}
