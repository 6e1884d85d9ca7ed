using System;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.TranslationMemory.Common;
using Xunit;

namespace RentaZo.Tests
{
    public class TMCreateInfoTests
    {
        static TMCreateInfo Make(string name, LangCodePair pair) =>
            new TMCreateInfo("/tmp/tms/" + name, name, "desc", "me", "cl", "pr", "dom", "sub", false, pair,
                false, true, true, false, true, false, TMEngineType.NGTMEngine);

        [Fact]
        public void CreateInfo_SurvivesCompactForm()
        {
            var buf = new ByteBuffer(256);
            Make("Main", new LangCodePair("eng", "ger")).CompactSave(buf);
            byte[] bytes = buf.GetRawBufferCopy();

            var back = new TMCreateInfo(new ByteBuffer(bytes, bytes.Length));

            Assert.Equal("Main", back.Name);
            Assert.Equal("/tmp/tms/Main", back.Directory);
            Assert.Equal("ger", back.LangCodePair.TargetLangCode);
            Assert.True(back.UseContext); // IceSpice implies context
            Assert.True(back.IceSpice);
            Assert.Equal(TMEngineType.NGTMEngine, back.TMEngineType);
        }

        [Fact]
        public void CreateInfo_RefusesNoNameAndNoLanguagePair()
        {
            Assert.Throws<ArgumentException>(() => Make("", new LangCodePair("eng", "ger")));
            Assert.Throws<ArgumentNullException>(() => Make("Main", null));
        }
    }
}
