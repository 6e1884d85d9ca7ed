/*
 * Stores a named export path template and checks it. IsValid replaces each token allowed by its
 * four flags, reports any leftover <word> as unknown, and only then tests whether the remaining
 * text parses as a path. ShowErrorMessageBox turns that token list into a localized warning.
 */
using System;

namespace RentaZo.Project
{
    [Serializable]
    public class ExportPathRule
    {
        private string name;
        private string rule;

        public ExportPathRule()
        {
        }

        public ExportPathRule(string name, string rule)
        {
            this.name = name;
            this.rule = rule;
        }

        /// <summary>
        /// Only Rule is copied to the new object; Name is not carried over.
        /// </summary>
        public RentaZo.Project.ExportPath.ExportPathRule Convert()
        {
            RentaZo.Project.ExportPath.ExportPathRule ret = new RentaZo.Project.ExportPath.ExportPathRule();
            ret.Rule = Rule;
            return ret;
        }

        public override string ToString()
        {
            return name;
        }

        public bool IsValid(bool includeExportTokens, bool includeDriveTokens, bool includeExportDriveTokens, bool includeImportFolderTokens, out System.Collections.Generic.List<string> invalidTokens)
        {
            invalidTokens = new System.Collections.Generic.List<string>();

            System.Collections.Generic.List<RentaZo.Project.ExportPath.ExportRuleToken> tokens =
                RentaZo.Project.ExportPath.ExportRuleToken.GetAllTokens(includeExportTokens, includeDriveTokens, includeExportDriveTokens, includeImportFolderTokens);

            // Both the rule and the token texts are lowered with the invariant culture, so
            // matching ignores case and reported invalid tokens come out lower-cased; rule must
            // not be null or ToLower throws.
            string usedRule = rule.ToLower(System.Globalization.CultureInfo.InvariantCulture);

            for (int i = 0; i < tokens.Count; i++)
            {
                // Each allowed token becomes a single X, so the path check sees an ordinary name;
                // e.g. "<tok>\out.txt" with <tok> allowed becomes "X\out.txt".
                usedRule = usedRule.Replace(tokens[i].ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture), "X");
            }

            // look for remaining tokens
            System.Text.RegularExpressions.MatchCollection matches = System.Text.RegularExpressions.Regex.Matches(usedRule, @"<\w*>");
            // \w* also matches an empty "<>", which is reported too.
            for (int i = 0; i < matches.Count; i++)
            {
                if (matches[i].Success)
                {
                    invalidTokens.Add(matches[i].Value);
                    // Every unknown token is collected into invalidTokens.
                }
            }

            if (invalidTokens.Count > 0)
                return false;

            // Reached only with no unknown tokens; the path check runs on the token-substituted
            // text, not the raw rule.
            return PathIsValid(usedRule);
        }

        public static void ShowErrorMessageBox(System.Collections.Generic.List<string> invalidTokens)
        {
            string errorMessage = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.ExportPathRules.RuleIsNotValid");
            if (invalidTokens.Count > 0)
            {
                errorMessage += " " + RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.ExportPathRules.InvalidTokens");
                errorMessage += " ";
                errorMessage += string.Join(", ", invalidTokens.ToArray());
            }
            RentaZo.Controls.MessageBoxEx.ShowFromUIThread(errorMessage, RentaZo.Common.RentaZoResourceManager.Instance.GetString("Project.ExportPathRules.RuleIsNotValidHeader"),
                System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
        }

        private bool PathIsValid(string path)
        {
            // Empty text or a trailing backslash fails before GetFullPath, which would accept a
            // folder-style path; any exception from GetFullPath, such as for invalid characters,
            // also yields false.
            if (path.Length == 0 || path[path.Length - 1] == '\\')
                return false;

            try
            {
                string fullpath = System.IO.Path.GetFullPath(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Rule
        {
            get { return rule; }
            set { rule = value; }
        }
    }
}
