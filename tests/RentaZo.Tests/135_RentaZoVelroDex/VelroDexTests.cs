using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.MT;
using RentaZo.TranslationEnvironment.MT.Common;
using RentaZo.TranslationEnvironment.MT.Managers.Local;
using Xunit;

namespace RentaZo.Tests
{
    public class VelroDexTests
    {
        // The program's MT manager (210's ClientMTManager on its registry) with the plug-in's stored settings: the segments go
        // to the server URL of the settings, in the settings' domain; a wrong password is refused by the service, whose reason
        // reaches the host.
        [Fact]
        public void TranslatesInDomainAndReportsRefusedAccount()
        {
            PluginHost.InNewProgram(() =>
            {
                using (var service = new LorvalorService.StandInServer(new Dictionary<string, string> { ["ann"] = "pw" }, new[] { new[] { "general", "General", "en", "de" } }))
                using (PluginHost.Start())
                {
                    Func<string, Tuple<string[], Exception[]>> lookup = password =>
                    {
                        var pair = new RentaZo.Common.LanguagePair("eng", "ger");
                        var manager = new ClientMTManager(ClientMTRegistry.Instance);
                        manager.Setup(pair, new MTSettingsData { PreTranslationPluginId = "VelroDex", MTSettings = { new MTSettingsData.MTSetting { PluginId = "VelroDex",
                            PluginSettings = new MTSettingsData.PluginSettings {
                                GeneralSettings = "<VelroDexOptionsGeneral><Username>ann</Username><ServerUrl>" + service.Url + "</ServerUrl><DomainName>general</DomainName>"
                                    + "<DomainDescription>General</DomainDescription><SourceLanguage>en</SourceLanguage><TargetLanguage>de</TargetLanguage></VelroDexOptionsGeneral>",
                                SecureSettings = "<VelroDexOptionsSecure><Password>" + password + "</Password></VelroDexOptionsSecure>" } } } }, null);
                        var hits = manager.Lookup(new MTLookupOptions(pair, new[] { "Hello world", "Good morning" }.Select(s => SegmentBuilder.CreateFromString(s)).ToArray(), "VelroDex"), out Exception[] errors);
                        return Tuple.Create(hits?.Select(h => h?.GetText2.FinalView.PlainText).ToArray(), errors ?? new Exception[0]);
                    };
                    var run = lookup("pw");
                    Assert.Equal(new[] { "[de] Hello world", "[de] Good morning" }, run.Item1);
                    Assert.Empty(run.Item2);
                    run = lookup("wrong");
                    Assert.True(run.Item1 == null || run.Item1.All(t => t == null));
                    Assert.Contains(run.Item2, e => (e.Message + e.InnerException?.Message).Contains("Invalid user name or password"));
                }
            });
        }

        // A bold run followed by an italic one: each keeps its formatting in the translation.
        [Fact]
        public void KeepsBoldThenItalicFormatting()
        {
            PluginHost.InNewProgram(() =>
            {
                using (var service = new LorvalorService.StandInServer(new Dictionary<string, string> { ["ann"] = "pw" }, new[] { new[] { "general", "General", "en", "de" } }))
                using (PluginHost.Start())
                {
                    var pair = new RentaZo.Common.LanguagePair("eng", "ger");
                    var manager = new ClientMTManager(ClientMTRegistry.Instance);
                    manager.Setup(pair, new MTSettingsData { PreTranslationPluginId = "VelroDex", MTSettings = { new MTSettingsData.MTSetting { PluginId = "VelroDex",
                        PluginSettings = new MTSettingsData.PluginSettings {
                            GeneralSettings = "<VelroDexOptionsGeneral><Username>ann</Username><ServerUrl>" + service.Url + "</ServerUrl><DomainName>general</DomainName>"
                                + "<DomainDescription>General</DomainDescription><SourceLanguage>en</SourceLanguage><TargetLanguage>de</TargetLanguage></VelroDexOptionsGeneral>",
                            SecureSettings = "<VelroDexOptionsSecure><Password>pw</Password></VelroDexOptionsSecure>" } } } }, null);
                    var sb = new SegmentBuilder();
                    sb.AppendString("Hello ", true, false, false, false, false);
                    sb.AppendString("world", false, true, false, false, false);
                    var hits = manager.Lookup(new MTLookupOptions(pair, new[] { sb.ToSegment() }, "VelroDex"), out Exception[] errors);
                    Assert.True(errors == null || errors.Length == 0);
                    var text = hits.Single().GetText2.FinalView;
                    Assert.Equal("[de] Hello world", text.PlainText);
                    Assert.True(text.Text.ElementAt(5).IsFmtBold && !text.Text.ElementAt(5).IsFmtItalic);
                    Assert.True(text.Text.ElementAt(11).IsFmtItalic && !text.Text.ElementAt(11).IsFmtBold);
                }
            });
        }
    }
}
