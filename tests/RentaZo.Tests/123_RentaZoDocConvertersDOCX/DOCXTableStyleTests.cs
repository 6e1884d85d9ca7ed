using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class DOCXTableStyleTests
    {
        // A table style "T" whose first row is bold; an outer first row (cnfStyle) whose cell holds a table whose row has no
        // trPr, then "Head" (bold from the outer row) and "Tail" (not bold).
        [Fact]
        public void NestedTableRowWithoutTrPr_KeepsTheOuterRowsConditionalFormatting() => ProgramStart.InNewProgram(() =>
        {
            const string w = "xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"";
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "docx" + Guid.NewGuid())).FullName;
            string path = DOCXConverterTests.MakeDocx(dir, "<w:tbl><w:tblPr><w:tblStyle w:val=\"T\"/></w:tblPr><w:tr><w:trPr><w:cnfStyle w:val=\"100000000000\"/></w:trPr><w:tc>"
                + "<w:tbl><w:tblPr><w:tblStyle w:val=\"T\"/></w:tblPr><w:tr><w:tc><w:p><w:r><w:t>Inner</w:t></w:r></w:p></w:tc></w:tr></w:tbl>"
                + "<w:p><w:r><w:t>Head</w:t></w:r><w:r><w:rPr><w:b w:val=\"0\"/></w:rPr><w:t>Tail</w:t></w:r></w:p></w:tc></w:tr></w:tbl><w:p><w:r><w:t>End</w:t></w:r></w:p>");
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Update))
            using (var s = new StreamWriter(zip.CreateEntry("word/styles.xml").Open()))
                s.Write("<?xml version=\"1.0\" encoding=\"UTF-8\"?><w:styles " + w + "><w:style w:type=\"table\" w:styleId=\"T\"><w:name w:val=\"T\"/>"
                    + "<w:tblStylePr w:type=\"firstRow\"><w:rPr><w:b/></w:rPr></w:tblStylePr></w:style></w:styles>");
            using (ImportTask task = ImportJob.Run(path, out var rows))
            {
                Assert.Equal(new[] { "Inner", "HeadTail", "End" }, H3Filters.Sources(rows));
                Assert.Equal("Head", new string(rows[1].Source.Text.Where(c => c.IsFmtBold).Select(c => c.CharValue).ToArray()));
            }
        });
    }
}
