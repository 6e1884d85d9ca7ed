using System;
using System.IO;
using System.Linq;
using System.Text;
using RentaZo.NGTB;
using RentaZo.NGTB.LegacyImport;
using RentaZo.NGTB.Model;
using Xunit;

namespace RentaZo.Tests
{
    public class NgtbLegacyImportTests : IDisposable
    {
        private const string Guid1 = "0f8fad5b-d9cb-469f-a165-70867728950e";
        private readonly string _root = Path.Combine(Path.GetTempPath(), "ngtb-legacy-" + Guid.NewGuid().ToString("N"));
        private string Legacy => Path.Combine(_root, "legacy");
        private string Target => Path.Combine(_root, "v2");

        public void Dispose()
        {
            try { Directory.Delete(_root, true); } catch (IOException) { }
        }

        // XOR-27 strings with a ushort length (in chars), as XorStringCodec reads them.
        private static void Str(BinaryWriter w, string s, bool wide)
        {
            var bytes = (wide ? Encoding.Unicode : Encoding.UTF8).GetBytes(s);
            w.Write((ushort)s.Length);
            w.Write(bytes.Select(b => (byte)(b ^ 27)).ToArray());
        }

        private static byte[] Bytes(Action<BinaryWriter> write)
        {
            var ms = new MemoryStream();
            using (var w = new BinaryWriter(ms)) write(w);
            return ms.ToArray();
        }

        private static byte[] GuidField(string guid) => Encoding.ASCII.GetBytes(guid).Concat(new byte[45 - guid.Length]).ToArray();

        // A legacy (version 3.5) term base with one entry: eng "hard disk" / ger "Festplatte".
        private void WriteLegacy(string indexGuid)
        {
            Directory.CreateDirectory(Legacy);
            File.WriteAllBytes(Path.Combine(Legacy, "MemoQTB.mtb"), Bytes(w =>
            {
                w.Write(0u); w.Write(65547u);
                Str(w, Guid1, false); Str(w, "old tb", true);
                w.Write(2u); Str(w, "eng", false); Str(w, "ger", false);
                w.Write(1); w.Write((byte)1); w.Write((byte)0); w.Write((byte)0);
                w.Write(0u); w.Write((byte)0); // moderation, not offline
                w.Write(0u); w.Write(0u);       // no meta definitions, empty global meta tank
            }));
            File.WriteAllBytes(Path.Combine(Legacy, "EntryIdx.mtx"), Bytes(w =>
            {
                w.Write(GuidField(indexGuid)); w.Write(new byte[3]);
                w.Write(1u); w.Write(1u); w.Write(45u); // one entry, one slot, compartment right after the guid
            }));
            var compartment = Bytes(w =>
            {
                w.Write(1u); // one view
                w.Write(0u); Str(w, "alice", true); w.Write(0u); w.Write(0u);
                w.Write(2u);
                w.Write(0u); w.Write(uint.MaxValue); w.Write(0u); Str(w, "eng", false);
                w.Write(1u); w.Write(uint.MaxValue); w.Write(1u); Str(w, "ger", false);
                w.Write(2u);
                w.Write(0u); w.Write(uint.MaxValue); w.Write(uint.MaxValue); Str(w, "hard disk", true);
                w.Write(1u); w.Write(uint.MaxValue); w.Write(uint.MaxValue); Str(w, "Festplatte", true);
                w.Write(uint.MaxValue); w.Write(0u); // no entry metas, empty meta tank
                w.Write(0u); w.Write(1u);             // empty hyper tank, original view
                w.Write(2u);                          // entry revision
            });
            File.WriteAllBytes(Path.Combine(Legacy, "EntryDat.mtx"), Bytes(w =>
            {
                w.Write(GuidField(Guid1)); w.Write((uint)compartment.Length); w.Write(compartment);
            }));
        }

