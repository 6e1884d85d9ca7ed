/*
 * Imports termbase files from an extracted package into termbases. ImportTermBases walks the files
 * named by GetTermBasesToImport and skips any that are not in TermBases or not on disk. It matches
 * each file's languages against the project languages, then either creates a termbase or reuses an
 * existing one. Next it imports the entries and adds the termbase to the project collection,
 * saving once at the end. Entries are read by running a helper executable that writes a serialized
 * list of concept XML strings, and each string is parsed into a TBEntry. CreateTB records every
 * termbase it names successfully in the caller-supplied _importedTBs list.
 */
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;
using RentaZo.Networking.Common;
using RentaZo.Termbase.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using Bridarix.Utils.Application.ErrorHandling;

namespace RentaZo.Project.ImportExport.SDLPackage.Resources
{
    public abstract class SdlTbResourceFunctions
    {
        #region members
        /// <summary>
        /// Shared with the caller; CreateTB appends each termbase it creates, so the caller can see
        /// what this import added.
        /// </summary>
        private readonly List<TBGlobalInfo> _importedTBs;
        protected JobInfo JobInfo;
        /// <summary>
        /// Termbase file names, either rooted or relative to the temp folder, that GetExistingTBs
        /// checks on disk.
        /// </summary>
        protected HashSet<string> TermBases;
        #endregion

        protected SdlTbResourceFunctions(JobInfo jobInfo, List<TBGlobalInfo> importedTBs, HashSet<string> termBases)
        {
            _importedTBs = importedTBs;
            JobInfo = jobInfo;
            TermBases = termBases;
        }

        protected abstract TBGlobalInfo CreateTB(string tbName, List<Language> tbLangs);
        protected abstract List<HeavyResourceInfo> GetServerProjectTermBases();
        protected abstract HashSet<string> GetTermBasesToImport();
        protected abstract Dictionary<string, HashSet<Guid>> GetProjectTermBases(List<HeavyResourceInfo> tbList);
        protected abstract HashSet<string> GetProjectLanguages();
        protected abstract TBGlobalInfo GetTBGlobalInfo(Guid tbGuid);
        protected abstract void DeleteTBGlobalInfo(Guid tbGuid);
        protected abstract void UpdateTBGlobalInfo(TBGlobalInfo tbGlobalInfo);
        protected abstract (Guid? firstTb, bool anyUpdates) GetFirstTermBaseToImportInto(string tbFile);
        protected abstract void AddTermBaseToProjectsTermBaseCollection(Dictionary<string, HashSet<Guid>> projectTBs, List<HeavyResourceInfo> tbList, TBGlobalInfo tbGlobalInfo);
        protected abstract void SaveChangesAfterTermBaseImport(HeavyResourceInfo[] tbList);
        protected abstract Guid GetTbGlobalInfoGuid(TBGlobalInfo tbgi);
        protected abstract void ImportTermBaseEntries(string path, TBGlobalInfo tbGlobalInfo, List<Language> tbLangs);
        protected abstract IBuildSession GetTbBuildSession(Guid tbGuid);

        /// <summary>
        /// A failure on one file is logged and the loop moves on, so this returns true unless an
        /// exception escapes outside the per-file try.
        /// </summary>
        public bool ImportTermBases(string tempFolder)
        {
            JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("SdlPackageImport.JobInfo.ImportTB"));

            var tbList = GetServerProjectTermBases();
            var existing = GetExistingTBs(tempFolder);
            var tbsToImport = GetTermBasesToImport();
            var termBases = GetProjectTermBases(tbList);

