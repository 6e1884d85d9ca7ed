/*
 * Converts translation-memory settings, user penalties and server lookup role masks into the NGTM
 * engine's filter model: FilterGroup, Filter and the typed FilterCondition subclasses. A settings
 * filter goes to ToNGTMFilters, then ToNGTMFilter, then ToNGTMFilterConditions, then
 * ToNGTMFilterCondition, which picks a condition class by property type and maps the operator
 * through the matching operator mapper. The enum mappers throw ArgumentOutOfRangeException for any
 * value they do not list. The group builders return null rather than an empty group when there is
 * nothing to filter.
 */
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using NGTM.Model.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using MQ_FilterCondition = RentaZo.TranslationMemory.Common.TMFilterCondition;
using NGTM_FilterCondition = NGTM.Model.FilterCondition;


namespace NGTM.Model.Extensions
{
    public static class TMSettingsExtensions
    {
        /// <summary>
        /// One-to-one mapping of the three strictness levels; any other value throws.
        /// </summary>
        public static TMSettings.TagStrictness ToNGTMTagStrictness(this TMITagStrictness tagStrictness)
        {
            switch (tagStrictness)
            {
                case TMITagStrictness.StrictAll: return TMSettings.TagStrictness.StrictAll;

                case TMITagStrictness.StrictInlineOnly: return TMSettings.TagStrictness.StrictInlineOnly;

                case TMITagStrictness.StrictNone: return TMSettings.TagStrictness.StrictNone;

                default: throw new ArgumentOutOfRangeException("Unknown rentaZo tag strictness encountered.");
            }
        }


        /// <summary>
        /// Each penalty becomes a hard filter that matches entries whose "__creatingUser" is
        /// exactly that user name, weighted by the penalty. For example, [{UserName "a", Penalty
        /// 5}, {UserName "b", Penalty 2}] gives two hard filters with weights 5 and 2, in input
        /// order. A null or empty array returns null, not an empty group.
        /// </summary>
        public static FilterGroup ToNGTMFilterGroup(this TMUserPenalty[] rentaZoUserPenalties)
        {
            if (rentaZoUserPenalties == null || rentaZoUserPenalties.Length == 0)
            {
                return null;
            }

            List<Filter> ngtmFilters = new List<Filter>(rentaZoUserPenalties.Length);
            foreach (TMUserPenalty mqUserPenal in rentaZoUserPenalties)
            {
                List<NGTM_FilterCondition> filters = new List<NGTM_FilterCondition>()
                {
                    new SinglePickListFilterCondition("__creatingUser", new List<string>() { mqUserPenal.UserName }, SinglePickListFilterCondition.SinglePickListOperatorType.Is)
                };
                // Penalty is cast to uint; the condition list holds the single user-name
                // condition.
                Filter ngtmFilter = new Filter((uint)mqUserPenal.Penalty, Filter.FilterType.Hard, filters);
                ngtmFilters.Add(ngtmFilter);
            }

            FilterGroup ngtmFilterGroup = new FilterGroup(matchAll: true, ngtmFilters);
            return ngtmFilterGroup;
        }


        /// <summary>
        /// tmSettingsFilter must be non-null. A null TMFilters list returns null, but an empty list
        /// gives a group with no filters. matchAll is the inverse of SoftFiltersAddUpPenalty, so
        /// when soft penalties add up, the group does not require every filter to match.
        /// </summary>
        public static FilterGroup ToNGTMFilterGroup(this TMSettingsFilter tmSettingsFilter)
        {
            List<Filter> ngtmFilters = tmSettingsFilter.TMFilters?.ToNGTMFilters();
            if (ngtmFilters == null)
            {
                return null;
            }

            FilterGroup ngtmFilterGroup = new FilterGroup(matchAll: !tmSettingsFilter.SoftFiltersAddUpPenalty, ngtmFilters);
            return ngtmFilterGroup;
        }


