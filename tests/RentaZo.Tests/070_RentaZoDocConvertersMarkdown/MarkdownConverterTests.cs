using System;
using System.IO;
using System.Linq;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.Markdown;
using Xunit;

namespace RentaZo.Tests
{
    public class MarkdownConverterTests
    {
        static string Text(SectionText t) =>
            string.Concat(t.Chars.Select(c => c.Char.HasValue ? c.Char.Value.ToString() : c.ITag != null ? "{" + c.ITag.TagType + "}" : "|"));

        [Fact]
        public void ImportsParagraphsAndExportsTranslationKeepingFormatting()
        {
            string dir = Path.Combine(Path.GetTempPath(), "md" + Guid.NewGuid());
            Directory.CreateDirectory(Path.Combine(dir, "skel"));
            string src = Path.Combine(dir, "doc.md");
            File.WriteAllText(src, "# Title\n\nHello **world**.\n");
            var cfg = (ParagraphBasedConverterConfigBase)new MarkdownConverter().GetDefaultConfiguration();
            var storage = new CommonStorage { Folder = Path.Combine(dir, "common") };
            Directory.CreateDirectory(storage.Folder);
            var pbio = new ParagraphBasedImportOptions(src, false, new EmptyProgressContext(), Path.Combine(dir, "skel"),
                dir, storage, false, "eng", new[] { "ger" }, null);
            var res = new MarkdownConverter().ImportDocument(pbio, cfg);

            Assert.Equal(new[] { "Title", "Hello world." }, res.Sections.Select(s => Text(s.Source)));

            var target = new SectionText();
            target.AppendString("Titel");
            res.Sections[0] = new TranslatableSection(res.Sections[0].Source, target);
            res.Sections[1] = new TranslatableSection(res.Sections[1].Source, res.Sections[1].Source);
            string outPath = Path.Combine(dir, "out.md");
            new MarkdownConverter().ExportDocument(res.Sections, new ParagraphBasedDocumentExportInfo("doc.md", Guid.NewGuid(), Guid.NewGuid(),
                new LanguagePair("eng", "ger"), outPath, Path.Combine(dir, "skel"), src, "u", null, new EmptyProgressContext(), null, false), cfg);

            Assert.Equal("# Titel\n\nHello **world**.\n", File.ReadAllText(outPath).Replace("\r\n", "\n"));
        }
    }
}
