using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class SectionTrackChangeTests
    {
        static SectionText Text(string s, ChangeTrackSection[] insertions, ChangeTrackSection[] deletions)
        {
            var text = new SectionText();
            text.AppendString(s);
            text.SetChangeTrackData(insertions, deletions);
            return text;
        }

        static ChangeTrackSection Change(int start, int length) => new ChangeTrackSection(new CharIndex(start), length, "a", new TimeStamp(1000u));

        static string Plain(SectionText text) => new string(text.Chars.Select(c => c.Char.Value).ToArray());

        // A sub text without its trailing whitespace keeps an insertion that ran into that whitespace, cut at the sub text's end.
        [Fact]
        public void SubTextCutsInsertionRunningIntoTrimmedWhitespace()
        {
            SectionText text = Text("Hello world ", new[] { Change(6, 6) }, new ChangeTrackSection[0]);
            SectionText sub = text.GetSubTextWithNoEndingStrTag(0, 12, 0, 1);
            Assert.Equal("Hello world", Plain(sub));
            ChangeTrackSection ins = Assert.Single(sub.Insertions);
            Assert.Equal(6, ins.Start.Value);
            Assert.Equal(5, ins.Length);
        }

        // Accepting a deletion leaves a kept insertion that lies before it where it was.
        [Fact]
        public void AcceptingDeletionKeepsEarlierInsertionInPlace()
        {
            SectionText target = Text("Hi NEW there OLD end", new[] { Change(3, 4) }, new[] { Change(13, 4) });
            var section = new TranslatableSection(Text("Hi there end", new ChangeTrackSection[0], new ChangeTrackSection[0]), target);
            TranslatableSection result = TranslatableSection.AcceptTrackChanges(section, new List<CharRange> { target.Deletions[0].Range });
            Assert.Equal("Hi NEW there end", Plain(result.Target));
            ChangeTrackSection ins = Assert.Single(result.Target.Insertions);
            Assert.Equal(3, ins.Start.Value);
            Assert.Equal(4, ins.Length);
            Assert.Empty(result.Target.Deletions);
        }

        // Texts are one key in a hash set when their chars and change-track ranges agree, and two when only the ranges differ.
        [Fact]
        public void TextsWithSameCharsAreOneKeyOnlyWithSameChanges()
        {
            SectionText tracked = Text("Hello", new[] { Change(0, 5) }, new ChangeTrackSection[0]);
            SectionText plain = Text("Hello", new ChangeTrackSection[0], new ChangeTrackSection[0]);
            var set = new HashSet<SectionText> { tracked, tracked.Clone(), plain };
            Assert.Equal(2, set.Count);
        }
    }
}
