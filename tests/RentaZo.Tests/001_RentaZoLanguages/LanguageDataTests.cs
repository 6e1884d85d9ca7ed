using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using RentaZo.Languages;
using Xunit;

namespace RentaZo.Tests
{
    public class LanguageDataTests
    {
        [Fact]
        public void FindsLanguagesByCodeIsoAndCulture()
        {
            Assert.Equal("ger-AT", LanguageData.GetIsoCode3LetterFromLanguageCode("de-AT"));
            Assert.Equal("hun", LanguageData.GetIsoCode3LetterFromLanguageCode("hu-HU"));
            Assert.Equal("en-GB", LanguageData.GetIsoCode2LetterFromIsoCode3Letter("eng_GB"));
            Assert.Equal("ger-AT", LanguageData.GetLanguageFromCultureID("3079").LangCode);
            // eng and eng-US share 1033: the major language wins.
            Assert.Equal("eng", LanguageData.GetLanguageFromCultureID("1033").LangCode);
            Assert.Equal("zho_TW", LangCodeHelper.GetMainLangCodeOrFullCodeForChinese("zho-TW"));
            Assert.Equal("nor", LangCodeHelper.GetMainLangCode("nnb"));
        }

        [Fact]
        public void NamesLanguagesThroughLangResMgr()
        {
            if (LangResMgr.Instance == null) new LangResMgr(false);
            Assert.Equal("German (Austria)", new Language("ger_AT").DisplayName);
            Assert.Equal("xyz", LangResMgr.Instance.GetLanguageString("xyz"));
            Assert.Contains("zho-TW", LanguageData.Languages);
        }

        [Fact]
        public void MappingsPassUnknownCodesThroughAndKeepTheirComparers()
        {
            Assert.Equal("scr", LanguageData.GetIsoCode3LetterFromSDLLanguageCode("sr-Latn-RS"));
            Assert.Equal("por-BR", LanguageData.GetIsoCode3LetterFromSDLLanguageCode("pt-BR"));
            Assert.Equal("sr-Latn", LanguageData.GetWindowsLocaleNameFromIsoCode3Letter("scr"));
            Assert.Equal("de-AT", LanguageData.GetWindowsLocaleNameFromIsoCode3Letter("ger-AT"));
            Assert.Equal("EN-US;English (United States)", LanguageData.MultiTermLanguageForExport("ENG-us"));
            Assert.Equal("eng-US", LanguageData.MultiTermLanguageForImport("EN-US"));
            Assert.Null(LanguageData.MultiTermLanguageForImport("en-us"));
        }

        static Exception LoadFails(string type, params object[] args)
        {
            var load = typeof(LanguageData).Assembly.GetType("RentaZo.Languages." + type).GetMethod("Load");
            return Assert.Throws<TargetInvocationException>(() => load.Invoke(null, args)).InnerException;
        }

        static MemoryStream Json(string s) => new MemoryStream(Encoding.UTF8.GetBytes(s));

        [Fact]
        public void LoadersRefuseMissingOrMalformedData()
        {
            Assert.IsType<InvalidOperationException>(LoadFails("MappingJsonLoader", typeof(LanguageData).Assembly, "none.json", StringComparer.Ordinal));
            Assert.IsType<KeyNotFoundException>(LoadFails("LanguageJsonLoader", Json("{}")));
            Assert.IsAssignableFrom<System.Text.Json.JsonException>(LoadFails("LanguageJsonLoader", Json("{\"languages\":")));
            Assert.IsType<FormatException>(LoadFails("LanguageJsonLoader",
                Json("{\"languages\":{\"xxx\":{\"punctuationMarks\":[{\"mark\":\".\",\"markType\":\"\",\"spaceBefore\":\"NoRestriction\",\"spaceAfter\":\"NoRestriction\"}]}}}")));
        }
    }
}
