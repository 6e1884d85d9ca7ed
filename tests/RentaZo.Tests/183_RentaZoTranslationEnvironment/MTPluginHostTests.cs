using System;
using System.Collections.Generic;
using System.Drawing;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.MTInterfaces;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;
using RentaZo.TranslationEnvironment.MT;
using RentaZo.TranslationEnvironment.MT.Common;
using Xunit;
using AddinSegment = RentaZo.Addins.Common.DataStructures.Segment;

namespace RentaZo.Tests
{
    public class MTPluginHostTests
    {
        // The MT host sets a language pair up with the MT settings' plug-in (asked whether it supports the pair), opens
        // an engine, and a lookup goes through the plug-in's session: the hit carries its translation and its name.
        [Fact]
        public void LookupGoesThroughThePlugin()
        {
            var host = new Host();
            var pair = new LanguagePair("eng", "ger");
            host.Setup(pair, new MTSettingsData { PreTranslationPluginId = "fake",
                MTSettings = { new MTSettingsData.MTSetting { PluginId = "fake", PluginSettings = new MTSettingsData.PluginSettings() } } }, null);
            var hits = host.Lookup(new MTLookupOptions(pair, new[] { SegmentBuilder.CreateFromString("Hello") }, null), out var errors);
            Assert.Empty(errors);
            Assert.Equal("Hallo", Assert.Single(hits).GetText2.FinalView.PlainText);
            Assert.Equal("Fake MT", hits[0].PluginName);
        }

        class Host : MTManagerBase
        {
            public Host() : base(new FakeMT()) { }
            protected override MTSettingsData GetMTSettingsData(Guid resourceGuid) => null;
        }

        class FakeMT : IMTPlugin, IMTEngine, ISession, IMTRegistry
        {
            public IEnumerable<IMTPlugin> GetPlugins(Func<IMTPlugin, bool> predicate = null) => new[] { this };
            public IEnvironment GetMTEnvironment() => null;
            Image IMTRegistry.GetPluginIcon(string pluginId) => null;
            public bool SupportsStoringTranslation => false; public string PluginID => "fake"; public string FriendlyName => "Fake MT";
            public bool IsActivated => true; public bool InteractiveLookupSupported => true; public bool BatchLookupSupported => true;
            public Image Icon => null; public string CopyrightText => ""; public bool SupportFuzzyForwarding => false;
            public void SetEnvironment(IEnvironment env) { }
            public bool IsLanguagePairSupported(string src, string trg) => src == "eng" && trg == "ger";
            public bool IsLanguagePairSupported(LanguagePairSupportedParams args) => IsLanguagePairSupported(args.SourceLangCode, args.TargetLangCode);
            public IMTEngine CreateEngine(CreateEngineParams args) => this;
            public PluginSettings ShowOptionsForm(object parentForm, PluginSettings settings, Func<string, string, object> customControlFactory) => settings;
            public IPluginSettingsMigrator TryGetSettingsMigrator() => null;
            public bool HasCapability(string what) => false;
            public IMTPlugin Plugin => this; public bool SupportsFuzzyCorrection => false; public Image SmallIcon => null;
            public void SetProperty(string key, string value) { }
            public ISession CreateLookupSession() => this;
            public ISessionForStoringTranslations CreateStoreTranslationSession() => null;
            public IRichSession CreateRichLookupSession() => null;
            public int MaxDegreeOfParallelism => 1; public void SetCustomMaxDegreeOfParallelism(int value) { }
            public TranslationResult TranslateCorrectSegment(AddinSegment segm, AddinSegment tmSource, AddinSegment tmTarget) =>
                new TranslationResult { Translation = SegmentConverter.Convert(SegmentBuilder.CreateFromString(segm.PlainText == "Hello" ? "Hallo" : "?")) };
            public TranslationResult[] TranslateCorrectSegment(AddinSegment[] segs, AddinSegment[] tmSources, AddinSegment[] tmTargets) =>
                Array.ConvertAll(segs, s => TranslateCorrectSegment(s, null, null));
            public void Dispose() { }
        }
    }
}
