/*
 * Builds the data shown on the wizard's final summary step: a caption naming the user being
 * replaced and the replacement, a warning listing languages the replacement lacks, and the chosen
 * projects grouped by role. The constructor works out the missing languages once.
 * LanguageMismatchWarning only formats that stored set, and returns an empty string when the set
 * is empty. No language check runs at all when the replacement user has an empty language-pair
 * string.
 */
using RentaZo.Common;
using RentaZo.Networking.Common.ServerProject.ReplaceUser;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RentaZo.Project.ServerProject.ReassignWizard
{
    public class ReassignWizardStep4ViewModel
    {
        /// <summary>
        /// Language codes the replacement user cannot cover. A HashSet, so a language missed by
        /// several projects is listed once.
        /// </summary>
        private HashSet<string> missingLanguages;
        public string User1 { get; set; }
        public string User2 { get; set; }
        public List<RoleAndProjectsViewModel> Roles { get; set; }

        public string ReplaceCaption
        {
            get
            {
                return string.Format(RentaZoResourceManager.Instance.GetString("ReplaceUserForm.Step4.ReplaceUser1WithUser2.Caption"), User1, User2);
            }
        }

        public string LanguageMismatchWarning
        {
            get
            {
                if (missingLanguages.Any())
                {
                    return string.Format(RentaZoResourceManager.Instance.GetString("ReplaceUserForm.Step4.LanguageMismatchWarning.Caption"), User2, User1, string.Join(",", missingLanguages));
                }
                return string.Empty;
            }
        }

        public ReassignWizardStep4ViewModel(UserInfoViewModel user1, UserInfoViewModel user2, IEnumerable<ProjectOfUser> projects)
        {
            User1 = user1.UserName;
            User2 = user2.UserName;
            missingLanguages = new HashSet<string>();

            // A project's source language counts as missing unless it appears in the replacement
            // user's SourceLanguages.
            HashSet<string> user2srclangs = new HashSet<string>(user2.SourceLanguages);
            if (!string.IsNullOrEmpty(user2.LanguagePairsString))
            {
                foreach (var item in projects)
                {
                    string prjSrclang = item.GetSourceLanguage();
                    if (!user2srclangs.Contains(prjSrclang))
                    {
                        missingLanguages.Add(prjSrclang);
                    }

                    var prjTrglangs = new HashSet<string>(item.GetTargetLanguages());
                    var user2TrgLangs = new HashSet<string>(user2.LanguagePairs.Where(lp => lp.Source.LangCode == prjSrclang).Select(lp => lp.Target.LangCode));
                    // Targets to check default to all of the project's targets. If the replaced
                    // user has pairs from this source into some of those targets, only those
                    // targets are checked. Example: project de to en and fr, replaced user de to
                    // fr, replacement de to en: fr is checked and reported missing, and en is not
                    // checked.
                    var missingTrgs = prjTrglangs;
                    if (!string.IsNullOrEmpty(user1.LanguagePairsString))
                    {
                        var user1Trgs = new HashSet<string>(user1.LanguagePairs.Where(lp => lp.Source.LangCode == prjSrclang).Select(lp => lp.Target.LangCode).Where(trg => prjTrglangs.Contains(trg)));
                        if (user1Trgs.Any())
                        {
                            missingTrgs = user1Trgs;
                        }
                    }
                    foreach (var trglang in missingTrgs.Except(user2TrgLangs))
                    {
                        missingLanguages.Add(trglang);
                    }
                }
            }
            // Grouped without a change callback, since this step only displays the roles.
            Roles = RoleAndProjectsViewModel.SortProjectsByRole(projects.ToList());
        }
    }
}
