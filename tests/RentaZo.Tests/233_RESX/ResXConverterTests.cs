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

        // The factory finds the filter by its assembly's registration: for a .resx file, by its name, and for its configuration.
        [Fact]
        public void FactoryFindsTheResxFilter()
        {
            DocumentConverterFactoryProvider.Instance = DocumentConverterFactory.DocConverterFactoryInstance;
            var factory = DocumentConverterFactoryProvider.Instance;
            Assert.IsType<ResXConverter>(factory.GetConverter(Path.Combine("strings", "Form1.resx")));
            Assert.IsType<ResXConverter>(factory.GetConverterByFilterName("RentaZo.DocConverters.RESX.ResXConverter"));
            Assert.IsType<ResXConverter>(factory.GetConverterForConfiguration(new ResXFilterConfiguration()));
        }
    }
}
