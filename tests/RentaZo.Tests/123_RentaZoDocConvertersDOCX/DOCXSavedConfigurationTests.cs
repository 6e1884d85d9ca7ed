using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using RentaZo.Common;
using RentaZo.DocConverterConfiguration;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.ResFx;
using RentaZo.DocConverters.DOCX;
using Xunit;

namespace RentaZo.Tests
{
    public class DOCXSavedConfigurationTests
    {
        // The filter's settings saved on this computer (the settings dialog's save) and picked from the import dialog's list
        // for a document; the program, at its own version, exports the document with its translation, and refuses it with
        // its own message once the document asks for a newer version.
        [Fact]
        public void SavedConfiguration_ImportsAndExportsTheTranslation() => ProgramStart.InProgramFolder(() =>
        {
            using (ProgramStart.Program())
            {
                // The machine's saved configurations are kept between runs: a name of this run.
                string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "docx" + Guid.NewGuid())).FullName;
                var saved = new ImportConfigWithResourceInfo { Config = new DOCXConverterConfiguration() };
                saved.SetResourceInfo(new FilterConfigResourceInfo(Guid.NewGuid(), "Saved " + Path.GetFileName(dir), "", false, false, saved.Config.ConverterName));
                saved.Save(Defines.MyComputerUrl);
                var picked = new ConfigWrapper(Defines.MyComputerUrl).GetConfigByResourceGuid(saved.GetResourceInfo().Guid).Value.GetConfigAndMetaData();

                string path = DOCXConverterTests.MakeDocx(dir, "<w:p><w:r><w:t>Open the red door.</w:t></w:r></w:p><w:p><w:r><w:t>Close the window.</w:t></w:r></w:p>");
                using (ImportTask task = ImportJob.Run(path, out var rows, t => t.ImportOptions.SetImportConfigAndMetaData(picked.Key, picked.Value, true)))
                {
                    H3Filters.Export(task, rows, "Öffne die rote Tür.", "Schließe das Fenster.");
                    using (var zip = ZipFile.OpenRead(Path.Combine(dir, "out.docx")))
                        Assert.Equal(new[] { "Öffne die rote Tür.", "Schließe das Fenster." }, XDocument.Load(zip.GetEntry("word/document.xml").Open())
                            .Descendants(XName.Get("p", "http://schemas.openxmlformats.org/wordprocessingml/2006/main")).Select(p => p.Value));

                    var newer = new MinRequiredVersion(new RentaZo.Activator.Common.RentaZoVersion(99, 0, 0));
                    ImportMetaData.OverwriteVersionRestrictionsInFile(task.StorageFolder, newer, MinRequiredVersion.NotSpecified);
                    var refused = Assert.ThrowsAny<Exception>(() => H3Filters.Export(task, rows, "Öffne die rote Tür."));
                    Assert.Contains(MinRequiredVersion.GetLocalizedErrorMessageString(MinRequiredVersion.CheckReason.Document, newer.MinVersions[0]), refused.Message);
                }
            }
        });
    }
}
