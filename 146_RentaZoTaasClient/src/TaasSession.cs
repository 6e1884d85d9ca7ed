// Missing from the first commit (no part holds it): the TaaS plug-in's lookup session, which 209's termbase add-in manager
// asks with the project's domain and collection types (ITaasSession), written from 023's termbase session base and the
// lookup entry parser beside it (Lookup/Entry.cs): each term the service finds in the segment, with its entry's target
// terms and metadata.
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.Common;
using RentaZo.TaasClient.Lookup;
using RentaZo.TBInterfaces;
using RentaZo.TBInterfaces.Taas;
using Segment = RentaZo.Addins.Common.DataStructures.Segment;

namespace RentaZo.TaasClient
{
    public class TaasSession : SessionBase, ITaasSession
    {
        private readonly string trgLangName, srcLang, trgLang;

        public TaasSession(string srcLangName, string trgLangName)
        {
            this.trgLangName = trgLangName;
            srcLang = TaasOperator.ServiceCode(srcLangName);
            trgLang = TaasOperator.ServiceCode(trgLangName);
        }

        /// <summary>Without the project's choice: no domain, every kind of collection.</summary>
        public override TerminologyResult[] Lookup(Segment segment)
        {
            return Lookup(segment, null, (TaasCollectionType[])Enum.GetValues(typeof(TaasCollectionType)));
        }

        public TaasTerminologyResult[] Lookup(Segment segment, string domainId, TaasCollectionType[] collections)
        {
            TermHit[] hits;
            try
            {
                using (var client = new RestClient.TaasClient())
                    hits = client.Lookup(segment.PlainText, srcLang, trgLang, domainId, collections.Select(c => c.ToString()));
            }
            catch (Exception ex)
            {
                // The cause (the service's refusal, a connection refused) stays in the message the user sees.
                throw new TBAddinException(RentaZoResourceManager.Instance.GetString("TaasPlugin.Lookup.Error") + " " + ex.Message,
                    "TaaS lookup error: " + ex.Message, ex);
            }

            var results = new List<TaasTerminologyResult>();
            foreach (TermHit hit in hits)
            {
                Entry entry = Entry.Parse(hit.Entry);
                LangSet source = entry.LangSets.FirstOrDefault(l => l.Language == srcLang);
                LangSet target = entry.LangSets.FirstOrDefault(l => l.Language == trgLang);
                if (source == null || target == null || source.Terms.Length == 0)
                    continue;
                // The source term as it stands in the segment, when the entry holds it in another form.
                TermInLangset sourceTerm = source.Terms.FirstOrDefault(t => string.Equals(t.Term, segment.PlainText.Substring(hit.Start, hit.Length),
                    StringComparison.CurrentCultureIgnoreCase)) ?? source.Terms[0];
                foreach (TermInLangset targetTerm in target.Terms)
                    results.Add(new TaasTerminologyResult
                    {
                        ExternalId = entry.Id.ToString(),
                        SourceTerm = SegmentBuilder.CreateFromString(sourceTerm.Term),
                        TargetTerm = SegmentBuilder.CreateFromString(targetTerm.Term),
                        StartPosInSegment = hit.Start,
                        LengthInSegment = hit.Length,
                        Confidence = 100,
                        TargetLanguage = trgLangName,
                        EntryLevelMetadata = entry.GetMetadataList(),
                        LanguageLevelMetadataSource = source.GetMetadataList(),
                        LanguageLevelMetadataTarget = target.GetMetadataList(),
                        TermLevelMetadataSource = sourceTerm.GetMetadataList(),
                        TermLevelMetadataTarget = targetTerm.GetMetadataList(),
                        XML = entry.Xml
                    });
            }
            return results.ToArray();
        }
    }
}
