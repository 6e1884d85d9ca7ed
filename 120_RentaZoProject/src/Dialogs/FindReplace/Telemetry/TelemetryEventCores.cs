/*
 * Telemetry event types for the find and replace dialog, each giving a fixed event name and a
 * dictionary of optional properties. The base classes differ in what goes into that dictionary:
 * nothing but the last opened mode name, find options only, replace options only, or both
 * together. Every variant sets its mode name key, and each variant except the plain one also sets
 * the replace formatted flag, overwriting any same-named key that came from the option payloads.
 */
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls;
using RentaZo.Project.Dialogs.FindReplace.Helpers;
using RentaZo.Project.LogicAndData;
using System.Collections.Generic;

namespace RentaZo.Project.Dialogs.FindReplace.Telemetry
{
    public class ClearHighlightsClickedEvent : TMEditorFindAndReplaceEvent
    {
        public override string EventName { get => "TMEditor.FindAndReplace.ClearHighlightsClicked"; }
    }

    public class FindNextClickedEvent : TelemetryEventWithFindOptions
    {
        public override string EventName { get => "TMEditor.FindAndReplace.FindNextClicked"; }
    }

    public class HelpClickedEvent : TMEditorFindAndReplaceEvent
    {
        public override string EventName { get => "TMEditor.FindAndReplace.HelpClicked"; }
    }

    public class HighlightAllClickedEvent : TelemetryEventWithFindOptions
    {
        public override string EventName { get => "TMEditor.FindAndReplace.HighlightAllClicked"; }
    }

    public class MarkAllClickedEvent : TelemetryEventFindReplace
    {
        public override string EventName { get => "TMEditor.FindAndReplace.MarkAllClicked"; }
    }

    public class ReplaceAllClickedEvent : TelemetryEventFindReplace
    {
        public override string EventName { get => "TMEditor.FindAndReplace.ReplaceAllClicked"; }
    }

    public class TelemetryEventReplaceAndGoToNextClickedEvent : TelemetryEventFindReplace
    {
        public override string EventName { get => "TMEditor.FindAndReplace.ReplaceAndGoToNextClicked"; }
    }

    /// <summary>
    /// The replace payload is the base dictionary; when the payload is null a new empty one is
    /// used, and the two extra keys are then set on it.
    /// </summary>
    internal class ReplaceThisClickedEvent : ITelemetryEventWithReplaceFormattedEnabled,ITelemetryEventWithLastOpenedModeName
    {
        public string EventName { get => "TMEditor.FindAndReplace.ReplaceThisClicked"; }

        public ReplaceOptions ReplaceOptions { get; set; }

        public IReadOnlyDictionary<string, string> OptionalProperties
        {
            get
            {
                var rop = ReplaceOptions.ToTelemetryEventPayload()??new Dictionary<string, string>();
                // Indexer assignment replaces an existing key instead of throwing as Add would.
                rop["LastOpenedModeName"]=LastOpenedModeName;
                rop["ReplaceFormattedEnabled"] = ReplaceFormattedEnabled;
                return rop;
            }
        }

        /// <summary>
        /// Empty-string defaults mean the two keys always carry a string value even when a caller
        /// never sets them.
        /// </summary>
        public string LastOpenedModeName { get; set; } = string.Empty;
        public string ReplaceFormattedEnabled { get; set; } = string.Empty;
    }

    /// <summary>
    /// Used by events that may carry find options, replace options or both.
    /// </summary>
    public abstract class TelemetryEventFindReplace : ITelemetryEventWithReplaceFormattedEnabled, ITelemetryEventWithLastOpenedModeName
    {
        public abstract string EventName { get; }

        public FindOptions FindOptions { get; set; }
        public ReplaceOptions ReplaceOptions { get; set; }

        public IReadOnlyDictionary<string, string> OptionalProperties
        {
            get
            {
                var fop=FindOptions?.ToTelemetryEventPayload();
                var rop=ReplaceOptions?.ToTelemetryEventPayload();

                // When only one option set is present its payload is used alone; with neither, the
                // result holds only the two keys set below.
                var combinedProperties = fop ?? rop ?? new Dictionary<string, string>();

                // When both are present, replace entries are copied over the find payload, so on a
                // shared key the replace value wins.
                if (fop != null && rop!=null)
                    foreach (var kp in rop)
                        combinedProperties[kp.Key] = kp.Value;

                combinedProperties["LastOpenedModeName"] = LastOpenedModeName;
                combinedProperties["ReplaceFormattedEnabled"] = ReplaceFormattedEnabled;
                return combinedProperties;
            }
        }

        public string ReplaceFormattedEnabled { get; set; } = string.Empty;
        public string LastOpenedModeName { get; set; } = string.Empty;
    }

    public abstract class TelemetryEventWithFindOptions : ITelemetryEventWithReplaceFormattedEnabled, ITelemetryEventWithLastOpenedModeName
    {
        public abstract string EventName { get; }

        public FindOptions FindOptions { get; set; }

        public virtual IReadOnlyDictionary<string, string> OptionalProperties
        {
            get
            {
                // FindOptions is read without a null check, so it must be set before
                // OptionalProperties is read.
                var fop = FindOptions.ToTelemetryEventPayload()??new Dictionary<string, string>();

                fop["LastOpenedModeName"] = LastOpenedModeName;
                fop["ReplaceFormattedEnabled"] = ReplaceFormattedEnabled;
                return fop;
            }
        }

        public string ReplaceFormattedEnabled { get; set; } = string.Empty;
        public string LastOpenedModeName { get; set; } = string.Empty;
    }

    public abstract class TMEditorFindAndReplaceEvent : ITelemetryEventWithLastOpenedModeName
    {
        public abstract string EventName { get; }

        public virtual IReadOnlyDictionary<string, string> OptionalProperties
        {
            get
            {
                // Events of this kind report only the last opened mode name.
                return new Dictionary<string, string>() { { "LastOpenedModeName", LastOpenedModeName } };
            }
        }

        public string LastOpenedModeName { get; set; } = string.Empty;
    }
}