        /// <summary>
        /// Builds role-based filters for the one TM identified by tmGuid. The mask comes from
        /// RoleMasks first, and LookupServerInfos is consulted only when that lookup yields 0.
        /// </summary>
        public static FilterGroup ToNGTMFilterGroup(this ServerLookupParams serverLookupParams, Guid tmGuid)
        {
            if (serverLookupParams == null)
            {
                return null;
            }

            ulong nRoleMaskAndPenalties = 0;
            if (serverLookupParams.RoleMasks != null && serverLookupParams.RoleMasks.ContainsKey(tmGuid))
            {
                nRoleMaskAndPenalties = serverLookupParams.RoleMasks[tmGuid];
            }

            if (nRoleMaskAndPenalties == 0 && serverLookupParams.LookupServerInfos != null && serverLookupParams.LookupServerInfos.Length > 0)
            {
                foreach (LookupServerInfo lookupServerInfo in serverLookupParams.LookupServerInfos)
                {
                    // Only the first LookupServerInfo with a matching Guid is used; the break
                    // below stops the search.
                    if (lookupServerInfo.Guid == tmGuid)
                    {
                        if (lookupServerInfo.RoleMaskNPenalties == 0 || lookupServerInfo.RoleMaskNPenalties == 9151314442816847872ul)
                        {
                            // Filters are defaulted, no filter conditions required.
                            return null;
                        }

                        nRoleMaskAndPenalties = lookupServerInfo.RoleMaskNPenalties;
                        break;
                    }
                }
            }

            // Repeats the defaulted check for masks taken from RoleMasks and for the case where no
            // LookupServerInfo matched, leaving nRoleMaskAndPenalties at 0.
            if (nRoleMaskAndPenalties == 0 || nRoleMaskAndPenalties == 9151314442816847872ul)
            {
                // Filters are defaulted, no filter conditions required.
                return null;
            }

            List<Filter> ngtmFilters = new List<Filter>();
            // The three roles are checked in this fixed order, and any filters are appended in the
            // same order.
            RentaZo.CoreStructures.Roles[] roles = new RentaZo.CoreStructures.Roles[] { RentaZo.CoreStructures.Roles.Translator, RentaZo.CoreStructures.Roles.Reviewer1, RentaZo.CoreStructures.Roles.Reviewer2 };
            foreach (RentaZo.CoreStructures.Roles role in roles)
            {
                // A hidden role gets a soft filter with penalty 0 on "__role". A visible role gets
                // a hard filter only when its penalty is nonzero. For example, if Translator is
                // hidden, Reviewer1 has penalty 3 and Reviewer2 has penalty 0, the result is two
                // filters: soft/0 for Translator and hard/3 for Reviewer1.
                if (!RoleMask.IsRoleVisible(nRoleMaskAndPenalties, role))
                {
                    List<NGTM_FilterCondition> filterConditions = new List<NGTM_FilterCondition>()
                    {
                        new NumberFilterCondition("__role", (int)role.ToNGTMRoles(), null, NumberFilterCondition.NumberOperatorType.Equal)
                    };
                    Filter filter = new Filter(0, Filter.FilterType.Soft, filterConditions);
                    ngtmFilters.Add(filter);
                }
                else
                {
                    // GetPenalty returns a byte, so role penalties lie in 0..255.
                    byte penalty = RoleMask.GetPenalty(nRoleMaskAndPenalties, role);
                    if (penalty != 0)
                    {
                        List<NGTM_FilterCondition> filterConditions = new List<NGTM_FilterCondition>()
                        {
                            new NumberFilterCondition("__role", (int)role.ToNGTMRoles(), null, NumberFilterCondition.NumberOperatorType.Equal)
                        };
                        Filter filter = new Filter(penalty, Filter.FilterType.Hard, filterConditions);
                        ngtmFilters.Add(filter);
                    }
                }
            }

            // Every role being visible with zero penalty yields no filters and therefore null.
            if (ngtmFilters.Count < 1)
            {
                return null;
            }

            FilterGroup ngtmFilterGroup = new FilterGroup(matchAll: true, ngtmFilters);
            return ngtmFilterGroup;
        }


        /// <summary>
        /// One filter per TMFilter, in the same order. tmFilters must be non-null because Count is
        /// read first.
        /// </summary>
        public static List<Filter> ToNGTMFilters(this List<TMFilter> tmFilters)
        {
            List<Filter> ngtmFilters = new List<Filter>(tmFilters.Count);
            foreach (TMFilter mqFilter in tmFilters)
            {
                ngtmFilters.Add(mqFilter.ToNGTMFilter());
            }

            return ngtmFilters;
        }


        /// <summary>
        /// Hard and soft map directly; any other value throws.
        /// </summary>
        public static Filter.FilterType ToNGTMFilterType(this TMFilterTypes tmFilterTypes)
        {
            switch (tmFilterTypes)
            {
                case TMFilterTypes.HardFilter: return Filter.FilterType.Hard;

                case TMFilterTypes.SoftFilter: return Filter.FilterType.Soft;

                default: throw new ArgumentOutOfRangeException("Unknown rentaZo filter type encountered.");
            }
        }


        /// <summary>
        /// One condition per input condition, in order. The list must be non-null.
        /// </summary>
        public static List<NGTM_FilterCondition> ToNGTMFilterConditions(this List<MQ_FilterCondition> tmFilterConditions)
        {
            List<NGTM_FilterCondition> ngtmFilterConditions = new List<NGTM_FilterCondition>(tmFilterConditions.Count);
            foreach (MQ_FilterCondition mqFilterCondition in tmFilterConditions)
            {
                ngtmFilterConditions.Add(mqFilterCondition.ToNGTMFilterCondition());
            }

            return ngtmFilterConditions;
        }


