/*
 * Telemetry event recording that machine translation settings were added. Callers fill the string
 * properties, and OptionalProperties packages them with a fixed measurement type into a dictionary
 * keyed by property name, reported under the constant EventName.
 */
using System.Collections.Generic;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.TranslationEnvironment.MT
{
     public class AddMachineTranslationSettingsEvent : ITelemetryEvent
    {
         public string EventName => "MachineTranslation.MachineTranslationSettings.Added";

         /// <summary>
         /// All properties are strings, so flags such as ProjectIsLocal and
         /// MachineTranslationSettingsIsLocal are carried as text rather than bool.
         /// </summary>
         public string ProjectIsLocal { get; set; }
    
         public string MachineTranslationSettingsIsLocal { get; set; }

         public string PluginId { get; set; }

         public string ResourceIdHash { get; set; }

         public string PreTranslationPluginId { get; set; }

         public string LookupMode { get; set; }

         public string MatchPatchPluginId { get; set; }

         public string AdaptivePluginId { get; set; }

         public string ProjectIdHash { get; set; }

        /// <summary>
        /// A fresh dictionary is built on each read, so it reflects the property values at the
        /// moment it is read. Every key is always present, and unset properties appear with null
        /// values rather than being omitted.
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties =>  new Dictionary<string, string>
        {
            ["MeasurementType"] = "machinetranslation.addmachinetranslationsettings",
            ["ProjectIsLocal"] = ProjectIsLocal,
            ["MachineTranslationSettingsIsLocal"] = MachineTranslationSettingsIsLocal,
            ["PluginId"] = PluginId,
            ["ResourceIdHash"] = ResourceIdHash,
            ["PreTranslationPluginId"] = PreTranslationPluginId,
            ["LookupMode"] = LookupMode,
            ["MatchPatchPluginId"] = MatchPatchPluginId,
            ["AdaptivePluginId"] = AdaptivePluginId,
            ["ProjectIdHash"] = ProjectIdHash
        };
    }
}
