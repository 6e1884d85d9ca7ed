using System.Collections.Generic;
using System.IO;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class FilterConfigReadBackTests
    {
        // Each filter's settings as the factory gives them and as they are saved (a filter configuration resource's data),
        // read back through the factory as the resource handler and the import read a saved setting: the filter whose
        // settings they are is recognised and takes them (a composite setting with its top-level filter's settings).
        [Fact]
        public void SavedSettingsOfEachFilterAreReadBackByThatFilter() => ProgramStart.InNewProgram(() =>
        {
            // The framework's helpers as the program's start (RentaZoApp) sets them; a composite setting reads its filters' settings through them.
            DocConverterFrameworkSDKInitializer.Initialize();
            var notReadBack = new List<string>();
            foreach (string filterName in new[] { DocConverterNames.XLSX, DocConverterNames.IDML, DocConverterNames.INX, DocConverterNames.JavaProperties,
                DocConverterNames.PPTX, DocConverterNames.PlainText, DocConverterNames.TXML, DocConverterNames.XLIFF2, DocConverterNames.Composite,
                DocConverterNames.RegexText })
            {
                DocumentConverterConfigurationBase config = DocumentConverterFactory.GetConverterByFilterName(filterName, null).GetDefaultConfiguration(null, null);
                if (config is ICompositeConfig composite)
                    composite.AddTopLevelElement(DocumentConverterFactory.GetConverterByFilterName(DocConverterNames.Markdown, null).GetDefaultConfiguration(null, null));
                var saved = new MemoryStream();
                config.SaveDataContent(saved);

                DocumentConverterConfigurationBase read;
                try
                {
                    read = DocumentConverterFactory.DocConverterFactoryInstance.GetConverterConfigFromXmlText(new StreamReader(new MemoryStream(saved.ToArray())).ReadToEnd());
                }
                catch (System.Exception e)
                {
                    notReadBack.Add(filterName + ": " + e);
                    continue;
                }
                if (read?.ConverterName != filterName || read is ICompositeConfig back && back.TopLevelConverterName != DocConverterNames.Markdown)
                    notReadBack.Add(filterName + ": read as " + (read?.ConverterName ?? "nothing"));
            }
            Assert.True(notReadBack.Count == 0, string.Join("; ", notReadBack));
        });
    }
}
