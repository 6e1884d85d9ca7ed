using System;
using System.IO;
using Xunit;

namespace RentaZo.Tests
{
    public class MSExcelConverterTests
    {
        // The factory picks the MS Excel filter for an .xls file; it has the workbook saved as XLSM before the XLSX filter
        // reads it, and the Aspose.Cells stand-in (no licensed Aspose) refuses binary workbooks with its message.
        [Fact]
        public void BinaryWorkbookIsRefusedByTheConversionStandIn()
        {
            ProgramStart.InNewProgram(() =>
            {
                string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "xls" + Guid.NewGuid())).FullName;
                string src = Path.Combine(dir, "book.xls");
                File.WriteAllBytes(src, new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1, 0, 0, 0, 0 });
                Assert.Contains("Only Office Open XML workbooks can be read", ImportJob.Refused(src).ToString());
            });
        }
    }
}
