using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Languages;
using UserInfo = RentaZo.Networking.Common.ServerProject.ReplaceUser.UserInfo;
using LanguagePair = RentaZo.Common.LanguagePair;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Project.ServerProject.ReassignWizard
{
    /// <summary>
    /// One server user as the reassign wizard lists it, with the user's language pairs
    /// ("src#tgt;src#tgt"). Written from its callers (no part holds it).
    /// </summary>
    public class UserInfoViewModel
    {
        private readonly UserInfo info;
        private readonly List<LanguagePair> languagePairs;

        public UserInfoViewModel(UserInfo info)
        {
            this.info = info;
            // A user with no language pairs has an empty list, so no language filter matches them.
            languagePairs = string.IsNullOrEmpty(info.LanguagePairs)
                ? new List<LanguagePair>()
                : LanguagePairListHelper.GetLanguagePairs(info.LanguagePairs);
        }

        public Guid Sid { get { return info.Sid; } }

        public string UserName { get { return info.UserName; } }

        public string FullName { get { return info.FullName; } }

        /// <summary>The language pairs as the server sends them.</summary>
        public string LanguagePairsString { get { return info.LanguagePairs; } }

        public List<LanguagePair> LanguagePairs { get { return languagePairs; } }

        /// <summary>The language pairs for display, for example "eng-&gt;ger, eng-&gt;fre".</summary>
        public string LanguagePairsText
        {
            get { return string.Join(", ", languagePairs.Select(lp => lp.Source.LangCode + "->" + lp.Target.LangCode)); }
        }

        /// <summary>Language codes the user translates from, each once.</summary>
        public IEnumerable<string> SourceLanguages
        {
            get { return languagePairs.Select(lp => lp.Source.LangCode).Distinct(); }
        }

        /// <summary>Language codes the user translates into, each once.</summary>
        public IEnumerable<string> TargetLanguages
        {
            get { return languagePairs.Select(lp => lp.Target.LangCode).Distinct(); }
        }

        /// <summary>
        /// True when one of the user's pairs has the given source and the given target; a null
        /// language matches any.
        /// </summary>
        public bool MatchLanguages(Language source, Language target)
        {
            return languagePairs.Any(lp => (source == null || Language.Equals(lp.Source, source))
                && (target == null || Language.Equals(lp.Target, target)));
        }
    }
}
