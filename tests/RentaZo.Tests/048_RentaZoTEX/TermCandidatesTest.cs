using System.Collections.Generic;
using System.Linq;
using RentaZo.TEX.Data;
using RentaZo.TEX.Extraction;
using Xunit;

namespace RentaZo.Tests
{
    public class TermCandidatesTests
    {
        // Term candidates of a text as the extraction counts them: every word run of its sentences goes into the prefix
        // tree in normalized (lower-case) form, the word table picks the commonest surface form ("Print" over "print"),
        // and the tree is merged under that form, as the extraction's normalization step does.
        [Fact]
        public void CandidatesOfATextAreCountedUnderTheirCommonestForm()
        {
            var words = new WordFrequencyTable(); var tree = new PrefixTreeNode(null); long occ = 0;
            foreach (var s in "Print server. print server. Print server.".Split('.').Where(x => x.Trim() != ""))
            {
                var norm = new List<string>();
                foreach (var w in s.Trim().Split(' ')) { words.Add(w, w.ToLowerInvariant()); norm.Add(w.ToLowerInvariant()); }
                for (int i = 0; i < norm.Count; i++)
                    for (int len = 1; i + len <= norm.Count; len++) tree.Add(norm.GetRange(i, len), i, len, occ++);
            }
            var map = new Dictionary<string, string>(); words.Normalize(map);
            var merged = new PrefixTreeNode(null);
            foreach (var n in tree.Where(n => n != tree))
                merged.Add(n.Expression.Select(x => map.TryGetValue(x, out var y) ? y : x).ToList(), n.Count, n.OccurrencePointers);
            var counts = merged.Where(n => n != merged).ToDictionary(n => string.Join(" ", n.Expression), n => n.Count);
            Assert.Equal(new Dictionary<string, int> { ["Print"] = 3, ["Print server"] = 3, ["server"] = 3 }, counts);
            Assert.Equal(6, words.TotalWordCount);
        }

        // A Japanese term of a Latin word and a katakana word reads back as it was written: no space goes before the word
        // that starts with a CJK character.
        [Fact]
        public void JapaneseTermReadsBackWithoutSpaceBeforeCJKWord()
        {
            Assert.Equal("USBケーブル", new Term("USBケーブル", "jpn").AsString("jpn"));
        }
    }
}
