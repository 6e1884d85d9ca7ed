using RentaZo.Common.LightResources.Stopwords;
using RentaZo.TEX.Stopwords;
using Xunit;

namespace RentaZo.Tests
{
    public class StopwordsEditControlTests
    {
        // The stopword editor as a host uses it: the host listens for changes, then hands the editor its list; a word added
        // in the editor is reported to the host.
        [Fact]
        public void WordAddedAfterTheListIsSetIsReportedToTheHost()
        {
            ProgramStart.Resources();
            using (var editor = new StopwordsEditControl())
            {
                int reported = 0;
                editor.MightHaveChanges += (s, e) => reported++;
                editor.StopwordsData = new StopwordsData();
                editor.AddNewWord("the");
                Assert.Equal(1, reported);
            }
        }
    }
}
