/*
 * Converts Language Terminal data between networking-layer objects and the types the client
 * persists locally. Customer and client conversions run in both directions and copy only Id and
 * Name; every other conversion runs from server data to local objects. The project-info conversion
 * builds its nested values by calling the other ToDao overloads, so changing any enum mapping or
 * null rule here changes what is stored for a project. Most null inputs become null outputs, but
 * exchange rates become an empty array. Enum values without a local counterpart either fall back
 * to a default or throw ApplicationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.Controls;
using RentaZo.Controls.LanguageTerminal.PersistedData;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Networking.Common.LanguageTerminal.Data;

using LTNetworkingCommon = RentaZo.Networking.Common.LanguageTerminal;
using LTClient = RentaZo.Common.LanguageTerminal.Data.LTClient;
using LTDailyThroughput = RentaZo.Controls.LanguageTerminal.PersistedData.LTDailyThroughput;
using LTOrganizationInfoSnapshot = RentaZo.Controls.LanguageTerminal.PersistedData.LTOrganizationInfoSnapshot;
using LTWeightVector = RentaZo.Controls.LanguageTerminal.PersistedData.LTWeightVector;

namespace RentaZo.Project.LogicAndData.LanguageTerminal.DataConversion
{
    public static class LocalConversionExtensions
    {
        // From LTCustomer to LTClient.

        public static LTClient ToClient(this LTCustomer customer)
        {
            // A null customer maps to null, so callers can convert optional references without
            // checking first.
            if (customer == null) { return null; }
            return new LTClient(customer.Id, customer.Name);
        }

        public static IEnumerable<LTClient> ToClients(this IEnumerable<LTCustomer> customers)
        {
            // A null sequence yields null, not an empty list, and null elements become null
            // clients; ToList runs the conversion immediately.
            return customers?.Select(c => c.ToClient()).ToList();
        }
        
        // From LTClient to LTCustomer.

        public static LTCustomer ToCustomer(this LTClient client)
        {
            if (client == null) { return null; }
            return new LTCustomer(client.Id, client.Name);
        }

        public static IEnumerable<LTCustomer> ToCustomers(this IEnumerable<LTClient> clients)
        {
            // Works like ToClients in the other direction: null in gives null out, and the list is
            // built eagerly.
            return clients?.Select(c => c.ToCustomer()).ToList();
        }

        public static LTClientProjectInfo ToDao(this LTServerProjectInfo dto)
        {
            if (dto == null) { return null; }
            // Fields not set here keep their defaults. ExchangeRates is never null in the result,
            // while OrganizationInfoSnapshot is null when the server sent none. An unknown
            // activity or default unit inside the snapshot throws and aborts the whole conversion.
            // AskWhetherKeepDeletedDocDataOnLT is true only for the Ask behavior.
            return new LTClientProjectInfo
            {
                ClientId = dto.ClientId,
                CostCalculationMethod = dto.CostCalculationMethod.ToDao(),
                Currency = dto.Currency,
                DomainId = dto.DomainId,
                Deadline = dto.Deadline,
                DownsyncErrorMessage = dto.DownsyncErrorMessage,
                ExchangeRates = dto.ExchangeRates.ToDao(),
                Keywords = dto.Keywords,
                LastSuccessfulDownsync = dto.LastSuccessfulDownsync,
                LastSuccessfulUpsync = dto.LastSuccessfulUpsync,
                LoggingMethod = dto.LoggingMethod.ToDao(),
                OrganizationInfoSnapshot = dto.OrganizationInfoSnapshot.ToDao(),
                ProjectId = dto.LTProjectGuid,
                StartDate = dto.StartDate,
                Status = dto.Status.ToDao(),
                SubjectId = dto.SubjectId,
                UpsyncErrorMessage = dto.UpsyncErrorMessage,
                AskWhetherKeepDeletedDocDataOnLT = dto.DeleteReimportBehavior == LTServerProjectInfo.DeleteReimportBehaviors.Ask,
                
            };
        }

        public static LTClientProjectInfo.CostCalculationMethods ToDao(
            this LTServerProjectInfo.CostCalculationMethods dto)
        {
            // Any value other than PtaWhenAvailable, including values added later, is stored as AlwaysStatistics.
            return dto switch
            {
                LTServerProjectInfo.CostCalculationMethods.PtaWhenAvailable => LTClientProjectInfo.CostCalculationMethods
                    .PtaWhenAvailable,
                _ => LTClientProjectInfo.CostCalculationMethods.AlwaysStatistics
            };
        }

        public static LTClientProjectInfo.ExchangeRate[] ToDao(this LTExchangeRate[] dto)
        {
            // Null input gives a zero-length array instead of null. Two server rates give two
            // local rates in the same order.
            if (dto == null) { return new LTClientProjectInfo.ExchangeRate[0]; }
            var result = new LTClientProjectInfo.ExchangeRate[dto.Length];
            for (var i = 0; i < dto.Length; i++)
            {
                // The four fields of each rate are copied one to one, so a rate of 1.25 is stored
                // as 1.25 with the same currencies and creation time.
                result[i] = new LTClientProjectInfo.ExchangeRate
                {
                    CreatedAt = dto[i].CreatedAt,
                    CurrencyFrom = dto[i].CurrencyFrom,
                    CurrencyTo = dto[i].CurrencyTo,
                    Rate = dto[i].Rate
                };
            }

            return result;
        }

        public static LTClientProjectInfo.LoggingMethods ToDao(
            this LTServerProjectInfo.LoggingMethods dto)
        {
            // AllowLoggingForAll and AllowLoggingForInHouse are kept as they are; any other value is stored as DenyLogging.
            return dto switch
            {
                LTServerProjectInfo.LoggingMethods.AllowLoggingForAll =>LTClientProjectInfo.LoggingMethods.AllowLoggingForAll,
                LTServerProjectInfo.LoggingMethods.AllowLoggingForInHouse =>  LTClientProjectInfo.LoggingMethods.AllowLoggingForInHouse,
                _ =>  LTClientProjectInfo.LoggingMethods.DenyLogging,
            };
        }
        public static LTDailyThroughput ToDao(this LTNetworkingCommon.Data.LTDailyThroughput dto)
        {
            // Null maps to null, so the array overload passes null elements through unchanged.
            if (dto == null) return null;
            return new LTDailyThroughput
            {
                Activity = dto.Activity.ToDao(),
                Amount = dto.Amount
            };
        }
		
		    public static LTDailyThroughput[] ToDao(this LTNetworkingCommon.Data.LTDailyThroughput[] dto)
        {
            // A null array yields null; converting an element throws if its activity has no local
            // counterpart.
            return dto?.Select(t => t.ToDao()).ToArray();
        }

        public static LTDailyThroughput.ProjectActivities ToDao(this LTNetworkingCommon.UC3.UC3ProjectActivities dto)
        {
            // Unlike the project enums, activities have no fallback: Reviewer1, Reviewer2 and
            // Translator map by name, and any other value throws.
            return dto switch
            {
                LTNetworkingCommon.UC3.UC3ProjectActivities.Reviewer1 => LTDailyThroughput.ProjectActivities
                    .Reviewer1,
                LTNetworkingCommon.UC3.UC3ProjectActivities.Reviewer2 => LTDailyThroughput.ProjectActivities.Reviewer2,
                LTNetworkingCommon.UC3.UC3ProjectActivities.Translator => LTDailyThroughput.ProjectActivities
                    .Translator,
                _ => throw new ApplicationException("Unexpected case.")
            };
        }
		
		    public static LTOrganizationInfoSnapshot ToDao(this LTNetworkingCommon.Data.LTOrganizationInfoSnapshot dto)
        {
            // The constructor gets the converted default unit, the converted throughput and the
            // UseWeightedCounts flag unchanged.
            return dto == null
                ? null
                : new LTOrganizationInfoSnapshot(dto.DefaultUnit.ToDao(), dto.LinguistThroughput.ToDao(), dto.UseWeightedCounts);
        }

        public static LTOrganizationInfoSnapshot.DefaultUnits ToDao(
            this LTNetworkingCommon.UC3.UC3DefaultUnit dto)
        {
            // Each of the four units maps by name; any other value throws, which fails the whole
            // snapshot conversion.
            return dto switch
            {
                LTNetworkingCommon.UC3.UC3DefaultUnit.TotalCharacterCount => LTOrganizationInfoSnapshot.DefaultUnits.TotalCharacterCount,
                LTNetworkingCommon.UC3.UC3DefaultUnit.TotalWordCount => LTOrganizationInfoSnapshot.DefaultUnits.TotalWordCount,
                LTNetworkingCommon.UC3.UC3DefaultUnit.WeightedWordCount  => LTOrganizationInfoSnapshot.DefaultUnits.WeightedWordCount ,
                LTNetworkingCommon.UC3.UC3DefaultUnit.WeightedCharacterCount => LTOrganizationInfoSnapshot.DefaultUnits.WeightedCharacterCount,
                _ => throw new ApplicationException("Unexpected case.")

            };
        }
        public static LTProjectStates ToDao(this LTProjectStatuses dto)
        {
            // Any status other than the three named ones, including values added later, is stored
            // as Active.
            return dto switch
            {
                LTProjectStatuses.Cancelled => LTProjectStates.Cancelled,
                LTProjectStatuses.Closed => LTProjectStates.Closed,
                LTProjectStatuses.Deleted => LTProjectStates.Deleted,
                _ => LTProjectStates.Active
            };
        }

        public static LTWeightVector ToDao(this LTNetworkingCommon.Data.LTWeightVector dto)
        {
            // The nine weights are passed by position: NoMatch, the fuzzy bands from 50–74 up to
            // 95–99, then exact, context, repetition and XTranslated. Reordering either side would
            // assign weights to the wrong bands.
            return dto == null
                ? null
                : new LTWeightVector(dto.NoMatch, dto.Match50_74, dto.Match75_84, dto.Match85_94, dto.Match95_99,
                    dto.ExactMatch, dto.ContextMatch, dto.Repetition, dto.XTranslated);
        }
    }
}
