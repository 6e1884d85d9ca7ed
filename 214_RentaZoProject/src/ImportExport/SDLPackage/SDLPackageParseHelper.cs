/*
 * Reads an SDL Studio package without extracting it. Parse finds the first .sdlproj entry in the
 * zip, and ParseSdlprojFromStream walks the children of its PackageProject element, filling an
 * SDLPackageInfo with project and task details, languages, document paths, local TM paths, enabled
 * termbase paths and TQA settings. GetTaskDetails, CollectTMUris and ParseTranslationProviderItem
 * handle the subparts. Unknown target languages are reported through an optional warning callback,
 * unless none are known, which raises OnlyUnknownTargetLanguagesException. Two separate helpers
 * read a TM's language pair through SQLite and a termbase's languages through an external helper
 * process, mapping SDL codes to three-letter ISO codes.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip;
using System.Text;

namespace RentaZo.Project.ImportExport.SDLPackage
{
    public static class SDLPackageParseHelper
    {
        // SDL expects packages and project files to have UTF-8 encoding (BOM is omitted).
        static void SetZipStringCodePageToUTF8() => ZipStrings.CodePage = Encoding.UTF8.CodePage;

        /// <summary>
        /// Receives non-fatal messages: a package type other than a project package, and the list
        /// of skipped target languages.
        /// </summary>
        public delegate void PackageParserWarningCallback(string message);

        /// <summary>
        /// Only the first entry whose extension is .sdlproj, in any case, is parsed, and other
        /// entries are ignored. OnlyUnknownTargetLanguagesException is rethrown unwrapped, so it
        /// reaches callers as its own type. Every other parse failure, such as a bad PackageGuid,
        /// is wrapped in ApplicationException.
        /// </summary>
        public static SDLPackageInfo Parse(string filePath, PackageParserWarningCallback warningCallback = null)
        {
            SetZipStringCodePageToUTF8();

            using (var file = new ZipFile(filePath))
            {
                foreach (ZipEntry entry in file)
                {
                    var extension = Path.GetExtension(entry.Name).ToLower(CultureInfo.InvariantCulture);
                    if (extension == ".sdlproj")
                    {
                        using (var stream = file.GetInputStream(entry))
                        {
                            try
                            {
                                var info = new SDLPackageInfo() { PackagePath = filePath };
                                ParseSdlprojFromStream(stream, info, warningCallback);
                                return info;
                            }
                            catch(OnlyUnknownTargetLanguagesException unknownLangCodeException)
                            {
                                throw unknownLangCodeException;
                            }
                            catch (Exception ex)
                            {
                                throw new ApplicationException("Could not parse SDLPROJ file in the SDL Studio package.", ex);
                            }
                        }
                    }
                }
            }

            // Reached only when no entry has the .sdlproj extension.
            throw new ApplicationException("The SDL Studio package is invalid, it does not contain mandatory SDLPROJ file.");
        }

        /// <summary>
        /// Reads only the first row of translation_memories in the SQLite file and converts both
        /// SDL codes to three-letter ISO codes. An empty table throws ApplicationException.
        /// </summary>
        public static LangCodePair GetTMLanguages(string tmDataFilePath)
        {
            using (var connection = new SQLiteConnection(string.Format("Data Source=\"{0}\"", tmDataFilePath), true))
            {
                connection.Open();

                using (var command = new SQLiteCommand(connection))
                {
                    command.CommandText = "select tm.source_language, tm.target_language from translation_memories tm";
                    using (var reader = command.ExecuteReader())
                    {
                        if (!reader.Read())
                        {
                            throw new ApplicationException(string.Format("TM information not found"));
                        }

                        return new LangCodePair(
                            LanguageData.GetIsoCode3LetterFromSDLLanguageCode((string)reader["source_language"]),
                            LanguageData.GetIsoCode3LetterFromSDLLanguageCode((string)reader["target_language"]));
                    }
                }
            }
        }

        /// <summary>
        /// Runs the helper executable next to this assembly with the termbase path, a temporary
        /// output file and "true", then reads the languages it wrote as an XML-serialized
        /// List&lt;string&gt;. Returns null on cancellation. Throws ArgumentException on a non-zero
        /// exit code and ApplicationException if no language maps to an ISO code.
        /// </summary>
        public static List<Language> GetTBLanguages(string path, Func<bool> isCancelRequested = null)
        {
            List<Language> result = new List<Language>();
            // A null callback becomes one that never cancels, so the checks below need no null
            // test.
            Func<bool> isCancelRequested_ = isCancelRequested ?? (() => false);
            List<string> termBaseLanguages = null;
            using (TempPathHelper.GetTempFileForScope(out var tempFilePath))
            {
                var currentAssembly = Assembly.GetExecutingAssembly();
                ProcessStartInfo processInfo = new ProcessStartInfo(Path.Combine(Path.GetDirectoryName(currentAssembly.Location), "RentaZo.ACEHelperTool.exe"),
                    String.Format("\"{0}\" \"{1}\" \"true\"", path, tempFilePath));
                processInfo.UseShellExecute = false;
                processInfo.CreateNoWindow = true;
                processInfo.WindowStyle = ProcessWindowStyle.Hidden;
                using (var process = Process.Start(processInfo))
                {
                    bool exited = false;
                    // Polls every 500 ms so a cancel request is noticed while the process runs. A
                    // still-running process is killed before null is returned.
                    while (!exited)
                    {
                        exited = process.WaitForExit(500);
                        if (isCancelRequested_())
                        {
                            if (!exited)
                            {
                                process.Kill();
                            }
                            return null;
                        }
                    }
                    if (process.ExitCode != 0 || !process.HasExited)
                    {
                        throw new ArgumentException("The given termbase cannot be opened.");
                    }
                }
                // Covers a cancel request made after the final poll, so the output file is not
                // read.
                if (isCancelRequested_())
                {
                    return null;
                }
                var ser = new XmlSerializer(typeof(List<string>));
                using (var reader = new StreamReader(tempFilePath))
                {
                    termBaseLanguages = (List<string>)ser.Deserialize(reader);
                }
            }
            // SDL codes with no ISO mapping are skipped, and a language already in the list is not
            // added twice.
            foreach (string lang in termBaseLanguages)
            {
                var languageIsoCode = LanguageData.GetIsoCode3LetterFromSDLLanguageCode(lang);
                if (!String.IsNullOrEmpty(languageIsoCode))
                {
                    Language language = new Language(languageIsoCode);
                    if (!result.Contains(language))
                    {
                        result.Add(language);
                    }
                }
            }
            if (!result.Any())
            {
                throw new ApplicationException(string.Format("TB information not found"));
            }
            return result;
        }

        /// <summary>
        /// Loads the whole .sdlproj as XML and dispatches on each direct child of PackageProject by
        /// element name; unlisted names are ignored. docStringBuilder collects comma-separated
        /// readable names of unmapped target languages for the exception or warning at the end.
        /// </summary>
        static void ParseSdlprojFromStream(Stream stream, SDLPackageInfo info, PackageParserWarningCallback warningCallback = null)
        {
            var resultDoc = new XmlDocument();
            resultDoc.Load(stream);
            var docStringBuilder = new StringBuilder();
            // Another package type only produces a warning, and only when a callback was given;
            // parsing continues.
            if (((resultDoc.GetElementsByTagName("PackageProject").Item(0) as XmlElement).GetAttribute("PackageType") != "ProjectPackage") &&
                warningCallback != null)
            {
                warningCallback(Common.RentaZoResourceManager.Instance.GetString("SdlPackageImport.JobInfo.ProjectPackageByExtensionNotByContent"));
            }
            // new Guid throws on a missing or malformed attribute, and Parse wraps that exception.
            info.PackageGuid = new Guid((resultDoc.GetElementsByTagName("PackageProject").Item(0) as XmlElement).GetAttribute("PackageGuid"));
            // Selects which SettingsBundles entry holds the project's TQA settings.
            string settingsBundleGuid = (resultDoc.GetElementsByTagName("PackageProject").Item(0) as XmlElement).GetAttribute("SettingsBundleGuid");
            GetTaskDetails(resultDoc, info);
            foreach (XmlElement item in resultDoc.GetElementsByTagName("PackageProject").Item(0).ChildNodes)
            {
                switch (item.Name)
                {
                    case "GeneralProjectInfo":
                        // Only the first Customer element's Name is used.
                        info.ProjectName = item.GetAttribute("Name");
                        info.Description = item.GetAttribute("Description");
                        if (item.GetElementsByTagName("Customer").Count > 0)
                        {
                            info.Customer = (item.GetElementsByTagName("Customer").Item(0) as XmlElement).GetAttribute("Name");
                        }

                        break;
                    case "SourceLanguageCode":
                        // An unmapped source language is fatal, unlike an unmapped target
                        // language.
                        info.SourceLangCode = LanguageData.GetIsoCode3LetterFromSDLLanguageCode(item.InnerText);
                        if (String.IsNullOrEmpty(info.SourceLangCode))
                        {
                            throw new ApplicationException(string.Format("The source language code of the project is unknown: {0}.", LanguageData.GetHumanReadableNameForSDLLanguageCode(item.InnerText)));
                        }
                        break;
                    case "LanguageDirections":
                        foreach (XmlElement element in item.ChildNodes)
                        {
                            if (element.Name == "LanguageDirection")
                            {
                                // A mapped target is recorded and the TM providers of its
                                // direction are collected. An unmapped one is only named in
                                // docStringBuilder, so two unknown targets give their readable
                                // names joined by ", ".
                                var targetLanguageCode = LanguageData.GetIsoCode3LetterFromSDLLanguageCode(element.GetAttribute("TargetLanguageCode"));
                                if (!string.IsNullOrEmpty(targetLanguageCode))
                                {
                                    info.TargetLangCodes.Add(targetLanguageCode);
                                    CollectTMUris(element, info);
                                }
                                else
                                {
                                    if (docStringBuilder.Length > 0)
                                    {
                                        docStringBuilder.Append(", ");
                                    }
                                    docStringBuilder.Append(LanguageData.GetHumanReadableNameForSDLLanguageCode(element.GetAttribute("TargetLanguageCode")));
                                }
                            }
                        }

                        break;
                    case "CascadeItem":
                        // TM providers listed directly under PackageProject are collected the same
                        // way as per-direction ones.
                        CollectTMUris(item, info);
                        break;
                    case "ProjectFiles":
                        foreach (XmlElement projectFilesItem in item.ChildNodes)
                        {
                            // Only files with Role Translatable are read. For each LanguageFile,
                            // only the first FileVersion's PhysicalPath counts, and paths not
                            // ending in .sdlxliff are skipped.
                            if (projectFilesItem.GetAttribute("Role") == "Translatable")
                            {
                                foreach (XmlElement langFile in projectFilesItem.GetElementsByTagName("LanguageFile"))
                                {
                                    var langIso3Code = LanguageData.GetIsoCode3LetterFromSDLLanguageCode(langFile.GetAttribute("LanguageCode"));
                                    if (langFile.GetElementsByTagName("FileVersion").Count > 0)
                                    {
                                        var fileVersion = (XmlElement)langFile.GetElementsByTagName("FileVersion").Item(0);
                                        var path = fileVersion.GetAttribute("PhysicalPath");
                                        var newPath = path;
                                        // only xliff referenced SDLPPX are supported
                                        if (Path.GetExtension(path).ToLower() != ".sdlxliff")
                                        {
                                            continue;
                                        }
                                        // Compares against SourceLangCode, so this depends on
                                        // SourceLanguageCode appearing earlier than ProjectFiles
                                        // among PackageProject's children.
                                        if (langIso3Code == info.SourceLangCode)
                                        {
                                            // This way we get the relative path
                                            newPath = path.Substring(path.IndexOf("\\") + 1);
                                            // newPath drops everything through the first
                                            // backslash, so "src\\a.sdlxliff" becomes
                                            // "a.sdlxliff". Without a backslash, IndexOf gives -1
                                            // and the whole path stays. A repeated path keeps its
                                            // first Guid.
                                            if (!info.SourceDocuments.ContainsKey(newPath))
                                            {
                                                info.SourceDocuments.Add(newPath, Guid.NewGuid());
                                            }
                                        }
                                        else
                                        {
                                            // Target files keep their full path as the key, and
                                            // the first language seen for a path wins. Files whose
                                            // language code does not map are dropped.
                                            if (!info.LanguageFiles.ContainsKey(newPath) && !string.IsNullOrEmpty(langIso3Code))
                                            {
                                                info.LanguageFiles.Add(newPath, langIso3Code);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        break;
                    case "TermbaseConfiguration":
                        foreach (XmlElement termBaseNode in item.GetElementsByTagName("Termbases"))
                        {
                            // A termbase counts only when its first Enabled child reads "true" in
                            // any case. Its SettingsXml text is itself an XML document, and the
                            // first Path element in it gives the termbase path.
                            if (termBaseNode.GetElementsByTagName("Enabled")[0].InnerText.Equals(bool.TrueString, StringComparison.InvariantCultureIgnoreCase))
                            {
                                XmlDocument xmlDoc = new XmlDocument();
                                xmlDoc.LoadXml(termBaseNode.GetElementsByTagName("SettingsXml")[0].InnerText);
                                info.TermBases.Add(xmlDoc.GetElementsByTagName("Path")[0].InnerText);
                            }
                        }
                        break;
                    case "SettingsBundles":
                        foreach (XmlElement item2 in item.ChildNodes)
                        {
                            // Only the bundle whose Guid matches SettingsBundleGuid is searched.
                            // Within it, only groups with Id TranslationQualityAssessmentSettings
                            // feed TQAInfo.
                            if (item2.GetAttribute("Guid") == settingsBundleGuid)
                            {
                                foreach (XmlElement grp in (((item2.GetElementsByTagName("SettingsBundle").Item(0) as XmlElement)!).GetElementsByTagName("SettingsGroup")))
                                {
                                    if (grp.GetAttribute("Id") == "TranslationQualityAssessmentSettings")
                                    {
                                        info.TQAInfo.ImportTranslationQualityAssessmentSettings(grp);
                                    }
                                }
                            }
                        }

                        break;
                }
            }

            // Having no mapped target language is fatal and carries the unknown list. Unknown
            // targets alongside known ones only produce a warning.
            if (info.TargetLangCodes.Count < 1)
            {
                throw new OnlyUnknownTargetLanguagesException(docStringBuilder.ToString());
            }
            if ((docStringBuilder.Length > 0) && (warningCallback != null))
            {
                warningCallback(String.Format(Common.RentaZoResourceManager.Instance.GetString("SdlPackageImport.JobInfo.UnknownTargetLanguageCodes"), docStringBuilder.ToString()));
            }
        }

        /// <summary>
        /// Uses the first TaskRef to find the ManualTask with that Guid, and returns early with all
        /// task fields unset if either is missing. The due date is parsed with the current culture
        /// and stored as UTC.
        /// </summary>
        static void GetTaskDetails(XmlDocument doc, SDLPackageInfo info)
        {
            var taskId = doc.SelectSingleNode("/PackageProject/PackageTasks/TaskRef")?.Attributes["TaskGuid"]?.Value;
            if (taskId == null) return;

            var task = doc.SelectSingleNode($"/PackageProject/Tasks/ManualTask[@Guid=\"{taskId}\"]");
            if (task == null) return;

            var dueDate = task.Attributes["DueDate"]?.Value;
            if (dueDate != null && DateTime.TryParse(dueDate, out var deadline))
            {
                info.Deadline = deadline.ToUniversalTime();
            }

            // Users without a UserId are skipped. A repeated UserId makes ToDictionary throw,
            // which Parse wraps. AssignedBy and AssignedTo below stay unset when their id is not
            // in this map.
            var users = doc.SelectNodes("/PackageProject/Users/User").OfType<XmlNode>()
                .Select(x => new { UserId = x.Attributes["UserId"]?.Value, FullName = x.Attributes["FullName"]?.Value })
                .Where(x => x.UserId != null)
                .ToDictionary(x => x.UserId, x => x.FullName);

            var assignedBy = task.Attributes["AssignedBy"]?.Value;
            if (assignedBy != null && users.TryGetValue(assignedBy, out var userName))
            {
                info.AssignedBy = userName;
            }

            var assignedTo = task.Attributes["AssignedTo"]?.Value;
            if (assignedTo != null && users.TryGetValue(assignedTo, out userName))
            {
                info.AssignedTo = userName;
            }

            var taskTemplateId = task.SelectSingleNode("TaskTemplateIds/TaskTemplateId")?.InnerText;
            if (taskTemplateId != null)
            {
                // Stays null when no ManualTaskTemplate has that Id or the template has no Name.
                info.Task = doc.SelectSingleNode($"/PackageProject/ManualTaskTemplates/ManualTaskTemplate[@Id=\"{taskTemplateId}\"]")?.Attributes["Name"]?.Value;
            }

            info.Comment = task.Attributes["Comment"]?.Value;
        }


        /// <summary>
        /// GetElementsByTagName searches all descendants, not just children. Main providers go only
        /// to TranslationMemories, while project providers also go to PrimaryTMs; a path seen both
        /// ways is stored once in each set.
        /// </summary>
        static void CollectTMUris(XmlElement element, SDLPackageInfo info)
        {
            void storeTM(XmlElement tm, bool isPrimary)
            {
                var uri = ParseTranslationProviderItem(tm);
                if (!string.IsNullOrEmpty(uri))
                {
                    info.TranslationMemories.Add(uri);
                    if (isPrimary)
                    {
                        info.PrimaryTMs.Add(uri);
                    }
                }
            }

            foreach (XmlElement translationProviderItem in element.GetElementsByTagName("MainTranslationProviderItem"))
            {
                storeTM(translationProviderItem, false);
            }

            foreach (XmlElement translationProviderItem in element.GetElementsByTagName("ProjectTranslationProviderItem"))
            {
                storeTM(translationProviderItem, true);
            }
        }

        static string ParseTranslationProviderItem(XmlElement translationProviderItem)
        {
            if (translationProviderItem.GetAttribute("Enabled") != bool.TrueString.ToLowerInvariant())
            {
                return null;
            }

            string uri = translationProviderItem.GetAttribute("Uri");

            // We need only local TMs.
            var sdltm = "sdltm.file:///";
            if (!uri.StartsWith(sdltm, StringComparison.InvariantCultureIgnoreCase))
            {
                return null;
            }

            uri = uri.Remove(0, sdltm.Length);

            return uri;
        }
    }
}
