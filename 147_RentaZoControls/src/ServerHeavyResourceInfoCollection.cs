using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Networking.Common;

namespace RentaZo.Controls
{
    /// <summary>
    /// (In no part of the first commit; written from its callers: 120's ClientServerProjectDetailedInfo and
    /// ServerProjectDocument, 147's HeavyResourceControl, 158's CorpusManipulatorControl.) The ranked resources
    /// (TMs, TBs, corpora, Muses) of an online project, as the server sends them. Only the members that built
    /// callers use, and the per-language master/primary members 147's HeavyResourceControl and 209's
    /// TBResourceControl call.
    /// </summary>
    public class ServerHeavyResourceInfoCollection : HeavyResourceInfoCollection
    {
        public ServerHeavyResourceInfoCollection()
        {
        }

        public ServerHeavyResourceInfoCollection(IEnumerable<HeavyResourceInfo> src)
            : base(src)
        {
        }

        // The entries of a target language; an entry without a language (a resource for all languages) is in each.
        private IEnumerable<HeavyResourceInfo> inLanguage(string languageCode)
        {
            return this.Where(i => isInLanguage(i, languageCode));
        }

        private static bool isInLanguage(HeavyResourceInfo i, string languageCode)
        {
            return string.IsNullOrEmpty(languageCode) || string.IsNullOrEmpty(i.LanguageCode) || i.LanguageCode == languageCode;
        }

        /// <summary>The language's master resource (TMs only have one), or null.</summary>
        public Guid? GetMasterGuid(string languageCode)
        {
            return inLanguage(languageCode).FirstOrDefault(i => i.IsMaster)?.Guid;
        }

        public Guid? GetPrimaryGuid(string languageCode)
        {
            return inLanguage(languageCode).FirstOrDefault(i => i.IsPrimary)?.Guid;
        }

        /// <summary>Makes the resource the language's master (and no other); one that cannot be master becomes none.</summary>
        public void SetMasterGuid(string languageCode, Guid guid, IList<Guid> resourcesCannotSetAsPrimaryMaster)
        {
            foreach (HeavyResourceInfo info in inLanguage(languageCode))
                info.IsMaster = info.Guid == guid && !resourcesCannotSetAsPrimaryMaster.Contains(guid);
        }

        public void SetPrimaryGuid(string languageCode, Guid guid, IList<Guid> resourcesCannotSetAsPrimaryMaster)
        {
            foreach (HeavyResourceInfo info in inLanguage(languageCode))
                info.IsPrimary = info.Guid == guid && !resourcesCannotSetAsPrimaryMaster.Contains(guid);
        }

        /// <summary>The first (best-ranked) other resource of the language that may be primary or master, or null.</summary>
        public HeavyResourceInfo GetOtherResourceInLanguage(string languageCode, Guid excludedGuid, IList<Guid> resourcesCannotSetAsPrimaryMaster)
        {
            return inLanguage(languageCode).FirstOrDefault(i => i.Guid != excludedGuid && !resourcesCannotSetAsPrimaryMaster.Contains(i.Guid));
        }

        /// <summary>
        /// Removes the resources from the language (every language if none is given), then ranks again; a language
        /// that lost its primary gets a new one that may be primary.
        /// </summary>
        public void Remove(List<Guid> guids, string languageCode, IList<Guid> resourcesCannotSetAsPrimaryMaster)
        {
            RemoveAll(i => guids.Contains(i.Guid) && isInLanguage(i, languageCode));
            RecalculateRanks(resourcesCannotSetAsPrimaryMaster);
        }

        /// <summary>
        /// 209's TBResourceControl: moves the resource one place up (true) or down among the resources of the language
        /// (of each language when none is given), then ranks again.
        /// </summary>
        public void MoveUpOrDownRanking(Guid guid, bool direction, string languageCode, bool recalculateRanks, IList<Guid> resourcesCannotSetAsPrimaryMaster)
        {
            foreach (string language in (languageCode == null ? this.Select(i => i.LanguageCode).Distinct().ToList() : new List<string> { languageCode }))
            {
                List<HeavyResourceInfo> inLang = this.Where(i => i.LanguageCode == language).ToList();
                int index = inLang.FindIndex(i => i.Guid == guid);
                int other = index + (direction ? -1 : 1);
                if (index < 0 || other < 0 || other >= inLang.Count)
                    continue;
                int i1 = IndexOf(inLang[index]), i2 = IndexOf(inLang[other]);
                this[i1] = inLang[other];
                this[i2] = inLang[index];
            }
            if (recalculateRanks)
                RecalculateRanks(resourcesCannotSetAsPrimaryMaster);
        }

        /// <summary>
        /// Ranks each language's resources 1, 2, ... in list order; a language without a primary gets its first
        /// resource that may be primary.
        /// </summary>
        public void RecalculateRanks(IList<Guid> resourcesCannotSetAsPrimaryMaster)
        {
            foreach (IGrouping<string, HeavyResourceInfo> language in this.GroupBy(i => i.LanguageCode ?? ""))
            {
                int rank = 1;
                foreach (HeavyResourceInfo info in language)
                    info.Rank = rank++;
                if (!language.Any(i => i.IsPrimary))
                {
                    HeavyResourceInfo first = language.FirstOrDefault(i => !resourcesCannotSetAsPrimaryMaster.Contains(i.Guid));
                    if (first != null)
                        first.IsPrimary = true;
                }
            }
        }
    }

    public static class HeavyResourceInfoEnumerableExtensions
    {
        /// <summary>209's TBResourceControl: the entries of the resource in the language (every entry of it when no language is given).</summary>
        public static IEnumerable<HeavyResourceInfo> FindAllByGuidAndLang(this IEnumerable<HeavyResourceInfo> infos, Guid guid, string languageCode)
        {
            return infos.Where(i => i.Guid == guid && (languageCode == null || i.LanguageCode == languageCode));
        }
    }
}
