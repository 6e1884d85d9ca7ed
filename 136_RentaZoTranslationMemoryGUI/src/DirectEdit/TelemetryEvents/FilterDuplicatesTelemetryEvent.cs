/*
 * Shared base for duplicate-filter telemetry events. Subclasses supply only EventName. The base
 * holds eleven string settings and reports all of them through OptionalProperties, each under a
 * key equal to its property name.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.TranslationMemory.GUI.DirectEdit.TelemetryEvents
{
    internal abstract class FilterDuplicatesTelemetryEvent : ITelemetryEvent
    {
        /// <summary>
        /// Abstract, so each concrete event fixes its own name while reusing the same settings.
        /// </summary>
        public abstract string EventName { get; }

        /// <summary>
        /// Each setting is a plain string, so it is reported in whatever form the caller gives it.
        /// </summary>
        public string FilterFor { get; set; }

        public string TagStrictness { get; set; }

        public string CaseSensitive { get; set; }

        public string IgnorePunctuation { get; set; }

        public string IgnoreWhitespace { get; set; }

        public string SameContext { get; set; }

        public string EntryPriorityOrder { get; set; }

        public string PreferNoRole { get; set; }

        public string EliminationStrategy { get; set; }

        public string ModifDateStrategy { get; set; }

        public string MetadataStrategy { get; set; }

        public IReadOnlyDictionary<string, string> OptionalProperties
        {
            get
            {
                // Built anew on every read, so values set after construction are included. Unset
                // settings still appear as keys with null values. Adding a setting needs both a
                // new property and a new entry here, or it will not be reported.
                return new Dictionary<string, string>() {
                    { "FilterFor", this.FilterFor },
                    { "TagStrictness", this.TagStrictness },
                    { "CaseSensitive", this.CaseSensitive },
                    { "IgnorePunctuation", this.IgnorePunctuation },
                    { "IgnoreWhitespace", this.IgnoreWhitespace },
                    { "SameContext", this.SameContext },
                    { "EntryPriorityOrder", this.EntryPriorityOrder },
                    { "PreferNoRole", this.PreferNoRole },
                    { "EliminationStrategy", this.EliminationStrategy },
                    { "ModifDateStrategy", this.ModifDateStrategy },
                    { "MetadataStrategy", this.MetadataStrategy }
                };
            }
        }
    }
}
