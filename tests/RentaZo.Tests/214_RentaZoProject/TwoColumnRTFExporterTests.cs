using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.Activator.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project;
using RentaZo.Translation;
using Xunit;

namespace RentaZo.Tests
{
    // The bilingual (two-column RTF) export of a project's document: 214's exporter writes the RTF header it
    // carries, one table row per segment, and escapes the text through 132's RTF helper.
    public class TwoColumnRTFExporterTests
    {
        private static Segment Text(string s)
        {
            var sb = new SegmentBuilder();
            sb.AppendString(s);
            return sb.ToSegment();
        }

        [Fact]
        public void A_document_is_exported_as_an_rtf_table_with_escaped_text()
        {
            if (RentaZo.Languages.LangResMgr.Instance == null) new RentaZo.Languages.LangResMgr(false); // as the program sets it up at start
            var rows = new List<TranslationRowImpl>
            {
                new TranslationRowImpl(Text("Hello {world}"), Text("Grüße"), new RowMeta(Guid.NewGuid(), null, null, null, null), new RowDecorationImpl()),
            };
            var info = new DocumentInfo(new DocumentStaticInfo(Guid.NewGuid(), "ger", 0, null, Guid.Empty, Guid.Empty, null, null, false, Guid.Empty, Guid.Empty, null, null, Bridarix.Utils.TimeStamp.MinValue),
                new DocumentDynamicInfo("letter.docx"), new SegmentCounts(), new DocumentComments(), null, null);
            var doc = new ReadOnlyDocumentCore(new TranslationDocumentCore(info, rows, null), null,
                new TagDefinition(new List<TagDefinitionElement>(), true, false, false), null, null, null);
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "letter.rtf");

            new TwoColumnRTFExporter(new EmptyProgressContext(), "eng", new[] { doc }, new TwoColumnRTFExportOptions(), path, new RentaZoVersion(9, 5, 3)).Execute();

            string rtf = File.ReadAllText(path);
            Assert.StartsWith(@"{\rtf1", rtf);
            Assert.Contains(@"Hello \\\{world\}", rtf); // a literal brace is marked with a backslash, so it reads back as text, not a tag
            Assert.Contains(@"Gr\'fc\'dfe", rtf);
            Assert.Contains("MQ950310", rtf);
            Assert.EndsWith("}" + Environment.NewLine, rtf);
        }

        // Source "<b>a</b> <b>b</b>", target with the same tags in another order.
        private static string ExportTagged(bool fullText)
        {
            if (RentaZo.Languages.LangResMgr.Instance == null) new RentaZo.Languages.LangResMgr(false);
            Segment Tagged(string x, string y)
            {
                var sb = new SegmentBuilder();
                foreach (var t in new[] { x, y })
                {
                    sb.AppendInlineTag(new InlineTag(InlineTagTypes.Open, "b", new AttrValPair("v", "a\tb")));
                    sb.AppendString(t);
                    sb.AppendInlineTag(new InlineTag(InlineTagTypes.Close, "b"));
                }
                return sb.ToSegment();
            }
            var rows = new List<TranslationRowImpl> { new TranslationRowImpl(Tagged("a", "b"), Tagged("B", "A"), new RowMeta(Guid.NewGuid(), null, null, null, null), new RowDecorationImpl()) };
            var info = new DocumentInfo(new DocumentStaticInfo(Guid.NewGuid(), "ger", 0, null, Guid.Empty, Guid.Empty, null, null, false, Guid.Empty, Guid.Empty, null, null, Bridarix.Utils.TimeStamp.MinValue),
                new DocumentDynamicInfo("tags.docx"), new SegmentCounts(), new DocumentComments(), null, null);
            var doc = new ReadOnlyDocumentCore(new TranslationDocumentCore(info, rows, null), null,
                new TagDefinition(new List<TagDefinitionElement>(), true, false, false), null, null, null);
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "tags.rtf");
            new TwoColumnRTFExporter(new EmptyProgressContext(), "eng", new[] { doc }, new TwoColumnRTFExportOptions { ExportITagsFullText = fullText }, path, new RentaZoVersion(9, 5, 3)).Execute();
            return File.ReadAllText(path);
        }

        [Fact]
        public void Inline_tags_are_numbered_by_their_own_position_and_control_characters_in_attributes_are_complete_references()
        {
            string rtf = ExportTagged(false);
            Assert.Equal(2, rtf.Split(new[] { @"\{3]" }, StringSplitOptions.None).Length - 1); // the second opening b tag, in the source and the target
            Assert.Contains("a&#9;b", ExportTagged(true));
        }
    }
}
