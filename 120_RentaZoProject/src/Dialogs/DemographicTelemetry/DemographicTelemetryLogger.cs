using System.Collections.Generic;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Common.Telemetry.Demography;

namespace RentaZo.Project.Dialogs.DemographicTelemetry
{
	/// <summary>
	/// Sends the answers of the demography screen as one telemetry event, each answer as its enum name
	/// (in no part; written from DemographicTelemetryViewModel's call).
	/// </summary>
	internal class DemographicTelemetryLogger
	{
		private readonly IRentazoTelemetryLogger telemetryLogger;

		public DemographicTelemetryLogger(IRentazoTelemetryLogger telemetryLogger)
		{
			this.telemetryLogger = telemetryLogger;
		}

		public void TrackDemographicEvent(EmploymentStatus employmentStatus, Industry industry, OrganizationType organizationType,
			OrganizationSize organizationSize, Location location)
		{
			telemetryLogger.TrackEvent(new DemographicEvent(new Dictionary<string, string>
			{
				{ "EmploymentStatus", employmentStatus.Serialize() },
				{ "Industry", industry.Serialize() },
				{ "OrganizationType", organizationType.Serialize() },
				{ "OrganizationSize", organizationSize.Serialize() },
				{ "Location", location.Serialize() }
			}));
		}

		private class DemographicEvent : ITelemetryEvent
		{
			public DemographicEvent(IReadOnlyDictionary<string, string> properties)
			{
				OptionalProperties = properties;
			}

			public string EventName => "Demography";

			public IReadOnlyDictionary<string, string> OptionalProperties { get; }
		}
	}
}
