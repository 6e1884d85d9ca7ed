/*
 * Serializable record linking a server project to an LT project, together with client, dates,
 * currency, cost and logging choices, exchange rates and the results of the last syncs.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.LanguageTerminal.Data
{
	[Serializable]
	public class LTServerProjectInfo
	{
		public Guid ServerProjectGuid;

		public Guid LTProjectGuid;

		public Guid ClientId;

		/// <summary>
		/// Domain and subject are optional, unlike ClientId.
		/// </summary>
		public Guid? DomainId;

		public Guid? SubjectId;

		public string Currency;

		public DateTime StartDate;

		public DateTime Deadline;

		public string Keywords;

		public enum CostCalculationMethods
		{
			PtaWhenAvailable = 0,
			AlwaysStatistics
		}

		public CostCalculationMethods CostCalculationMethod;

		public enum LoggingMethods
		{
			AllowLoggingForAll = 0,
			AllowLoggingForInHouse,
			DenyLogging
		}

		public LoggingMethods LoggingMethod;

		public LTExchangeRate[] ExchangeRates;

		public DateTime? LastSuccessfulDownsync;

		public string DownsyncErrorMessage;

		public DateTime? LastSuccessfulUpsync;

		public string UpsyncErrorMessage;

		public LTOrganizationInfoSnapshot OrganizationInfoSnapshot;

		public LTProjectStatuses Status;


		/// <summary>
		/// OptionalField lets serialized data that lacks this field still load; the field then
		/// keeps its default, Ask.
		/// </summary>
		[OptionalField]
		public DeleteReimportBehaviors DeleteReimportBehavior;
		public enum DeleteReimportBehaviors
		{
			Ask = 0,
			Keep = 1,
			Delete = 2,
		}

		public enum LoggingAllowanceState
		{
			Allowed = 0,
			NotAllowed,
			OnlyForInHouseVendors,
			ServerNotLTConnected,
			ProjectNotLTConnected,
			NoSession,
		}

		public LTServerProjectInfo() { }

		/// <summary>
		/// Sets only the project Guid and the sync results; every other field keeps its default,
		/// for example PtaWhenAvailable for CostCalculationMethod and AllowLoggingForAll for
		/// LoggingMethod.
		/// </summary>
		public LTServerProjectInfo(
			Guid serverProjectGuid,
			DateTime? lastSuccessfulDownsync,
			string downsyncErrorMessage,
			DateTime? lastSuccessfulUpsync,
			string upsyncErrorMessage)
		{
			ServerProjectGuid = serverProjectGuid;
			LastSuccessfulDownsync = lastSuccessfulDownsync;
			DownsyncErrorMessage = downsyncErrorMessage;
			LastSuccessfulUpsync = lastSuccessfulUpsync;
			UpsyncErrorMessage = upsyncErrorMessage;
		}
	}
}
