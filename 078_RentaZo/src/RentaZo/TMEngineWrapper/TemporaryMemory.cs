using System;
using System.Collections.Generic;
using System.Linq;
using NGTM;
using NGTM.Model;
using NGTM.Model.Commands;
using RentaZo.TranslationMemory.Common;
using Segment = RentaZo.CoreStructures.Segment;
using TMSettings = NGTM.Model.TMSettings;

namespace RentaZo.TMEngineWrapper
{
    /// <summary>
    /// An in-memory store of source segments, used only to score new segments against those added
    /// (homogeneity, TAUS). It keeps one temporary memory of the NGTM engine; segments are scored by
    /// their plain text.
    /// </summary>
    public class TemporaryMemory : IDisposable
    {
        private const string Name = "temporary";
        private readonly NGTMWrapper engine = new NGTMWrapper();
        private readonly bool fragments;

        public TemporaryMemory(string langShortName, bool fragments, bool reserved, TMITagStrictness iTagStrictness)
        {
            this.fragments = fragments;
            engine.Initialize(InitCommand.CreateTempTMOnly(null, "E", false, null));
            var properties = new CoreTMProperties(new ImmutableTMProperties(ContextType.Double, langShortName, langShortName, false, Guid.NewGuid().ToString(), 0, null, false), new MutableTMProperties(null));
            engine.Create(new Command<Create>(new Create(Name, "temp", properties)));
            engine.Open(new Command<Open>(new Open(Name)));
        }

        private static string text(Segment segment)
        {
            return segment?.FinalPlainText;
        }

        public void AddSegment(Segment sourceSegment, string contextId, Segment precedingSegment, Segment followingSegment)
        {
            var source = new NGTM.Model.Segment(null, null, text(sourceSegment));
            engine.AddEntry(new Command<AddEntry>(new AddEntry(Name, new Entry(source, source, text(precedingSegment), text(followingSegment), contextId, new Dictionary<string, MetaItem>(), null), false)));
        }

        public TemporaryMemoryResult BestHit(TMEngineType tmEngineType, Segment segment, string contextId, Segment precedingSegment, Segment followingSegment)
        {
            var settings = new TMSettings(1, 1, null, TMSettings.TagStrictness.StrictNone, true, null, null, null, null, null, false, null, null);
            var query = new Lookup.Query(new NGTM.Model.Segment(null, null, text(segment)), text(precedingSegment), text(followingSegment), contextId);
            var hits = engine.Lookup(new Command<Lookup>(new Lookup(Name, new List<Lookup.Query> { query }, settings))).Results[0].Hits;
            return new TemporaryMemoryResult(hits.Any() ? (int)hits[0].Score : 0, fragments && hits.Any(h => h.FragmentHit));
        }

        public void Dispose()
        {
            engine.DeleteTM(new Command<DeleteTM>(new DeleteTM(Name)));
        }
    }
}
