using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk.Export;
using RentaZo.Project.ImportExport.Transit;
using CpPathHelper = RentaZo.CoreStructures.CpPathHelper;

namespace RentaZo.Project
{
	/// <summary>
	/// A file that either is already in the project, or is about to be imported into a project.
	/// </summary>
	public class ImportedFileForExportPathCheck
	{
		private ExportModes exportMode;
		private IExportPathProvider docInfo;
		private ExportPathProblems problem;
		private string exportPath;
		private string exportPathForDisplay;

		/// <summary>
		/// Creates an export path check item.
		/// </summary>
		/// <param name="docInfo">Info about a document.</param>
		public ImportedFileForExportPathCheck(IExportPathProvider docInfo, bool bilingualExport)
		{
			this.docInfo = docInfo;
			this.exportPath = docInfo.ExportPath;
			this.exportPathForDisplay = docInfo.ExportPathForChecks;
			this.problem = ExportPathProblems.None;

			// Clean export of a Transit document is checked against the package instead of the
			// file system.
			this.exportMode = bilingualExport ? ExportModes.Bilingual : ExportModes.Clean;
		}

		/// <summary>
		/// Checks a list of files and returns a (possibly empty) list of files that have
		/// problems (from the specified kind(s)).
		/// </summary>
		/// <param name="allFiles">All files to check (those that already exist and those that are about to be imported).</param>
		/// <param name="problemsToCheck">Flags of problem categories to check.</param>
		/// <param name="includeCorrectFileInList">If true, include files without problems in the result list as well.</param>
		/// <returns>List of files with problems.</returns>
		public static BindingList<ImportedFileForExportPathCheck> CheckFiles(
				IList<ImportedFileForExportPathCheck> allFiles, ExportPathProblems problemsToCheck, bool includeCorrectFileInList) {

			// Case-insensitive, so "C:\Out\A.txt" and "c:\out\a.txt" clash. The first path added
			// is not flagged; only later duplicates get Clash.
			HashSet<string> existingExportPaths = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
			BindingList<ImportedFileForExportPathCheck> result = new BindingList<ImportedFileForExportPathCheck>();
			foreach (ImportedFileForExportPathCheck fileCheck in allFiles) {
				// Flags are reset on each call, so the result reflects only this call's
				// problemsToCheck.
				fileCheck.problem = ExportPathProblems.None;

				if ((problemsToCheck & ExportPathProblems.InvalidPath) == ExportPathProblems.InvalidPath) {
					if (fileCheck.exportMode == ExportModes.Clean && fileCheck.DocInfo.DocumentInfo.StaticInfo.IsTransitDocument) {
						// For a clean Transit export only the file name taken from the export path
						// is validated.
						if (!FilePathIsValid(TransitPackageExportController.GetFileNameFromExportPath(fileCheck.exportPath))) {
							fileCheck.problem |= ExportPathProblems.InvalidPath;
						}
					} else {
						if (!FilePathIsValid(fileCheck.exportPath)) {
							fileCheck.problem |= ExportPathProblems.InvalidPath;
						}
					}				
				}
				// When the path is invalid, the other checks are skipped. Such a file carries only
				// InvalidPath and is not added to the clash set.
				if ((fileCheck.problem & ExportPathProblems.InvalidPath) != ExportPathProblems.InvalidPath) {
					if ((problemsToCheck & ExportPathProblems.Exists) == ExportPathProblems.Exists) {
						if (fileCheck.DocInfo.DocumentInfo.StaticInfo.IsTransitDocument && fileCheck.exportMode == ExportModes.Clean) {
							if (TransitPackageExportController.ExistsDocumentInPackageByPath(fileCheck.ExportPath)) {
								fileCheck.problem |= ExportPathProblems.Exists;
							}
						} else {
							FileInfo info = new FileInfo(fileCheck.exportPath);
							if (info.Exists) {
								fileCheck.problem |= ExportPathProblems.Exists;
							}
						}						
					}
					if ((problemsToCheck & ExportPathProblems.RelativePath) == ExportPathProblems.RelativePath) {
						// Flags unrooted paths such as "out\a.txt", and paths rooted on the
						// current drive such as "\out\a.txt". UNC paths such as
						// "\\server\share\a.txt" pass.
						if (!Path.IsPathRooted(fileCheck.ExportPath) || fileCheck.ExportPath[0] == '\\' && !fileCheck.ExportPath.StartsWith("\\\\")) {
							fileCheck.problem |= ExportPathProblems.RelativePath;
						}
					}
					if ((problemsToCheck & ExportPathProblems.Clash) == ExportPathProblems.Clash) {
						if (!existingExportPaths.Add(fileCheck.ExportPath)) {
							fileCheck.problem |= ExportPathProblems.Clash;
						}
					}
				}
				
				// With includeCorrectFileInList false, the result is empty when no file has a
				// problem.
				if (includeCorrectFileInList || (fileCheck.problem != ExportPathProblems.None)) {
					result.Add(fileCheck);
				}
			}
			return result;
		}

