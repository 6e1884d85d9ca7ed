using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Bridarix.Utils.Security;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI.TBAddin;
using RentaZo.Termbase.TBAddin;
using Xunit;

namespace RentaZo.Tests
{
    /// <summary>
    /// The TaaS termbase plug-in (146) loaded by the program and asked by its termbase plug-in manager, against the term
    /// service's stand-in, which the program's "TaasClient.ApiRootUrl" setting points at.
    /// </summary>
    public class TaasPluginTests
    {
        // The options form's settings after its check of the key succeeded (saved encrypted, as the form saves them).
        private static void settings(string accessKey) => PluginHost.Settings("TaaSClientConfig.xml", DPAPIHelper.Encrypt(
            "<Settings><AccessKey>" + accessKey + "</AccessKey><SupportedLanguages><Language><Code>en</Code><Name>English</Name></Language>"
            + "<Language><Code>de</Code><Name>German</Name></Language></SupportedLanguages><IsLoginOk>true</IsLoginOk></Settings>", DPAPIHelper.Store.LOCAL_MACHINE));

        private static List<TerminologyHit> lookup(string text, List<Exception> errors)
        {
            var hits = new List<TerminologyHit>();
            TBAddinManager.HitsReadyDelegate ready = (found, id) => { hits.Clear(); hits.AddRange(found); };
            TBAddinManager.Instance.HitsReady += ready;
            TBAddinManager.Instance.LookupError += errors.Add;
            TBAddinManager.Instance.Lookup(new RentaZo.Common.LanguagePair("eng", "ger"), PluginHost.Segment(text), 1);
            TBAddinManager.Instance.HitsReady -= ready;
            TBAddinManager.Instance.LookupError -= errors.Add;
            return hits.Where(h => h.PluginID == "TaaS").ToList();
        }

        // A project that looks up every kind of collection and adds new terms to the user's private collection.
        private static void project()
        {
            var taas = ProjectLevelTaasSettings.CreateDefault();
            taas.NewTermTargetCollectionId = "1";
            TaasProjectLevelManager.Instance.SetSettings(taas);
        }

        // The terms the user adds go to the service, and a segment's lookup finds them where they stand.
        [Fact]
        public void FindsTheTermsAddedToTheService()
        {
            using (var server = new TaasService.StandInServer(new[] { "key-1" }, "en", "de"))
                inProgram(server.Url, () =>
                {
                    settings("key-1");
                    using (PluginHost.Start())
                    {
                        project();
                        TBAddinManager.Instance.AddTermToTaas("car", "Auto", "eng", "ger").Wait();
                        TBAddinManager.Instance.AddTermToTaas("morning", "Morgen", "eng", "ger").Wait();
                        var errors = new List<Exception>();
                        Assert.Equal(new[] { "car>Auto@8" }, lookup("The red car", errors).Select(t => t.SourceTerm.FinalPlainText + ">" + t.TargetTerm.FinalPlainText + "@" + t.StartPosInSegment.Value));
                        Assert.Equal("Morgen", Assert.Single(lookup("Good Morning", errors)).TargetTerm.FinalPlainText);
                        Assert.Empty(errors);
                    }
                });
        }

        // A key the service refuses: the lookup fails, and the service's answer reaches the manager's error event.
        [Fact]
        public void RefusedKeyIsReported()
        {
            using (var server = new TaasService.StandInServer(new[] { "key-1" }, "en", "de"))
                inProgram(server.Url, () =>
                {
                    settings("key-2");
                    using (PluginHost.Start())
                    {
                        project();
                        var errors = new List<Exception>();
                        Assert.Empty(lookup("The red car", errors));
                        Assert.Contains("401", Assert.Single(errors).Message);
                    }
                });
        }

        /// <summary>
        /// <see cref="PluginHost.InNewProgram"/> from a domain whose configuration (the test run's) holds the setting of the
        /// service's address (the program reads it from its configuration file).
        /// </summary>
        private static void inProgram(string apiRoot, CrossAppDomainDelegate test)
        {
            var setup = AppDomain.CurrentDomain.SetupInformation;
            XDocument config = XDocument.Load(setup.ConfigurationFile);
            var appSettings = new XElement("appSettings", new XElement("add", new XAttribute("key", "TaasClient.ApiRootUrl"), new XAttribute("value", apiRoot)));
            if (config.Root.Element("configSections") != null)
                config.Root.Element("configSections").AddAfterSelf(appSettings);
            else
                config.Root.AddFirst(appSettings);
            setup.ConfigurationFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".config");
            config.Save(setup.ConfigurationFile);
            var domain = AppDomain.CreateDomain("taas", null, setup);
            try
            {
                domain.DoCallBack(new InProgram { Test = test }.Run);
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(setup.ConfigurationFile);
            }
        }

        [Serializable]
        private class InProgram
        {
            public CrossAppDomainDelegate Test;
            public void Run() => PluginHost.InNewProgram(Test);
        }
    }
}
