using System;

namespace Bridarix.Utils
{
	/// <summary>
	/// Rates how well the metadata of an entry (project, client, domain, subject) fits the metadata of
	/// the current project: the higher, the better. Written from its callers (the translation hit
	/// comparer orders termbase hits by it).
	/// </summary>
	public static class MetaValueCalculator
	{
		/// <summary>A matching project counts more than all the rest, a client more than domain and subject.</summary>
		public static int CalculateMetaValue(GeneralMetaValues entryValues, GeneralMetaValues projectValues)
		{
			return (matches(entryValues.ProjectID, projectValues.ProjectID) ? 8 : 0)
				+ (matches(entryValues.ClientID, projectValues.ClientID) ? 4 : 0)
				+ (matches(entryValues.Domain, projectValues.Domain) ? 2 : 0)
				+ (matches(entryValues.Subject, projectValues.Subject) ? 1 : 0);
		}

		private static bool matches(string value, string projectValue)
		{
			return !string.IsNullOrEmpty(value) && string.Equals(value, projectValue, StringComparison.OrdinalIgnoreCase);
		}
	}
}
