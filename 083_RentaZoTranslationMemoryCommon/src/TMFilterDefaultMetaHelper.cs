/*
 * Recognizes placeholder conditions, whose operand is a marker for the current project's value,
 * and replaces them with real project values. GetDefaultValueForType builds the marker for each
 * property type and IsDefaultValue tests a value against it. IsConditionProjectRelated also
 * requires an operator that may carry a placeholder. Both AddActualProjectValues overloads build
 * new objects from clones, so the filters passed in keep their conditions. The settings overload
 * maps every filter through the filter overload, which swaps the four general fields by property
 * name and looks custom fields up in the project metadata.
 */
using System;
using System.Collections.Generic;
using RentaZo.TranslationMemory.Common.Metadata;
using Bridarix.Utils;

namespace RentaZo.TranslationMemory.Common
{
    public class TMFilterDefaultMetaHelper
    {

        #region Constants
        /// <summary>
        /// A text placeholder is this prefix followed by the property name, and a pick-list
        /// placeholder is a one-element list holding such a string.
        /// </summary>
        public static readonly string Op1GeneralPrefix = "$mq";
        #endregion
        #region Checks

        /// <summary>
        /// These are the operators with which a single-choice pick list can hold a placeholder; the
        /// next two lists do the same for multi-choice pick lists and dates.
        /// </summary>
        private static List<TMFilterOperators> singlePickListOperations =
            new List<TMFilterOperators>(new TMFilterOperators[] { TMFilterOperators.NoneOf,
                                                                  TMFilterOperators.AnyOf    });

        private static List<TMFilterOperators> multiplePickListOperations =
            new List<TMFilterOperators>(new TMFilterOperators[] { TMFilterOperators.ContainsAll,
                                                                  TMFilterOperators.DoesNotContainAll });

        private static List<TMFilterOperators> dateOperations =
            new List<TMFilterOperators>(new TMFilterOperators[] { TMFilterOperators.BetweenInclusive,
                                                                  TMFilterOperators.LessThan });
        #endregion

        /// <summary>
        /// Copies SoftFiltersAddUpPenalty and maps each filter, taking the four general values from
        /// the entry info and the custom values from CustomFieldValues. A null TMFilters list gives
        /// settings with no filters added.
        /// </summary>
        public static TMSettingsFilter AddActualProjectValues(TMSettingsFilter tmSettingsFilter, TMEntryInfo actualProjectMetaValues)
        {
            TMSettingsFilter retVal = new TMSettingsFilter();
            retVal.SoftFiltersAddUpPenalty = tmSettingsFilter.SoftFiltersAddUpPenalty;
            if (tmSettingsFilter.TMFilters != null)
            {
                foreach (TMFilter filter in tmSettingsFilter.TMFilters)
                {
                    TMFilter newTMFilter = TMFilterDefaultMetaHelper.AddActualProjectValues(
                        filter,
                        new GeneralMetaValues(actualProjectMetaValues.ProjectID, actualProjectMetaValues.ClientID,
                                              actualProjectMetaValues.Subject, actualProjectMetaValues.Domain),
                        actualProjectMetaValues.CustomFieldValues);
                    retVal.TMFilters.Add(newTMFilter);
                }
            }

            return retVal;
        }

