/*
 * Imports the contents of a Transit PXF archive as a progress-reporting job. Termbase files inside
 * the archive become new local termbases linked to the project, reference material is written into
 * one translation memory, and machine-translated content goes into another. DoJob runs these three
 * stages in that order, each gated by its import flag. Every termbase created and the new TM
 * settings resource are recorded so that CleanUp can delete them later. The project document
 * supplies the languages and the metadata stamped onto TM entries, and it receives the links to
 * the new termbases and TM settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Bridarix.Utils.Application;
using Bridarix.Utils.Application.ErrorHandling;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.ResFx;
using RentaZo.DocConverterFramework;
using RentaZo.Languages;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationMemory.Common;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.TMEngineWrapper;
using RentaZo.Security.Common;
using RentaZo.ReferenceDocuments.GUI;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Utils.Gui;
using RentaZo.Common.Model;
using RentaZo.Project;
using RentaZo.Project.ImportExport.Transit;
using TMException = RentaZo.TMEngineWrapper.TMException;
using TBException = RentaZo.Termbase.Common.TBException;

namespace RentaZo.Project
{
    public class LocalTransitReferenceDocsImportController : TransitReferenceDocsImportController<IGuiContextProgressForm>
    {
        private readonly TMProjectInfo tmForReferenceMaterial;
        private readonly TMProjectInfo tmForMachineTranslatedContent;
        private ProjectDocument projectDoc;

        /// <summary>
        /// Rejects a null config, and a null or empty PXF path, with ArgumentNullException. Either
        /// TM argument may be null, which only makes DoJob skip the matching stage.
        /// </summary>
        public LocalTransitReferenceDocsImportController(DocumentConverterConfigurationBase config, TMProjectInfo tmForReferenceMaterial, string pxfPath, IEnumerable<string> refenceFilesList, IEnumerable<string> machineTranslatedReferenceList, IEnumerable<string> tbList, ProjectDocument projectDoc, bool importTM, bool importTB, TMProjectInfo tmForMachineTranslatedContent, bool importMTReference, int mtTmPenalty) : base(pxfPath, refenceFilesList, machineTranslatedReferenceList, tbList, config, importTB, importTM, importMTReference, mtTmPenalty)
        {
            if (config == null) throw new ArgumentNullException("config");
            if (string.IsNullOrEmpty(pxfPath)) throw new ArgumentNullException("pxfPath");
            this.tmForReferenceMaterial = tmForReferenceMaterial;
            this.tmForMachineTranslatedContent = tmForMachineTranslatedContent;
            this.projectDoc = projectDoc;
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("Transit.PXFImport.ImportWizard.JobInfo");
        }

        public override void DoJob()
        {
            // Sets one global step per file of each enabled kind. For example, TM and TB enabled
            // with 3 reference files and 2 termbase files gives 5.
            JobInfo.MaxGlobalProgress = (importTM ? tmReferenceFilesList.Count : 0) + (importTB ? termBaseFileList.Count : 0) + (importMT ? machineTranslatedReferenceList.Count : 0);
            // Termbases go first, and the project is auto-saved only if that stage was not
            // cancelled, so the TBProjectInfo links added by importTBs are saved before the TM
            // stages run.
            if (importTB && termBaseFileList != null && termBaseFileList.Any())
            {
                JobInfo.LogInfoLocalized(ExceptionMessageSources.ProjectGUI, "Transit.PXFImport.TBImport");
                importTBs();
                if (JobInfo.IsCancelled) return;
                projectDoc.AutoSave();
            }
            if (importTM && tmForReferenceMaterial != null)
            {
                JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Transit.PXFImport.ImportWizard.AddingToTM"));
                // The TM's language pair and the engine's entry info are passed to the base-class
                // enumerator that yields the entries lazily.
                importReferenceMaterialIntoTM(tmForReferenceMaterial.Guid, enumerateReferenceMaterialContent(tmForReferenceMaterial.GlobalInfo.LanguagePair, ProjectTMManager.Instance.EntryInfo));
            }
            if (importMT && tmForMachineTranslatedContent != null)
            {
                JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Transit.PXFImport.ImportWizard.AddingMTContent"));
                importReferenceMaterialIntoTM(tmForMachineTranslatedContent.Guid, enumerateMachineTranslatedContent(tmForMachineTranslatedContent.GlobalInfo.LanguagePair, ProjectTMManager.Instance.EntryInfo));
                if (JobInfo.IsCancelled) return;
                // The settings are created only after the MT content went in without cancellation;
                // an exception from the import also skips this step.
                createTMSettingsAndAddToProject();
            }
        }

        /// <summary>
        /// Writes every entry of eee into the TM given by tmGuid through one build session and
        /// commits once at the end. It throws ApplicationException if the TM parameters or engine
        /// info cannot be loaded, if the TM is read-only, or if no build session is returned.
        /// </summary>
        private void importReferenceMaterialIntoTM(Guid tmGuid, IEnumerable<TMEntry> eee)
        {
            var tmparams = TMFunctions.GetTMParams(tmGuid);
                if (tmparams.Item1 == null) throw new ApplicationException(string.Format("Failed to load Translation Memory parameters. ({0})", tmGuid));
                TMInfo info = TMOperationsHelper.GetInfoFromEngine(tmGuid, tmparams.Item1.Directory, false);
                if (info == null) throw new ApplicationException("Failed to verify Translation Memory properties. (" + tmparams.Item1.Name + ")");
                if (info.IsReadOnly) throw new ApplicationException("Translation Memory is read-only. (" + tmparams.Item1.Name + ")");
                int skipped = 0;
                int count = 0;
                var buildSession = TMOperationsHelper.GetBuildSession(tmparams.Item1.TMEngineType, tmparams.Item1.Name, tmparams.Item2, LifecycleManagedResourceTag.TransitReferenceDocumentsTM);
                {
                    if (buildSession == null) throw new ApplicationException("Failed to intialize import operation. (" + tmparams.Item1.Name + ")");
                    try
                    {
                        // Errors raised while enumerating eee fall outside the inner try and
                        // propagate straight out; only failures from stamping or AddEntry are
                        // handled per entry.
                        foreach (TMEntry e in eee)
                        {
                            try
                            {
                                // Returning here inside the outer try lets the finally dispose the
                                // session without Commit, and the skipped-entry warning is not
                                // logged.
                                if (JobInfo.IsCancelled) return;
                                count++;
                                // Each entry's subject, domain, client and project IDs are
                                // overwritten with the project's values before it is stored.
                                e.Subject = projectDoc.ProjectInfo.CoreInfo.Subject;
                                e.Domain = projectDoc.ProjectInfo.CoreInfo.Domain;
                                e.ClientID = projectDoc.ProjectInfo.CoreInfo.ClientID;
                                e.ProjectID = projectDoc.ProjectInfo.CoreInfo.ProjectID;
                                buildSession.AddEntry(e, TMStorageBehavior.CreateImport(TMNewPropertyBehavior.Return, TMNewPickListValueBehavior.Ignore, TMBadPropertyTypeBehavior.Return));
                            }
                            catch (TMException tmex)
                            {
                                // Only these engine codes add to the skipped tally in the final
                                // warning. Every TMException is still checked for severity;
                                // critical ones are rethrown and the rest are swallowed so the
                                // loop continues.
                                if (tmex.Code == 143 || tmex.Code == 142 || tmex.Code == 141 || tmex.Code == 130)
                                    skipped++;
                                ContinueMode cm = default(ContinueMode);
                                ErrorSeverity sev = ExceptionHandlerHelper.CheckIfHasCritical(tmex, null, ref cm, null);
                                if (sev == ErrorSeverity.Critical) throw;
                            }
                        }
                        // Reached only when the loop finishes, so a rethrown critical error leaves
                        // the batch uncommitted.
                        buildSession.Commit();
                    }
                    finally
                    {
                        buildSession.TryDispose();
                    }
                }
                // Reports, for example, 4 skipped out of 120, where count also includes the
                // entries that were skipped.
                if (skipped > 0) JobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("Transit.PXFImport.SkippedTMEntries"), skipped, count));
        }

        /// <summary>
        /// Builds a TM settings resource named after the project from the MT TM's settings and
        /// records it for CleanUp. It then makes this resource the project-level TM settings by
        /// first removing whatever is attached under "project".
        /// </summary>
        private void createTMSettingsAndAddToProject()
        {
            var newMTSettingsName = getMTTMSettingsName(projectDoc.Name);
            // erre kell egy uj resourceinfo
            var resourceInfo = new ResourceInfo(Guid.NewGuid(), newMTSettingsName, string.Empty, false, false);

            var clonedSettings = getMTTMSettings(tmForMachineTranslatedContent.GlobalInfo.Name);

            createMTSettings(resourceInfo, clonedSettings, newMTSettingsName);
            createdTMSettingsInfo = resourceInfo;

            // Removing before adding leaves only the new resource attached to "project".
            projectDoc.TMSettingsResources.RemoveAndCloseResourcesOfObject("project");
            projectDoc.TMSettingsResources.AddToProject(resourceInfo, "project");
        }
        /// <summary>
        /// Retries creation until the name is free. The first clash renames the resource to the
        /// base name plus 1, the next to the base name plus 2, and so on, always starting from the
        /// base name rather than the previous attempt. Any other exception leaves the loop.
        /// </summary>
        private void createMTSettings(ResourceInfo resourceInfo, TMSettings tmSettingsData, string mtTMSettingsName)
        {
            int sfx = 1;
            while (true)
            {
                try
                {
                    ClientResourceManager.Instance.CreateResourceWithInitialData("local client", "TMSettings", resourceInfo, tmSettingsData);
                    break;
                }
                catch (ResouceAlreadyExistsException e)
                {
                    resourceInfo.Name = string.Format("{0}{1}", mtTMSettingsName, sfx++);
                }
            }
        }

        /// <summary>
        /// For each termbase file name, reopens the PXF archive and processes every zip entry whose
        /// name matches exactly. Per entry, local progress runs from 0 to 3: termbase created,
        /// entries imported, project links added.
        /// </summary>
        private void importTBs()
        {
            foreach (var tbname in termBaseFileList)
            {
                JobInfo.MaxProgress = 3;
                JobInfo.CurrentProgress = 0;
                JobInfo.LogInfo(Path.GetFileNameWithoutExtension(tbname));
                // Reset per file because importTBEntries only ever increments it.
                skippedTBEntries = 0;
                if (JobInfo.IsCancelled) return;
                using (ZipFile zipFile = new ZipFile(pxfPath))
                {
                    foreach (ZipEntry zipEntry in zipFile)
                    {
                        bool valid = zipEntry.Name.Equals(tbname);
                        Guid guid = Guid.Empty;
                        if (valid)
                        {
                            try
                            {
                                List<Language> tbLanguages = null;
                                using (Stream tbstream = zipFile.GetInputStream(zipEntry))
                                { tbLanguages = getTBLanguages(tbstream); }

                                var projectLangs = new List<Language>();
                                projectLangs.Add(new Language(projectDoc.SourceLangCode));
                                projectLangs.AddRange(projectDoc.TargetLangCodes.Select(t => new Language(t)));

                                var tbLangs = new List<Language>();
                                // Keeps only the termbase languages whose MajorLang equals that of
                                // the project source or of any target.
                                tbLangs.AddRange(tbLanguages.Where(l => projectLangs.Any(pl => pl.MajorLang == l.MajorLang)));

                                // A termbase needs at least two usable languages. Otherwise it
                                // still counts toward global progress, and break ends the zip scan
                                // so the next file name is processed.
                                if (tbLangs.Count < 2)
                                {
                                    JobInfo.LogWarningLocalized(ExceptionMessageSources.ProjectGUI, "Transit.PXFImport.NotMatchingLanguages");
                                    JobInfo.CurrentGlobalProgress++;
                                    break;
                                }
                                var tbLocalGlobalInfo = createTB(Path.GetFileNameWithoutExtension(tbname), tbLangs);
                                guid = tbLocalGlobalInfo.Guid;
                                JobInfo.CurrentProgress++;
                                using (Stream tbstream = zipFile.GetInputStream(zipEntry))
                                {
                                    importTBEntries(tbstream, tbLocalGlobalInfo, tbLangs);
                                }
                                JobInfo.CurrentProgress++;
                                if (JobInfo.IsCancelled) return;
                                if (skippedTBEntries > 0)
                                {
                                    JobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("Transit.PXFImport.SkippedTBEntries"), skippedTBEntries, tbEntriesCount));
                                }
                                // Adds one TBProjectInfo per target language to link the new
                                // termbase to the project; DoJob's AutoSave writes these links.
                                foreach (string code in ((ProjectDocument)projectDoc).TargetLangCodes) //kell a tbprojecinfo a targetnyelvekre
                                    ((ProjectDocument)projectDoc).TBProjectInfos.Add(TBProjectInfo.CreateNewBasedOnGlobalInfo(null, null, tbLocalGlobalInfo, code, 0, false, false));
                                JobInfo.CurrentProgress++;
                                JobInfo.CurrentGlobalProgress++;
                            }
                            catch
                            {
                                // Every failure lands here, including critical errors rethrown by
                                // importTBEntries. A termbase already created is unregistered and
                                // deleted, a warning is logged, and the entry still counts toward
                                // global progress.
                                if (guid != Guid.Empty)
                                    TBFunctions.UnregisterAndDeleteLocal(guid, true);
                                JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("Transit.PXFImport.Failed"));
                                JobInfo.CurrentGlobalProgress++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the local termbase in a folder under the TB path named after it. On a name clash
        /// the name and the folder both get a suffix: Glossary becomes Glossary1 in
        /// TBPath\Glossary1, then Glossary2. Each created termbase is added to importedTBs for
        /// CleanUp.
        /// </summary>
        private TBGlobalInfo createTB(string tbName, List<Language> tbLangs)
        {
            TBGlobalInfo tbLocalGlobalInfo = new TBGlobalInfo(ResourceType.Termbase, tbName, Path.Combine(RentaZo.Controls.Application.GlobalSettings.AppPreferences.Instance.TBPath, tbName), null, "", "", "", "", "", "", false, true, false, true);
            tbLocalGlobalInfo.Languages.AddRange(tbLangs.Select(l => l.LangCode).ToArray());
            int sfx = 1;
            while (true)
            {
                try
                {
                    tbLocalGlobalInfo = TBFunctions.CreateLocal(tbLocalGlobalInfo);
                    break;
                }
                catch (ResouceAlreadyExistsException e)
                {
                    tbLocalGlobalInfo.Name = string.Format("{0}{1}", tbName, sfx++);
                    tbLocalGlobalInfo.Directory = Path.Combine(RentaZo.Controls.Application.GlobalSettings.AppPreferences.Instance.TBPath, tbLocalGlobalInfo.Name);
                }
            }
            importedTBs.Add(tbLocalGlobalInfo);
            return tbLocalGlobalInfo;
        }

        /// <summary>
        /// Streams the parsed entries into the termbase through one build session and commits once.
        /// Unlike the TM import, every TBException counts as skipped, and critical ones are
        /// rethrown after being counted.
        /// </summary>
        private void importTBEntries(Stream stream, TBGlobalInfo tbgi, List<Language> tbLangs)
        {
            Termbase.Common.IBuildSession buildSess =TBFunctions.GetTB(tbgi.Guid).GetBuildSession(LifecycleManagedResourceTag.TransitReferenceDocumentsTB);
            {
                try
                {
                    this.tbEntriesCount = 0;
                    foreach (Termbase.Common.TBEntry tbe in parseTB(stream, tbLangs))
                    {
                        try
                        {
                            // Cancelling returns before Commit; the finally still disposes the
                            // session.
                            if (JobInfo.IsCancelled) return;
                            tbEntriesCount++;
                            buildSess.AddEntry(tbe);
                        }
                        catch (TBException tbex)
                        {
                            skippedTBEntries++;
                            ContinueMode cm = default(ContinueMode);
                            ErrorSeverity sev = ExceptionHandlerHelper.CheckIfHasCritical(tbex, null, ref cm, null);
                            if (sev == ErrorSeverity.Critical) throw;
                        }
                    }
                    buildSess.Commit();
                }
                finally
                {
                    buildSess.TryDispose();
                }
            }
        }

        /// <summary>
        /// Deletes the TM settings resource made by createTMSettingsAndAddToProject, if one exists,
        /// and every termbase that createTB registered in importedTBs.
        /// </summary>
        public void CleanUp()
        {
            if (createdTMSettingsInfo != null)
                ClientResourceManager.Instance.DeleteResource("TMSettings", createdTMSettingsInfo);
            foreach (TBGlobalInfo tbgi in importedTBs)
            {
                TBFunctions.UnregisterAndDeleteLocal(tbgi.Guid, true);
            }
        }
    }
}
