/*
 * Builds a return package from a translation project package. An abstract export job takes the
 * original project XML and prunes it down to the exported documents and target languages. It then
 * refreshes GUIDs, timestamps, task states and statistics, and writes the result as a new .sdlproj
 * in a temporary folder. An existing return package can first be unpacked into that folder by
 * extraxtExistingReturnPackage, and its languages are then merged in. getMappings must run before
 * createProjectFiles, because createProjectFiles calls getStatistics, which reads exportMapping
 * and the subclass's getRows. The static helpers GetExportPaths and GetExportPath group document
 * ids by the return package path they export to.
 */
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using RentaZo.Utils.Zip;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using Bridarix.Utils;
using Bridarix.Utils.Application.ErrorHandling;

namespace RentaZo.Project.ImportExport.SDLPackage
{
    /// <summary>
    /// Subclasses supply the translation rows of each document through getRows; the rest of the
    /// export logic lives here and runs on the job's JobInfo for logging and cancellation.
    /// </summary>
    public abstract class SDLPackageExportController<TGuiContext>
        : JobBaseWithExecutionContext<TGuiContext>
        where TGuiContext : IGuiContext
    {
        /// <summary>
        /// GetExportPath trims an export path just after the last occurrence of this extension,
        /// matched ignoring case.
        /// </summary>
        protected static string defaultExtension = ".sdlrpx";
        protected static string extensionFilter = "*.sdlrpx|*.sdlrpx";
        protected string projectDescription;
        protected string createdBy;
        protected DateTime projectCreationDate;

        /// <summary>
        /// getStatistics calls this once for every ConfirmationStatistics element it handles and
        /// counts every row it returns.
        /// </summary>
        protected abstract List<TranslationRowImpl> getRows(DocumentInfo docInfo);

        /// <summary>
        /// Null until getMappings runs. getStatistics takes the first entry whose RentaZoState
        /// equals a row's state, so when states are duplicated the earlier mapping wins.
        /// </summary>
        protected List<SDLXliffRentaZoStateMapping> exportMapping;

        /// <summary>
        /// Has the same shape as the result of GetExportPaths: a return package path mapped to the
        /// ids of the documents it holds.
        /// </summary>
        protected Dictionary<string, Guid[]> targetPaths = new Dictionary<string, Guid[]>();

        /// <summary>
        /// Tests only the directory part of the path; newTargetPath is always set to the unchanged
        /// input.
        /// </summary>
        protected static bool DirectoryExists(string originalTargetPath, string projectName, out string newTargetPath)
        {
            newTargetPath = originalTargetPath;
            string newDirPath = Path.GetDirectoryName(originalTargetPath);

            return Directory.Exists(newDirPath);
        }

        /// <summary>
        /// Creates the parent directory of the target path when it is missing;
        /// Directory.CreateDirectory also creates any missing intermediate folders. newTargetPath
        /// is returned unchanged.
        /// </summary>
        protected static void EnsureDirectoryExists(string originalTargetPath, string projectName, out string newTargetPath)
        {
            newTargetPath = originalTargetPath;
            string newDirPath = Path.GetDirectoryName(originalTargetPath);

            if (!Directory.Exists(newDirPath))
            {
                Directory.CreateDirectory(newDirPath);
            }
        }

        /// <summary>
        /// Rewrites the original project XML in memory and saves it inside tempFolder as the
        /// GeneralProjectInfo Name plus .sdlproj. It returns without writing anything when the job
        /// is cancelled. Files named by FileVersion PhysicalPath must already be in tempFolder,
        /// because their sizes and timestamps are read from disk.
        /// </summary>
        protected void createProjectFiles(string originalProjectFile, string tempFolder, List<DocumentInfo> exportDocInfos)
        {
            // load original project
            XmlDocument originalProject = new XmlDocument();
            originalProject.Load(originalProjectFile);

            // Guids of the language files that stay in the package. The Tasks step keeps only
            // TaskFile entries that point at one of these, so it relies on ProjectFiles coming
            // before Tasks among the PackageProject children.
            var reviewLangIdList = new HashSet<string>();
            var languagesToKeep = new List<string>();
            // These codes are compared with 3-letter codes converted from the project's language
            // codes, so TargetLangCode must use that same 3-letter form to match.
            languagesToKeep.AddRange(exportDocInfos.Select((d) => { return d.TargetLangCode; }).ToList());

            var exportTargets = "";

            // load target project, if exists
            string[] files = Directory.GetFiles(tempFolder, "*.sdlproj");
            // An .sdlproj found here comes from an earlier return package unpacked into the
            // folder. Only the first match is read; its language file Guids and non-source target
            // languages are merged in so the new package keeps them.
            if (files.Count() > 0)
            {
                var originalGuid = ((originalProject.GetElementsByTagName("PackageProject")[0] as XmlElement)).GetAttribute("Guid");

                var outPutProject = new XmlDocument();

                outPutProject.Load(files[0]);
            

                // The file is deleted before the Guid check, so it is gone even when the check
                // below throws.
                File.Delete(files[0]); // delete target project, we will create a new one

                // check if there is a matching project id
                var targetGuid = ((outPutProject.GetElementsByTagName("PackageProject")[0] as XmlElement)).GetAttribute("Guid");

                // Merging is allowed only when both files carry the same PackageProject Guid.
                if (originalGuid == targetGuid)
                {
                    foreach (XmlElement targetDef in outPutProject.GetElementsByTagName("LanguageFile"))
                    {
                        reviewLangIdList.Add(targetDef.GetAttribute("Guid"));
                    }

                    foreach (XmlElement expLangDirection in outPutProject.GetElementsByTagName("LanguageDirection"))
                    {
                        var targetLang = expLangDirection.GetAttribute("TargetLanguageCode");

                        // Directions whose target equals their source are not added as languages
                        // to keep.
                        if (targetLang != expLangDirection.GetAttribute("SourceLanguageCode"))
                        {
                            languagesToKeep.Add(LanguageData.GetIsoCode3LetterFromSDLLanguageCode(targetLang));
                        }
                    }
                }
                else
                {
                    throw new ApplicationException("Cannot export to the selected return package because it belongs to a different project");
                }
            }

            // One new bundle Guid is shared by the PackageProject attribute and every
            // SettingsBundle, which keeps them linked. Each kept language direction, language file
            // and first file version gets its own fresh Guid instead.
            var newSettingsBundleGuid = Guid.NewGuid();
            var useTime = DateTime.UtcNow;

            var pruneList = new List<XmlElement>();

          
            var packageProject = originalProject.GetElementsByTagName("PackageProject").Item(0) as XmlElement;
            packageProject.SetAttribute("SettingsBundleGuid", newSettingsBundleGuid.ToString());
            // The same UTC instant and format are used for every timestamp written below, so all
            // parts of the package share one creation time.
            packageProject.SetAttribute("PackageCreatedAt", useTime.ToUniversalTime().ToString("yyyy-MM-ddTHH':'mm':'ss.fffffffZ", CultureInfo.InvariantCulture));
            packageProject.SetAttribute("CreatedBy", Environment.UserName);
            packageProject.SetAttribute("Version", "3.0.0.0"); 
            packageProject.SetAttribute("PackageType", "ReturnPackage");

            
            // Walks only the direct children of PackageProject. Cancellation is checked once per
            // child, and a cancel stops the method before anything is pruned or written.
            foreach (XmlElement element in packageProject.ChildNodes)
            {
                if (JobInfo.IsCancelled)
                {
                    return;
                }

                switch (element.Name)
                {
                    case "LanguageDirections":

                        foreach (XmlElement langDirection in element.ChildNodes)
                        {


                            // A kept direction loses every child except AutoSuggestDictionaries. A
                            // direction whose target language is not kept is removed entirely.
                            if (languagesToKeep.Contains(LanguageData.GetIsoCode3LetterFromSDLLanguageCode(langDirection.GetAttribute("TargetLanguageCode"))))
                            {
                                foreach (XmlElement langDetails in langDirection.ChildNodes)
                                {
                                    if (langDetails.Name != "AutoSuggestDictionaries")
                                    {
                                        pruneList.Add(langDetails);
                                    }     
                                }

                                langDirection.SetAttribute("Guid", Guid.NewGuid().ToString());
                                langDirection.SetAttribute("SettingsBundleGuid", Guid.NewGuid().ToString());
                                
                            }
                            else
                            {
                                pruneList.Add(langDirection);
                            }

                        }

                        break;

                    case "SettingsBundles":

                        // Each bundle takes the shared Guid so that it matches the
                        // SettingsBundleGuid set on PackageProject above.
                        foreach (XmlElement settingsBundle in element.ChildNodes)
                        {
                            settingsBundle.SetAttribute("Guid", newSettingsBundleGuid.ToString());
                        }

                        break;

                    case "GeneralProjectInfo":
                        // This name becomes the output file name of the new project.
                        exportTargets = element.GetAttribute("Name");
                        break;

                    case "ProjectFiles":

                        foreach (XmlElement projFile in element.ChildNodes)
                        {
                            // Project files are matched to exported documents by bare file name
                            // only, ignoring folders and case. If the project file name does not
                            // match, any FileVersion whose FileName matches counts instead, and
                            // the last such match wins.
                            var correspondingDocInfo = exportDocInfos.FirstOrDefault((edi) => string.Equals(Path.GetFileName(edi.ExportPath), projFile.GetAttribute("FileName"), StringComparison.InvariantCultureIgnoreCase));

                            if (correspondingDocInfo == null)
                            {
                                var pruneProjFile = true;
                                foreach (XmlElement fileversion in projFile.GetElementsByTagName("FileVersion"))
                                {
                                    var corrDocInfo = exportDocInfos.FirstOrDefault((edi) => string.Equals(Path.GetFileName(edi.ExportPath), fileversion.GetAttribute("FileName"), StringComparison.InvariantCultureIgnoreCase));

                                    if (corrDocInfo != null)
                                    {
                                        correspondingDocInfo = corrDocInfo;
                                        pruneProjFile = false;
                                    }
                                }

                                // A project file with no matching document is removed together
                                // with all its language files.
                                if (pruneProjFile)
                                {
                                    pruneList.Add(projFile);
                                    continue;
                                }
                            }

                            // Reads the first LanguageFiles element of the project file and prunes
                            // every language file whose language is not kept.
                            foreach (XmlElement langFile in projFile.GetElementsByTagName("LanguageFiles").Item(0).ChildNodes)
                            {
                                if (!languagesToKeep.Contains(LanguageData.GetIsoCode3LetterFromSDLLanguageCode(langFile.GetAttribute("LanguageCode"))))
                                {
                                    pruneList.Add(langFile);
                                }
                                else
                                {
                                    langFile.SetAttribute("SettingsBundleGuid", Guid.NewGuid().ToString());
                                    reviewLangIdList.Add(langFile.GetAttribute("Guid"));

                                    var fileVersions = langFile.GetElementsByTagName("FileVersion");
                                    // Only the first FileVersion is kept. It is refreshed with the
                                    // size and last write time of the file at its PhysicalPath
                                    // inside tempFolder; later versions are pruned.
                                    for (int i = 0; i < fileVersions.Count; i++)
                                    {
                                        var fileVersion = fileVersions[i] as XmlElement;
                                        if (i == 0)
                                        {
                                            fileVersion.SetAttribute("SettingsBundleGuid", Guid.NewGuid().ToString());
                                            // combineWithinFolder throws if PhysicalPath resolves
                                            // outside tempFolder.
                                            fileVersion.SetAttribute("Size", new FileInfo(combineWithinFolder(tempFolder, fileVersion.GetAttribute("PhysicalPath"))).Length.ToString());
                                            fileVersion.SetAttribute("CreatedAt", useTime.ToUniversalTime().ToString("yyyy-MM-ddTHH':'mm':'ss.fffffffZ", CultureInfo.InvariantCulture));
                                            fileVersion.SetAttribute("FileTimeStamp", new FileInfo(combineWithinFolder(tempFolder, fileVersion.GetAttribute("PhysicalPath"))).LastWriteTimeUtc.ToString("yyyy-MM-ddTHH':'mm':'ss.fffffffZ", CultureInfo.InvariantCulture));
                                            fileVersion.SetAttribute("CreatedBy", Environment.UserName);
                                        }
                                        else
                                        {
                                            pruneList.Add(fileVersion);
                                        }
                                    }

                                    // Total and New are rewritten from the document's counts. New
                                    // becomes the total minus everything summed from the elements
                                    // before it, with Fuzzy counted through its bands. Example:
                                    // AllWordCount 100, with Exact 30 and Fuzzy bands of 10 and 5
                                    // before New, gives New 55. Elements after New are still
                                    // summed but no longer affect it.
                                    foreach (XmlElement stats in langFile.GetElementsByTagName("AnalysisStatistics"))
                                    {
                                        int totalWords = 0;
                                        int totalChars = 0;
                                        int totalSegments = 0;

                                        foreach (XmlElement statType in stats.ChildNodes)
                                        {
                                            if (statType.Name == "Total")
                                            {
                                                statType.SetAttribute("Words", correspondingDocInfo.AllWordCount.ToString());
                                                statType.SetAttribute("Characters", correspondingDocInfo.AllCharCount.ToString());
                                                statType.SetAttribute("Segments", correspondingDocInfo.AllSegmentCount.ToString());
                                            }
                                            else if (statType.Name == "New")
                                            {
                                                statType.SetAttribute("Words", (correspondingDocInfo.AllWordCount - totalWords).ToString());
                                                statType.SetAttribute("Characters", (correspondingDocInfo.AllCharCount - totalChars).ToString());
                                                statType.SetAttribute("Segments", (correspondingDocInfo.AllSegmentCount - totalSegments).ToString());
                                            }
                                            else
                                            {
                                                if (statType.Name == "Fuzzy")
                                                {
                                                    foreach (XmlElement fuzzySection in statType.ChildNodes)
                                                    {
                                                        totalWords += int.Parse(fuzzySection.GetAttribute("Words"));
                                                        totalChars += int.Parse(fuzzySection.GetAttribute("Characters"));
                                                        totalSegments += int.Parse(fuzzySection.GetAttribute("Segments"));
                                                    }
                                                }
                                                else
                                                {
                                                    totalWords += int.Parse(statType.GetAttribute("Words"));
                                                    totalChars += int.Parse(statType.GetAttribute("Characters"));
                                                    totalSegments += int.Parse(statType.GetAttribute("Segments"));
                                                }
                                            }
                                        }
                                    }

                                    foreach (XmlElement stats in langFile.GetElementsByTagName("ConfirmationStatistics"))
                                    {
                                        // getStatistics runs again for every
                                        // ConfirmationStatistics element. States it does not
                                        // produce are written as zero rather than left at their
                                        // old values.
                                        var sdlStates = getStatistics(correspondingDocInfo);

                                        foreach (XmlElement statType in stats.ChildNodes)
                                        {
                                            if (sdlStates.ContainsKey(statType.Name))
                                            {
                                                var item = sdlStates[statType.Name];

                                                statType.SetAttribute("Words", item.WordsCount.ToString());
                                                statType.SetAttribute("Characters", item.CharactersCount.ToString());
                                                statType.SetAttribute("Segments", item.SegmentsCount.ToString());
                                                statType.SetAttribute("Tags", item.TagsCount.ToString());
                                            }
                                            else
                                            {
                                                statType.SetAttribute("Words", "0");
                                                statType.SetAttribute("Characters", "0");
                                                statType.SetAttribute("Segments", "0");
                                                statType.SetAttribute("Tags", "0");
                                            }
                                        }
                                    }

                                    // Child files of kept language files are removed from the
                                    // package.
                                    foreach (XmlElement childfiles in langFile.GetElementsByTagName("ChildFiles"))
                                    {
                                        pruneList.Add(childfiles);
                                    }
                                }
                            }
                        }

                        break;

                    // Only manual tasks stay. Each one is marked completed at useTime, with
                    // CompletedAt placed right after Status. Its TaskFile entries are kept only
                    // for language files retained above or merged from the earlier return package.
                    case "Tasks":
                        foreach (XmlElement xnode in element.ChildNodes)
                        {
                            if (xnode.Name != "ManualTask")
                            {
                                pruneList.Add(xnode);
                                continue;
                            }

                            xnode.SetAttribute("Status", "Completed");
                            xnode.SetAttribute("PercentComplete", "100");
                            XmlAttribute completedAt = originalProject.CreateAttribute("CompletedAt");
                            completedAt.Value = useTime.ToUniversalTime().ToString("yyyy-MM-ddTHH':'mm':'ss.fffffffZ", CultureInfo.InvariantCulture);
                            xnode.Attributes.InsertAfter(completedAt, xnode.GetAttributeNode("Status"));

                            foreach (XmlElement taskFile in xnode.GetElementsByTagName("TaskFile"))
                            {
                                if (!reviewLangIdList.Contains(taskFile.GetAttribute("LanguageFileGuid")))
                                {
                                    pruneList.Add(taskFile);
                                }
                                else
                                {
                                    taskFile.SetAttribute("Completed", "true");
                                }
                            }
                        }

                        break;
                    // Cascade and termbase settings are dropped from the return package.
                    case "CascadeItem":
                        pruneList.Add(element);
                        break;
                    case "TermbaseConfiguration":
                        pruneList.Add(element);
                        break;
                    default:
                        break;
                }
            }


            // Removal happens only after the walk, so no node list is changed while it is being
            // enumerated.
            foreach (XmlElement deltedNode in pruneList)
            {
                deltedNode.ParentNode.RemoveChild(deltedNode);
            }

            // File type definitions are unpacked from an embedded zip only when the folder is
            // missing, for example when no earlier return package supplied them. The temporary zip
            // is deleted after extraction.
            if (!Directory.Exists(Path.Combine(tempFolder, "File Types")))
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                string tempZip = Path.Combine(tempFolder, "SdlPackageFileTypes.zip");

                using (var fileStream = File.Create(tempZip))
                {
                    using (Stream stream = assembly.GetManifestResourceStream("RentaZo.Project.ImportExport.SDLPackage.Resources.SDLPackageFileTypes.zip"))
                    {
                        byte[] buffer = new byte[stream.Length];
                        stream.Read(buffer, 0, buffer.Length);

                        fileStream.Write(buffer, 0, buffer.Length);

                    }
                }

                ZipIOHelper.ExtractFile(tempZip, tempFolder);
                File.Delete(tempZip);
            }

            if (JobInfo.IsCancelled)
            {
                return;
            }

            // Writes the pruned original document, not the loaded return project.
            // combineWithinFolder rejects a project name that would leave tempFolder, and a null
            // encoding makes XmlTextWriter use UTF-8.
            using (XmlTextWriter xml = new XmlTextWriter(combineWithinFolder(tempFolder, exportTargets + ".sdlproj"), null))
            {
                xml.Formatting = Formatting.Indented;
                originalProject.WriteTo(xml);
            }
        }

