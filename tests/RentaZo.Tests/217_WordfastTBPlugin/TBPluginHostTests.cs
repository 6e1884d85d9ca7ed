using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.TBAddin;
using Xunit;

namespace RentaZo.Tests
{
    /// <summary>The termbase plug-ins (217 Wordfast, 197 EuroTermBank) loaded by the program and asked by its termbase plug-in manager.</summary>
    public class TBPluginHostTests
    {
        private static List<TerminologyHit> Lookup(string text, List<Exception> errors)
        {
            var hits = new List<TerminologyHit>();
            TBAddinManager.HitsReadyDelegate ready = (found, id) => { hits.Clear(); hits.AddRange(found); };
            TBAddinManager.Instance.HitsReady += ready;
            TBAddinManager.Instance.LookupError += errors.Add;
            TBAddinManager.Instance.Lookup(new RentaZo.Common.LanguagePair("eng", "ger"), PluginHost.Segment(text), 1);
            TBAddinManager.Instance.HitsReady -= ready;
            TBAddinManager.Instance.LookupError -= errors.Add;
            return hits;
        }

        // The relay's glossary terms are placed where they stand as whole words in the segment (a term found only inside a
        // word is dropped); EuroTermBank, with no stored serial, asks its term bank nothing and finds nothing.
        [Fact]
        public void GlossaryTermsArePlacedAndTermBankRefusesWithoutSerial()
        {
            PluginHost.InNewProgram(() =>
            {
                using (var relay = new WordfastRelayServer.StandInServer(new Dictionary<string, string> { ["ann"] = "" }, new Dictionary<string, string>(),
                    new Dictionary<string, string> { ["car"] = "Auto", ["red"] = "rot", ["re"] = "XX", ["morning"] = "Morgen" }))
                {
                    PluginHost.Settings("WordfastSettings.xml", PluginHost.Wordfast(relay.Url, "ann"));
                    using (PluginHost.Start())
                    {
                        Assert.Equal(new[] { "EuroTermBank", "TaaS", "WordfastTBPlugin" }, TBAddinManager.Instance.Directors.Select(d => d.Director.PluginID).OrderBy(i => i));
                        var errors = new List<Exception>();
                        var terms = Lookup("The red car", errors).OrderBy(t => t.StartPosInSegment.Value).ToList();
                        Assert.Equal(new[] { "rot@4", "Auto@8" }, terms.Select(t => t.TargetTerm.FinalPlainText + "@" + t.StartPosInSegment.Value));
                        Assert.All(terms, t => Assert.Equal("WordfastTBPlugin", t.PluginID));
                        Assert.Equal("Morgen", Assert.Single(Lookup("Good morning", errors)).TargetTerm.FinalPlainText);
                        Assert.Empty(errors);
                    }
                }
            });
        }

        // A profile with no relay address: the lookup fails, and the plug-in's error reaches the manager's error event.
        [Fact]
        public void EmptyRelayAddressIsReported()
        {
            PluginHost.InNewProgram(() =>
            {
                PluginHost.Settings("WordfastSettings.xml", PluginHost.Wordfast("", "ann"));
                using (PluginHost.Start())
                {
                    var errors = new List<Exception>();
                    Assert.Empty(Lookup("The red car", errors));
                    Assert.Contains("TB lookup error", Assert.Single(errors).Message);
                }
            });
        }

        // A glossary line with an empty term is passed over, and the lookup still places the other terms.
        [Fact]
        public void EmptyGlossaryTermIsPassedOver()
        {
            PluginHost.InNewProgram(() =>
            {
                using (var relay = new WordfastRelayServer.StandInServer(new Dictionary<string, string> { ["ann"] = "" }, new Dictionary<string, string>(),
                    new Dictionary<string, string> { [""] = "leer", ["car"] = "Auto" }))
                {
                    PluginHost.Settings("WordfastSettings.xml", PluginHost.Wordfast(relay.Url, "ann"));
                    using (PluginHost.Start())
                    {
                        var lookup = System.Threading.Tasks.Task.Run(() => Lookup("The car", new List<Exception>()));
                        for (int i = 0; i < 600 && !lookup.Wait(100); i++)
                            System.Windows.Forms.Application.DoEvents(); // the window's thread goes on handling its messages while the lookup runs
                        Assert.True(lookup.IsCompleted, "the lookup does not end");
                        Assert.Equal("Auto", Assert.Single(lookup.Result).TargetTerm.FinalPlainText);
                    }
                }
            });
        }
    }
}
