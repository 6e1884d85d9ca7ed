/*
 * Defines the placeholder tokens used in export path rules. Each token has a kind, a name written
 * as "<Name>" in rules, and a localized description looked up under "ExportRuleToken." plus the
 * name. Evaluate maps the kind to text taken from the original file path, the export file path,
 * the selected import folder, the document's language pair, the current local time or the project
 * info. GetAllTokens builds the token list in a fixed order, with flags that add drive,
 * import-folder and export-path tokens; both rule substitution and validation walk that list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.Common;
using RentaZo.Languages;

namespace RentaZo.Project.ExportPath
{
	[Serializable]
	public class ExportRuleToken
	{
		/// <summary>
		/// The kind drives Evaluate, while the name drives ToString and therefore the text that is
		/// matched in rules.
		/// </summary>
		ExportRuleTokenType type;
		string name;
		string description;

		public string Evaluate(string originalFilePathAbs, string exportFilePathAbs, string selectedFolder, IProjectInfo projectInfo, LanguagePair documentLanguagePair)
		{
			switch (this.type)
			{
				case ExportRuleTokenType.OrigPathAbs:
					// "C:\docs\a.txt" gives "C:\docs"; for a file at a drive root, "C:\a.txt", the
					// directory "C:\" is trimmed to "C:".
					return System.IO.Path.GetDirectoryName(originalFilePathAbs).TrimEnd('\\');
				case ExportRuleTokenType.OrigDrive:
					// Only the first character of the path is taken, for example "C" for
					// "C:\docs\a.txt".
					return originalFilePathAbs.Substring(0, 1);
				case ExportRuleTokenType.BasePathAbs:
					// The selected folder is returned exactly as it was passed in, with any
					// trailing separator kept.
					return selectedFolder;
				case ExportRuleTokenType.RelativePath:
					string rp = string.Empty;
					// Example: selectedFolder "C:\in" and file "C:\in\x\y\f.txt" give "x\y". A
					// file directly in the folder, or one outside it, gives ".". The prefix test
					// ignores case and matches whole folder names only.
					string baseFolder = selectedFolder.TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
					if (originalFilePathAbs.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
						rp = System.IO.Path.GetDirectoryName(originalFilePathAbs.Substring(baseFolder.Length));
					rp = rp.Trim('\\');
					if (rp == string.Empty)
						rp = ".";
					return rp;
				case ExportRuleTokenType.OrigFileNameExt:
					return System.IO.Path.GetFileName(originalFilePathAbs);
				case ExportRuleTokenType.OrigFileName:
					return System.IO.Path.GetFileNameWithoutExtension(originalFilePathAbs);
				case ExportRuleTokenType.OrigFileExt:
					// The extension is returned without its dot: "a.txt" gives "txt", "a" gives
					// "", and "a.tar.gz" gives "gz".
					string ext1 = System.IO.Path.GetExtension(originalFilePathAbs);
					if (ext1 != "")
						return ext1.Substring(1);
					else
						return ext1;
				case ExportRuleTokenType.ExportPathAbs:
					return System.IO.Path.GetDirectoryName(exportFilePathAbs).TrimEnd('\\');
				case ExportRuleTokenType.ExportDrive:
					return exportFilePathAbs.Substring(0, 1);
				case ExportRuleTokenType.ExportPath:
					// Returns the directory without its root, so "D:\out\x\f.txt" gives "out\x";
					// RemoveDriveLetter throws if the export path is not absolute.
					return RemoveDriveLetter(System.IO.Path.GetDirectoryName(exportFilePathAbs)).TrimEnd('\\');
				case ExportRuleTokenType.ExportFileNameExt:
					return System.IO.Path.GetFileName(exportFilePathAbs);
				case ExportRuleTokenType.ExportFileName:
					return System.IO.Path.GetFileNameWithoutExtension(exportFilePathAbs);
				case ExportRuleTokenType.ExportFileExt:
					string ext2 = System.IO.Path.GetExtension(exportFilePathAbs);
					if (ext2 != "")
						return ext2.Substring(1);
					else
						return ext2;
				case ExportRuleTokenType.TrgLangIso3:
					// The three-letter code is taken directly from LangCode; the two-letter and
					// Windows locale forms below are looked up from it in LanguageData.
					return documentLanguagePair.Target.LangCode;
				case ExportRuleTokenType.TrgLangIso2:
					return LanguageData.GetIsoCode2LetterFromIsoCode3Letter(documentLanguagePair.Target.LangCode);
				case ExportRuleTokenType.TrgLangWin:
					return LanguageData.GetWindowsLocaleNameFromIsoCode3Letter(documentLanguagePair.Target.LangCode);
				case ExportRuleTokenType.SrcLangIso3:
					return documentLanguagePair.Source.LangCode;
				case ExportRuleTokenType.SrcLangIso2:
					return LanguageData.GetIsoCode2LetterFromIsoCode3Letter(documentLanguagePair.Source.LangCode);
				case ExportRuleTokenType.SrcLangWin:
					return LanguageData.GetWindowsLocaleNameFromIsoCode3Letter(documentLanguagePair.Source.LangCode);
				case ExportRuleTokenType.YY:
					// Each date token reads the local clock separately, so a rule with several of
					// them can mix values if a minute or day changes between calls.
					return DateTime.Now.ToString("yy");
				case ExportRuleTokenType.YYYY:
					return DateTime.Now.ToString("yyyy");
				case ExportRuleTokenType.MM:
					return DateTime.Now.ToString("MM");
				case ExportRuleTokenType.DD:
					return DateTime.Now.ToString("dd");
				case ExportRuleTokenType.HH:
					return DateTime.Now.ToString("HH");
				case ExportRuleTokenType.NN:
					// NN yields the minutes, using the "mm" format, while MM above yields the
					// month.
					return DateTime.Now.ToString("mm");
				case ExportRuleTokenType.Client:
					// These four values come straight from the project info and are inserted into
					// the path as they are returned.
					return projectInfo.ClientID;
				case ExportRuleTokenType.Project:
					return projectInfo.ProjectID;
				case ExportRuleTokenType.Domain:
					return projectInfo.Domain;
				case ExportRuleTokenType.Subject:
					return projectInfo.Subject;
				default:
					// Any kind not listed above evaluates to null.
					return null;
			}
		}



		private string RemoveDriveLetter(string filePath)
		{
			// A relative path raises a plain Exception; for "C:\out" the root "C:\" is 3
			// characters long, so the result is "out".
			if (!System.IO.Path.IsPathRooted(filePath))
				throw new Exception("Path is not absolute");
			string root = System.IO.Path.GetPathRoot(filePath);
			return filePath.Substring(root.Length);
		}

		public ExportRuleToken(ExportRuleTokenType type)
		{
			this.type = type;
			// Each listed kind gets its name and a description from the resource key
			// "ExportRuleToken." plus the name; a kind without a case leaves both null, so
			// ToString gives "<>".
			switch (type)
			{
				case ExportRuleTokenType.OrigPathAbs:
					this.name = "OrigPathAbs";
					this.description = RentaZoResourceManager.Instance.GetString("ExportRuleToken.OrigPathAbs");
					break;
				case ExportRuleTokenType.OrigDrive:
					this.name = "OrigDrive";
					this.description = RentaZoResourceManager.Instance.GetString("ExportRuleToken.OrigDrive");
					break;
				case ExportRuleTokenType.RelativePath:
					this.description = RentaZoResourceManager.Instance.GetString("ExportRuleToken.RelativePath");
					this.name = "RelativePath";
					break;
				case ExportRuleTokenType.BasePathAbs:
					this.description = RentaZoResourceManager.Instance.GetString("ExportRuleToken.BasePathAbs");
					this.name = "BasePathAbs";
					break;
				case ExportRuleTokenType.OrigFileNameExt:
					this.description = RentaZoResourceManager.Instance.GetString("ExportRuleToken.OrigFileNameExt");
					this.name = "OrigFileNameExt";
					break;
				case ExportRuleTokenType.OrigFileName:
					this.description = RentaZoResourceManager.Instance.GetString("ExportRuleToken.OrigFileName");
					this.name = "OrigFileName";
					break;
				case ExportRuleTokenType.OrigFileExt:
					this.description = RentaZoResourceManager.Instance.GetString("ExportRuleToken.OrigFileExt");
					this.name = "OrigFileExt";
					break;
				case ExportRuleTokenType.ExportPathAbs:
					this.description = RentaZoResourceManager.Instance.GetString("ExportRuleToken.ExportPathAbs");
					this.name = "ExportPathAbs";
					break;
				case ExportRuleTokenType.ExportDrive:
					this.description = RentaZoResourceManager.Instance.GetString("ExportRuleToken.ExportDrive");
					this.name = "ExportDrive";
					break;
				case ExportRuleTokenType.ExportPath:
					this.description = RentaZoResourceManager.Instance.GetString("ExportRuleToken.ExportPath");
					this.name = "ExportPath";
					break;
				case ExportRuleTokenType.ExportFileNameExt:
					this.description = RentaZoResourceManager.Instance.GetString("ExportRuleToken.ExportFileNameExt");
					this.name = "ExportFileNameExt";
					break;
				case ExportRuleTokenType.ExportFileName:
					this.description = RentaZoResourceManager.Instance.GetString("ExportRuleToken.ExportFileName");
					this.name = "ExportFileName";
					break;
				case ExportRuleTokenType.ExportFileExt:
					this.description = RentaZoResourceManager.Instance.GetString("ExportRuleToken.ExportFileExt");
					this.name = "ExportFileExt";
					break;
				case ExportRuleTokenType.TrgLangIso3:
					this.description = RentaZoResourceManager.Instance.GetString("ExportRuleToken.TrgLangIso3");
					this.name = "TrgLangIso3";
					break;
				case ExportRuleTokenType.TrgLangIso2:
					this.description = RentaZoResourceManager.Instance.GetString("ExportRuleToken.TrgLangIso2");
					this.name = "TrgLangIso2";
					break;
				case ExportRuleTokenType.TrgLangWin:
					this.description = RentaZoResourceManager.Instance.GetString("ExportRuleToken.TrgLangWin");
					this.name = "TrgLangWin";
					break;
				case ExportRuleTokenType.SrcLangIso3:
					this.description = RentaZoResourceManager.Instance.GetString("ExportRuleToken.SrcLangIso3");
					this.name = "SrcLangIso3";
					break;
				case ExportRuleTokenType.SrcLangIso2:
					this.description = RentaZoResourceManager.Instance.GetString("ExportRuleToken.SrcLangIso2");
					this.name = "SrcLangIso2";
					break;
				case ExportRuleTokenType.SrcLangWin:
					this.description = RentaZoResourceManager.Instance.GetString("ExportRuleToken.SrcLangWin");
					this.name = "SrcLangWin";
					break;
				case ExportRuleTokenType.YY:
					this.description = RentaZoResourceManager.Instance.GetString("ExportRuleToken.YY");
					this.name = "YY";
					break;
				case ExportRuleTokenType.YYYY:
					this.description = RentaZoResourceManager.Instance.GetString("ExportRuleToken.YYYY");
					this.name = "YYYY";
					break;
				case ExportRuleTokenType.MM:
					this.description = RentaZoResourceManager.Instance.GetString("ExportRuleToken.MM");
					this.name = "MM";
					break;
				case ExportRuleTokenType.DD:
					this.description = RentaZoResourceManager.Instance.GetString("ExportRuleToken.DD");
					this.name = "DD";
					break;
				case ExportRuleTokenType.HH:
					this.description = RentaZoResourceManager.Instance.GetString("ExportRuleToken.HH");
					this.name = "HH";
					break;
				case ExportRuleTokenType.NN:
					this.description = RentaZoResourceManager.Instance.GetString("ExportRuleToken.NN");
					this.name = "NN";
					break;
				case ExportRuleTokenType.Client:
					this.description = RentaZoResourceManager.Instance.GetString("ExportRuleToken.Client");
					this.name = "Client";
					break;
				case ExportRuleTokenType.Project:
					this.description = RentaZoResourceManager.Instance.GetString("ExportRuleToken.Project");
					this.name = "Project";
					break;
				case ExportRuleTokenType.Domain:
					this.description = RentaZoResourceManager.Instance.GetString("ExportRuleToken.Domain");
					this.name = "Domain";
					break;
				case ExportRuleTokenType.Subject:
					this.description = RentaZoResourceManager.Instance.GetString("ExportRuleToken.Subject");
					this.name = "Subject";
					break;
			}
		}

		public override string ToString()
		{
			// Rules write a token as its name in angle brackets, for example "<OrigFileName>", and
			// both substitution and validation search for this text.
			return string.Format("<{0}>", this.name);
		}

		/// <summary>
		/// Twenty tokens are always added. OrigDrive comes with includeDriveTokens, BasePathAbs and
		/// RelativePath with includeImportFolderTokens, and five export tokens with
		/// includeExportTokens. ExportDrive is added only when includeExportTokens and
		/// includeExportDriveTokens are both set, so with all flags on the list has 29 tokens. Each
		/// call builds new token objects, so the descriptions are looked up again every time.
		/// </summary>
		public static List<ExportRuleToken> GetAllTokens(bool includeExportTokens, bool includeDriveTokens, bool includeExportDriveTokens, bool includeImportFolderTokens)
		{
			List<ExportRuleToken> result = new List<ExportRuleToken>();
			if (includeDriveTokens)
				result.Add(new ExportRuleToken(ExportRuleTokenType.OrigDrive));
			result.Add(new ExportRuleToken(ExportRuleTokenType.OrigPathAbs));
			if (includeImportFolderTokens)
			{
				result.Add(new ExportRuleToken(ExportRuleTokenType.BasePathAbs));
				result.Add(new ExportRuleToken(ExportRuleTokenType.RelativePath));
			}
			result.Add(new ExportRuleToken(ExportRuleTokenType.OrigFileNameExt));
			result.Add(new ExportRuleToken(ExportRuleTokenType.OrigFileName));
			result.Add(new ExportRuleToken(ExportRuleTokenType.OrigFileExt));
			if (includeExportTokens)
			{
				result.Add(new ExportRuleToken(ExportRuleTokenType.ExportPathAbs));
				if (includeExportDriveTokens)
					result.Add(new ExportRuleToken(ExportRuleTokenType.ExportDrive));
				result.Add(new ExportRuleToken(ExportRuleTokenType.ExportPath));
				result.Add(new ExportRuleToken(ExportRuleTokenType.ExportFileNameExt));
				result.Add(new ExportRuleToken(ExportRuleTokenType.ExportFileName));
				result.Add(new ExportRuleToken(ExportRuleTokenType.ExportFileExt));
			}
			result.Add(new ExportRuleToken(ExportRuleTokenType.TrgLangIso3)); ;
			result.Add(new ExportRuleToken(ExportRuleTokenType.TrgLangIso2)); ;
			result.Add(new ExportRuleToken(ExportRuleTokenType.TrgLangWin)); ;
			result.Add(new ExportRuleToken(ExportRuleTokenType.SrcLangIso3)); ;
			result.Add(new ExportRuleToken(ExportRuleTokenType.SrcLangIso2)); ;
			result.Add(new ExportRuleToken(ExportRuleTokenType.SrcLangWin)); ;
			result.Add(new ExportRuleToken(ExportRuleTokenType.YY));
			result.Add(new ExportRuleToken(ExportRuleTokenType.YYYY));
			result.Add(new ExportRuleToken(ExportRuleTokenType.MM));
			result.Add(new ExportRuleToken(ExportRuleTokenType.DD));
			result.Add(new ExportRuleToken(ExportRuleTokenType.HH));
			result.Add(new ExportRuleToken(ExportRuleTokenType.NN));
			result.Add(new ExportRuleToken(ExportRuleTokenType.Client));
			result.Add(new ExportRuleToken(ExportRuleTokenType.Project));
			result.Add(new ExportRuleToken(ExportRuleTokenType.Domain));
			result.Add(new ExportRuleToken(ExportRuleTokenType.Subject));
			return result;

		}

		/// <summary>
		/// Setting Name changes the text ToString produces, and therefore what a rule must contain,
		/// without changing what Evaluate returns.
		/// </summary>
		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		public string Description
		{
			get { return this.description; }
			set { this.description = value; }
		}


		/// <summary>
		/// Setting Type changes what Evaluate returns, while ToString keeps the old name.
		/// </summary>
		public ExportRuleTokenType Type
		{
			get { return this.type; }
			set { this.type = value; }
		}


	}
}