        /// <summary>
        /// Resolves relativePath against baseFolder and throws if the result lies outside it. The
        /// trailing separator keeps a sibling folder such as C:\temp2 from passing a prefix test
        /// against C:\temp, and the test ignores case. An empty baseFolder means the current
        /// directory. Example: base C:\pkg with relative ..\x resolves to C:\x, which fails the
        /// check.
        /// </summary>
        private static string combineWithinFolder(string baseFolder, string relativePath)
        {
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()) && !baseFull.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }

            string combined = Path.GetFullPath(Path.Combine(baseFull, relativePath));
            if (!combined.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
            {
                throw new ApplicationException("The project file refers to a path outside of the package folder");
            }

            return combined;
        }

        /// <summary>
        /// Loads the converter's default configuration, overlays the doc.config stored in
        /// skeletonDir, and copies its export state mapping into exportMapping. The configuration
        /// must implement ISDLXLiffConverterConfig for the mapping to be read.
        /// </summary>
        protected void getMappings(string skeletonDir)
        {
            ConverterPool converterPool = DocumentConverterFactory.CreateConverterPool();
            IDocumentConverter converter = DocumentConverterFactory.GetConverterByFilterName("RentaZo.DocConverters.SDLXLIFF.SDLXLIFFConverter", converterPool);

            var el = converter.GetDefaultConfiguration(null, null);
            using (var configStream = new FileStream(Path.Combine(skeletonDir, "doc.config"), FileMode.Open))
            {
                el.LoadDataContent(configStream);
            }

            exportMapping = (el as ISDLXLiffConverterConfig).GetExportStateMapping().ToList();
        }


        /// <summary>
        /// Counts the document's rows per confirmation state. Each row's state is mapped through
        /// exportMapping; rows with no mapping, or whose mapped state is not one of the seven keys,
        /// go to Unspecified. Words, characters and tags come from the source side. Example: two
        /// rows mapped to Translated with 5 and 7 words give Translated Segments 2 and Words 12.
        /// </summary>
        protected Dictionary<string, SDLPackageStatisticItem> getStatistics(DocumentInfo docInfo)
        {
            Dictionary<string, SDLPackageStatisticItem> statistics = new Dictionary<string, SDLPackageStatisticItem>();
            statistics.Add("Draft", new SDLPackageStatisticItem());
            statistics.Add("Translated", new SDLPackageStatisticItem());
            statistics.Add("RejectedTranslation", new SDLPackageStatisticItem());
            statistics.Add("ApprovedTranslation", new SDLPackageStatisticItem());
            statistics.Add("RejectedSignOff", new SDLPackageStatisticItem());
            statistics.Add("ApprovedSignOff", new SDLPackageStatisticItem());
            statistics.Add("Unspecified", new SDLPackageStatisticItem());

            var rows = this.getRows(docInfo);

            foreach (var row in rows)
            {
                var mapping = exportMapping.FirstOrDefault((m) => m.RentaZoState == row.Decoration.TranslationState);

                SDLPackageStatisticItem item = (mapping != null) && (statistics.ContainsKey(mapping.SDLXliffState)) ? statistics[mapping.SDLXliffState] : statistics["Unspecified"];

                item.SegmentsCount++;
                item.WordsCount += row.Decoration.SourceWordCount;
                item.CharactersCount += row.Decoration.SourceCharCount;
                item.TagsCount += row.Source.FinalView.NumberOfTags;
            }

            return statistics;
        }

        /// <summary>
        /// Unpacks an existing return package at targetPath into tempFolder so that
        /// createProjectFiles can find and merge its .sdlproj. Does nothing when no file exists at
        /// that path.
        /// </summary>
        protected void extraxtExistingReturnPackage(string tempFolder, string targetPath)
        {
            if (!File.Exists(targetPath))
            {
                return;
            }

            try
            {
                var message = String.Format(RentaZoResourceManager.Instance.GetString("SdlPackageExport.JobInfo.ExaminingSDLRPX"), targetPath);

                JobInfo.LogInfo(message);

                ZipIOHelper.ExtractFileWithProgress(targetPath, tempFolder, JobInfo);
            }
            catch (Exception ex)
            {
                ExceptionHandlerHelper.PreserveStackTrace(ex);
                // Any extraction failure reaches the user as a UserException that carries the
                // original exception.
                throw new UserException(ExceptionMessageSources.Project, "Project.SDLStudioPackage.Export.InvalidTargetPackage", ex);
            }
        }

        /// <summary>
        /// Groups document ids by package id and export path, and each group becomes one return
        /// package keyed by its path. Returns null when one export path is shared by more than one
        /// group. Example: docs A and B in package P, and doc C in package Q, all exporting to
        /// x.sdlrpx, form two groups sharing x, so the result is null.
        /// </summary>
        protected static Dictionary<string, Guid[]> GetExportPaths(Func<Guid, Guid?> getDocumentPackageId, Func<Guid, string> getDocumentExportPath, Guid[] documentsToExport)
        {
            //One sdlrpx file should be created for every SDL handoff pakckage:
            var docPackageExportPathGroups = documentsToExport
                .GroupBy(docGuid => new
                {
                    PackageId = getDocumentPackageId(docGuid),
                    ExportPath = getDocumentExportPath(docGuid)
                });

            //One export package must be have only one export path, otherwise it is an ambiguous situation
            bool IsAmbiguousExportPath = docPackageExportPathGroups
                .GroupBy(x => x.Key.ExportPath)
                .Any(x => x.Count() > 1);

            if (IsAmbiguousExportPath)
            {
                return null;
            }

            return docPackageExportPathGroups
                .ToDictionary(x => x.Key.ExportPath, x => x.ToArray());
        }

        protected static string GetExportPath(Func<string> getDocumentExportPath)
        {
            var extension = defaultExtension;
            var exportPath = getDocumentExportPath();

            // Cuts off everything after the last occurrence of the extension. Example:
            // out\job.sdlrpx\doc.xliff becomes out\job.sdlrpx.
            exportPath = exportPath.Substring(0, exportPath.LastIndexOf(extension, StringComparison.InvariantCultureIgnoreCase) + extension.Length);

            return exportPath;
        }
    }
}
