/*
 * Sends a monthly usage snapshot once per application run, shortly after startup, on a one-shot
 * timer. When the timer fires, the handler checks whether 30 days have passed since the stored
 * send time. It then fills one general measurement from the Antidote, terminology and
 * regex-assistant collectors and tracks it, and after that tracks one event per distinct MT plugin
 * ID. Finally it stores the new send time, saves the user data and stops the timer. The stored
 * send time is both the monthly gate and the lower bound for the projects that are counted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Bridarix.Utils;
using RentaZo.Addins.Common.Framework;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.CommonControls.RegexAssistant.Models;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Project.Telemetry;
using RentaZo.Project.Logic.Telemetry;
using RentaZo.Termbase.TBAddin;
using RentaZo.Translation.Antidote;
using RentaZo.TranslationEnvironment.MT;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.Project.LogicAndData
{
    public class MonthlyClientTelemetryDataCollector
    {
        private static System.Timers.Timer timer;
        /// <summary>
        /// Resolved anew on each access, so the null-conditional calls simply skip tracking when no
        /// logger is registered in the container.
        /// </summary>
        public static IRentazoTelemetryLogger TelemetryLogger => MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();

        public static void Start()
        {
            timer = new System.Timers.Timer();
            // With AutoReset off, Elapsed fires once, so an early return from the 30-day check
            // means no collection happens again during this run.
            timer.AutoReset = false;
            // Random.Next excludes its upper bound, giving a 10 to 29 second delay, for example 17
            // seconds becomes 17000 ms.
            timer.Interval = TimeSpan.FromSeconds(new Random().Next(10, 30)).TotalMilliseconds;
            timer.Elapsed += CollectData;
            timer.Start();
        }

        public static void Stop()
        {
            // Guards against Stop being called before Start has created the timer.
            if (timer != null)
            {
                timer.Stop();
                timer.Dispose();
            }
        }

        private static void CollectData(object sender, ElapsedEventArgs e)
        {
            // If the last send was 29 days ago, adding 30 days lands one day in the future and the
            // method returns, while at exactly 30 days the sum equals now and collection proceeds.
            if (UserApplicationData.Instance.MonthlyTelemetryDataSentAt.AddDays(30) > DateTime.UtcNow)
            {
                return;
            }

            try
            {
                var generalMonthlyMeasurement = new GeneralMonthlyMeasurement();

                CollectAntidoteTelemetryData(generalMonthlyMeasurement);
                CollectTerminologyTelemetryData(generalMonthlyMeasurement);
                CollectRegexAssistantTelemetryData(generalMonthlyMeasurement);

                // The general event is tracked before the MT events, so an exception in the MT
                // step skips the timestamp update and the general event is sent again on a later
                // run.
                TelemetryLogger?.TrackEvent(generalMonthlyMeasurement);

                CollectMTTelemetryData();

                // Saving here also moves the creation-date cutoff that the Antidote counts use
                // next time.
                UserApplicationData.Instance.MonthlyTelemetryDataSentAt = DateTime.UtcNow;
                UserApplicationData.Instance.saveUserAppData();

                // Reached only on success, and in the catch path the one-shot timer will not fire
                // again anyway.
                Stop();
            }
            catch (Exception ex) 
            {
                Log.WriteError("An error occurred during collecting the monthly telemetry data.", ex, nameof(MonthlyClientTelemetryDataCollector));
            }
        }

        private static void CollectAntidoteTelemetryData(GeneralMonthlyMeasurement measurement) 
        {
            // Where is deferred, so each Count below re-runs the filter, and a project targeting
            // both English and French is counted in both totals.
            var relevantProjects = ProjectRegisty.projectList
                .Where(p => p.CoreInfo.CreationDate > UserApplicationData.Instance.MonthlyTelemetryDataSentAt &&
                    p.CoreInfo.TargetLanguages.Any(l => l.MajorLang == "eng" || l.MajorLang == "fre"));
                
            measurement.AntidoteInstalled = AntidoteHelper.AntidoteIsInstalled.Value.ToString();
            measurement.ProjectsCreatedWithEnglishTargetLang = relevantProjects.Count(p => p.CoreInfo.TargetLanguages.Any(l => l.MajorLang == "eng")).ToString();
            measurement.ProjectsCreatedWithFrenchTargetLang = relevantProjects.Count(p => p.CoreInfo.TargetLanguages.Any(l => l.MajorLang == "fre")).ToString();
            measurement.CheckGrammarAsYouType = UserApplicationData.Instance.CheckGrammarAsYouType.ToString();
            measurement.CheckGrammarWithSpelling = UserApplicationData.Instance.CheckGrammarWithSpelling.ToString();
        }

        private static void CollectTerminologyTelemetryData(GeneralMonthlyMeasurement measurement)
        {
            // With grid lookup off, TerminologyPlugins is left at whatever the measurement's
            // default is.
            if (!LookupSettings.Instance.TBAddinGridLookup) 
            {
                return;
            }

            // The cast to IModuleEx throws for a director that lacks that interface, and that
            // exception ends the whole collection through the catch in CollectData.
            measurement.TerminologyPlugins = TBAddinManager.Instance.Directors
                .Where(d => d.Enabled && ((IModuleEx)d.Director).PluginConfigured)
                .Select(d => d.Director.PluginID)
                .ToArray();
        }

        private static void CollectRegexAssistantTelemetryData(GeneralMonthlyMeasurement measurement) 
        {
            var regexLibrary = new RegexLibrary();
            regexLibrary.Load();

            int customRegexCount = 0;
            List<string> labels = new List<string>();

            // A null custom list reports zero regexes and zero labels.
            if (regexLibrary.CustomLibraryItemsSortedByName != null)
            {
                customRegexCount = regexLibrary.CustomLibraryItemsSortedByName.Count;

                foreach (var regexLibraryItem in regexLibrary.CustomLibraryItemsSortedByName)
                {
                    foreach (var label in regexLibraryItem.Labels)
                    {
                        // Counts distinct label values across all custom items, so items labelled
                        // {a, b} and {b} give a label count of 2.
                        if (!labels.Contains(label.Value))
                        {
                            labels.Add(label.Value);
                        }
                    }
                }
            }

            measurement.RegexAssistantCustomRegexCount = customRegexCount.ToString();
            measurement.RegexAssistantCustomLabelCount = labels.Count.ToString();
        }

        private static void CollectMTTelemetryData() 
        {
            // Each resource is opened, read and closed in turn, and Distinct reports a plugin used
            // in several resources once, so two resources both listing plugin X produce one event.
            ResourceManager.Instance.ListResources("MTSettings")
                .SelectMany(info =>
                {
                    try
                    {
                        ResourceManager.Instance.ResourceDataManager.OpenResourceForReadAll("MTSettings", info);
                        MTSettingsData mtSettingsData = (MTSettingsData)ResourceManager.Instance.GetData("MTSettings", info.Guid);
                        return mtSettingsData.MTSettings.Select(setting => setting.PluginId);
                    }
                    finally
                    {
                        // The finally block closes the resource even when GetData or the cast
                        // throws.
                        ResourceManager.Instance.ResourceDataManager.CloseResource(info.Guid, null);
                    }
                })
                .Distinct()
                .ToList()
                .ForEach(provider =>
                {
                    TelemetryLogger?.TrackEvent(new MonthlyMachineTranslationMeasurementEvent() { EnabledPluginId = provider });
                });
        }
    }
}
