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

        // A memory with no context but with multiple translations, made from its shared info and upgraded to NGTM.
        [Fact]
        public void UpgradeToNgtm_WithoutContext_KeepsMultipleTranslationsInBothCopies()
        {
            var global = new TMGlobalInfo { Name = "Main", Directory = "/tmp/tms/Main", LangCodePair = new LangCodePair("eng", "ger"),
                UseContext = false, AllowMultipleTranslations = true };
            var info = new TMCreateInfo(global);

            info.UpgradeToNgtm();

            Assert.True(info.AllowMultipleTranslations);
            Assert.True(global.AllowMultipleTranslations);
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

        // A date condition set to the project's value, stored and then applied to a project that has that date.
        [Fact]
        public void ProjectDateCondition_TakesTheProjectsDate()
        {
            var due = new DateTime(2024, 5, 6);
            var ui = new TMFilter(new List<TMFilterCondition> { new TMFilterCondition(TMPropertyTypes.Date, "Due", TMFilterOperators.SameAsInProject, due) });
            TMFilter stored = TMFilterProjectMetaConverter.ConvertUIFilterBack(ui);
            var project = new TMEntryMetadata(new List<TMCustomProperty> { new TMCustomProperty(TMPropertyTypes.Date, "Due", due) });

            Assert.Equal(TMFilterOperators.SameAsInProject, TMFilterProjectMetaConverter.ConvertFilterForUI(stored, null, null).Conditions[0].Operator);
            foreach (TMFilter applied in new[] { TMFilterProjectMetaConverter.AddActualProjectValues(stored, null, project),
                TMFilterDefaultMetaHelper.AddActualProjectValues(stored, null, project) })
            {
                Assert.Equal(TMFilterOperators.BetweenInclusive, applied.Conditions[0].Operator);
                Assert.Equal(due, applied.Conditions[0].Operand1);
                Assert.Equal(due, applied.Conditions[0].Operand2);
            }
        }
    }
}
