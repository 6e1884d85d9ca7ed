using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Lookup;
using RentaZo.Indexing;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.TranslationEnvironment.Common;
using Xunit;

namespace RentaZo.Tests
{
    public class CorpusIndexTests
    {
        // The corpus document the index points into: a bilingual document's rows, by segment id.
        sealed class Doc : IContentRetriever, ISessionLifetimeNotifier
        {
            public readonly Segment[] Src = { SegmentBuilder.CreateFromString("The house is red."), SegmentBuilder.CreateFromString("We like it.") };
            public readonly Segment[] Trg = { SegmentBuilder.CreateFromString("Das Haus ist rot."), SegmentBuilder.CreateFromString("Wir mögen es.") };
            public string CorpusName => "RefDocs";
            public Guid CorpusGuid { get; } = Guid.NewGuid();
            public IndexedRow[] RetrieveIndexedRows(RetrievalInfo[] infos, int threshold) => infos.Select((ri, i) => new IndexedRow(i, Src[ri.SegmentId], "eng", Trg[ri.SegmentId], "ger", 0,
                new LookupSourceInfoBase { DocumentName = "doc.docx", DocRowIdx = ri.SegmentId })).ToArray();
            public void SessionDisposed(object s) { }
            public void Dispose() { }
        }

        // A document's segments indexed into a new index in a corpus folder; the corpus (Corpus.GetGlobalIndexInfo) finds
        // it again on disk and counts its entries (a broken index beside it is left out); reopened and searched, a fuzzy
        // lookup finds the row and its translation.
        [Fact]
        public void DocumentIndexedAndSearched()
        {
            string corpusDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()), dir = Path.Combine(corpusDir, "Indexes");
            var doc = new Doc();
            using (var ix = Indexer.Create(dir, "eng:ger"))
            using (var s = ix.GetIndexingSession(doc))
            {
                s.ProcessBunch(doc.Src.Select((seg, i) => new SegmentToIndex((uint)i, DateTime.Now, seg, null, 0, 0)).ToArray());
                s.Commit();
            }
            Directory.CreateDirectory(Path.Combine(dir, "eng.files"));
            File.WriteAllBytes(Path.Combine(dir, "eng.files", "index.dat"), new byte[3]);
            Assert.Equal(2, Corpus.GetGlobalIndexInfo(corpusDir).IndexedEntryCount);
            using (var ix = Indexer.Open(dir, "eng:ger"))
            using (var ls = ix.GetLookupSession(doc, new CorpusLookupSettings { SrcLangCode = "eng", TrgLangCode = "ger", MatchThreshold = 50 }, doc))
            {
                var hit = Assert.Single(ls.LookupOne(SegmentBuilder.CreateFromString("The house is blue."), null, null, null).CorpusHits);
                Assert.Equal(75, hit.MatchRate);
                Assert.Equal("Das Haus ist rot.", hit.TargetSegment.ToString());
            }
            Directory.Delete(corpusDir, true);
        }

        // A bilingual document added to a new corpus (storage rows, document record, index queue: the corpus's SQL), the queue
        // indexed as the corpus manager does, then searched: the hit carries the row's translation and the document's name.
        // Settings without penalties (a corpus settings file with none) find the same hit.
        [Fact]
        public void CorpusMadeFromADocumentIsSearched()
        {
            ProgramStart.Resources();
            if (RentaZo.Common.MSDependencyContainer.Instance.ServiceProvider == null) // as the program builds it at start
                RentaZo.Common.MSDependencyContainer.Instance.BuildContainer(new Microsoft.Extensions.DependencyInjection.ServiceCollection());
            RentaZo.Common.DependencyCollector.SetDependency<IChangeTrackedLookupExecuter>("ChangeTrackedLookupExecuter", () => ChangeTrackedLookupExecuter.Instance);
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Corpus corpus = Corpus.Create(new CorpusCreateInfo(dir, "RefDocs", "", null, null, null, null, false));
            var rdi = new RefDocInfo { Name = "doc.docx", SourceLangCode = "eng", TargetLangCode = "ger", DocType = RefDocType.Bilingual, KeyWords = new List<string> { "house" } };
            var doc = new Doc();
            var rows = doc.Src.Select((s, i) => new BiLingRowData(s, doc.Trg[i], new BiLingRowTag("", null, DateTime.UtcNow, "me", BiLingRowStatusValues.NotConfirmed, 0, 0, null, null))).ToList();
            using (var adder = corpus.GetDocumentAdder())
                adder.AddDocument(new BiLingDocumentCore(rdi, rows), null, null, null);
            using (var s = corpus.GetIndexingSession("eng", "ger", false))
                while (s.DoSomeWork()) { }
            using (var ls = corpus.GetLookupSession(new CorpusLookupSettings { SrcLangCode = "eng", TrgLangCode = "ger", MatchThreshold = 50, Penalties = new CorpusPenaltyBag() }))
            {
                var hit = Assert.Single(ls.LookupOne(SegmentBuilder.CreateFromString("The house is blue."), null, null, null).CorpusHits);
                Assert.Equal("Das Haus ist rot.", hit.TargetSegment.ToString());
                Assert.Equal("doc.docx", hit.CorpusRow.DocumentName);
            }
            using (var ls = corpus.GetLookupSession(new CorpusLookupSettings { SrcLangCode = "eng", TrgLangCode = "ger", MatchThreshold = 50, Penalties = null }))
                Assert.Equal("Das Haus ist rot.", Assert.Single(ls.LookupOne(SegmentBuilder.CreateFromString("The house is blue."), null, null, null).CorpusHits).TargetSegment.ToString());
            Assert.Equal(new[] { "house" }, corpus.ListDocuments().Single().KeyWords);
            corpus.TryDisposeDirect();
            Directory.Delete(dir, true);
        }
    }
}
