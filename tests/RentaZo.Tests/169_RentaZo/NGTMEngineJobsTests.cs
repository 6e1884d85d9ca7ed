using System.Collections.Generic;
using System.Linq;
using NGTM;
using NGTM.Model;
using NGTM.Model.Commands;
using Xunit;

namespace RentaZo.Tests
{
    public class NGTMEngineJobsTests
    {
        static Entry Tu(string src, string trg) => new Entry(new Segment(null, null, src), new Segment(null, null, trg), null, null, null, new Dictionary<string, MetaItem>(), null);

        static NGTMWrapper NewTM()
        {
            var w = new NGTMWrapper();
            w.Initialize(InitCommand.CreateTempTMOnly(null, "E", false, null));
            var props = new CoreTMProperties(new ImmutableTMProperties(ContextType.Double, "eng", "ger", false, "5b0c", 0, "me", false), new MutableTMProperties(null));
            w.Create(new Command<Create>(new Create("tm", "temp", props)));
            w.Open(new Command<Open>(new Open("tm")));
            return w;
        }

        [Fact]
        public void AddedUnitsAreFoundAsExactAndFuzzyMatches()
        {
            var w = NewTM();
            Assert.Equal(AddEntryResultType.Ok, w.AddEntry(new Command<AddEntry>(new AddEntry("tm", Tu("The cat sat on the mat.", "Die Katze saß auf der Matte."), false))).Result.ResultType);
            w.AddEntry(new Command<AddEntry>(new AddEntry("tm", Tu("Open the file.", "Öffnen Sie die Datei."), false)));
            var settings = new TMSettings(5, 50, null, TMSettings.TagStrictness.StrictNone, false, null, null, null, null, null, false, null, null);
            var res = w.Lookup(new Command<Lookup>(new Lookup("tm", new List<Lookup.Query>
            {
                new Lookup.Query(new Segment(null, null, "Open the file."), null, null, null),
                new Lookup.Query(new Segment(null, null, "The dog sat on the mat."), null, null, null),
                new Lookup.Query(new Segment(null, null, "Nothing alike here"), null, null, null),
            }, settings))).Results;
            Assert.Equal(100u, res[0].Hits.Single().Score);
            Assert.Equal("Öffnen Sie die Datei.", res[0].Hits[0].Target.Text);
            var fuzzy = res[1].Hits.Single();
            Assert.InRange(fuzzy.Score, 50u, 99u);
            Assert.Equal("Die Katze saß auf der Matte.", fuzzy.Target.Text);
            Assert.Empty(res[2].Hits);
            Assert.Equal(2ul, w.GetProperties(new Command<GetProperties>(new GetProperties("tm"))).Result.TranslationMemorySize);
        }

        [Fact]
        public void EmptySourceSegmentIsRefused()
        {
            var w = NewTM();
            var r = w.AddEntry(new Command<AddEntry>(new AddEntry("tm", Tu(" ", "Leer"), false)));
            Assert.True(r.IsError);
            Assert.Equal(0ul, w.GetProperties(new Command<GetProperties>(new GetProperties("tm"))).Result.TranslationMemorySize);
        }
    }
}
