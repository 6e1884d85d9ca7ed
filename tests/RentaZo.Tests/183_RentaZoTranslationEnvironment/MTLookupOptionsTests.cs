using System;
using System.Collections.Generic;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.MT.Common;
using RentaZo.TranslationEnvironment.MT.DTO;
using Xunit;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Tests
{
    public class MTLookupOptionsTests
    {
        // A server MT lookup request goes over the wire in compact form: segments, plug-ins and the AIQE providers
        // (as names; a provider the converter does not know is dropped) come back on the other side.
        [Fact]
        public void ServerLookupRequestRoundTrips()
        {
            var options = new MTLookupOptions(new LanguagePair("eng", "ger"), new[] { SegmentBuilder.CreateFromString("Hello") },
                new Segment[0], new Segment[0], new List<string> { "deepl" }, new List<AIQEProviders> { AIQEProviders.Taus, AIQEProviders.ModelFront });
            Guid project = Guid.NewGuid();
            var buf = new ByteBuffer(16);
            new ServerMTLookupOptions(options, project).CompactSave(buf);
            var loaded = new ServerMTLookupOptions(new ByteBuffer(buf.GetRawBufferCopy()));
            Assert.Equal(project, loaded.ServerProjectGuid);
            Assert.Equal("ger", loaded.LanguagePair.Target.LangCode);
            Assert.Equal("Hello", Assert.Single(loaded.SourceSegments).FinalPlainText);
            Assert.Equal(new[] { "deepl" }, loaded.SelectedPluginIdList);
            Assert.Equal(AIQEProviders.Taus, Assert.Single(loaded.SelectedAIQEProviderList));
        }
    }
}