        /// <summary>
        /// Integer maps to Numeric and Date maps to DateTime; the other types keep their names.
        /// </summary>
        public static FilterCondition.FilterMetaType ToNGTMFilterMetaType(this TMPropertyTypes tmPropertyTypes)
        {
            switch (tmPropertyTypes)
            {
                case TMPropertyTypes.Text: return FilterCondition.FilterMetaType.Text;

                case TMPropertyTypes.Integer: return FilterCondition.FilterMetaType.Numeric;

                case TMPropertyTypes.Date: return FilterCondition.FilterMetaType.DateTime;

                case TMPropertyTypes.SinglePickList: return FilterCondition.FilterMetaType.SinglePickList;

                case TMPropertyTypes.MultiPickList: return FilterCondition.FilterMetaType.MultiPickList;

                default: throw new ArgumentOutOfRangeException("Unknown rentaZo meta type encountered.");
            }
        }


        /// <summary>
        /// Text conditions accept only equality and prefix/suffix operators. Comparison, range and
        /// pick-list operators throw, and the message names the operator.
        /// </summary>
        public static TextFilterCondition.TextOperatorType ToNGTMTextOperatorType(this TMFilterOperators tmFilterOperators)
        {
            switch (tmFilterOperators)
            {
                case TMFilterOperators.Equal: return TextFilterCondition.TextOperatorType.Equal;

                case TMFilterOperators.NotEqual: return TextFilterCondition.TextOperatorType.NotEqual;

                case TMFilterOperators.StartsWith: return TextFilterCondition.TextOperatorType.StartsWith;

                case TMFilterOperators.EndsWith: return TextFilterCondition.TextOperatorType.EndsWith;

                default: throw new ArgumentOutOfRangeException($"Filter operator type {tmFilterOperators} is not applicable for TextFilterCondition.");
            }
        }


        /// <summary>
        /// Numeric conditions accept equality, ordering and Between, but not StartsWith, EndsWith
        /// or pick-list operators.
        /// </summary>
        public static NumberFilterCondition.NumberOperatorType ToNGTMNumberOperatorType(this TMFilterOperators tmFilterOperators)
        {
            switch (tmFilterOperators)
            {
                case TMFilterOperators.Equal: return NumberFilterCondition.NumberOperatorType.Equal;

                case TMFilterOperators.NotEqual: return NumberFilterCondition.NumberOperatorType.NotEqual;

                case TMFilterOperators.Less: return NumberFilterCondition.NumberOperatorType.Less;

                case TMFilterOperators.LessOrEqual: return NumberFilterCondition.NumberOperatorType.LessOrEqual;

                case TMFilterOperators.Greater: return NumberFilterCondition.NumberOperatorType.Greater;

                case TMFilterOperators.GreaterOrEqual: return NumberFilterCondition.NumberOperatorType.GreaterOrEqual;

                case TMFilterOperators.Between: return NumberFilterCondition.NumberOperatorType.Between;

                default: throw new ArgumentOutOfRangeException($"Filter operator type {tmFilterOperators} is not applicable for NumberFilterCondition.");
            }
        }


        /// <summary>
        /// DateTime conditions have no Equal or NotEqual mapping, so those operators throw here.
        /// </summary>
        public static DateTimeFilterCondition.DateTimeOperatorType ToNGTMDateTimeOperatorType(this TMFilterOperators tmFilterOperators)
        {
            switch (tmFilterOperators)
            {
                case TMFilterOperators.Less: return DateTimeFilterCondition.DateTimeOperatorType.Less;

                case TMFilterOperators.LessOrEqual: return DateTimeFilterCondition.DateTimeOperatorType.LessOrEqual;

                case TMFilterOperators.Greater: return DateTimeFilterCondition.DateTimeOperatorType.Greater;

                case TMFilterOperators.GreaterOrEqual: return DateTimeFilterCondition.DateTimeOperatorType.GreaterOrEqual;

                case TMFilterOperators.Between: return DateTimeFilterCondition.DateTimeOperatorType.Between;

                default: throw new ArgumentOutOfRangeException($"Filter operator type {tmFilterOperators} is not applicable for DateTimeFilterCondition.");
            }
        }


        /// <summary>
        /// Only Is and IsNot are valid for single pick lists.
        /// </summary>
        public static SinglePickListFilterCondition.SinglePickListOperatorType ToNGTMSinglePickListOperatorType(this TMFilterOperators tmFilterOperators)
        {
            switch (tmFilterOperators)
            {
                case TMFilterOperators.Is: return SinglePickListFilterCondition.SinglePickListOperatorType.Is;

                case TMFilterOperators.IsNot: return SinglePickListFilterCondition.SinglePickListOperatorType.IsNot;

                default: throw new ArgumentOutOfRangeException($"Filter operator type {tmFilterOperators} is not applicable for SinglePickListFilterCondition.");
            }
        }


