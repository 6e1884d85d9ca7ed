using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Languages;

namespace RentaZo.Project.ProjectTemplate.NewProjectFromTemplateWizard
{
    /// <summary>
    /// Helps managing language issues. It is separated from the rest of the jobs because we need to use this in more than one place.
    /// F.i.: If initial import does not have a source language set, then we should use this.
    /// </summary>
    public static class ProjectTemplateLanguageHelper
    {
        /// <summary>
        /// Checks multilingual files and gets their source language.
        /// If they are having different major languages then displays a warning, returns the correct value for use.
        /// </summary>
        /// <param name="filesWithLang">markedFilepath -> sourcelang</param>
        /// <param name="warnUser">displays a warning if true</param>
        /// <returns>A checkresult that contains if there is a mismatch and also the source language of multilingual file. Null if there is no multimatch file.</returns>
        public static ProjectTemplateLanguageCheckResult CheckSourceLanguageMismatch(Dictionary<string,string> filesWithLang,  bool warnUser = true)
        {
            // The result object is never null. When no bilingual file has a language,
            // SourceLanguageOfBilingualFile is null.
            var checkResult=checkSourceLanguageMismatch(filesWithLang);
            // The warning appears only when major languages conflict. Differing exact codes within
            // one major language do not trigger it.
            if (warnUser && checkResult.HasDifferentMajorLangInBilinguals) { 
                var message = RentaZoResourceManager.Instance.GetString("Project.NewProjectFromTemplate.LanguageMismatch.Message");
                var title=RentaZoResourceManager.Instance.GetString("Project.NewProjectFromTemplate.LanguageMismatch.Caption");
                MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return checkResult;
        }

        /// <summary>
        /// Check source language match.
        /// </summary>
        /// <param name="filesWithLang">markedFilepath -> sourcelang</param>
        /// <returns>A checkresult that contains if there is a mismatch and also the source language of multilingual file. Null if there is no multimatch file.</returns>
        private static ProjectTemplateLanguageCheckResult checkSourceLanguageMismatch(Dictionary<string,string> filesWithLang)
        {
            string majorSourceLang = null;
            string exactSourceLang = null;
            bool areExactLangsOK = true;

            // Only bilingual files with a non-empty language count. All other entries are ignored.
            var biLingFilesLang = (from f in filesWithLang
                                    where FileTypeHelper.IsBilingual(f.Key) && !string.IsNullOrEmpty(f.Value)
                                    select f.Value).ToList();

            foreach (var lang in biLingFilesLang)
            {
                var thisMajorSourceLang = Language.GetMajorLang(lang);
                // Stops at the first file whose major language differs from the earlier ones. No
                // language is returned in that case.
                if (majorSourceLang!=null && !majorSourceLang.Equals(thisMajorSourceLang,System.StringComparison.OrdinalIgnoreCase))
                {
                    return new ProjectTemplateLanguageCheckResult(true, null);
                }
                else
                {
                    // Exact codes may differ within one major language. When they do, only the
                    // major language is returned.
                    if (exactSourceLang != null && !exactSourceLang.Equals(lang,System.StringComparison.OrdinalIgnoreCase))
                    {
                        areExactLangsOK = false;
                    }
                    majorSourceLang = thisMajorSourceLang;
                    exactSourceLang = lang;
                }
                
            }
            // Two "de-DE" files give "de-DE". "de-DE" plus "de-AT" give Language.GetMajorLang of
            // the last one. The comparison ignores case, and the casing of the last file is the
            // one returned.
            var multilingualSourceLang = areExactLangsOK ? exactSourceLang : majorSourceLang;

            return new ProjectTemplateLanguageCheckResult(false, multilingualSourceLang);
        }

    }
    /// <summary>
    /// Check result for checking project template language code.
    /// </summary>
    public class ProjectTemplateLanguageCheckResult
    {
        /// <summary>
        /// A checkresult that contains if there is a mismatch and also the source language of multilingual file. Null if there is no multimatch file.
        /// </summary>
        /// <param name="hasMismatch">If there is a mismatch in multilingual files source language codes.</param>
        /// <param name="multilingualSourceLang">If there are matching multilingual files in the template. Value is from the multilingual files.</param>
        public ProjectTemplateLanguageCheckResult(bool hasMismatch, string multilingualSourceLang)
        {
            HasDifferentMajorLangInBilinguals= hasMismatch;
            SourceLanguageOfBilingualFile= multilingualSourceLang;
        }
        /// <summary>
        /// If true, there is a mismatch in multilingual files source language codes.
        /// </summary>
        public bool HasDifferentMajorLangInBilinguals { get;}
        /// <summary>
        /// If there are matching multilingual files in the template. Value is from the multilingual files.
        /// </summary>
        public string SourceLanguageOfBilingualFile { get; }
    }
   
}
