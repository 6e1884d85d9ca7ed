/*
 * Collects every check whose severity the user may change, keyed by a combined provider-and-check
 * code. A saved configuration and single edits can overwrite those severities, and GetSettings
 * turns the result back into a configuration. AddDefaults must run before AddConfiguration,
 * because AddConfiguration only updates codes that are already present. EnumerateItems hands out
 * the stored objects themselves, so edits to their Severity show up in GetSettings.
 */
using System.Collections.Generic;
using RentaZo.QA;

namespace RentaZo.QA
{
	public class QASeverityConfigurationBuilder
	{
		private readonly Dictionary<int, ConfigurableSeverity> configurableSeverities = new Dictionary<int, ConfigurableSeverity>();

		public QASeverityConfigurationBuilder()
		{
		}

		public class ConfigurableSeverity
		{
			public readonly int Code;
			public readonly string ProblemName;
			public QASeverity Severity;

			public ConfigurableSeverity(int code, string problemName, QASeverity severity)
			{
				Code = code;
				ProblemName = problemName;
				Severity = severity;
			}
		}

		/// <summary>
		/// Checks whose default severity is fixed get no entry, so they can never be configured or saved here.
		/// </summary>
		public QASeverityConfigurationBuilder AddDefaults()
		{
			QAChecksRegistry reg = new QAChecksRegistry();
			foreach (var check in reg.EnumerateChecksSummary())
			{
				switch (check.DefaultSeverity)
				{
					case QADefaultSeverity.Error_CanChange: 
						addItem(check, QASeverity.Error); 
						break;
					case QADefaultSeverity.Warning_CanChange: 
						addItem(check, QASeverity.Warning); 
						break;

					default: 
						break;
				}
			}

			return this;
		}

		private void addItem(QAChecksRegistry.CheckDescriptionWithSeverity item, QASeverity sev)
		{
			// Provider 3 with check 7 gives 3007, and Dictionary.Add throws if two checks produce
			// the same combined code.
			int code = item.ProviderID * 1000 + item.Code;
			configurableSeverities.Add(code, new ConfigurableSeverity(code, item.ProblemName, sev));
		}

		public QASeverityConfigurationBuilder AddConfiguration(QASeverityConfiguration severityConfig)
		{
			QASeverity targetSeverity;
			// Saved codes with no configurable entry are ignored, and assigning a field of a
			// stored value leaves the dictionary unchanged, so iterating Keys stays valid.
			foreach (int code in configurableSeverities.Keys)
			{
				if (severityConfig.TryGetUserDefinedSeverity(code, out targetSeverity))
				{
					configurableSeverities[code].Severity = targetSeverity;
				}
			}

			return this;
		}

		public QASeverityConfigurationBuilder Change(int code, QASeverity severity)
		{
			// An unknown code throws KeyNotFoundException.
			configurableSeverities[code].Severity = severity;
			return this;
		}

		public IEnumerable<ConfigurableSeverity> EnumerateItems()
		{
			return configurableSeverities.Values;
		}

		public QASeverityConfiguration GetSettings()
		{
			QASeverityConfiguration result = new QASeverityConfiguration();
			// Every configurable code is written, including those still at their default severity.
			foreach (KeyValuePair<int, ConfigurableSeverity> item in configurableSeverities)
			{
				result.SetUserDefinedSeverity(item.Key, item.Value.Severity);
			}

			return result;
		}
	}
}
