using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.TranslationEnvironment.TMPlugin;
using Xunit;

namespace RentaZo.Tests
{
    /// <summary>The TM plug-ins (052 Wordfast, 099 TAUS, 213 Ralvolor) loaded by the program and asked by its TM plug-in manager.</summary>
    public class TMPluginHostTests
    {
        private static readonly RentaZo.Common.LanguagePair EnZh = new RentaZo.Common.LanguagePair("eng", "zho-CN");

        private static void Settings(string relay, string wordfastUser, string tausUrl, string tausPassword, string ralvolorUrl, string clientId)
        {
            PluginHost.Settings("WordfastSettings.xml", PluginHost.Wordfast(relay, wordfastUser));
            PluginHost.Settings("TAUSSettings.xml", "<TAUSSettings><PluginEnabled>true</PluginEnabled><UserName>ann</UserName><Password>" + tausPassword
                + "</Password><ServiceUrl>" + tausUrl + "</ServiceUrl></TAUSSettings>");
            PluginHost.Settings("RalvolorTMPluginSettings.xml", "<RalvolorTMSettings><PluginEnabled>true</PluginEnabled><UserName>ann</UserName><ClientID>" + clientId
                + "</ClientID><Fuzzy>50</Fuzzy><ServiceUrl>" + ralvolorUrl + "</ServiceUrl></RalvolorTMSettings>");
        }

        private static WordfastRelayServer.StandInServer Relay() => new WordfastRelayServer.StandInServer(new Dictionary<string, string> { ["ann"] = "" },
            new Dictionary<string, string> { ["The red car is fast"] = "红色的车很快", ["Good morning"] = "早上好" }, new Dictionary<string, string>())
        { SourceLanguage = "EN-US", TargetLanguage = "ZH-CN" };

        private static TAUSDataService.StandInServer Taus() => new TAUSDataService.StandInServer(new Dictionary<string, string> { ["ann"] = "pw" }, new[]
        {
            new[] { "en-US", "zh-CN", "The red car is fast", "红车快", "Acme" },
            new[] { "en-US", "zh-CN", "Good morning", "早安", "Acme" },
            new[] { "en-US", "de-DE", "Good morning", "Guten Morgen", "Acme" },
        });

        private static RalvolorService.StandInServer Ralvolor() => new RalvolorService.StandInServer(new Dictionary<string, string> { ["ann"] = "c1" },
            new Dictionary<string, string> { ["The red car is slow"] = "红车慢", ["Good morning"] = "早上好" });

        // Each enabled plug-in looks the segment up at its service; the manager hands on their hits with their plug-in ids.
        [Fact]
        public void LookupGathersHitsOfEachPluginFromItsService()
        {
            PluginHost.InNewProgram(() =>
            {
                using (var relay = Relay())
                using (var taus = Taus())
                using (var ralvolor = Ralvolor())
                {
                    Settings(relay.Url, "ann", taus.Url, "pw", ralvolor.Url, "c1");
                    using (PluginHost.Start())
                    {
                        var manager = TMPluginManager.Instance;
                        Assert.Equal(new[] { "RalvolorTM", "TAUS", "WordfastTM" }, manager.Directors.Select(d => d.Director.PluginID).OrderBy(i => i));
                        var hits = manager.Lookup(EnZh, PluginHost.Segment("The red car is fast"), null, null, 60).ToDictionary(h => h.PluginID);
                        Assert.Equal("红色的车很快", hits["WordfastTM"].TargetSegment.FinalPlainText);
                        Assert.Equal(100, hits["WordfastTM"].MatchRate);
                        Assert.Equal("红车快", hits["TAUS"].TargetSegment.FinalPlainText);
                        Assert.Equal("红车慢", hits["RalvolorTM"].TargetSegment.FinalPlainText);
                        Assert.Equal(80, hits["RalvolorTM"].MatchRate); // one word of five differs
                        hits = manager.Lookup(EnZh, PluginHost.Segment("Good morning"), null, null, 60).ToDictionary(h => h.PluginID);
                        Assert.Equal(new[] { "早上好", "早安", "早上好" }, new[] { "WordfastTM", "TAUS", "RalvolorTM" }.Select(p => hits[p].TargetSegment.FinalPlainText));
                    }
                }
            });
        }

        // The concordance search goes to the plug-ins that offer it (Wordfast): its units come back as the program's entries.
        [Fact]
        public void ConcordanceFindsTheUnitsOfTheWordfastRelay()
        {
            PluginHost.InNewProgram(() =>
            {
                using (var relay = Relay())
                using (var ralvolor = Ralvolor())
                {
                    Settings(relay.Url, "ann", "http://127.0.0.1:1/api", "", ralvolor.Url, "c1");
                    using (PluginHost.Start())
                    {
                        var found = TMPluginManager.Instance.Concordance(EnZh, new[] { "red car" }, new RentaZo.CoreStructures.ConcordanceSettings(), out Exception[] errors);
                        Assert.Empty(errors);
                        Assert.Equal("红色的车很快", found.Single().ResultArr.Single().NotSearchedSegment.FinalPlainText);
                    }
                }
            });
        }

        // A wrong account at the relay and a wrong client id are refused by the services, and the manager reports the
        // plug-ins' errors with the services' words; an empty password leaves TAUS unconfigured, so it is not asked.
        [Fact]
        public void WrongAccountsAreReportedAndEmptyPasswordAsksNothing()
        {
            PluginHost.InNewProgram(() =>
            {
                using (var relay = Relay())
                using (var ralvolor = Ralvolor())
                {
                    Settings(relay.Url, "bob", "http://127.0.0.1:1/api", "", ralvolor.Url, "c2");
                    using (PluginHost.Start())
                    {
                        var errors = new List<Exception>();
                        TMPluginManager.Instance.LookupError += e => errors.Add(e);
                        Assert.Empty(TMPluginManager.Instance.Lookup(EnZh, PluginHost.Segment("Good morning"), null, null, 60));
                        Assert.Equal(2, errors.Count);
                        Assert.Contains(errors, e => e.ToString().Contains("Login refused for bob"));
                        Assert.Contains(errors, e => e.Message.Contains("unauthorized user ann"));
                    }
                }
            });
        }

        // A client id holding a character that a URL reserves ('#') reaches the service as it is stored.
        [Fact]
        public void ClientIdWithReservedCharacterIsSentWhole()
        {
            PluginHost.InNewProgram(() =>
            {
                using (var ralvolor = new RalvolorService.StandInServer(new Dictionary<string, string> { ["ann"] = "c#1" }, new Dictionary<string, string> { ["Good morning"] = "早上好" }))
                {
                    Settings("", "ann", "http://127.0.0.1:1/api", "", ralvolor.Url, "c#1");
                    using (PluginHost.Start())
                        Assert.Equal("早上好", TMPluginManager.Instance.Lookup(EnZh, PluginHost.Segment("Good morning"), null, null, 60).Single(h => h.PluginID == "RalvolorTM").TargetSegment.FinalPlainText);
                }
            });
        }
    }
}
