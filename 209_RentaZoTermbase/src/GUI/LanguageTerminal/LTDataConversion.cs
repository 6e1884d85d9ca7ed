/*
 * Converts termbase data in both directions between the remote termbase service's proxy types and
 * the RentaZo termbase types, as stateless extension methods. Entries go out through ToLTEntry,
 * which builds one language entry per TBItem via ToLanguageEntryArray, ToLanguageEntry, ToTermItem
 * and ToTermEntry, and come back through ToRentaZoEntry. For lookups, the ToArrayOfstring
 * overloads serialize segments to XML strings for the service. ToRentaZoHit turns each returned
 * hit into a RentaZo hit, and ToTBHit and ToTBHitWithTopics apply it to every hit of one segment's
 * result. Each call builds new objects from its input and keeps nothing between calls.
 */
using System;
using System.Linq;
using RentaZo.Activator.Common;
using RentaZo.Common.ResFx;
using RentaZo.CoreStructures;
using RentaZo.Common.LanguageTerminal.Proxies.TMTBService;
using RentaZo.Termbase.Common;
using TBHit = RentaZo.Termbase.Common.TBHit;
using TBInfo = RentaZo.Common.LanguageTerminal.Proxies.TMTBService.TBInfo;

namespace RentaZo.Termbase.GUI.LanguageTerminal
{
    static class LTDataConversion
    {
        /// <summary>
        /// Builds the global termbase description from the service's TB info. The fourth
        /// constructor argument is a fixed prefix followed by the owner name. The boolean after
        /// Project is true only when the access level is ReadOnly, and the remaining flags are
        /// always false.
        /// </summary>
        public static TBGlobalInfo ToGlobalInfo(this TBInfo info)
        {
            var result = new TBGlobalInfo(
                ResourceType.Termbase,
                info.FriendlyName,
                "",
                $"Language Terminal | {info.TBOwner}",
                info.Domain,
                info.Subject,
                "",
                info.TBOwner,
                info.Client,
                info.Project,
                info.AccessLevel == ResourceAccessLevel.ReadOnly,
                false,
                false,
                false);
            // Keeps the service's own TB guid, which the handler sends back as tbGuid on every
            // later call. Guid.Parse throws FormatException for a malformed string and
            // ArgumentNullException for null.
            result.OriginalGuid = Guid.Parse(info.TBGuid);
            // Every language the service lists is added, in the order the service gives them.
            foreach (var language in info.Languages)
            {
                result.AddLanguage(language);
            }
            return result;
        }

        /// <summary>
        /// Copies the entry field by field, mapping ClientID and ProjectID to Client and Project.
        /// Languages go through ToLanguageEntryArray, so each TBItem becomes one language entry
        /// holding exactly one term item.
        /// </summary>
        public static TermBaseEntry ToLTEntry(this TBEntry input)
        {
            return new TermBaseEntry
                       {
                           Client = input.ClientID,
                           Created = input.Created,
                           Creator = input.Creator,
                           Domain = input.Domain,
                           Modified = input.LastModified,
                           Modifier = input.Modifier,
                           Project = input.ProjectID,
                           Subject = input.Subject,
                           Id = input.ID,
                           LanguageEntries = input.Languages.ToLanguageEntryArray(),
                       };
        }