        [Fact]
        public void LegacyTermBaseConvertsIntoSearchableTermBase()
        {
            WriteLegacy(Guid1);
            Assert.Equal(LegacyFormatState.V0, LegacyFormat.Detect(Legacy));

            LegacyTermBaseImporter.Convert(Legacy, Target);

            Assert.Equal(LegacyFormatState.V2, LegacyFormat.Detect(Target));
            using (var tb = TermBase.Open(Target))
            using (var read = tb.ReadSession())
            {
                Assert.Equal("old tb", tb.Info.Name);
                Assert.Equal(Guid.Parse(Guid1), tb.Info.Id);
                var entry = read.GetEntry(new EntryId(0));
                Assert.Equal("alice", entry.Modifier);
                Assert.Equal("Festplatte", entry.FindLang("ger").Terms.Single().Text);
                var hit = Assert.Single(read.LookupSegment(Segment.Of("Format the hard disk now."), "eng", "ger"));
                Assert.Equal("Festplatte", hit.TargetTerms.Single());
            }
        }

        // The index header's first value is the slot count (the next id); a free slot before the entry
        // leaves it at id 1, and its change log's term add keeps the added text as the new value.
        [Fact]
        public void LegacyEntryAfterFreeSlotKeepsItsIdAndTermAddHistory()
        {
            WriteLegacy(Guid1);
            File.WriteAllBytes(Path.Combine(Legacy, "EntryIdx.mtx"), Bytes(w =>
            {
                w.Write(GuidField(Guid1)); w.Write(new byte[3]);
                w.Write(2u); w.Write(1u); w.Write(uint.MaxValue); w.Write(45u); // two slots, one entry, the first slot free
            }));
            File.WriteAllBytes(Path.Combine(Legacy, "ChangeLogIdx.mtx"), Bytes(w =>
            {
                w.Write(GuidField(Guid1)); w.Write(new byte[3]);
                w.Write(2u); w.Write(0u);
                w.Write(0L); w.Write(0u); w.Write(uint.MaxValue); w.Write(0u); // slot 0: no history
                w.Write(0L); w.Write(0u); w.Write(45u); w.Write(0u);            // slot 1: the entry's history
            }));
            var history = Bytes(w =>
            {
                w.Write(1u); // one modification: ger term 1 "Festplatte" added
                w.Write(4u); Str(w, "alice", true); w.Write(0L); w.Write(1u); w.Write(1u); w.Write((byte)0); Str(w, "Festplatte", true);
            });
            File.WriteAllBytes(Path.Combine(Legacy, "ChangeLogDat.mtx"), Bytes(w =>
            {
                w.Write(GuidField(Guid1)); w.Write((uint)history.Length); w.Write(history);
            }));

            LegacyTermBaseImporter.Convert(Legacy, Target);

            using (var tb = TermBase.Open(Target))
            using (var read = tb.ReadSession())
            {
                var entry = read.GetEntry(new EntryId(1));
                Assert.NotNull(entry);
                Assert.Equal("Festplatte", entry.FindLang("ger").Terms.Single().Text);
                var added = read.GetEntryHistory(new EntryId(1)).Select(r => r.Target).OfType<ChangeTarget.Term>().Single();
                Assert.Equal("Festplatte", added.NewText);
            }
        }

        [Fact]
        public void IndexOfAnotherTermBaseIsRefused()
        {
            WriteLegacy("11111111-2222-3333-4444-555555555555");
            var e = Assert.Throws<InvalidDataException>(() => LegacyTermBaseImporter.Convert(Legacy, Target));
            Assert.Contains("GUID mismatch", e.Message);
        }

        [Fact]
        public void SecondConversionLockOnSameDirectoryIsRefused()
        {
            Directory.CreateDirectory(_root);
            using (ConversionLock.Acquire(_root))
                Assert.Throws<ConversionLockHeldException>(() => ConversionLock.Acquire(_root));
            using (ConversionLock.Acquire(_root)) { } // released on dispose
        }
    }
}
