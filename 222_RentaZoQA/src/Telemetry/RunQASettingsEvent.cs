/*
 * Telemetry event for one QA run. Each read of OptionalProperties rebuilds a string map from the
 * selected QA settings, one entry per configured error code, the scope and four run flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.QA.Telemetry
{
    public class RunQASettingsEvent : ITelemetryEvent
    {
        public string EventName => "RunQASettings";
        public string Scope { get; set; }
        public QAConfigurations QASettings { get; set; }
        public IReadOnlyDictionary<string, string> OptionalProperties => GetPropertiesForRunQA();
        public bool IncludeLockedRows { get; set; }
        public bool ProceedToResolveTab { get; set; }
        public bool IsViewCreated { get; set; }
        public bool IsReportGenerated { get; set; }

        public Dictionary<string, string> GetPropertiesForRunQA()
        {
            var propertyNames = QASettingsHelper.NormalQASettingsPropertyNamesForRunQA;
            // Only properties named in the helper list are read, keyed as "QASettings.<name>". If
            // no settings are set, a new QAConfigurations supplies the values.
            var properties = typeof(QAConfigurations).GetProperties()
                .Where(prop => propertyNames.Contains(prop.Name)).ToDictionary(x => $"{nameof(QASettings)}.{x.Name}", x => x.GetValue(QASettings ?? new QAConfigurations()).ToString());
            // Each error code maps to the Error_Fixed number. If the settings, severity config or
            // errors are null, one "[severity code]" entry is used instead.
            var errorSeverityPro = (QASettings?.SeverityConfig?.Errors?.ToDictionary(x => x.ToString(), x => ((int)QADefaultSeverity.Error_Fixed).ToString()) ?? new Dictionary<string, string>()
                { { "[severity code]", ((int)QADefaultSeverity.Error_Fixed).ToString() } });
            properties = properties.Concat(errorSeverityPro).ToDictionary(k => k.Key, v => v.Value);
            // Set after the merge, so these keys overwrite any entry of the same name. A null
            // scope is reported as "Scope".
            properties[nameof(Scope)] = Scope ?? nameof(Scope);
            properties[nameof(IncludeLockedRows)] = IncludeLockedRows.ToString();
            properties[nameof(ProceedToResolveTab)] = ProceedToResolveTab.ToString();
            properties[nameof(IsViewCreated)] = IsViewCreated.ToString();
            properties[nameof(IsReportGenerated)] = IsReportGenerated.ToString();
            return properties;
        }
    }
}
