/*
 * Telemetry event named TMEditor.FilterWindow.OKClicked that carries fourteen string settings from
 * the filter window. All of them are reported through OptionalProperties, each under a key equal
 * to its property name.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.TranslationMemory.GUI.DirectEdit.TelemetryEvents
{
    internal class TMEditorFilterWindowOKClickedEvent : ITelemetryEvent
    {
        public string EventName
        {
            get { return "TMEditor.FilterWindow.OKClicked"; }
        }

        /// <summary>
        /// Every setting is a plain string, so dates, lists and masks are reported in whatever text
        /// form the caller sets.
        /// </summary>
        public string SourceWords { get; set; }

        public string TargetWords { get; set; }

        public string ModifiedAfter { get; set; }

        public string ModifiedBefore { get; set; }

        public string Authors { get; set; }

        public string Modifiers { get; set; }

        public string Domain { get; set; }

        public string Subject { get; set; }

        public string ClientID { get; set; }

        public string ProjectID { get; set; }

        public string SortDimension { get; set; }

        public string SortOrder { get; set; }

        public string RoleFilterMask { get; set; }

        public string Tags { get; set; }

        public IReadOnlyDictionary<string, string> OptionalProperties
        {
            get
            {
                // Rebuilt on each read with all fourteen keys, and unset settings map to null. A
                // new setting needs both a property and an entry here before it is reported. The
                // comma after the last entry is allowed in a C# collection initializer.
                return new Dictionary<string, string>()
                {
                    { "SourceWords", this.SourceWords },
                    { "TargetWords", this.TargetWords },
                    { "ModifiedAfter", this.ModifiedAfter },
                    { "ModifiedBefore", this.ModifiedBefore },
                    { "Authors", this.Authors },
                    { "Modifiers", this.Modifiers },
                    { "Domain", this.Domain },
                    { "Subject", this.Subject },
                    { "ClientID", this.ClientID },
                    { "ProjectID", this.ProjectID },
                    { "SortDimension", this.SortDimension },
                    { "SortOrder", this.SortOrder },
                    { "RoleFilterMask", this.RoleFilterMask },
                    { "Tags", this.Tags },
                };
            }
        }
    }
}