		private static bool FilePathIsValid(string filePath)
		{
			// A path with no extension counts as invalid, for example "C:\out\report".
			if (!Path.HasExtension(filePath)) return false;

			try {
                // GetFullPath throws on illegal characters or an unsupported format; any exception
                // here means invalid.
                Path.GetFullPath(filePath);
                
				return true;
			} catch {
				return false;
			}
		}

		/// <summary>
		/// Info about a document.
		/// </summary>
		public IExportPathProvider DocInfo {
			get {
				return this.docInfo;
			}
		}

		/// <summary>
		/// "Cleaned" source file path of the file, without the version.
		/// </summary>
		public string SourceFilePath {
			get {
				return CpPathHelper.GetImportPathWithoutVersion(this.docInfo.DocumentInfo.SourceFilePath);
			}
		}

        /// <summary>
        /// Target lang code of the file.
        /// </summary>
        public string TargetLangCode {
            get {
                return this.docInfo.DocumentInfo.TargetLangCode;
            }
        }

        /// <summary>
        /// Export path of the file.
        /// </summary>
        public string ExportPath {
			get {
				return this.exportPath;
			}
			set {
				this.exportPath = value;
			}
		}

		/// <summary>
		/// Export path of the file.
		/// </summary>
		public string ExportPathForDisplay {
			get {
				return this.exportPathForDisplay;
			}
			set {
				this.exportPathForDisplay = value;
			}
		}

		/// <summary>
		/// Problem with the export path of this file.
		/// </summary>
		public ExportPathProblems Problem {
			get {
				return this.problem;
			}
		}

		/// <summary>
		/// Problem of this file as a string.
		/// </summary>
		public string ProblemAsText {
			get {
				// Only one text is shown even if several flags are set. The priority is
				// InvalidPath, Clash, RelativePath, then Exists.
				if ((this.problem & ExportPathProblems.InvalidPath) == ExportPathProblems.InvalidPath) {
					return RentaZoResourceManager.Instance.GetString("Project.ExportPathRules.Problems.InvalidPath");
				} else

				if ((this.problem & ExportPathProblems.Clash) == ExportPathProblems.Clash) {
					return RentaZoResourceManager.Instance.GetString("Project.ExportPathRules.Problems.Clash");
				} else

				if ((this.problem & ExportPathProblems.RelativePath) == ExportPathProblems.RelativePath) {
					return RentaZoResourceManager.Instance.GetString("Project.ExportPathRules.Problems.RelativePath");
				} else

				if ((this.problem & ExportPathProblems.Exists) == ExportPathProblems.Exists) {
					return RentaZoResourceManager.Instance.GetString("Project.ExportPathRules.Problems.Exists");
				} else

				return RentaZoResourceManager.Instance.GetString("Project.ExportPathRules.Problems.None");
			}
		}
	}
}