        public static TMFilter AddActualProjectValues(TMFilter tmFilter, GeneralMetaValues actualProjectMetaValues, TMEntryMetadata actualProjectCustomValues)
        {

            TMFilter retVal = tmFilter.Clone();
            for (int i = 0; i < retVal.Conditions.Count; i++)
            {
                TMFilterCondition condition = retVal.Conditions[i];
                if (TMFilterDefaultMetaHelper.IsConditionProjectRelated(condition))
                {
                    // With no project values, each general field is replaced by a one-element list
                    // holding an empty string.
                    if (actualProjectMetaValues == null)
                        actualProjectMetaValues = new GeneralMetaValues("", "", "", "");

                    switch (condition.PropertyName)
                    {
                        case "mq-project":
                            // A null project value becomes an empty string, so the condition still
                            // gets a one-element list.
                            retVal.Conditions[i] = new TMFilterCondition(condition.PropertyType, condition.PropertyName, condition.Operator, new List<string>(new[] { actualProjectMetaValues.ProjectID ?? string.Empty }));
                            break;
                        case "mq-client":
                            retVal.Conditions[i] = new TMFilterCondition(condition.PropertyType, condition.PropertyName, condition.Operator, new List<string>(new[] { actualProjectMetaValues.ClientID ?? string.Empty }));
                            break;
                        case "mq-subject":
                            retVal.Conditions[i] = new TMFilterCondition(condition.PropertyType, condition.PropertyName, condition.Operator, new List<string>(new[] { actualProjectMetaValues.Subject ?? string.Empty }));
                            break;
                        case "mq-domain":
                            retVal.Conditions[i] = new TMFilterCondition(condition.PropertyType, condition.PropertyName, condition.Operator, new List<string>(new[] { actualProjectMetaValues.Domain ?? string.Empty }));
                            break;
                        // Custom fields are matched by exact name against the project's defined
                        // properties. If none matches, or no custom values are given, the
                        // placeholder condition stays as cloned.
                        default:
                            if (actualProjectCustomValues != null)
                            {
                                foreach (string key in actualProjectCustomValues.DefinedProperties)
                                {
                                    if (condition.PropertyName == key)
                                    {
                                        object copyValue;
                                        if (condition.PropertyType == TMPropertyTypes.PickListSingle)
                                        {
                                            // A single-choice pick list needs a List<string>
                                            // operand, so the stored value's string form is
                                            // wrapped in a one-element list; other types take the
                                            // stored value as it is.
                                            copyValue = new List<string>(new[] { actualProjectCustomValues[key].ValueAsString() });
                                        }
                                        else
                                        {
                                            copyValue = actualProjectCustomValues[key].Value;
                                        }
                                        // A date range takes the project's date as both bounds.
                                        retVal.Conditions[i] = new TMFilterCondition(condition.PropertyType, condition.PropertyName, condition.Operator, copyValue,
                                            condition.Operator == TMFilterOperators.BetweenInclusive ? copyValue : null);
                                        break;
                                    }
                                }
                            }
                            break;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// A condition is a placeholder only when the operator can carry one and Operand1 holds the
        /// default marker.
        /// </summary>
        public static bool IsConditionProjectRelated(TMFilterCondition cond)
        {
            // Any failed check returns false. Text and integers must use Equals or DoesNotEqual,
            // pick lists their listed operators, and dates BetweenInclusive or LessThan with the
            // date sentinel. Integers must hold int.MinValue, and text or a pick list's first
            // entry must start with "$mq". For example, PlainText Equals "$mqSubject" counts,
            // while PlainText Contains "$mqSubject" does not.
            if (cond.PropertyType == TMPropertyTypes.PickListMultiple && (!multiplePickListOperations.Contains(cond.Operator)))
                return (false);
            if (cond.PropertyType == TMPropertyTypes.PickListSingle && (!singlePickListOperations.Contains(cond.Operator)))
                return (false);
            if ((cond.PropertyType) == TMPropertyTypes.Integer || (cond.PropertyType) == TMPropertyTypes.PlainText)
                if ((cond.Operator) != TMFilterOperators.DoesNotEqual && (cond.Operator) != TMFilterOperators.Equals)
                    return (false);
            if (cond.PropertyType == TMPropertyTypes.Date && (!dateOperations.Contains(cond.Operator) || !IsDefaultValue(cond.Operand1, TMPropertyTypes.Date)))
                return (false);
            // The cast holds because the constructor accepts only an int operand for Integer
            // properties.
            if (cond.PropertyType == TMPropertyTypes.Integer && (int)cond.Operand1 != int.MinValue)
                return false;

            if (cond.PropertyType == TMPropertyTypes.PickListMultiple || cond.PropertyType == TMPropertyTypes.PickListSingle)
            {
                if (cond.Operand1 == null || ((List<string>)cond.Operand1).Count == 0)
                    return false;
                string value = ((List<string>)cond.Operand1)[0];
                if (!value.StartsWith(Op1GeneralPrefix))
                    return false;
            }
            else if(cond.PropertyType == TMPropertyTypes.PlainText)
            {
                string value = (string) cond.Operand1;
                if (!value.StartsWith(Op1GeneralPrefix))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// PlainText with "Subject" gives "$mqSubject", and a pick list gives a one-element list
        /// holding that string. Integer gives int.MinValue and Date gives DateTime.MaxValue with
        /// unspecified kind; neither uses the name.
        /// </summary>
        public static object GetDefaultValueForType(TMPropertyTypes type, string propertyName)
        {
            object value;
            if (type == TMPropertyTypes.PickListSingle || type == TMPropertyTypes.PickListMultiple)
            {
                value = new List<string>(new string[] { Op1GeneralPrefix + propertyName });
            }
            else if (type == TMPropertyTypes.Integer)
            {
                value = int.MinValue;
            }
            else if (type == TMPropertyTypes.Date)
            {
                value = DateTime.SpecifyKind(DateTime.MaxValue, DateTimeKind.Unspecified);
            }
            else
            {
                value = Op1GeneralPrefix + propertyName;
            }
            return value;
        }

        /// <summary>
        /// Null, or a value of the wrong CLR type for the property type, gives false. For lists
        /// only the first entry is checked, so ["$mqClient", "x"] counts as a placeholder and an
        /// empty list does not.
        /// </summary>
        public static bool IsDefaultValue(object value, TMPropertyTypes type)
        {
            if (value == null)
                return false;
            switch (type)
            {
                case TMPropertyTypes.PlainText:
                    if (!(value is string))
                        return false;
                    else
                    {
                        if (!(value as string).StartsWith(Op1GeneralPrefix))
                            return false;
                        else
                            return true;
                    }
                case TMPropertyTypes.PickListSingle: //no break
                case TMPropertyTypes.PickListMultiple:
                    if (!(value is List<string>))
                        return false;
                    else
                    {
                        if ((value as List<string>).Count == 0)
                            return false;
                        else
                        {
                            if (!(value as List<string>)[0].StartsWith(Op1GeneralPrefix))
                                return false;
                            else
                                return true;
                        }
                    }
                case TMPropertyTypes.Integer:
                    if (!(value is int))
                        return false;
                    else
                    {
                        int intValue = (int)value;
                        if (intValue != (int)GetDefaultValueForType(TMPropertyTypes.Integer, ""))
                            return false;
                        else
                            return true;
                    }
                case TMPropertyTypes.Date:
                    if (!(value is DateTime))
                        return false;
                    else
                    {
                        DateTime dateValue = (DateTime)value;
                        // DateTime equality compares ticks and ignores Kind, so DateTime.MaxValue
                        // of any kind matches the sentinel.
                        if (dateValue != (DateTime)GetDefaultValueForType(TMPropertyTypes.Date, ""))
                            return false;
                        else
                            return true;
                    }
                default:
                    return false;

            }
        }
    }
}
