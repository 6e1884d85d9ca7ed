using System;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using RentaZo.NGTB;
using RentaZo.NGTB.Model;
using RentaZo.NGTB.LegacyApi.OfflineSync;
using RentaZo.NGTB.OfflineSync;
using Xunit;

namespace RentaZo.Tests
{
    public class NgtbTermBaseTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "ngtb-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        internal static Entry NewEntry(string eng, string ger)
        {
            LangItem Lang(string code, string text) => LangItem.Create(code) with { Terms = ImmutableArray.Create(Term.Create(text)) };
            return Entry.Empty("tester") with { Languages = ImmutableArray.Create(Lang("eng", eng), Lang("ger", ger)) };
        }

        [Fact]
        public void CreatedTermBaseFindsTermInSentenceAfterReopen()
        {
            EntryId id;
            using (var tb = TermBase.Create(_dir, TermBaseInfo.Create("demo", "eng", "ger")))
            using (var edit = tb.InteractiveEditSession())
            {
                id = edit.AddEntry(NewEntry("power supply", "Netzteil"));
                edit.Commit();
            }

            using (var tb = TermBase.Open(_dir))
            using (var read = tb.ReadSession())
            {
                Assert.Equal(1, tb.EntryCount);
                var hit = Assert.Single(read.LookupSegment(Segment.Of("Unplug the power supply first."), "eng", "ger"));
                Assert.Equal(id, hit.EntryId);
                Assert.Equal("power supply", hit.SourceTerm);
                Assert.Equal(new[] { "Netzteil" }, hit.TargetTerms.ToArray());
                Assert.Equal("Unplug the ".Length, hit.MatchPositionInSegment);
                Assert.Empty(read.LookupSegment(Segment.Of("The battery is empty."), "eng", "ger"));
            }
        }

        // Rollback leaves the session open; a later edit and Commit must be stored and searchable.
        [Fact]
        public void EditAfterRollbackIsFoundOnceCommitted()
        {
            var sentence = Segment.Of("Unplug the power supply first.");
            using (var tb = TermBase.Create(_dir, TermBaseInfo.Create("demo", "eng", "ger")))
            {
                using (var read = tb.ReadSession())
                    Assert.Empty(read.LookupSegment(sentence, "eng", "ger"));
                using (var edit = tb.InteractiveEditSession())
                {
                    edit.AddEntry(NewEntry("battery", "Akku"));
                    edit.Rollback();
                    edit.AddEntry(NewEntry("power supply", "Netzteil"));
                    edit.Commit();
                }
                using (var read = tb.ReadSession())
                    Assert.Equal("Netzteil", Assert.Single(read.LookupSegment(sentence, "eng", "ger")).TargetTerms.Single());
                Assert.Equal(1, tb.EntryCount);
            }
        }

        [Fact]
        public void ReadOnlyFlagRefusesWritesUntilCleared()
        {
            using (var tb = TermBase.Create(_dir, TermBaseInfo.Create("demo", "eng", "ger")))
                tb.SetReadOnly(true);
            using (var tb = TermBase.Open(_dir))
            {
                Assert.True(tb.IsReadOnly);
                Assert.Throws<ReadOnlyException>(() => tb.InteractiveEditSession());
                Assert.Throws<ReadOnlyException>(() => tb.BulkImportSession());
                tb.SetReadOnly(false);
                using (var edit = tb.InteractiveEditSession()) edit.Commit();
            }
        }

        [Fact]
        public void FuzzyLookupFindsMisspelledTermOnlyWhenPartialMatchIsAny()
        {
            var any = NewEntry("configuration", "Konfiguration");
            any = any with { Languages = any.Languages.SetItem(0, any.Languages[0] with { Terms = ImmutableArray.Create(Term.Create("configuration") with { PartialMatch = PartialMatch.Any }) }) };
            using (var tb = TermBase.Create(_dir, TermBaseInfo.Create("demo", "eng", "ger")))
            {
                using (var edit = tb.InteractiveEditSession())
                {
                    edit.AddEntry(any);
                    edit.AddEntry(NewEntry("calibration", "Kalibrierung")); // PartialMatch.Half: no fuzzy hits
                    edit.Commit();
                }
                using (var read = tb.ReadSession())
                {
                    var hit = Assert.Single(read.LookupSegment(Segment.Of("Save the configuraton and the calibraton."), "eng", "ger"));
                    Assert.Equal("Konfiguration", hit.TargetTerms.Single());
                    Assert.InRange(hit.MatchRate, 80, 99);
                    Assert.Empty(read.LookupSegment(Segment.Of("Save the document."), "eng", "ger"));
                }
            }
        }

        // The copy edits an entry that the master deletes meanwhile: the master revives it under
        // a new id, and after the download the copy holds it once, as the master does.
        [Fact]
        public void OfflineEditOfAnEntryDeletedOnTheMasterComesBackOnceOnTheCopy()
        {
            string F(string name) => Path.Combine(_dir, name);
            using (var master = TermBase.Create(F("master"), TermBaseInfo.Create("demo", "eng", "ger")))
            using (var copy = TermBase.Create(F("copy"), TermBaseInfo.Create("demo", "eng", "ger")))
            {
                EntryId id;
                using (var edit = master.InteractiveEditSession()) { id = edit.AddEntry(NewEntry("power supply", "Netzteil")); edit.Commit(); }
                var onMaster = new OfflineSyncManager(master, new LegacyOfflineSyncSerializer(master));
                var onCopy = new OfflineSyncManager(copy, new LegacyOfflineSyncSerializer(copy));
                onMaster.GetOfflineConstructData(F("construct"), "anna", 0);
                onCopy.ProcessOfflineConstructData(F("construct"));

                Entry e;
                using (var read = copy.ReadSession()) e = read.GetEntry(id);
                using (var edit = copy.InteractiveEditSession())
                {
                    edit.UpdateEntry(e with { Languages = e.Languages.SetItem(1, e.Languages[1] with { Terms = ImmutableArray.Create(Term.Create("Stromversorgung")) }) });
                    edit.Commit();
                }
                using (var edit = master.InteractiveEditSession()) { edit.DeleteEntry(id); edit.Commit(); }

                onCopy.GetSynchroUploadData(F("upload"));
                onMaster.SynchronizeMaster(F("upload"), F("download"), Guid.NewGuid(), "anna", 0);
                onCopy.ProcessSynchroDownloadData(F("download"));

                Assert.Equal((1, 1), (master.EntryCount, copy.EntryCount));
            }
        }
    }
}
