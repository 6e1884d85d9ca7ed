using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Networking.Client.CustomerPortal;
using RentaZo.Networking.Common.CustomerPortal;
using Xunit;
using PortalLanguageConfig = RentaZo.Networking.Common.CustomerPortal.CustomerPortalLanguageConfig;

namespace RentaZo.Tests
{
    public class CustomerPortalLanguagesTests
    {
        private class Page : ICustomerPortalPage
        {
            public string ServerURL => "srv";
            public int Changes;
            public void ConfigChanged() => Changes++;
        }

        [Fact]
        public void TickedTargetLanguage_IsAddedToExplicitPairs_ButNotAsTargetOfItself()
        {
            ProgramStart.Resources();
            // English offers only German; French offers every target.
            var pairs = new Dictionary<string, List<string>> { { "eng", new List<string> { "ger" } }, { "fre", null } };
            var stored = new CustomerPortalConfig(TimeSpan.Zero, TimeSpan.Zero, "", new PortalLanguageConfig(pairs, new List<string> { "ger" }), new CustomerPortalSignupConfig());
            var config = new CustomerPortalConfigViewModel("srv", new List<string>(), new List<string>(), stored);
            var page = new Page();

            using (var tab = new CustomerPortalLanguagesTab())
            {
                tab.SetParentAndConfig(page, config);
                var targets = (CheckedListBox)tab.Controls.Find("clbTargetLanguages", true).Single();
                // The admin ticks English and Italian as targets.
                foreach (var code in new[] { "eng", "ita" })
                {
                    int index = Enumerable.Range(0, targets.Items.Count).Single(i => (string)targets.Items[i].GetType().GetProperty("Code").GetValue(targets.Items[i]) == code);
                    targets.SetItemChecked(index, true);
                }
            }

            Assert.Equal(2, page.Changes);
            var saved = config.ToDto().LanguageConfig;
            Assert.Equal(new[] { "eng", "ger", "ita" }, saved.SupportedTargetLanguages.OrderBy(c => c));
            Assert.Equal(new[] { "ger", "ita" }, saved.SupportedLanguagePairs.Single(p => p.SourceLanguage == "eng").TargetLanguages.OrderBy(c => c));
            Assert.Null(saved.SupportedLanguagePairs.Single(p => p.SourceLanguage == "fre").TargetLanguages);
            Assert.Equal(new[] { "ger", "ita" }, config.LanguageConfig.GetSupportedTargetLanguagesForSourceLanguage("eng").OrderBy(c => c));
        }
    }
}
