using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class MarkdownConverterTests
    {
        // A .md file through the program's import path: each block a row; the translated rows go back, the formatting kept.
        [Fact]
        public void ImportsParagraphsAndExportsTranslationKeepingFormatting()
        {
            ProgramStart.InNewProgram(() =>
            {
                string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "md" + Guid.NewGuid())).FullName;
                string src = Path.Combine(dir, "doc.md");
                File.WriteAllText(src, "# Title\n\nHello **world**.\n");
                using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
                {
                    Assert.Equal(new[] { "Title", "Hello world." }, rows.Select(r => r.Source.FinalView.PlainText));
                    string outPath = Path.Combine(dir, "out.md");
                    ExportJob.Run(task, new List<TranslationRowImpl> { ImportJob.Translated(rows[0], "Titel"),
                        new TranslationRowImpl(rows[1].Source, rows[1].Source, rows[1].Meta, new RowDecorationImpl()) }, outPath, "doc.md");
                    Assert.Equal("# Titel\n\nHello **world**.\n", File.ReadAllText(outPath).Replace("\r\n", "\n"));
                }
            });
        }

        // A backslash hard break right after emphasis, and a tab and a space before a hard break: the export writes both
        // breaks back as they were.
        [Fact]
        public void ExportKeepsHardBreaksAsWritten()
        {
            ProgramStart.InNewProgram(() =>
            {
                string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "md" + Guid.NewGuid())).FullName;
                string src = Path.Combine(dir, "doc.md");
                string text = "Hello *world*\\\nagain \t  \nand more.\n";
                File.WriteAllText(src, text);
                using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
                {
                    string outPath = Path.Combine(dir, "out.md");
                    ExportJob.Run(task, rows.Select(r => new TranslationRowImpl(r.Source, r.Source, r.Meta, new RowDecorationImpl())).ToList(), outPath, "doc.md");
                    Assert.Equal(text, File.ReadAllText(outPath).Replace("\r\n", "\n"));
                }
            });
        }

        // A translation that starts with a number and a closing parenthesis is escaped, so it does not turn into a list item.
        [Fact]
        public void ExportEscapesNumberAndParenthesisAtStart()
        {
            ProgramStart.InNewProgram(() =>
            {
                string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "md" + Guid.NewGuid())).FullName;
                string src = Path.Combine(dir, "doc.md");
                File.WriteAllText(src, "First step.\n");
                using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
                {
                    string outPath = Path.Combine(dir, "out.md");
                    ExportJob.Run(task, new List<TranslationRowImpl> { ImportJob.Translated(rows[0], "1) Erster Schritt.") }, outPath, "doc.md");
                    Assert.Equal("1\\) Erster Schritt.\n", File.ReadAllText(outPath).Replace("\r\n", "\n"));
                }
            });
        }
    }
}
