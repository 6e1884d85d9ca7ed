using System.IO;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.DocConverters.RESX;
using Xunit;

namespace RentaZo.Tests
{
    public class ResXConverterTests
    {
        // A .resx file of two strings through the program's path: the factory picks the filter by its extension, the
        // examinations copy its default configuration, and the import worker's controller opens the file, where the filter
        // checks its licence (function 5000): on a copy without a licence the import ends with the filter's refusal.
        [Fact]
        public void ResxIsRefusedWithoutLicence() => ProgramStart.InNewProgram(() =>
        {
            ActivationHandler.ReInitialize(new RentaZo.Activator.Activator(RentaZo.Activator.Common.ProductGroups.prgRentaZo));
            string path = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "resx" + System.Guid.NewGuid())).FullName, "a.resx");
            File.WriteAllText(path, "<root><data name=\"A\"><value>Hello</value></data><data name=\"B\"><value>Bye</value></data></root>");
            Assert.IsType<NotActivatedException>(ImportJob.Refused(path, t => Assert.IsType<ResXFilterConfiguration>(t.ImportOptions.ImportConfig)));
        });
    }
}
