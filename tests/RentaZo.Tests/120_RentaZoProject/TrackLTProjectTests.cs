using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Project.Dialogs.LanguageTerminal.TrackLTProject;
using Xunit;

namespace RentaZo.Tests
{
    public class TrackLTProjectTests
    {
        // The project tracking dialog's view model, given the service's language pairs: each list entry shows its own pair's
        // languages, and the project's pair is the service's matching entry.
        [Fact]
        public void LanguagePairList_ShowsTheServicePairs()
        {
            ProgramStart.Resources();
            Guid engGer = Guid.NewGuid();
            var pairs = new List<LTLanguagePair>
            {
                new LTLanguagePair(engGer, 0, "eng", "ger", true),
                new LTLanguagePair(Guid.NewGuid(), 0, "fra", "ita", true),
            };
            var model = new TrackLTProjectViewModel(LTUserRoles.Viewer, null, "Manual", "P-1", null, new RentaZo.Common.LanguagePair("eng", "ger"),
                null, null, LTProjectActivities.Translation, null, pairs, null);

            Assert.Equal(new[] { "eng>ger", "fra>ita" }, model.LanguagePairs.Select(p => p.SourceLanguage.LangCode + ">" + p.TargetLanguage.LangCode));
            Assert.Equal(engGer, model.LanguagePair.Id);
        }
    }
}
