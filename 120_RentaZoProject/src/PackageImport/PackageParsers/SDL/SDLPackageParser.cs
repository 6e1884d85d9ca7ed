/*
 * Reads an SDL package into PackageInfo. Parse gets the package's metadata and language file list
 * from SDLPackageParseHelper. It then fills in translation memories and term bases by extracting
 * the package to a temporary folder and reading each file's languages. Parse calls both extraction
 * methods, so the archive is unpacked once for each.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.Project.ImportExport.SDLPackage;
using RentaZo.Project.PackageImport.Models.Package;
using RentaZo.Project.PackageImport.Models.Package.SDL;
using RentaZo.Utils.Zip;

namespace RentaZo.Project.PackageImport.PackageParsers.SDL
{
	internal class SDLPackageParser : IPackageParser
	{
		public PackageInfo Parse(string packagePath)
		{
			RentaZo.Project.ImportExport.SDLPackage.SDLPackageInfo package = SDLPackageParseHelper.Parse(packagePath);

			return new RentaZo.Project.PackageImport.Models.Package.SDL.SDLPackageInfo(
				sourcePath: packagePath,
				packageGuid: package.PackageGuid,
				sourceLanguageCode: package.SourceLangCode,
				targetLanguageCodes: package.TargetLangCodes,
				documents: package.LanguageFiles
					.Select(x => new SDLPackageDocument(path: x.Key, languageCode: x.Value))
					.ToArray(),
				translationMemories: ParseTranslationMemories(packagePath, package.TranslationMemories),
				termBases: ParseTermBases(packagePath, package.TermBases)
			)
			{
				// Descriptive metadata is copied as read, with no checks.
				ProjectName = package.ProjectName,
				Task = package.Task,
				Deadline = package.Deadline,
				AssignedBy = package.AssignedBy,
				AssignedTo = package.AssignedTo,
				Customer = package.Customer,
				Comment = package.Comment
			};
		}

		#region TMs

		/// <summary>
		/// Rooted paths are used as given, and other paths are resolved inside the extracted
		/// folder. A TM that fails to parse is logged and skipped, so the result may be shorter
		/// than tmPaths. Each entry keeps the path as listed, not the resolved one, and its name is
		/// the trimmed file name: "tm/Main .sdltm" becomes "Main".
		/// </summary>
		public IReadOnlyCollection<SDLPackageTranslationMemory> ParseTranslationMemories(string packagePath, IEnumerable<string> tmPaths)
		{
			List<SDLPackageTranslationMemory> translationMemories = new List<SDLPackageTranslationMemory>();
			string tempFolder;
			using (Bridarix.Utils.TempPathHelper.GetTempFolderForScope(out tempFolder))
			{
				// The static SharpZipLib code page is set to UTF-8 before extraction so that entry
				// names are decoded as UTF-8. The setting stays in place for any later zip use in
				// the process.
				ICSharpCode.SharpZipLib.Zip.ZipStrings.CodePage = System.Text.Encoding.UTF8.CodePage;
				ZipIOHelper.ExtractFile(packagePath, tempFolder);
				
				foreach (string tm in tmPaths)
				{
					string tmPath = Path.IsPathRooted(tm) ? tm : Path.Combine(tempFolder, tm);

					try
					{
						Bridarix.Utils.LangCodePair tmLanguage = GetTMLanguages(tmPath);
						translationMemories.Add(new SDLPackageTranslationMemory(
							name: Path.GetFileNameWithoutExtension(tm).Trim(),
							sourceLanguage: tmLanguage.SourceLangCode,
							targetLanguage: tmLanguage.TargetLangCode,
							path: tm
						));
					}
					catch (Exception ex)
					{
						Bridarix.Utils.Log.WriteWarning("Failed to parse TM from SDL package: '" + tmPath + "'.", ex);
					}
				}
			}

			return translationMemories;
		}

		/// <summary>
		/// Get the languages of the tm.
		/// </summary>
		/// <returns>First one is source, the second is target.</returns>
		public virtual Bridarix.Utils.LangCodePair GetTMLanguages(string tmFilePath) => SDLPackageParseHelper.GetTMLanguages(tmFilePath);

		#endregion

		#region TBs

		/// <summary>
		/// Works like ParseTranslationMemories but has no try block, so one unreadable term base
		/// throws and ends the whole parse.
		/// </summary>
		public IReadOnlyCollection<SDLPackageTermBase> ParseTermBases(string packagePath, IEnumerable<string> tbPaths)
		{
			List<SDLPackageTermBase> termBases = new List<SDLPackageTermBase>();
			string tempFolder;
			using (Bridarix.Utils.TempPathHelper.GetTempFolderForScope(out tempFolder))
			{
				ICSharpCode.SharpZipLib.Zip.ZipStrings.CodePage = System.Text.Encoding.UTF8.CodePage;
				ZipIOHelper.ExtractFile(packagePath, tempFolder);

				foreach (string tm in tbPaths)
				{
					string tbPath = Path.IsPathRooted(tm) ? tm : Path.Combine(tempFolder, tm);
					IReadOnlyCollection<string> tbLanguageCodes = GetTBLanguages(tbPath);
					termBases.Add(new SDLPackageTermBase(name: Path.GetFileNameWithoutExtension(tm).Trim(), languages: tbLanguageCodes, path: tm));
				}
			}

			return termBases;
		}

		/// <summary>
		/// Get the languages of the tb.
		/// </summary>
		/// <returns>Language codes of the file.</returns>
		public virtual IReadOnlyCollection<string> GetTBLanguages(string tbFilePath)
			=> SDLPackageParseHelper.GetTBLanguages(tbFilePath)
			.Select(x => x.LangCode)
			.ToArray(); 

		#endregion
	}
}
