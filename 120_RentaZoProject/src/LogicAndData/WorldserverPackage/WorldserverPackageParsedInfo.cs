/*
 * Opens the package zip once and derives what the import needs: a project name, a single source
 * and target language, and flags for which content types are present. Only non-empty .xlf and
 * .sdlxliff entries are parsed as XML; .tbx and .tmx entries are only flagged. The constructor
 * throws if languages are unknown, missing or conflicting, so every instance holds both language
 * codes.
 */
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Common.Utils;
using RentaZo.Languages;
using RentaZo.TranslationMemory;
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace RentaZo.Project.LogicAndData.WorldserverPackage {
    /// <summary>
    /// stores the parsed information from the given package
    /// </summary>
    public class WorldserverPackageParsedInfo {
        public readonly string PackagePath;
        /// <summary>
        /// Empty when no parsed file names the project. Otherwise it holds the name from the last
        /// entry in zip order that gave one, with invalid file name characters replaced.
        /// </summary>
        public readonly string ProjectName;
        public readonly string SourceLangCode;
        public readonly string TargetLangCode;
        public readonly bool ContainsTM;
        public readonly bool ContainsTB;
        public readonly bool ContainsXlf;
        public readonly bool ContainsSdlxliff;

        /// <summary>
        /// factory method to read a package and parse it for info
        /// </summary>
        internal static WorldserverPackageParsedInfo ParseFromPackage(string packageFilePath) {
            return new WorldserverPackageParsedInfo(packageFilePath);
        }

        /// <summary>
        /// a constructor which should be only accessibly from the ParseFromPackage
        /// </summary>
        /// <param name="packageFilePath"></param>
        private WorldserverPackageParsedInfo(string packageFilePath) {
            if (string.IsNullOrEmpty(packageFilePath)) {
                throw new ArgumentNullException("packageFilePath");
            }

            if (!File.Exists(packageFilePath)) {
                throw new FileNotFoundException("cannot find package", packageFilePath);
            }

            this.PackagePath = packageFilePath;
            this.ProjectName = "";
            this.ContainsTB = this.ContainsTM = false;
            this.ContainsXlf = this.ContainsSdlxliff = false;

            // Flags are set from the entry extension, compared case-insensitively, so an empty
            // .xlf or .sdlxliff still sets ContainsXlf or ContainsSdlxliff.
            using (ZipFile zippedPackage = new ZipFile(packageFilePath)) {
                foreach (ZipEntry entry in zippedPackage) {
                    string entryName = entry.Name;
                    XDocument docFromPackage = null;
                    if (Path.GetExtension(entryName).Equals(".xlf", StringComparison.InvariantCultureIgnoreCase)) {
                        this.ContainsXlf = true;
                        // The entry stream is opened twice because the emptiness check reads the
                        // first one; an empty file is skipped before any name or language parsing.
                        using (Stream entryStream = zippedPackage.GetInputStream(entry)) {
                            if (RentaZo.Common.Utils.XmlHelper.IsEmptyFile(entryStream)) continue;
                        }
                        using (Stream entryStream = zippedPackage.GetInputStream(entry)) {
                            docFromPackage = XDocument.Load(entryStream);
                        }

                        XNamespace packageXmlns = "http://www.idiominc.com/ws/asset";
                        // Uses the project_name attribute of the first matching info element in
                        // the namespace above; a name found in a later entry overwrites this one.
                        XElement infoElemWithProjectName = docFromPackage.Descendants(packageXmlns + "dwb-project-info").FirstOrDefault();
                        if (infoElemWithProjectName != null) {
                            var projectNameAttr = infoElemWithProjectName.Attribute("project_name");
                            if (projectNameAttr != null) {
                                this.ProjectName = makeStringValidFileName(projectNameAttr.Value);
                            }
                        }
                    } else if (Path.GetExtension(entryName).Equals(".sdlxliff", StringComparison.InvariantCultureIgnoreCase)) {
                        this.ContainsSdlxliff = true;
                        using (Stream entryStream = zippedPackage.GetInputStream(entry)) {
                            if (RentaZo.Common.Utils.XmlHelper.IsEmptyFile(entryStream)) continue;
                        }
                        using (Stream entryStream = zippedPackage.GetInputStream(entry)) {
                            docFromPackage = XDocument.Load(entryStream);
                        }

                        XNamespace sdlPackageXmlns = "http://sdl.com/FileTypes/SdlXliff/1.0";
                        XElement infoElemWithProjectName = docFromPackage.Descendants(sdlPackageXmlns + "file-info").FirstOrDefault();
                        if (infoElemWithProjectName != null) {
                            // Picks the first value element whose key attribute matches the
                            // project-name key, compared case-insensitively, and uses its text as
                            // the name.
                            var projectNameElem = infoElemWithProjectName.Elements(sdlPackageXmlns + "value").Where(x => x.Attribute("key") != null && x.Attribute("key").Value.Equals("SDLWS:ProjectName", StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                            if (projectNameElem != null) {
                                this.ProjectName = makeStringValidFileName(projectNameElem.Value);
                            }
                        }
                    } else if (Path.GetExtension(entryName).Equals(".tbx", StringComparison.InvariantCultureIgnoreCase)) {
                        this.ContainsTB = true;
                    } else if (Path.GetExtension(entryName).Equals(".tmx", StringComparison.InvariantCultureIgnoreCase)) {
                        this.ContainsTM = true;
                    }

                    // Each file element, in either format, must carry both language attributes,
                    // mapped to 3-letter codes. The first file sets each language, and every later
                    // file must match it case-insensitively, or parsing fails.
                    if (Path.GetExtension(entryName).Equals(".xlf", StringComparison.InvariantCultureIgnoreCase)
                        || (Path.GetExtension(entryName).Equals(".sdlxliff", StringComparison.InvariantCultureIgnoreCase))) {
                        var fileEntriesInPackage = docFromPackage.Descendants().Where(e => e.Name.LocalName == "file");
                        foreach (var fileElemInPackageXlf in fileEntriesInPackage) {
                            var sourceLangAttrInXlf = fileElemInPackageXlf.Attribute("source-language");
                            if (sourceLangAttrInXlf != null) {
                                string rentazoLang = getRentaZoLanguageFromPackageLanguageCode(sourceLangAttrInXlf.Value);
                                if (rentazoLang == null) throw new ApplicationException(string.Format("unknown language {0}", sourceLangAttrInXlf.Value));
                                if (string.IsNullOrEmpty(this.SourceLangCode)) {
                                    this.SourceLangCode = rentazoLang;
                                } else if (!this.SourceLangCode.Equals(rentazoLang, StringComparison.InvariantCultureIgnoreCase)) {
                                    throw new ApplicationException("More than one source language in package.");
                                }
                            } else {
                                throw new ApplicationException("Xlf file in package does not define source language.");
                            }

                            var targetLangAttrInXlf = fileElemInPackageXlf.Attribute("target-language");
                            if (targetLangAttrInXlf != null) {
                                string rentazoLang = getRentaZoLanguageFromPackageLanguageCode(targetLangAttrInXlf.Value);
                                if (rentazoLang == null) throw new ApplicationException(string.Format("unknown language {0}", targetLangAttrInXlf.Value));
                                if (string.IsNullOrEmpty(this.TargetLangCode)) {
                                    this.TargetLangCode = rentazoLang;
                                } else if (!this.TargetLangCode.Equals(rentazoLang, StringComparison.InvariantCultureIgnoreCase)) {
                                    throw new ApplicationException("More than one target language in package.");
                                }
                            } else {
                                throw new ApplicationException("Xlf file in package does not define target language.");
                            }
                        }
                    }
                }
            }
            // Still null only when the package held no non-empty .xlf or .sdlxliff file with a
            // file element.
            if (this.SourceLangCode == null) {
                throw new ApplicationException("Package does not hold a translatable file with a defined source language.");
            }

            if (this.TargetLangCode == null) {
                throw new ApplicationException("Package does not hold a translatable file with a defined target language.");
            }
        }

        /// <summary>
        /// Replaces each invalid file name character with '_', e.g. "A/B" becomes "A_B". Null,
        /// empty and whitespace-only names are returned unchanged.
        /// </summary>
        private string makeStringValidFileName(string projectName) {
            if (!string.IsNullOrWhiteSpace(projectName) && projectName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) {
                // Replace invalid chars
                foreach (var c in Path.GetInvalidFileNameChars()) {
                    projectName = projectName.Replace(c, '_');
                }
            }
            return projectName;
        }

        /// <summary>
        /// Tries the code as a 2-letter code first. If that fails and the code has a dash at index
        /// 2, as in "de-DE", it retries with the first two letters, "de". It returns null when
        /// neither attempt maps.
        /// </summary>
        private static string getRentaZoLanguageFromPackageLanguageCode(string langString) {
			string result = LanguageData.GetIsoCode3LetterFromIsoCode2Letter(langString);
			if (result == null && langString.Length > 3 && langString[2] == '-') {
				result = LanguageData.GetIsoCode3LetterFromIsoCode2Letter(langString.Substring(0, 2));
			}
			return result;
        }
    }
}
