using System.IO;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.RESX;
using Xunit;

namespace RentaZo.Tests
{
    public class ResXConverterTests
    {
        // The filter keeps its licence check: on a copy without a licence, opening a .resx is refused.
        [Fact]
        public void ResxIsRefusedWithoutLicence()
        {
            ActivationHandler.ReInitialize(new RentaZo.Activator.Activator(RentaZo.Activator.Common.ProductGroups.prgRentaZo));
            string dir = Path.Combine(Path.GetTempPath(), "resx" + System.Guid.NewGuid());
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, "a.resx");
            File.WriteAllText(path, "<root><data name=\"Title\"><value>Hello</value></data></root>");
            var conv = new ResXConverter { WorkingDirectory = dir, WorkingFileName = "a" };
            Assert.Throws<NotActivatedException>(() => conv.OpenDocument(path));
        }

        // The program's examination picks the filter for a .resx file and copies its default configuration.
        [Fact]
        public void ExaminationGivesTheResxConfiguration()
        {
            ProgramStart.InNewProgram(() =>
            {
                string path = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "resx" + System.Guid.NewGuid())).FullName, "a.resx");
                File.WriteAllText(path, "<root><data name=\"A\"><value>Hello</value></data><data name=\"B\"><value>Bye</value></data></root>");
                ImportTask task = Assert.Single(ImportJob.Examine(path));
                Assert.IsType<ResXFilterConfiguration>(task.ImportOptions.ImportConfig);
                Assert.Equal(ImportTask.ImportStatus.NotStarted, task.Status);
            });
        }
    }
}
