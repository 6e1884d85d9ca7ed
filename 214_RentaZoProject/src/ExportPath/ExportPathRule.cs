/*
 * Holds one export path rule string and turns it into a path by replacing tokens in angle
 * brackets, such as <OrigFileName>, with values from the file paths, the project and the
 * languages. Evaluate performs the replacement and can check the resulting path, while IsValid
 * checks the rule text itself for unknown tokens and an unusable path shape. Both end with the
 * shared PathIsValid check.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using System.Xml.Serialization;

using RentaZo.Common;

namespace RentaZo.Project.ExportPath
{
	[Serializable]
	public class ExportPathRule : IDataWithTimestamp, ICloneable
	{
		string rule;


		public string Rule
		{
			get { return rule; }
			set { rule = value; }
		}

		public DateTime Timestamp { get; set; }

		/// <summary>
		/// Returns the rule itself, which is the data object the resource handler saves and loads.
		/// </summary>
		public object Data
		{
			get
			{
				return this;
			}
		}

		#region ICloneable Members

		object ICloneable.Clone()
		{
			return Clone();
		}
		#endregion

		public ExportPathRule(string rule)
		{
			this.rule = rule;
		}

		public ExportPathRule()
		{
		}

		public bool Evaluate(string originalFilePathAbs, string exportFilePathAbs, string selectedFolder, out string newExportFilePath, IProjectInfo projectInfo, bool checkValidity, LanguagePair documentLanguagePair)
		{
			// All four flags are on, so all 29 tokens are tried.
			List<ExportRuleToken> tokens = ExportRuleToken.GetAllTokens(true, true, true, true);
			newExportFilePath = this.rule; //here we do the modifications
			for (int i = 0; i < tokens.Count; i++)
			{
				ExportRuleToken token = tokens[i];
				// The angle brackets keep one token's text from being a prefix of another's, so
				// <OrigFileName> never matches inside <OrigFileNameExt>.
				if (newExportFilePath.IndexOf(token.ToString(), StringComparison.OrdinalIgnoreCase) > -1)
				{
					string evaluation = token.Evaluate(originalFilePathAbs, exportFilePathAbs, selectedFolder, projectInfo, documentLanguagePair);
					// The value is supplied through a match evaluator, so characters such as $ in
					// a path are inserted literally, and a token written in any case is replaced.
					// Example: "<OrigPathAbs>\out\<OrigFileName>_t.<OrigFileExt>" with
					// "C:\docs\a.txt" gives "C:\docs\out\a_t.txt".
					newExportFilePath = Regex.Replace(newExportFilePath, Regex.Escape(token.ToString()), m => evaluation, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
				}
			}
			// The substituted path is returned through the out parameter whether or not it passes
			// the check.
			if (checkValidity)
				return PathIsValid(newExportFilePath);
			else
				return true;
		}

		/// <summary>
		/// Known tokens are matched ignoring case and replaced by "X". Any angle-bracket word left
		/// after that counts as an unknown token; all of them are reported, and the method then
		/// returns false.
		/// </summary>
		public bool IsValid(bool includeExportTokens, bool includeDriveTokens, bool includeExportDriveTokens, bool includeImportFolderTokens, out List<string> invalidTokens)
		{
			invalidTokens = new List<string>();
			List<ExportRuleToken> tokens = ExportRuleToken.GetAllTokens(includeExportTokens, includeDriveTokens, includeExportDriveTokens, includeImportFolderTokens);

			// Both the rule and the tokens are lowercased with the invariant culture, so the plain
			// Replace finds tokens written in any case; unknown tokens are reported lowercased, so
			// "<Foo>\<OrigFileName>" reports "<foo>".
			string rule = this.rule.ToLower(System.Globalization.CultureInfo.InvariantCulture);
			for (int i = 0; i < tokens.Count; i++)
			{
				rule = rule.Replace(tokens[i].ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture), "X");
			}
			MatchCollection coll = Regex.Matches(rule, @"<\w*>");

			for (int i = 0; i < coll.Count; i++)
			{
				if (coll[i].Success)
				{
					invalidTokens.Add(coll[i].Value);
				}
			}
			if (invalidTokens.Count > 0)
				return false;

			// The path check runs on the rule text after the replacements, for example "X\X.txt".
			return PathIsValid(rule);

		}

		private bool PathIsValid(string path)
		{
			// An empty path or one ending in a backslash names no file; GetFullPath throws on
			// other malformed paths, and any exception counts as invalid.
			if (path.Length == 0 || path[path.Length - 1] == '\\')
				return false;
			try
			{
				string s = System.IO.Path.GetFullPath(path);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		#region public interface

		public ExportPathRule Clone()
		{
			// The timestamp is copied together with the rule text.
			ExportPathRule result = new ExportPathRule(rule);
			result.Timestamp = Timestamp;
			return result;
		}
		#endregion
	}
}
