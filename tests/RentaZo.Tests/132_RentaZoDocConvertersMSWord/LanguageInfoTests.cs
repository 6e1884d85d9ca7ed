using RentaZo.DocConverters.MSWord;
using Xunit;

namespace RentaZo.Tests
{
    public class LanguageInfoTests
    {
        // The static table maps each code to one Word language ID; an ID listed twice in reverse would fail its start.
        [Fact]
        public void MapsCultureNamesToWordLanguageIdsAndBack()
        {
            Assert.Equal(1046, LanguageInfo.ToMSLangId("PT-br"));
            Assert.Equal("de-CH", LanguageInfo.ToCultureName(LanguageInfo.ToLanguageID("de-CH")));
            Assert.Equal("cs", LanguageInfo.ToCultureName(LanguageInfo.ToLanguageID("cs-CZ")));
            Assert.Null(LanguageInfo.ToMSLangId("xx"));
            Assert.Equal(1033, LanguageInfo.ToMSLangId("en"));
            Assert.Equal("gd", LanguageInfo.ToCultureName(LanguageInfo.ToLanguageID("gd")));
            Assert.Equal(new[] { "nb-no", "nn-no" }, LanguageInfo.GetAllLanguagesOfTheMajorLanguage("no"));
        }
    }
}