        /// <summary>
        /// Rebuilds a RentaZo entry from a service entry, passing fixed empty strings and nulls for
        /// the constructor arguments that the service entry does not supply.
        /// </summary>
        public static TBEntry ToRentaZoEntry(this TermBaseEntry input)
        {
            var result = new TBEntry(
                input.Id,
                input.Creator,
                input.Created,
                input.Modifier,
                input.Modified,
                input.Domain,
                input.Subject,
                input.Client,
                input.Project,
                "",
                "",
                null, null
                );
            // A TBItem is created and added for each language entry before its terms are filled,
            // so a language with no term items still appears, just without terms.
            foreach (var langItem in input.LanguageEntries)
            {
                var tbItem = new TBItem(langItem.Language);
                result.Languages.Add(tbItem);
                foreach (var tbTermInput in langItem.TermItems)
                {
                    // All term items of one language are merged into a single TBItem, so each
                    // item's definition overwrites the previous one. For items with definitions A
                    // then B, the result holds B.
                    tbItem.Definition = tbTermInput.Definition;
                    // Every incoming term is added with case-insensitive, exact matching whatever
                    // it had before. A term sent out as a Custom partial-match term therefore
                    // returns with its wild text as its plain text and Exact matching.
                    foreach (var term in tbTermInput.TermEntries)
                    {
                        // Terms keep their own term id.
                        tbItem.Terms.Add(new RentaZo.Termbase.Common.TBTerm(
                            term.Id,
                            term.Term,
                            term.Example,
                            "",
                            "",
                            "",
                            term.IsForbidden, TBCaseSense.Insensitive, TBPartialMatch.Exact, null, null));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Converts each TBItem in enumeration order. Empty language data gives an empty array, not
        /// null.
        /// </summary>
        public static RentaZo.Common.LanguageTerminal.Proxies.TMTBService.LanguageEntry[] ToLanguageEntryArray(this TBLanguageData langData)
        {
            var result = new System.Collections.Generic.List<RentaZo.Common.LanguageTerminal.Proxies.TMTBService.LanguageEntry>();
            foreach (var item in langData)
            {
                result.Add(item.ToLanguageEntry());
            }
            return result.ToArray();
        }

        /// <summary>
        /// Wraps the item in exactly one TermItem, so on a round trip ToRentaZoEntry's merge never
        /// sees more than one term item per language.
        /// </summary>
        public static RentaZo.Common.LanguageTerminal.Proxies.TMTBService.LanguageEntry ToLanguageEntry(this TBItem item)
        {
            var result = new RentaZo.Common.LanguageTerminal.Proxies.TMTBService.LanguageEntry();
            result.Language = item.Language;
            result.TermItems = new TermItem[] { item.ToTermItem() };
            return result;
        }

        /// <summary>
        /// Item ID and definition go to the term item, and every term is converted with ToTermEntry
        /// in list order.
        /// </summary>
        public static TermItem ToTermItem(this TBItem item)
        {
            return new TermItem
                       {
                           Id = item.ID,
                           Definition = item.Definition,
                           TermEntries = item.Terms.Select(s => s.ToTermEntry()).ToArray()
                       };
        }

        /// <summary>
        /// Sends WildText for terms whose partial match is Custom and Text for all others. Id,
        /// Example and IsForbidden are copied unchanged.
        /// </summary>
        public static TermEntry ToTermEntry(this RentaZo.Termbase.Common.TBTerm entry)
        {
            return new TermEntry
                       {
                           Id = entry.ID,
                           Example = entry.Example,
                           IsForbidden = entry.IsForbidden,
                           Term = (entry.PartialMatch == TBPartialMatch.Custom) ? entry.WildText : entry.Text,
                       };
        }

        /// <summary>
        /// A null project info leaves Rank at its default value.
        /// </summary>
        public static RentaZo.Termbase.Common.TBHit ToRentaZoHit(this RentaZo.Common.LanguageTerminal.Proxies.TMTBService.TBHit tbHit, TBProjectInfo tbProjectInfo = null)
        {
            // Builds the hit from the converted entry and the service's language, term index,
            // match rate and position data. StartPosInSegment is cast to CharIndex, and the
            // positions stay as the service sent them until the handler corrects them with
            // TBHitPositionAdapter.
            var tbOut = new RentaZo.Termbase.Common.TBHit(
                entry: tbHit.Entry.ToRentaZoEntry(),
                sourceLang: tbHit.SourceLang,
                sourceTermIndex: tbHit.SourceTermIndex,
                sourceTerm: tbHit.SourceTerm,
                targetLang: tbHit.TargetLang,
                targetTermIndex: tbHit.TargetTermIndex,
                targetTerm: tbHit.TargetTerm,
                matchRate: tbHit.MatchRate,
                startPosInSegment: (CharIndex)tbHit.StartPosInSegment,
                lengthInSegment: tbHit.LengthInSegment)
                            {
                                ProjectInfo = tbProjectInfo,
                            };
            if (tbProjectInfo != null)
                tbOut.Rank = tbProjectInfo.Rank;
            return tbOut;
        }

        #region "TVF and hit set conversions"

        /// <summary>
        /// Serializes one segment into a one-element string list, so element zero of the service
        /// reply belongs to this segment.
        /// </summary>
        public static RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ArrayOfstring ToArrayOfstring(this RentaZo.CoreStructures.Segment segment)
        {
            var conv = new SegmentXml();
            RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ArrayOfstring result = new ArrayOfstring();
            result.Add(conv.Segment2Xml(segment));
            return result;            
        }

        /// <summary>
        /// Serializes each lookup item's segment in input order. BatchLookup relies on that order
        /// to pair reply element i with lookup item i.
        /// </summary>
        public static RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ArrayOfstring ToArrayOfstring(this System.Collections.Generic.IEnumerable<TBBatchLookupItem> lookupItems)
        {
            var conv = new SegmentXml();         
            RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ArrayOfstring result = new ArrayOfstring();
            result.AddRange(from i in lookupItems
                            select conv.Segment2Xml(i.Segment));
            return result;
        }

        /// <summary>
        /// Converts every hit of one segment's result with the same project info, so each hit gets
        /// that info's Rank, and Topics is always null. The outer query passes the hits through
        /// unchanged.
        /// </summary>
        public static TBHitWithTopics[] ToTBHitWithTopics(this TBHitsPerSegment lookupResult, TBProjectInfo tbInfo)
        {
            return (from hit in (from s in lookupResult.Hits
                    select new TBHitWithTopics
                    {
                        TBHit = s.ToRentaZoHit(tbInfo),
                        Topics = null
                    })
                    select hit).ToArray();
        }

        /// <summary>
        /// Same conversion as ToTBHitWithTopics but without the topics wrapper. An empty Hits list
        /// yields an empty array.
        /// </summary>
        public static RentaZo.Termbase.Common.TBHit[] ToTBHit(this TBHitsPerSegment lookupResult, TBProjectInfo tbInfo)
        {
            return (from hit in (from s in lookupResult.Hits
                                           select s.ToRentaZoHit(tbInfo))
                    select hit).ToArray();
        }

        #endregion
    }
}
