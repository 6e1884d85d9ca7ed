using System;
using System.IO;
using System.Linq;
using Bridarix.Utils;
using NGTM;
using CoreTMProperties = NGTM.Model.CoreTMProperties;
using NGTM.Model.Commands;
using NGTM.Model.Extensions;
using NGTM.Model.Helpers;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.Export;
using RentaZo.TranslationMemory.Import;
using Xunit;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Tests
{
    // The TM jobs through the program's own conversions (169 NGTM.Model.Extensions/Helpers) into the engine.
    public class NGTMEngineJobsTests
    {
        static Segment S(string text) => SegmentBuilder.CreateFromString(text);

        static AddEntryResult Add(NGTMWrapper w, string src, string trg) =>
            w.AddEntry(new Command<AddEntry>(new AddEntry("tm", new TMEntry(S(src), S(trg), false, false, Roles.Translator, DateTime.UtcNow, "me", "", "", "", "").ToNGTMEntry(true), false)));

        static NGTMWrapper NewTM()
        {
            var w = new NGTMWrapper();
            w.Initialize(InitCommand.CreateTempTMOnly(null, "E", false, null));
            var info = new TMCreateInfo(null, "tm", "", "me", "", "", "", "", false, new LangCodePair("eng", "ger"), true, false, false, false, false, false);
            w.Create(new Command<Create>(new Create("tm", "temp", new CoreTMProperties(info.ToImmutableTMProperties(Guid.NewGuid()), info.ToMutableTMProperties()))));
            w.Open(new Command<Open>(new Open("tm")));
            return w;
        }

        [Fact]
        public void AddedUnitsAreFoundAsExactAndFuzzyMatches()
        {
            var w = NewTM();
            Assert.Equal(AddEntryResultType.Ok, Add(w, "The cat sat on the mat.", "Die Katze saß auf der Matte.").Result.ResultType);
            Add(w, "Open the file.", "Öffnen Sie die Datei.");
            var settings = LookupHelpers.ToTMSettings(Guid.Empty, new TMQueryInfo { MatchThreshold = 50, HitLimit = 5, InlineTagStrictness = TMITagStrictness.StrictNone }, false, false, false);
            var queries = new[] { "Open the file.", "The dog sat on the mat.", "Nothing alike here" }.Select(t => LookupHelpers.ToLookupQuery(S(t), null, null, null)).ToList();
            var res = w.Lookup(new Command<Lookup>(new Lookup("tm", queries, settings))).Results;
            var exact = res[0].Hits.Single().ToMemoQTMHit(Guid.Empty, false, "tm", null);
            Assert.Equal(100, exact.MatchRate);
            Assert.Equal("Öffnen Sie die Datei.", exact.TargetSegment.FinalPlainText);
            var fuzzy = res[1].Hits.Single().ToMemoQTMHit(Guid.Empty, false, "tm", null);
            Assert.InRange(fuzzy.MatchRate, 50, 99);
            Assert.Equal("Die Katze saß auf der Matte.", fuzzy.TargetSegment.FinalPlainText);
            Assert.Empty(res[2].Hits);
        }

        [Fact]
        public void EmptySourceSegmentIsRefused()
        {
            var w = NewTM();
            Assert.True(Add(w, " ", "Leer").IsError);
            Assert.Equal(0ul, w.GetProperties(new Command<GetProperties>(new GetProperties("tm"))).Result.TranslationMemorySize);
        }

        static readonly TMGlobalInfo Info = new TMGlobalInfo { Name = "tm", LangCodePair = new LangCodePair("eng", "ger") };

        static TMTmxParser Tmx(string body)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, body.StartsWith("<?xml") ? body : "<?xml version=\"1.0\"?><tmx version=\"1.4\"><header srclang=\"en-US\" creationtool=\"t\"/><body>" + body + "</body></tmx>");
            return new TMTmxParser(Info, new TMMetaScheme(), path, false) { ImportResult = new TMImportResult() };
        }

        [Fact]
        public void TmxIsImportedIntoTheTMAndExportedBack()
        {
            var w = NewTM();
            var p = Tmx("<tu changedate=\"20240102T030405Z\" changeid=\"ann\"><tuv xml:lang=\"en-US\"><seg>Open the <bpt i=\"1\">&lt;b&gt;</bpt>file<ept i=\"1\">&lt;/b&gt;</ept>.</seg></tuv><tuv xml:lang=\"de-DE\"><seg>Öffnen Sie die Datei.</seg></tuv></tu>"
                + "<tu><tuv xml:lang=\"en-US\"><seg>Only French</seg></tuv><tuv xml:lang=\"fr-FR\"><seg>Seulement</seg></tuv></tu>");
            p.EntryImported += (s, e, pos) => w.AddEntry(new Command<AddEntry>(new AddEntry("tm", e.ToNGTMEntry(true), false)));
            Assert.True(p.Init());
            p.Import();
            Assert.Equal(1, p.LogCountSkippedBadLang);
            var settings = LookupHelpers.ToTMSettings(Guid.Empty, new TMQueryInfo { MatchThreshold = 50, HitLimit = 5, InlineTagStrictness = TMITagStrictness.StrictNone }, false, false, false);
            var hit = w.Lookup(new Command<Lookup>(new Lookup("tm", new[] { LookupHelpers.ToLookupQuery(S("Open the file."), null, null, null) }.ToList(), settings))).Results[0].Hits.Single();
            Assert.Equal("Öffnen Sie die Datei.", hit.ToMemoQTMHit(Guid.Empty, false, "tm", null).TargetSegment.FinalPlainText);

            RentaZo.Common.Activation.ActivationHandler.ReInitialize(new RentaZo.Activator.Activator(RentaZo.Activator.Common.ProductGroups.prgRentaZo));
            string outPath = Path.GetTempFileName();
            using (var sw = new StreamWriter(outPath))
                new TMXExporterFromAlignmentLinks(new[] { hit.ToRentaZoEntry() }, Info, sw).DoJob();
            var back = Tmx(File.ReadAllText(outPath));
            TMEntry read = null;
            back.EntryImported += (s, e, pos) => read = e;
            Assert.True(back.Init());
            back.Import();
            Assert.Equal("Öffnen Sie die Datei.", read.TargetSegment.FinalPlainText);
            Assert.Equal(2, read.SourceSegment.FinalITags.Length);
            Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5), read.Modified);
        }

        [Fact]
        public void TmxWithoutTheTMsLanguagePairIsRefused()
        {
            Assert.False(Tmx("<tu><tuv xml:lang=\"en-US\"><seg>Hello</seg></tuv><tuv xml:lang=\"fr-FR\"><seg>Bonjour</seg></tuv></tu>").Init());
        }
    }
}
