using System;
using System.IO;
using Xunit;

namespace RentaZo.Tests
{
    public class MSPowerPointConverterTests
    {
        // The factory picks the MS PowerPoint filter for a .ppt file; it has the presentation saved as PPTX before the PPTX
        // filter reads it, and the Aspose.Slides stand-in (no licensed Aspose) refuses binary presentations with its message.
        [Fact]
        public void BinaryPresentationIsRefusedByTheConversionStandIn()
        {
            ProgramStart.InNewProgram(() =>
            {
                string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ppt" + Guid.NewGuid())).FullName;
                string src = Path.Combine(dir, "deck.ppt");
                File.WriteAllBytes(src, new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1, 0, 0, 0, 0 });
                Assert.Contains("Only Office Open XML presentations can be read", ImportJob.Refused(src).ToString());
            });
        }
    }
}
