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
using RentaZo.TranslationMemory;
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

        // The TM job from the program's start (behind its activation check): a local TM made as the TM list's New makes it
        // (TMResourceControl.handleCommit), in the folder layout the program reads; filled and looked up (exact, fuzzy,
        // concordance) as the project's primary TM; an entry edited in the TM editor's query (TMDirectEditDocument over the
        // direct-edit handler); exported to TMX as the TM list's export makes its exporter (no query window) and imported
        // into a second TM by the TM list's importer.
        [Fact]
        public void LocalTM_FilledLookedUpEditedExportedAndImportedAgain() => ProgramStart.InNewProgram(() =>
        {
            using (ProgramStart.Program())
            {
                string root = Path.Combine(Path.GetTempPath(), "tmjob" + Guid.NewGuid().ToString("N"));
                ProgramStart.TMsAndProjectsIn(root);
                // The TM registry is the machine's (CommonApplicationData): names of this run's own.
                TMGlobalInfo NewTM(string name)
                {
                    name += " " + Path.GetFileName(root);
                    var made = new TMGlobalInfo(TMType.Local, name, Path.Combine(root, "TMs", name), "", new RentaZo.Common.LanguagePair("eng", "ger"), "", "", "", "me", "", "", false, false, false, false,
                        false, false, false, DateTime.UtcNow, DateTime.UtcNow, TMEngineType.NGTM, DBSchemaState.Current);
                    TMFunctions.CreateLocal(made);
                    return made;
                }
                TMGlobalInfo info = NewTM("Manual");
                Assert.Equal(TMEngineType.NGTM, TMOperationsHelper.GetTMEngineTypeBasedOnDir(info.Directory));
                Assert.True(TMOperationsHelper.IsNGTMDirectory(info.Directory));

                var tms = ProjectTMManager.Instance;
                tms.SetProjectParams(null, new TMEntryInfo("", "", "", "", "me", null), "eng", false);
                tms.SetProjectInfos(new TMProjectInfoCollection());
                tms.AddToProject(info, "ger");
                tms.SetPrimary(info, "ger");
                tms.AddEntryToPrimary(S("Open the file."), S("Öffnen Sie die Datei."), null, null, null, "ger", "doc", true, Roles.Translator);
                tms.AddEntryToPrimary(S("Always close every window first."), S("Schließen Sie zuerst alle Fenster."), null, null, null, "ger", "doc", true, Roles.Translator);
                Assert.Equal(100, tms.Lookup(new BasicLookupParams(S("Open the file."), null, null, null), 50, "eng", "ger").Single().MatchRate);
                Assert.InRange(tms.Lookup(new BasicLookupParams(S("Open the new file."), null, null, null), 50, "eng", "ger").Single().MatchRate, 50, 99);
                var found = tms.Concordance(new[] { "every window" }, new ConcordanceSettings { CaseSensitive = false }, "eng", "ger", out Exception[] errors).Single();
                Assert.Empty(errors);
                Assert.Equal("Schließen Sie zuerst alle Fenster.", found.ResultArr.Single().NotSearchedSegment.FinalPlainText);

                var editor = new RentaZo.TranslationMemory.GUI.DirectEdit.TMDirectEditDocument();
                Assert.True(editor.Init(info, new QueryFilter(), QueryWindowSortDimension.Source, QueryWindowSortOrder.Ascending, 0x7F00000000000000UL, Roles.Translator, null, null));
                editor.TMDirectEditHandler.CreateQueryWindow(50, editor.SortDimension, editor.SortOrder, editor.QueryFilter, editor.DuplicateRemovalOptions);
                Assert.Equal(2, editor.TMDirectEditHandler.AllCount);
                EditedTMEntry close = editor.GetCachedEntry(0);
                Assert.Equal("Always close every window first.", close.Entry.SourceSegment.FinalPlainText);
                close.Entry.TargetSegment = S("Schließen Sie immer zuerst alle Fenster.");
                editor.ModifyEntry(close, 0, false);
                editor.CommitOperations(false);
                editor.UnInit();
                Assert.Equal("Schließen Sie immer zuerst alle Fenster.", tms.Lookup(new BasicLookupParams(S("Always close every window first."), null, null, null), 50, "eng", "ger").Single().TargetSegment.FinalPlainText);
                tms.SetProjectInfos(new TMProjectInfoCollection());

                string tmx = Path.Combine(root, "Manual.tmx");
                new RentaZo.TranslationMemory.GUI.Export.LocalTMXExporter(info, tmx, null).DoJob();
                TMGlobalInfo again = NewTM("Again");
                var importer = new RentaZo.TranslationMemory.GUI.Import.LocalTMImporter(again, tmx, new TMTmxParser(again, TMFunctions.GetMetaScheme(again), tmx, false));
                importer.DoJob();
                Assert.Equal(2, TMFunctions.GetTMInfo(again.Guid, again.Directory).EntryNumber);
                TMEngineCollection.UnInit();
            }
        });

        // A concordance search as the project's TM manager runs it: the found word is marked where it stands in the
        // segment, also after a character outside the basic plane (the engine counts its ranges in UTF-8 bytes).
        [Fact]
        public void ConcordanceMarksTheFoundWordAfterAnEmoji() => ProgramStart.InNewProgram(() =>
        {
            using (ProgramStart.Program())
            {
                string root = Path.Combine(Path.GetTempPath(), "tmjob" + Guid.NewGuid().ToString("N"));
                ProgramStart.TMsAndProjectsIn(root);
                string name = "Emoji " + Path.GetFileName(root);
                var info = new TMGlobalInfo(TMType.Local, name, Path.Combine(root, "TMs", name), "", new RentaZo.Common.LanguagePair("eng", "ger"), "", "", "", "me", "", "", false, false, false, false,
                    false, false, false, DateTime.UtcNow, DateTime.UtcNow, TMEngineType.NGTM, DBSchemaState.Current);
                TMFunctions.CreateLocal(info);
                var tms = ProjectTMManager.Instance;
                tms.SetProjectParams(null, new TMEntryInfo("", "", "", "", "me", null), "eng", false);
                tms.SetProjectInfos(new TMProjectInfoCollection());
                tms.AddToProject(info, "ger");
                tms.SetPrimary(info, "ger");
                tms.AddEntryToPrimary(S("Smile \U0001F600 and save the file."), S("Lächeln \U0001F600 und die Datei speichern."), null, null, null, "ger", "doc", true, Roles.Translator);
                var item = tms.Concordance(new[] { "file" }, new ConcordanceSettings { CaseSensitive = false }, "eng", "ger", out Exception[] errors).Single().ResultArr.Single();
                Assert.Empty(errors);
                var range = item.ConcordanceTextRanges.Single();
                Assert.Equal("file", item.SearchedSegment.FinalPlainText.Substring(range.Start, range.Length));
                tms.SetProjectInfos(new TMProjectInfoCollection());
                TMEngineCollection.UnInit();
            }
        });

        // The TM editor's custom filter on a multiple-choice field, through the program's conversion of its query filter
        // into the engine's editing scope: "includes any" keeps the entries holding one of the values, "includes all"
        // those holding every one.
        [Fact]
        public void MultiPickListFilterKeepsTheEntriesItsOperatorNames()
        {
            var w = NewTM();
            void AddWith(string src, params string[] areas)
            {
                var e = new TMEntry(S(src), S(src), false, false, Roles.Translator, DateTime.UtcNow, "me", "", "", "", "");
                e.Metadata.Add(new TMCustomProperty(TMPropertyTypes.MultiPickList, "Area", areas.ToList()));
                Assert.False(w.AddEntry(new Command<AddEntry>(new AddEntry("tm", e.ToNGTMEntry(true), false))).IsError);
            }
            AddWith("One", "a");
            AddWith("Two", "a", "b");
            AddWith("Three", "c");
            uint InScope(TMFilterOperators op) => w.TMEStart(new Command<TMEStart>(new TMEStart("tm", Guid.NewGuid().ToString(),
                TMEOperationExtensions.ToTMEScope(QueryWindowSortDimension.Source, QueryWindowSortOrder.Ascending, new QueryFilter
                {
                    CustomFilter = new TMFilter(new System.Collections.Generic.List<TMFilterCondition> { new TMFilterCondition(TMPropertyTypes.MultiPickList, "Area", op, new System.Collections.Generic.List<string> { "b", "c" }) })
                }, 0)))).Result.Size;
            Assert.Equal(2u, InScope(TMFilterOperators.IncludesAny));
            Assert.Equal(0u, InScope(TMFilterOperators.IncludesAll));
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