        /// <summary>
        /// Each operator maps to the engine operator of the same name.
        /// </summary>
        public static MultiPickListFilterCondition.MultiPickListOperatorType ToNGTMMultiPickListOperatorType(this TMFilterOperators tmFilterOperators)
        {
            // Is and IsNot are not accepted here and throw.
            switch (tmFilterOperators)
            {
                case TMFilterOperators.IncludesAll: return MultiPickListFilterCondition.MultiPickListOperatorType.IncludesAll;

                case TMFilterOperators.IncludesNone: return MultiPickListFilterCondition.MultiPickListOperatorType.IncludesNone;

                case TMFilterOperators.IncludesAny: return MultiPickListFilterCondition.MultiPickListOperatorType.IncludesAny;

                case TMFilterOperators.DoesNotInclude: return MultiPickListFilterCondition.MultiPickListOperatorType.DoesNotInclude;

                default: throw new ArgumentOutOfRangeException($"Filter operator type {tmFilterOperators} is not applicable for MultiPickListFilterCondition.");
            }
        }



        /// <summary>
        /// The condition class is chosen by PropertyType, and the name passes through
        /// ToNGTMMetaName. The operands are unboxed with explicit casts, so Operand1 must hold
        /// exactly int or DateTime for those types, or an InvalidCastException is thrown.
        /// </summary>
        public static FilterCondition ToNGTMFilterCondition(this MQ_FilterCondition tmFilterCondition)
        {
            string name = tmFilterCondition.PropertyName.ToNGTMMetaName();
            switch (tmFilterCondition.PropertyType)
            {
                case TMPropertyTypes.Text:
                    {
                        TextFilterCondition ngtmFilterCondition = new TextFilterCondition(name, (string)tmFilterCondition.Operand1, tmFilterCondition.Operator.ToNGTMTextOperatorType());
                        return ngtmFilterCondition;
                    }

                case TMPropertyTypes.Integer:
                    {
                        // Operand2 is read only for Between; for example, Between 5 and 10 gives
                        // (5, 10), while Greater 5 gives (5, null).
                        int? value = tmFilterCondition.Operator == TMFilterOperators.Between ? (int?)(int)tmFilterCondition.Operand2 : null;
                        NumberFilterCondition ngtmFilterCondition = new NumberFilterCondition(name, (int)tmFilterCondition.Operand1, value, tmFilterCondition.Operator.ToNGTMNumberOperatorType());
                        return ngtmFilterCondition;
                    }

                case TMPropertyTypes.Date:
                    {
                        // Dates are passed as DateTime.Ticks, which is never negative, so the cast
                        // to ulong keeps the value.
                        ulong? operand2 = tmFilterCondition.Operator == TMFilterOperators.Between ? (ulong?)((DateTime)tmFilterCondition.Operand2).Ticks : null;
                        DateTimeFilterCondition ngtmFilterCondition = new DateTimeFilterCondition(name, (ulong)((DateTime)tmFilterCondition.Operand1).Ticks, operand2, tmFilterCondition.Operator.ToNGTMDateTimeOperatorType());
                        return ngtmFilterCondition;
                    }

                case TMPropertyTypes.SinglePickList:
                    {
                        // The 'as' cast yields null instead of throwing when Operand1 is not a
                        // List<string>.
                        SinglePickListFilterCondition ngtmFilterCondition = new SinglePickListFilterCondition(name, tmFilterCondition.Operand1 as List<string>, tmFilterCondition.Operator.ToNGTMSinglePickListOperatorType());
                        return ngtmFilterCondition;
                    }

                case TMPropertyTypes.MultiPickList:
                    {
                        MultiPickListFilterCondition ngtmFilterCondition = new MultiPickListFilterCondition(name, tmFilterCondition.Operand1 as List<string>, tmFilterCondition.Operator.ToNGTMMultiPickListOperatorType());
                        return ngtmFilterCondition;
                    }

                default: throw new ArgumentOutOfRangeException("Unknown rentaZo meta type encountered.");
            }
        }


        /// <summary>
        /// Conditions are converted first, then the penalty is cast to uint and the filter type is
        /// mapped.
        /// </summary>
        public static Filter ToNGTMFilter(this TMFilter tmFilter)
        {
            List<FilterCondition> ngtmFilterConditions = tmFilter.Conditions.ToNGTMFilterConditions();
            Filter ngtmFilter = new Filter((uint)tmFilter.Penalty, tmFilter.FilterType.ToNGTMFilterType(), ngtmFilterConditions);
            return ngtmFilter;
        }
    }
}
