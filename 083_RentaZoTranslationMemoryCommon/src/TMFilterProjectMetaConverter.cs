/*
 * Converts translation-memory filter conditions between three forms that refer to the current
 * project's metadata. In the stored form, a condition has a concrete operator and a placeholder
 * operand from GetDefaultValueForType: "$mq" plus the property name for text and pick lists,
 * Int32.MinValue for integers and DateTime.MaxValue for dates. ConvertFilterForUI turns such
 * conditions into SameAsInProject or DifferentThanInProject for display, and ConvertUIFilterBack
 * turns those back into the stored form. AddActualProjectValues replaces the placeholders with one
 * project's real values so the filter can be applied. All of them use isConditionProjectRelated to
 * recognise placeholder conditions and replace conditions in the Conditions list of the filter's
 * Clone().
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils;

namespace RentaZo.TranslationMemory.Common
{
    /// <summary>
    /// Stateless helper: every member is static and the only shared state is the prefix and three
    /// read-only operator lists below.
    /// </summary>
    public class TMFilterProjectMetaConverter
    {
        /// <summary>
        /// Marks a text or pick-list operand as a placeholder for "the project's value of this
        /// property". For example, property "Color" gets "$mqColor". Only the prefix is ever
        /// checked, not the property name after it.
        /// </summary>
        public static readonly string op1GeneralPrefix = "$mq";
        /// <summary>
        /// The two stored operators that mean "same as" and "different from" the project for
        /// single-choice pick lists. AnyOf maps to SameAsInProject and NoneOf to
        /// DifferentThanInProject.
        /// </summary>
        private static List<TMFilterOperators> singlePickListOperations = new List<TMFilterOperators>() {
            TMFilterOperators.NoneOf, TMFilterOperators.AnyOf };

        /// <summary>
        /// The stored operators for multi-choice pick lists. ContainsAll maps to SameAsInProject
        /// and DoesNotContainAll to DifferentThanInProject.
        /// </summary>
        private static List<TMFilterOperators> multiplePickListOperations = new List<TMFilterOperators>() {
            TMFilterOperators.ContainsAll, TMFilterOperators.DoesNotContainAll };

        /// <summary>
        /// The stored date operators. BetweenInclusive stands for "same as in project" and LessThan
        /// for "different".
        /// </summary>
        private static List<TMFilterOperators> dateOperations = new List<TMFilterOperators>() {
            TMFilterOperators.BetweenInclusive, TMFilterOperators.LessThan };

        /// <summary>
        /// Applies the per-filter overload to every filter in the settings, carrying over the
        /// soft-filter penalty flag. Built-in project, client, subject and domain values and custom
        /// field values all come from the one entry info.
        /// </summary>
        public static TMSettingsFilter AddActualProjectValues(TMSettingsFilter tmSettingsFilter, TMEntryInfo actualProjectMetaValues)
        {
            TMSettingsFilter result = new TMSettingsFilter();
            result.SoftFiltersAddUpPenalty = tmSettingsFilter.SoftFiltersAddUpPenalty;
            foreach (TMFilter filter in tmSettingsFilter.TMFilters)
            {
                // A new GeneralMetaValues is built for each filter from the same four fields, so
                // every filter sees identical built-in values.
                TMFilter tmpProcessedFilter = (TMFilter)AddActualProjectValues(filter,
                    new GeneralMetaValues(
                        actualProjectMetaValues.ProjectID,
                        actualProjectMetaValues.ClientID,
                        actualProjectMetaValues.Subject,
                        actualProjectMetaValues.Domain),
                        actualProjectMetaValues.CustomFieldValues);
                result.TMFilters.Add(tmpProcessedFilter);
            }
            return result;
        }

        public static TMFilter AddActualProjectValues(TMFilter tmFilter,
            GeneralMetaValues actualProjectMetaValues, TMEntryMetadata actualProjectCustomValues)
        {
            // Conditions that are not placeholders are left in the clone as they are.
            TMFilter result = (TMFilter)tmFilter.Clone();
            for (int i = 0; i < result.Conditions.Count; i++)
            {
                TMFilterCondition condition = result.Conditions[i];
                // Only stored-form placeholders are replaced. A condition still carrying a UI
                // operator (SameAsInProject) fails this test and passes through unchanged, so UI
                // filters must go through ConvertUIFilterBack first.
                if (isConditionProjectRelated(condition))
                {
                    // With no built-in values, each built-in field is filled with an empty string
                    // rather than leaving the placeholder in place.
                    if (actualProjectMetaValues == null)
                    {
                        actualProjectMetaValues = new GeneralMetaValues("", "", "", "");
                    }
                    object newValue;
                    switch (condition.PropertyName)
                    {
                        // The four built-in properties always get a one-element string list,
                        // whatever their PropertyType. For example, AnyOf ["$mqmq-project"] with
                        // project "P1" becomes AnyOf ["P1"].
                        case "mq-project":
                            result.Conditions[i] =
                                new TMFilterCondition(condition.PropertyType,
                                                      condition.PropertyName,
                                                      condition.Operator,
                                                      new List<string>() { actualProjectMetaValues.ProjectID });
                            break;
                        case "mq-client":
                            result.Conditions[i] =
                                new TMFilterCondition(condition.PropertyType,
                                                      condition.PropertyName,
                                                      condition.Operator,
                                                      new List<string>() { actualProjectMetaValues.ClientID });
                            break;
                        case "mq-subject":
                            result.Conditions[i] =
                                new TMFilterCondition(condition.PropertyType,
                                                      condition.PropertyName,
                                                      condition.Operator,
                                                      new List<string>() { actualProjectMetaValues.Subject });
                            break;
                        case "mq-domain":
                            result.Conditions[i] =
                                new TMFilterCondition(condition.PropertyType,
                                                      condition.PropertyName,
                                                      condition.Operator,
                                                      new List<string>() { actualProjectMetaValues.Domain });
                            break;
                        // Custom properties are looked up by exact name in DefinedProperties. If
                        // the name is absent, or no custom values were given, the condition keeps
                        // its placeholder operand.
                        default:
                            if (actualProjectCustomValues != null)
                            {
                                foreach (string propName in actualProjectCustomValues.DefinedProperties)
                                {
                                    if (condition.PropertyName == propName)
                                    {
                                        // A single-choice pick list compares against a list, so
                                        // the value is wrapped as a one-element list of its string
                                        // form. Other types take the raw stored value, such as a
                                        // DateTime or an int.
                                        if (condition.PropertyType == TMPropertyTypes.PickListSingle)
                                        {
                                            newValue = new List<string>() { actualProjectCustomValues[propName].ValueAsString() };
                                        }
                                        else
                                        {
                                            newValue = actualProjectCustomValues[propName].Value;
                                        }
                                        // A date range takes the project's date as both bounds.
                                        result.Conditions[i] =
                                            new TMFilterCondition(condition.PropertyType,
                                                                  condition.PropertyName,
                                                                  condition.Operator,
                                                                  newValue,
                                                                  condition.Operator == TMFilterOperators.BetweenInclusive ? newValue : null);
                                        // Leaves the foreach over property names once a match is
                                        // found; the switch is ended by the break after the loop.
                                        break;
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Produces the display form. Each placeholder condition gets SameAsInProject or
        /// DifferentThanInProject, and its operand shows the project's current value when
        /// projectMeta is given. Non-placeholder conditions are copied unchanged.
        /// </summary>
        public static TMFilter ConvertFilterForUI(TMFilter filter,
            GeneralMetaValues projectMeta, TMEntryMetadata projectCustomMeta)
        {
            TMFilter result = (TMFilter)filter.Clone();
            for (int i = 0; i < result.Conditions.Count; i++)
            {
                // Any exception while converting one condition is swallowed, so that condition
                // stays as cloned and the loop continues with the next one.
                try
                {
                    TMFilterCondition condition = result.Conditions[i];
                    if (!isConditionProjectRelated(condition))
                        continue;
                    TMFilterOperators newOperator;
                    // Operator mapping per type. "Same" corresponds to ContainsAll, AnyOf,
                    // BetweenInclusive or Equals, and "different" to DoesNotContainAll, NoneOf,
                    // LessThan or DoesNotEqual. Any other operator leaves the condition untouched.
                    if (condition.PropertyType == TMPropertyTypes.PickListMultiple)
                    {
                        if (condition.Operator == TMFilterOperators.ContainsAll)
                        {
                            newOperator = TMFilterOperators.SameAsInProject;
                        }
                        else if (condition.Operator == TMFilterOperators.DoesNotContainAll)
                        {
                            newOperator = TMFilterOperators.DifferentThanInProject;
                        }
                        else
                            continue;
                    }
                    else if (condition.PropertyType == TMPropertyTypes.PickListSingle)
                    {
                        if (condition.Operator == TMFilterOperators.AnyOf)
                        {
                            newOperator = TMFilterOperators.SameAsInProject;
                        }
                        else if (condition.Operator == TMFilterOperators.NoneOf)
                        {
                            newOperator = TMFilterOperators.DifferentThanInProject;
                        }
                        else
                            continue;
                    }
                    else if (condition.PropertyType == TMPropertyTypes.Date)
                    {
                        if (condition.Operator == TMFilterOperators.BetweenInclusive)
                        {
                            newOperator = TMFilterOperators.SameAsInProject;
                        }
                        else if (condition.Operator == TMFilterOperators.LessThan)
                        {
                            newOperator = TMFilterOperators.DifferentThanInProject;
                        }
                        else
                            continue;
                    }
                    else 
                    {
                        if (condition.Operator == TMFilterOperators.Equals)
                        {
                            newOperator = TMFilterOperators.SameAsInProject;
                        }
                        else if (condition.Operator == TMFilterOperators.DoesNotEqual)
                        {
                            newOperator = TMFilterOperators.DifferentThanInProject;
                        }
                        else
                            continue;
                    }
                    // By default the placeholder operand is kept. It is only replaced when
                    // projectMeta is non-null, and custom values are consulted only in that case
                    // too.
                    object op1value = condition.Operand1;
                    if (projectMeta != null)
                    {
                    switch (condition.PropertyName)
                    {
                        case "mq-project":
                            op1value = new List<string>() { projectMeta.ProjectID };
                            break;
                        case "mq-client":
                            op1value = new List<string>() { projectMeta.ClientID };
                            break;
                        case "mq-subject":
                            op1value = new List<string>() { projectMeta.Subject };
                            break;
                        case "mq-domain":
                            op1value = new List<string>() { projectMeta.Domain };
                            break;
                        // Same lookup as in AddActualProjectValues. Single pick lists get a
                        // one-element list of the value's string form, other types get the raw
                        // value, and unknown names keep the placeholder.
                        default:
                            if (projectCustomMeta != null)
                            {
                                foreach (string propName in projectCustomMeta.DefinedProperties)
                                {
                                    if (condition.PropertyName == propName)
                                    {
                                            if (condition.PropertyType == TMPropertyTypes.PickListSingle)
                                            {
                                                op1value = new List<string>() { projectCustomMeta[propName].ValueAsString() };
                                            }
                                            else
                                            {
                                                op1value = projectCustomMeta[propName].Value;
                                            }
                                            // Exits only the foreach over property names.
                                            break;
                                    }
                                }
                            }
                                break;
                    }
                    }
                    // Only the first operand is passed here, unlike AddActualProjectValues, which
                    // repeats a date for both bounds of BetweenInclusive.
                    result.Conditions[i] =
                        new TMFilterCondition(condition.PropertyType,
                                              condition.PropertyName,
                                              newOperator,
                                              op1value);
                }
                catch
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Inverse of ConvertFilterForUI. Every SameAsInProject or DifferentThanInProject condition
        /// gets its stored operator back and a fresh placeholder operand, and any value shown in
        /// the UI is discarded. Other conditions are copied as they are.
        /// </summary>
        public static TMFilter ConvertUIFilterBack(TMFilter filter)
        {
            TMFilter result = (TMFilter)filter.Clone();
            for (int i = 0; i < result.Conditions.Count; i++)
            {
                TMFilterCondition condition = result.Conditions[i];
                if (condition.Operator == TMFilterOperators.DifferentThanInProject
                    || condition.Operator == TMFilterOperators.SameAsInProject)
                {
                    TMFilterOperators newOperator;
                    if (condition.PropertyType == TMPropertyTypes.PickListMultiple)
                    {
                        if (condition.Operator == TMFilterOperators.SameAsInProject)
                        {
                            newOperator = TMFilterOperators.ContainsAll;
                        }
                        else if (condition.Operator == TMFilterOperators.DifferentThanInProject)
                        {
                            newOperator = TMFilterOperators.DoesNotContainAll;
                        }
                        else
                            continue;
                    }
                    else if (condition.PropertyType == TMPropertyTypes.PickListSingle)
                    {
                        if (condition.Operator == TMFilterOperators.SameAsInProject)
                        {
                            newOperator = TMFilterOperators.AnyOf;
                        }
                        else if (condition.Operator == TMFilterOperators.DifferentThanInProject)
                        {
                            newOperator = TMFilterOperators.NoneOf;
                        }
                        else
                            continue;
                    }
                    else if (condition.PropertyType == TMPropertyTypes.Date)
                    {
                        if (condition.Operator == TMFilterOperators.SameAsInProject)
                        {
                            newOperator = TMFilterOperators.BetweenInclusive;
                        }
                        else if (condition.Operator == TMFilterOperators.DifferentThanInProject)
                        {
                            newOperator = TMFilterOperators.LessThan;
                        }
                        else
                            continue;
                    }
                    else 
                    {
                        if (condition.Operator == TMFilterOperators.SameAsInProject)
                        {
                            newOperator = TMFilterOperators.Equals;
                        }
                        else if (condition.Operator == TMFilterOperators.DifferentThanInProject)
                        {
                            newOperator = TMFilterOperators.DoesNotEqual;
                        }
                        else
                            continue;
                    }
                    // The placeholder is rebuilt from type and name. For example, a PickListSingle
                    // "Color" condition with SameAsInProject becomes AnyOf ["$mqColor"], and an
                    // Integer one becomes Equals Int32.MinValue.
                    object newOp1 = GetDefaultValueForType(condition.PropertyType,condition.PropertyName);
                    // A date "same as project" is stored as a range with DateTime.MaxValue as both
                    // bounds; AddActualProjectValues later puts the project's date in both bounds.
                    if (condition.PropertyType == TMPropertyTypes.Date && newOperator == TMFilterOperators.BetweenInclusive)
                    {
                        result.Conditions[i] = new TMFilterCondition(condition.PropertyType,
                                                condition.PropertyName,
                                                newOperator,
                                                newOp1,
                                                newOp1);
                    }
                    else
                    {
                    result.Conditions[i] = new TMFilterCondition(condition.PropertyType,
                                                 condition.PropertyName,
                                                 newOperator,
                                                 newOp1);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true when the condition's operator is one of the type's two stored operators and
        /// its operand is that type's placeholder. A type not named in any check below passes with
        /// any operator and operand.
        /// </summary>
        private static bool isConditionProjectRelated(TMFilterCondition cond)
        {
            // Pick lists must use their own pair of operators; for example, a single pick list
            // with ContainsAll is not treated as a placeholder.
            if (cond.PropertyType == TMPropertyTypes.PickListMultiple
                    && !multiplePickListOperations.Contains(cond.Operator))
                return false;

            if (cond.PropertyType == TMPropertyTypes.PickListSingle
                    && !singlePickListOperations.Contains(cond.Operator))
                return false;

            // Integer and plain-text conditions count only with Equals or DoesNotEqual.
            if (cond.PropertyType == TMPropertyTypes.Integer || cond.PropertyType == TMPropertyTypes.PlainText)
            {
                if (cond.Operator != TMFilterOperators.DoesNotEqual
                    && cond.Operator != TMFilterOperators.Equals)
                    return false;
            }
            // A date condition is project-related only with an operator ConvertUIFilterBack
            // produces and the DateTime.MaxValue placeholder operand.
            if (cond.PropertyType == TMPropertyTypes.Date)
            {
                if (!dateOperations.Contains(cond.Operator) || !IsDefaultValue(cond.Operand1, TMPropertyTypes.Date))
                    return false;
            }

            // Integer placeholders are recognised by the Int32.MinValue sentinel; the operand is
            // cast to int directly.
            if (cond.PropertyType == TMPropertyTypes.Integer
                    && (int)cond.Operand1 != Int32.MinValue)
                return false;

            // A pick list counts only when its first item starts with the prefix; an empty or null
            // list is rejected. Later items are not checked.
            if (cond.PropertyType == TMPropertyTypes.PickListMultiple
                    || cond.PropertyType == TMPropertyTypes.PickListSingle)
            {
                if (cond.Operand1 == null || ((List<string>)cond.Operand1).Count == 0) return false;
                string op1Str = ((List<string>)cond.Operand1)[0];
                if (!op1Str.StartsWith(op1GeneralPrefix))
                    return false;
            }
            else
                if (cond.PropertyType == TMPropertyTypes.PlainText)
                {
                    // Plain text is cast to string and only its prefix is checked.
                    string op1Str = (string)cond.Operand1;
                    if (!op1Str.StartsWith(op1GeneralPrefix))
                        return false;

                }
            return true;
        }

        /// <summary>
        /// Builds the placeholder operand for a type, for example "Notes" as PlainText gives
        /// "$mqNotes" and "Color" as a pick list gives ["$mqColor"]. Integer and Date placeholders
        /// ignore the name. Any type not listed falls through to the prefixed string.
        /// </summary>
        public static object GetDefaultValueForType(TMPropertyTypes type, string propertyName)
        {
            if (type == TMPropertyTypes.PickListSingle || type == TMPropertyTypes.PickListMultiple)
                return new List<string>() { op1GeneralPrefix + propertyName };
            if (type == TMPropertyTypes.Integer)
                return Int32.MinValue;
            // The Kind is set to Unspecified. DateTime equality compares ticks only, so
            // IsDefaultValue matches MaxValue of any Kind.
            if (type == TMPropertyTypes.Date)
                return DateTime.SpecifyKind(DateTime.MaxValue, DateTimeKind.Unspecified);
            return op1GeneralPrefix + propertyName;
        }

        /// <summary>
        /// Tests whether a value is the placeholder for the given type, checking the runtime type
        /// first so wrong-typed values return false instead of throwing. Text and pick lists need
        /// only the prefix, integers must equal Int32.MinValue, and dates must equal
        /// DateTime.MaxValue.
        /// </summary>
        public static bool IsDefaultValue(object value, TMPropertyTypes type)
        {
            // Null is never a placeholder, for any type.
            if (value == null) return false;
            switch (type)
            {
                case TMPropertyTypes.PlainText:
                    if (!(value is string)) return false;
                    if (!(value as string).StartsWith(op1GeneralPrefix))
                        return false;
                    return true;
                case TMPropertyTypes.PickListSingle:
                case TMPropertyTypes.PickListMultiple:
                    if (!(value is List<string>))
                        return false;
                    if ((value as List<string>).Count == 0) 
                        return false;
                    if (!(value as List<string>)[0].StartsWith(op1GeneralPrefix))
                        return false;
                    return true;
                case TMPropertyTypes.Integer:
                    if (!(value is int))
                        return false;
                    int valueInt = (int)value;
                    // The property name is irrelevant for integers, so an empty one is passed just
                    // to fetch the Int32.MinValue sentinel.
                    if (valueInt != (int)GetDefaultValueForType(TMPropertyTypes.Integer, String.Empty))
                        return false;
                    return true;
                case TMPropertyTypes.Date:
                    if (!(value is DateTime))
                        return false;
                    DateTime valueDT = (DateTime)value;

                    if (valueDT != (DateTime)GetDefaultValueForType(TMPropertyTypes.Date, String.Empty))
                        return false;

                    return true;

            }
            // Types without a case here are never recognised as placeholders.
            return false;
        }
    }
}