            foreach (var tb in tbsToImport)
            {
                JobInfo.LogInfo(Path.GetFileName(tb));

                var tbFilePath = Path.IsPathRooted(tb) ? tb : Path.Combine(tempFolder, tb);

                // existing holds the original TermBases strings whose files exist. A listed file
                // that is missing, or not in TermBases, only advances the global progress.
                if (!existing.Contains(tb))
                {
                    JobInfo.LogWarningLocalized(ExceptionMessageSources.DoNotShow, "SdlPackageImport.JobInfo.FileDoesntExist");
                    JobInfo.CurrentGlobalProgress++;
                    continue;
                }

                // Stays Empty until a termbase is resolved, which tells the catch block whether
                // there is anything to roll back.
                Guid newTbGuid = Guid.Empty;

                // This call sits outside the try, so an exception from it aborts the whole import
                // instead of just this file.
                var (firstTb, anyUpdates) = GetFirstTermBaseToImportInto(tb);

                try
                {
                    var termbaseLanguages = new HashSet<string>(SDLPackageParseHelper.GetTBLanguages(tbFilePath, CancelCallback).Select(l => l.LangCode));
                    var projectLangs = GetProjectLanguages();

                    // Keeps the termbase languages that Language.ContainsSimilar matches against
                    // the project languages; if none match, the file is skipped.
                    var primaryLanguages = new HashSet<string>(termbaseLanguages.Where(l => Language.ContainsSimilar(projectLangs, l, false)));

                    // termbase does not have any language of the project
                    if (primaryLanguages.Count == 0)
                    {
                        JobInfo.LogWarningLocalized(ExceptionMessageSources.DoNotShow, "SdlPackageImport.JobInfo.NotMatchingTBLangs");
                        JobInfo.CurrentGlobalProgress++;
                        continue;
                    }

                    TBGlobalInfo newTb;
                    HashSet<string> secondaryLanguages;

                    // new termbase is being created
                    if (firstTb == null)
                    {
                        // A new termbase gets the matching file languages plus every project
                        // language. For example, with file {en, de, fr}, project {en, it} and only
                        // en matching, the new termbase gets {en, it}.
                        var concatenatedLanguages = new HashSet<string>(primaryLanguages);
                        foreach (var l in projectLangs)
                        {
                            concatenatedLanguages.Add(l);
                        }

                        newTb = CreateTB(Path.GetFileNameWithoutExtension(tb), concatenatedLanguages.Select(l => new Language(l)).ToList());

                        // The whole union is passed as the language list for entry import, so
                        // concepts can map into any of these languages.
                        secondaryLanguages = concatenatedLanguages;
                    }
                    // entries are being imported into an existing termbase
                    else
                    {
                        newTb = GetTBGlobalInfo(firstTb.Value);
                        // Only when updates are flagged does the existing termbase gain every
                        // language of the file, and the change is persisted before entries are
                        // imported.
                        if (anyUpdates)
                        {
                            foreach (var lang in termbaseLanguages)
                            {
                                newTb.AddLanguage(lang);
                            }

                            UpdateTBGlobalInfo(newTb);
                        }

                        // For an existing termbase, only languages in both the file and the
                        // termbase are imported. With file {en, de} and termbase {en, fr}, that
                        // leaves {en}.
                        secondaryLanguages = new HashSet<string>(termbaseLanguages.Intersect(newTb.LanguagesAsArray));
                    }

                    // Set before the entries are imported, so a failure in ImportTermBaseEntries
                    // or AddTermBaseToProjectsTermBaseCollection lets the catch delete a
                    // just-created termbase.
                    newTbGuid = newTb.Guid;
                    JobInfo.CurrentProgress++;

                    ImportTermBaseEntries(tbFilePath, newTb, secondaryLanguages.Select(l => new Language(l)).ToList());
                    AddTermBaseToProjectsTermBaseCollection(termBases, tbList, newTb);
                }
                catch (Exception)
                {
                    // Only termbases created in this pass are deleted. An existing termbase keeps
                    // any languages or entries already added, and the exception is logged, not
                    // rethrown.
                    if (newTbGuid != Guid.Empty && firstTb == null)
                    {
                        DeleteTBGlobalInfo(newTbGuid);
                    }
                    JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("SdlPackageImport.JobInfo.Failed"));
                }
            }

            // Runs once after all files, even when some of them failed or were skipped.
            SaveChangesAfterTermBaseImport(tbList.ToArray());

