using System.Collections;
using System.IO;
using System.Text;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.RESX;
using Xunit;

namespace RentaZo.Tests
{
    public class ResXFilterConfigurationTests
    {
        [Fact]
        public void SettingsFileRoundTripsAndOtherFiltersFileIsRefused()
        {
            var ms = new MemoryStream();
            new ResXFilterConfiguration { importAll = true, editableFields = new ArrayList { "Text", "Caption" } }.SaveDataContent(ms);
            var loaded = new ResXFilterConfiguration { incrementalExport = true };
            loaded.LoadDataContent(new MemoryStream(ms.ToArray()));
            Assert.True(loaded.importAll);
            Assert.False(loaded.incrementalExport);
            Assert.Equal(new object[] { "Text", "Caption" }, loaded.editableFields.ToArray());

            var other = Encoding.UTF8.GetBytes("<RentaZoFilterConfiguration filtername=\"XML Filter\" version=\"V1\" />");
            Assert.Throws<InvalidDataException>(() => new ResXFilterConfiguration().LoadDataContent(new MemoryStream(other)));
        }

        [Fact]
        public void StoredConfigurationKeepsTheDocument()
        {
            const string resx = "<root><data name=\"Title\"><value>Grüße</value></data></root>";
            var path = Path.GetTempFileName();
            BinarySerializationHelper.SerializeBinary(new ResXFilterConfiguration(false, resx, "<root />"), path);
            var back = (ResXFilterConfiguration)BinarySerializationHelper.DeserializeBinary(path);
            File.Delete(path);
            Assert.Equal(resx, back.FullResxContent);
            Assert.Equal("<root />", back.DiffResxContent);
        }
    }
}
