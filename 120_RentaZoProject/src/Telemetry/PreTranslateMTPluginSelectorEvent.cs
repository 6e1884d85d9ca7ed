using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.Project.Telemetry;

/// <summary>
/// Tracked when the MT plugin and AIQE picker of pre-translation is closed with OK. Written from its
/// caller (PreTranslateMTPluginSelectorViewModel); no part holds it.
/// </summary>
public class PreTranslateMTPluginSelectorEvent : ITelemetryEvent
{
    public string EventName => "Project.PreTranslate.MTPluginSelector";
    public string? IsServerProject { get; set; }
    public string? MostUsedPlugin { get; set; }
    public int MTEngineCount { get; set; }
    public IReadOnlyDictionary<string, string> OptionalProperties =>
        new Dictionary<string, string>()
        {
            ["MeasurementType"] = "project.pretranslate.mtpluginselector",
            ["IsServerProject"] = this.IsServerProject,
            ["MostUsedPlugin"] = this.MostUsedPlugin,
            ["MTEngineCount"] = this.MTEngineCount.ToString(),
        };
}

/// <summary>
/// The per-run usage counters that ExpertTimePerRunEvent reports. Written from its caller
/// (PreTranslateMTPluginSelectorViewModel); no part holds it.
/// </summary>
public static class ExpertTimePerRunProperties
{
    public enum PropertyToIncrement
    {
        PreTranslationTimes,
        AutomaticTranslationMemoryUsed,
        AIQEUsed
    }

    public static string GetPropertyName(PropertyToIncrement property)
    {
        return property.ToString();
    }
}

/// <summary>
/// Reports how much each usage counter grows in one run (the counter's name and the amount).
/// Written from its caller (PreTranslateMTPluginSelectorViewModel); no part holds it.
/// </summary>
public class ExpertTimePerRunEvent : ITelemetryEvent
{
    public ExpertTimePerRunEvent(IDictionary<ExpertTimePerRunProperties.PropertyToIncrement, int> increments)
    {
        this.Increments = new Dictionary<ExpertTimePerRunProperties.PropertyToIncrement, int>(increments);
    }

    public string EventName => "ExpertTimePerRun";
    public IReadOnlyDictionary<ExpertTimePerRunProperties.PropertyToIncrement, int> Increments { get; }
    public IReadOnlyDictionary<string, string> OptionalProperties =>
        this.Increments.ToDictionary(kv => ExpertTimePerRunProperties.GetPropertyName(kv.Key), kv => kv.Value.ToString());
}
