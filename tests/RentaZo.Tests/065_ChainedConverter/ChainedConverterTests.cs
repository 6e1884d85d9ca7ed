using System.IO;
using System.Text;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.ChainedConverter;
using RentaZo.DocConverters.MuLiXML;
using Xunit;

namespace RentaZo.Tests
{
    public class ChainedConverterTests
    {
        [Fact]
        public void ChainConfigurationIsSavedAndRebuiltThroughTheFactory()
        {
            DocumentConverterFactoryProvider.Instance = DocumentConverterFactory.DocConverterFactoryInstance;
            var chained = new ChainedConverter();
            chained.Configuration = new ChainedConverterConfiguration();
            var step = (ConverterBase)DocumentConverterFactoryProvider.Instance.GetConverterByFilterName("RentaZo.DocConverters.MuLiXML.MuLiXMLConverter");
            step.Configuration = step.GetDefaultConfiguration();
            ((MuLiXMLConfig)step.Configuration).CurrentTargetLanguage = "ger";
            chained.AddDocumentConverter(null, step);
            Assert.True(chained.HasChanges);

            var saved = new MemoryStream();
            chained.Configuration.SaveDataContent(saved);
            var loaded = new ChainedConverterConfiguration();
            loaded.LoadDataContent(new MemoryStream(saved.ToArray()));
            Assert.Equal(new[] { "RentaZo.DocConverters.MuLiXML.MuLiXMLConverter" }, loaded.GetFilterConfigNames());

            chained.Configuration = loaded;
            Assert.False(chained.HasChanges);
            Assert.IsType<MuLiXMLConverter>(chained.GetLastConverter());
            Assert.Equal("ger", ((MuLiXMLConfig)chained.GetLastConverter().Configuration).CurrentTargetLanguage);
        }

        [Fact]
        public void RefusesConfigurationOfUnknownVersion()
        {
            var data = Encoding.UTF8.GetBytes("<RentaZoChainedFilterConfiguration filtername=\"Chained Filter\" version=\"V2\" />");
            Assert.Throws<InvalidDataException>(() => new ChainedConverterConfiguration().LoadDataContent(new MemoryStream(data)));
        }
    }
}
