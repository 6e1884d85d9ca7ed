using System;
using System.Collections.Generic;
using System.Xml;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.Common;
using RentaZo.EuroTermBank.ETBWebService;
using RentaZo.TBInterfaces;
using Segment = RentaZo.Addins.Common.DataStructures.Segment;

namespace RentaZo.EuroTermBank
{
    /// <summary>
    /// Looks a segment up in the term bank: the service marks the terms it knows in the segment,
    /// and each hit ranked at least the minimum rank is fetched for its target-language terms.
    /// As in the manual lookup, nothing is asked without an account (no stored serial).
    /// </summary>
    internal class ETBSession : SessionBase
    {
        private readonly Service service;
        private readonly Settings settings;
        private readonly string srcLang;
        private readonly string trgLang;

        public ETBSession(Service service, Settings settings, string srcLang, string trgLang)
        {
            this.service = service;
            this.settings = settings;
            this.srcLang = srcLang;
            this.trgLang = trgLang;
        }

        public override TerminologyResult[] Lookup(Segment segment)
        {
            var results = new List<TerminologyResult>();
            if (Settings.UserName == "" || Settings.PasswordHash == "")
                return results.ToArray();
            try
            {
                XmlNode analyzed = service.analyze_segment(Settings.UserName, Settings.PasswordHash, segment.PlainText, srcLang, trgLang, "");
                foreach (TermInSegment term in TBXParser.ParseAnalyzedSegment(segment, analyzed))
                {
                    foreach (ResultItem item in term.ResultItems)
                    {
                        if (item.Rank < settings.MinimumRank)
                            continue;
                        Entry entry = TBXParser.ParseEntry(service.get_entry_with_id(Settings.UserName, Settings.PasswordHash, item.ID), new[] { trgLang });
                        if (entry == null)
                            continue;
                        foreach (LangSet langSet in entry.LangSets)
                            foreach (Term target in langSet.Terms)
                                for (int i = 0; i < term.StartPosInSegment.Count; i++)
                                    results.Add(new TerminologyResult
                                    {
                                        ExternalId = item.ID.ToString(),
                                        SourceTerm = SegmentBuilder.CreateFromString(term.SourceTerm),
                                        TargetTerm = SegmentBuilder.CreateFromString(target.TermText),
                                        StartPosInSegment = term.StartPosInSegment[i],
                                        LengthInSegment = term.LengthInSegment[i],
                                        Confidence = Math.Min(item.Rank, 100),
                                        TargetLanguage = langSet.Language,
                                        EntryLevelMetadata = entry.EntryMetas,
                                        LanguageLevelMetadataTarget = langSet.LangMetas,
                                        TermLevelMetadataTarget = target.TermMetas
                                    });
                    }
                }
            }
            catch (Exception ex)
            {
                throw new TBAddinException(RentaZoResourceManager.Instance.GetTrickyString("EuroTermBank.ManualLookup.ErrorOccured", null), "Unexpected error occurred.", ex);
            }
            return results.ToArray();
        }
    }
}