            return true;
        }

        private bool CancelCallback()
        {
            return JobInfo.IsCancelled;
        }

        /// <summary>
        /// A lazy iterator, so nothing runs until it is enumerated. It starts the helper tool with
        /// the source and result paths and polls every 500 ms. On cancellation it kills the process
        /// and yields nothing. A nonzero exit code throws ArgumentException during the first
        /// enumeration.
        /// </summary>
        protected IEnumerable<TBEntry> ImportTermBase(string path, List<Language> tbLangs)
        {
            var tempFile = TempPathHelper.GetTempFileForScope(out var resultPath);
            using (tempFile)
            {
                var viewerPath = Assembly.GetExecutingAssembly();
                var info = new ProcessStartInfo(Path.Combine(Path.GetDirectoryName(viewerPath.Location), "RentaZo.ACEHelperTool.exe"), $"\"{path}\" \"{resultPath}\"")
                {
                    UseShellExecute = false,
                    CreateNoWindow = true, //hide console
                    WindowStyle = ProcessWindowStyle.Hidden
                };

                using (var reorderProcess = Process.Start(info))
                {
                    bool exited;

                    while (!(exited = reorderProcess.WaitForExit(500)))
                    {
                        if (JobInfo.IsCancelled)
                        {
                            if (!exited)
                            {
                                reorderProcess.Kill();
                            }

                            yield break;
                        }
                    }

                    if (reorderProcess.ExitCode != 0 || !reorderProcess.HasExited)
                    {
                        throw new ArgumentException("The given termbase cannot be opened.");
                    }
                }

                if (JobInfo.IsCancelled)
                {
                    yield break;
                }

                List<string> concepts;
                // The result file holds an XML-serialized List<string>, where each string is one
                // concept's XML. It is read as UTF-8 through XmlSanitizingStreamReader.
                var serializer = new XmlSerializer(typeof(List<string>));
                using (StreamReader sr = new StreamReader(resultPath))
                using (var sxsr = new XmlSanitizingStreamReader(sr.BaseStream, Encoding.UTF8))
                {
                    concepts = (List<string>)serializer.Deserialize(sxsr);
                }
                // Releases the temp file once the concepts are in memory, before any entry is
                // yielded; the outer using disposes it again when the iterator finishes.
                tempFile.Dispose();

                foreach (var tbEntry in concepts)
                {
                    // A concept that fails to parse comes back null and is dropped without a
                    // warning.
                    var tbe = ImportTBConcept(tbEntry, tbLangs);
                    if (tbe != null)
                    {
                        yield return tbe;
                    }
                }
            }
        }

        /// <summary>
        /// Parses one concept. Transaction groups supply the creator, modifier and their times.
        /// Each language group maps to a requested language, falling back to one with the same
        /// major language, and unmapped groups are dropped. Definitions and unique terms are
        /// collected for each language.
        /// </summary>
        private TBEntry ImportTBConcept(string conceptXml, List<Language> tbLangs)
        {
            var tbEntry = new TBEntry();

            var doc = new XmlDocument();
            try
            {
                doc.LoadXml(conceptXml);
            }
            catch
            {
                return null;
            }

            foreach (XmlElement element in doc.FirstChild.ChildNodes)
            {
                if (element.Name == "trG") //"transactionGrp"
                {
                    // DateTime.Parse uses the current culture. SpecifyKind below only tags the
                    // value as UTC; it does not convert it.
                    var dateTime = DateTime.Parse(element.GetElementsByTagName("dt")[0].InnerText);
                    var transaction = (XmlElement)element.GetElementsByTagName("tr")[0];
                    // Only the first tr element of a group is read, and types other than
                    // origination or modification are ignored.
                    if (transaction.GetAttribute("type").Equals("origination", StringComparison.InvariantCultureIgnoreCase))
                    {
                        tbEntry.Creator = transaction.InnerText;
                        tbEntry.Created = DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
                    }
                    else if (transaction.GetAttribute("type").Equals("modification", StringComparison.InvariantCultureIgnoreCase))
                    {
                        tbEntry.Modifier = transaction.InnerText;
                        tbEntry.LastModified = DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
                    }
                }
                else if (element.Name == "lG") //"languageGrp"
                {
                    var langCodeAttr = (element.GetElementsByTagName("l")[0] as XmlElement).GetAttribute("lang");
                    var lang = new Language(LanguageData.GetIsoCode3LetterFromSDLLanguageCode(langCodeAttr));

                    // If a concept language such as a regional variant is not requested, the first
                    // requested language with the same major language takes its place. If there is
                    // none, the group is skipped.
                    if (tbLangs.All(pl => pl.LangCode != lang.LangCode)) // project does not contain the language
                    {
                        var main = tbLangs.FirstOrDefault(pl => pl.MajorLang == lang.MajorLang); //does project contain language major
                        if (main == null)
                        {
                            continue;
                        }
                        else
                        {
                            lang = main;
                        }
                    }

                    TBItem tbItem = null;

                    // Language groups that map to the same code, for example two variants falling
                    // back to one language, are merged into a single TBItem.
                    if (tbEntry.Languages.ContainsStrict(lang.LangCode))
                    {
                        tbItem = tbEntry.Languages[lang.LangCode];
                    }
                    else
                    {
                        tbItem = new TBItem(lang.LangCode);
                        tbEntry.Languages.Add(tbItem);
                    }

                    foreach (XmlElement innerElement in element.ChildNodes)
                    {
                        if (innerElement.Name == "dG") //"descripGrp"
                        {
                            var defNodes = innerElement.GetElementsByTagName("d");
                            // Only the first d element counts, and only when its type is
                            // Definition; a later descripGrp overwrites an earlier definition.
                            if (defNodes.Count > 0)
                            {
                                var defNode = (XmlElement)defNodes[0];
                                if (defNode.GetAttribute("type").Equals("Definition", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    tbItem.Definition = defNode.InnerText;
                                }
                            }
                        }
                        else if (innerElement.Name == "tG") //"termGrp"
                        {
                            var term = new TBTerm();
                            foreach (XmlElement term_subElement in innerElement.ChildNodes)
                            {
                                // The last non-empty t element wins. If there is none, the term
                                // keeps its default Text.
                                if (term_subElement.Name == "t" && !string.IsNullOrEmpty(term_subElement.InnerText))
                                {
                                    term.Text = term_subElement.InnerText;
                                }
                            }
                            // A term already in the item is not added again, and a warning names
                            // it.
                            if (!tbItem.ContainsTerm(term.Text))
                            {
                                tbItem.Terms.Add(term);
                            }
                            else
                            {
                                JobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("SdlPackageImport.JobInfo.ExistingTerm"), term.Text));
                            }
                        }
                    }
                }
            }

            return tbEntry;
        }

        /// <summary>
        /// Keeps the original TermBases strings, not the resolved paths, so they compare equal to
        /// the names checked in ImportTermBases.
        /// </summary>
        private List<string> GetExistingTBs(string tempFolder)
        {
            List<string> extractedTermbases = new List<string>();
            foreach (var tbFile in TermBases)
            {
                string tbFilePath = Path.IsPathRooted(tbFile) ? tbFile : Path.Combine(tempFolder, tbFile);
                if (File.Exists(tbFilePath))
                {
                    extractedTermbases.Add(tbFile);
                }
            }
            return extractedTermbases;
        }

        /// <summary>
        /// Streams parsed entries into a build session. A TBException on one entry counts it as
        /// skipped unless the handler rates it critical, which rethrows. Cancellation returns
        /// before Commit, and the session is disposed in every case.
        /// </summary>
        protected void ImportTBEntries(string path, TBGlobalInfo tbgi, List<Language> tbLangs)
        {
            var session = GetTbBuildSession(tbgi.Guid);
            int imported = 0;
            int skipped = 0;
            ContinueMode continueMode = default;
            try
            {
                foreach (var tbe in ImportTermBase(path, tbLangs))
                {
                    try
                    {
                        if (JobInfo.IsCancelled)
                        {
                            return;
                        }
                        // Incremented before AddEntry, so an entry that throws is counted in both
                        // imported and skipped.
                        ++imported;
                        session.AddEntry(tbe);
                    }
                    catch (TBException ex)
                    {
                        ++skipped;
                        // continueMode is carried by ref across entries, so a choice made for one
                        // error applies to later ones.
                        ErrorSeverity severity = ExceptionHandlerHelper.CheckIfHasCritical(ex, null, ref continueMode, null);
                        if (severity == ErrorSeverity.Critical)
                        {
                            throw;
                        }
                    }
                }
                if (JobInfo.IsCancelled)
                {
                    return;
                }
                session.Commit();
            }
            finally
            {
                session.TryDispose();
            }

            // Reached only after a commit, because the cancellation returns inside the try skip
            // the progress step and the warning.
            JobInfo.CurrentProgress++;
            if (JobInfo.IsCancelled)
            {
                return;
            }

            if (skipped > 0)
            {
                JobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("SdlPackageImport.JobInfo.SkippedTBEntries"), skipped, imported));
            }
        }

        /// <summary>
        /// Builds the termbase descriptor, with its directory at baseDirectory/tbName when both are
        /// non-null. It retries on a name collision, e.g. "Glossary", then "Glossary1", then
        /// "Glossary2". The directory follows the new name, or becomes "" when there was no
        /// directory.
        /// </summary>
        protected TBGlobalInfo CreateTB(string tbName, List<Language> tbLangs, ResourceType resourceType, string baseDirectory, string serverAddress)
        {
            string directory=null;

            if (baseDirectory != null && tbName != null)
            {
                directory = Path.Combine(baseDirectory, tbName);
            }
            TBGlobalInfo tbGlobalInfo = new TBGlobalInfo(resourceType, tbName, directory, serverAddress,
                "", "", "", "", "", "", false, false, false, false);

            tbGlobalInfo.Languages.AddRange(tbLangs.Select(t => t.LangCode).ToArray());

            int i = 1;
            while (true)
            {
                try
                {
                    // Resolving the Guid is where a name collision surfaces; success ends the
                    // loop.
                    tbGlobalInfo.Guid = GetTbGlobalInfoGuid(tbGlobalInfo);
                }
                catch (ResouceAlreadyExistsException)
                {
                    tbGlobalInfo.Name = string.Format("{0}{1}", tbName, i++);
                    tbGlobalInfo.Directory = directory != null ? Path.Combine(baseDirectory, tbGlobalInfo.Name) : "";
                    continue;
                }
                break;
            }

            // Added only after a unique name and Guid are obtained, so the caller's list holds
            // only registered termbases.
            _importedTBs.Add(tbGlobalInfo);

            return tbGlobalInfo;
        }
    }
}
