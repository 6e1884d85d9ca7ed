using System;
using System.Collections.Generic;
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

        // A TM penalty and a user penalty with no name, each followed by a named one in the same buffer.
        [Fact]
        public void Penalties_WithNoName_SurviveCompactForm()
        {
            var buf = new ByteBuffer(64);
            new TMTMPenalty { Penalty = 5 }.CompactSave(buf);
            new TMTMPenalty { Penalty = 7, TMName = "Main" }.CompactSave(buf);
            new TMUserPenalty { Penalty = 3 }.CompactSave(buf);
            new TMUserPenalty { Penalty = 9, UserName = "me" }.CompactSave(buf);
            byte[] bytes = buf.GetRawBufferCopy();
            var read = new ByteBuffer(bytes, bytes.Length);

            Assert.Null(new TMTMPenalty(read).TMName);
            var tm = new TMTMPenalty(read);
            Assert.Equal(7, tm.Penalty);
            Assert.Equal("Main", tm.TMName);
            Assert.Null(new TMUserPenalty(read).UserName);
            var user = new TMUserPenalty(read);
            Assert.Equal(9, user.Penalty);
            Assert.Equal("me", user.UserName);
        }

    }
}
