using System;
using System.Collections;
using Xunit;

namespace RentaZo.Tests
{
    public class PseudoMTTranslateTests
    {
        // The plug-in's stored settings, made by its own settings classes (with the built-in configuration as the fallback).
        static string Settings(bool fallback, Action<object> change = null)
        {
            Type settingsType = MTPluginRun.PluginType("RentaZo.PseudoMT", "RentaZo.PseudoMT.PseudoMTSettings");
            object general = settingsType.GetField("GeneralSettings").GetValue(System.Activator.CreateInstance(settingsType,
                System.Activator.CreateInstance(MTPluginRun.PluginType("RentaZo.PseudoMT", "RentaZo.PseudoMT.PseudoMTSettingsGeneral"))));
            object first = ((IList)general.GetType().GetField("Configurations").GetValue(general))[0];
            change?.Invoke(first);
            if (fallback) general.GetType().GetProperty("FallbackConfigurationName").SetValue(general, first.GetType().GetField("Name").GetValue(first));
            object serialized = settingsType.GetMethod("GetSerializedSettings").Invoke(System.Activator.CreateInstance(settingsType, general), null);
            return (string)serialized.GetType().GetField("GeneralSettings").GetValue(serialized);
        }

        // Loaded from the Addins folder by the module manager and run through the program's MT manager: with the built-in
        // configuration as the fallback, letters are swapped and each segment is marked # ... $. The mistake: settings with
        // no fallback configuration, where the plug-in supports no pair and the host sets no engine up (no hit, no error).
        [Fact]
        public void PluginTranslatesThroughTheHost()
        {
            var run = new MTPluginRun { PluginId = "PseudoMT", GeneralSettings = Settings(true), Segments = new[] { "Hello world", "Good bye" } }.Run();
            Assert.Empty(run.Errors);
            Assert.All(run.Translations, t => Assert.Matches("^#.*\\$$", t));
            Assert.DoesNotContain("Hello", run.Translations[0]);

            run = new MTPluginRun { PluginId = "PseudoMT", GeneralSettings = Settings(false), Segments = new[] { "Hello world", "Good bye" } }.Run();
            Assert.Equal(new string[2], run.Translations);
            Assert.Empty(run.Errors);
        }

        // A copy of the built-in configuration in per-word length mode with its 1-10 letter rule turned off: the five-letter
        // words fall under no enabled rule and are kept as they are, each with the gap before it.
        [Fact]
        public void WordsUnderNoLengthRuleAreKept()
        {
            string settings = Settings(true, config =>
            {
                config.GetType().GetField("Name").SetValue(config, "Words");
                config.GetType().GetField("ReadOnly").SetValue(config, false);
                object lengthChanger = config.GetType().GetField("LengthChangerSetting").GetValue(config);
                lengthChanger.GetType().GetField("ChangeSegmentLength").SetValue(lengthChanger, false);
                object rule = ((IList)config.GetType().GetField("WordLengthChangerConfigs").GetValue(config))[0];
                rule.GetType().GetField("IsEnabled").SetValue(rule, false);
            });
            var run = new MTPluginRun { PluginId = "PseudoMT", GeneralSettings = settings, Segments = new[] { "Hello world" } }.Run();
            Assert.Empty(run.Errors);
            Assert.Matches("^#\\S{5} \\S{5}\\$$", run.Translations[0]);
        }
    }
}
