using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using RentaZo.Translation;
using ResXFilterConfiguration = RentaZo.DocConverters.RESX.ResXFilterConfiguration;
using Xunit;

namespace RentaZo.Tests
{
    public class DocumentHeaderTests
    {
        // A document's stored header reads back its language, identity and filter configuration; a header whose
        // configuration holds another kind of object is refused rather than built.
        [Fact]
        public void HeaderReadsBackItsConfigurationAndRefusesOtherObjects()
        {
            var data = new TranslationDocData { TargetLangCode = "ger", DocumentGuid = Guid.NewGuid(), commonConfiguration = new ResXFilterConfiguration(),
                LastModifiedInLocalDB = Bridarix.Utils.TimeStamp.MinValue };
            var back = new TranslationDocData();
            back.CompactLoadHeader(data.CompactSaveHeader(), 0);
            Assert.Equal("ger", back.TargetLangCode);
            Assert.Equal(data.DocumentGuid, back.DocumentGuid);
            Assert.IsType<ResXFilterConfiguration>(back.commonConfiguration);

            var header = new MemoryStream();
            header.WriteByte(1);
            new BinaryFormatter().Serialize(header, new Cookie("name", "value"));
            Assert.Throws<SerializationException>(() => new TranslationDocData().CompactLoadHeader(header.ToArray(), 0));
        }
    }
}
