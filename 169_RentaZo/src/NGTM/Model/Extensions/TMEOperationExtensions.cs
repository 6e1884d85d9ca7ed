/*
 * Translates query and edit requests from the TranslationMemory.Common types into the engine's
 * TMEScope, TMEFilter and TMEOperation objects. ToTMEScope combines a sort dimension, a descending
 * flag, duplicate-removal options and a filter from toTMEFilter, which returns null when every
 * filter field is at its default. ToTMEOperation first builds an OperationScope from the
 * operation's positions and scope kind. It then dispatches on the operation type, using the
 * private enum-mapping helpers for replace sides, tag removal and metadata types. Those helpers
 * throw on values they do not know, but ToTMEOperation catches every exception and returns null
 * instead.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils;
// using RentaZo.StringUtils; (no part holds this namespace; nothing of it is used here)
using RentaZo.TranslationMemory.Common;
using RentaZo.TMEngineWrapper;
using NGTM.Model.Extensions;

namespace NGTM.Model.Extensions
{
    /// <summary>
    /// Extension for various types that have a "to" method that converts an object to a TMEOperation.
    /// </summary>
    public static class TMEOperationExtensions
    {
        #region Private helpers

        /// <summary>
        /// Maps each scope kind one to one; any other value throws, and ToTMEOperation turns that
        /// into a null result.
        /// </summary>
        private static OperationScope.OperationScopeTypes toOperationScopeTypes(TMOperation.ScopeTypes v)
        {
            switch (v)
            {
                // 083's scope kinds: a bit set of positions, the positions excluded, the positions included.
                case TMOperation.ScopeTypes.bitset:
                    return OperationScope.OperationScopeTypes.OperationToLimitedToPosIXs;
                case TMOperation.ScopeTypes.exclusive:
                    return OperationScope.OperationScopeTypes.Exclusion;
                case TMOperation.ScopeTypes.inclusive:
                    return OperationScope.OperationScopeTypes.InclusionLimitedToPosIXs;
                default:
                    throw new ArgumentOutOfRangeException("Unknown TMOperation.ScopeTypes encountered.");
            }
        }

        /// <summary>
        /// SearchSideTM is treated as flags here: source alone, target alone, or both bits together
        /// map to the three replace kinds, and any other combination, including no bits at all,
        /// throws.
        /// </summary>
        private static TMEOperation.ReplaceAllTypes toReplaceAllTypes(SearchSideTM v)
        {
            switch (v)
            {
                case SearchSideTM.source:
                    return TMEOperation.ReplaceAllTypes.Source;
                case SearchSideTM.target:
                    return TMEOperation.ReplaceAllTypes.Target;
                case SearchSideTM.source | SearchSideTM.target:
                    return TMEOperation.ReplaceAllTypes.Both;
                default:
                    throw new ArgumentOutOfRangeException("Unknown SearchSideTM encountered.");
            }
        }

        private static TMEOperation.TagRemoveTypes toTagRemoveTypes(TMOperation.TagTypesToRemove v)
        {
            switch (v)
            {
                // 083's kinds: all tags, or the one named; its inline-only and own-tags-only kinds have no engine counterpart.
                case TMOperation.TagTypesToRemove.All:
                    return TMEOperation.TagRemoveTypes.AllTags;
                case TMOperation.TagTypesToRemove.Individual:
                    return TMEOperation.TagRemoveTypes.SpecificTag;
                // Tag kinds other than All and Individual reach this branch and throw, so
                // ToTMEOperation returns null for such tag-removal requests.
                default:
                    throw new ArgumentOutOfRangeException("Unknown TMOperation.TagTypesToRemove encountered.");
            }
        }

        /// <summary>
        /// Uses the same type mapping as ToNGTMMetaScheme: the multiple-choice picklist becomes
        /// Note and the single-choice picklist becomes Picklist.
        /// </summary>
        private static MetaItem.MetaType toMetatype(TMPropertyTypes v)
        {
            switch (v)
            {
                case TMPropertyTypes.Date:
                    return MetaItem.MetaType.Date;
                case TMPropertyTypes.PickListSingle:
                    return MetaItem.MetaType.Picklist;
                case TMPropertyTypes.PickListMultiple:
                    return MetaItem.MetaType.Note;
                case TMPropertyTypes.FinalChoice:
                    return MetaItem.MetaType.FinalChoicePicklist;
                case TMPropertyTypes.Text:
                    return MetaItem.MetaType.Text;
                default:
                    throw new ArgumentOutOfRangeException("Unknown TMOperation.TagTypesToRemove encountered.");
            }
        }

        private static TMESortOrder toSortOrder(QueryWindowSortDimension v)
        {
            switch (v)
            {
                case QueryWindowSortDimension.Relevance:
                    return TMESortOrder.ByScore;
                case QueryWindowSortDimension.Source:
                    return TMESortOrder.BySource;
                case QueryWindowSortDimension.Target:
                    return TMESortOrder.ByTarget;
                case QueryWindowSortDimension.Modified:
                    return TMESortOrder.ByModifiedDate;
                // Unlike the other helpers, an unknown dimension does not throw; it falls back to
                // sorting by score, the same as Relevance.
                default:
                    return TMESortOrder.ByScore;
            }
        }

        /// <summary>
        /// Builds the engine filter from the query filter, or returns null when nothing would be
        /// filtered. Each list-valued field becomes one picklist condition on a reserved field
        /// name. The word, case, date, tag and role settings go straight to the TMEFilter
        /// constructor.
        /// </summary>
        private static TMEFilter toTMEFilter(QueryFilter queryFilter)
        {
            // If empty filter, skip filtering
            if (queryFilter.SourceWords == null &&
                queryFilter.TargetWords == null &&
                queryFilter.ModifiedAfter == DateTime.MinValue &&
                queryFilter.ModifiedBefore == DateTime.MaxValue &&
                queryFilter.Tags == 0 &&
                queryFilter.CustomFilter == null &&
                queryFilter.Subject == null &&
                queryFilter.ProjectID == null &&
                queryFilter.Modifiers == null &&
                queryFilter.Domain == null &&
                queryFilter.ClientID == null &&
                queryFilter.Authors == null &&
                queryFilter.RoleFilterMask == 0x7F00000000000000ul)
            {
                // CaseSensitive is not among the checked fields, so a filter whose only setting is
                // case sensitivity still gives null and no filtering.
                return null;
            }
            // Conditions are added in a fixed order: authors, client, domain, modifiers, project,
            // subject. Each one copies its list, so later changes to the query filter do not reach
            // the condition.
            List<FilterCondition> conditions = new List<FilterCondition>();

            FilterCondition cond = null;

            if (queryFilter.Authors != null)
            {
                cond = new SinglePickListFilterCondition("__creatingUser", new List<string>(queryFilter.Authors), SinglePickListFilterCondition.SinglePickListOperatorType.ManualAsWordListString);
                conditions.Add(cond);
            }

            if (queryFilter.ClientID != null)
            {
                cond = new SinglePickListFilterCondition("__clientID", new List<string>(queryFilter.ClientID), SinglePickListFilterCondition.SinglePickListOperatorType.ManualAsWordListString);
                conditions.Add(cond);
            }

            if (queryFilter.Domain != null)
            {
                cond = new SinglePickListFilterCondition("__domain", new List<string>(queryFilter.Domain), SinglePickListFilterCondition.SinglePickListOperatorType.ManualAsWordListString);
                conditions.Add(cond);
            }

            if (queryFilter.Modifiers != null)
            {
                cond = new SinglePickListFilterCondition("__modifUser", new List<string>(queryFilter.Modifiers), SinglePickListFilterCondition.SinglePickListOperatorType.ManualAsWordListString);
                conditions.Add(cond);
            }

            if (queryFilter.ProjectID != null)
            {
                cond = new SinglePickListFilterCondition("__projectID", new List<string>(queryFilter.ProjectID), SinglePickListFilterCondition.SinglePickListOperatorType.ManualAsWordListString);
                conditions.Add(cond);
            }

            if (queryFilter.Subject != null)
            {
                cond = new SinglePickListFilterCondition("__subject", new List<string>(queryFilter.Subject), SinglePickListFilterCondition.SinglePickListOperatorType.ManualAsWordListString);
                conditions.Add(cond);
            }

            Filter customFilter = null;
            if (queryFilter.CustomFilter == null)
            {
                // With no custom filter the conditions are wrapped in a Union filter. If every
                // list field is null but, for example, SourceWords is set, this filter has no
                // conditions.
                customFilter = new Filter(0, Filter.FilterType.Union, conditions);
            }
            else
            {
                // A custom filter is converted first and the built-in conditions are inserted
                // ahead of its own. The converted filter's type is kept rather than forced to
                // Union.
                customFilter = queryFilter.CustomFilter.ToNGTMFilter();
                customFilter.Conditions.InsertRange(0, conditions);
            }

            // Dates are passed as ticks, so the defaults MinValue and MaxValue pass through
            // unchanged when only other fields are set.
            TMEFilter ret = new TMEFilter(queryFilter.SourceWords,
                queryFilter.TargetWords,
                queryFilter.CaseSensitive,
                queryFilter.ModifiedAfter.Ticks,
                queryFilter.ModifiedBefore.Ticks,
                queryFilter.Tags,
                queryFilter.RoleFilterMask.RoleFilterMaskToNGTMRoleArray(),
                customFilter);

            return ret;
        }

        #endregion //Private helpers

        /// <summary>
        /// Creates a TMEScope based on various items.
        /// </summary>
        public static TMEScope ToTMEScope(QueryWindowSortDimension sortDimension,
            QueryWindowSortOrder sortOrder,
            QueryFilter queryFilter,
            uint duplicateRemovalOptions)
        {
            // The descending flag is true for every order other than Ascending, and a null filter
            // from toTMEFilter means no filtering.
            return new TMEScope(toSortOrder(sortDimension),
                sortOrder != QueryWindowSortOrder.Ascending,
                toTMEFilter(queryFilter),
                duplicateRemovalOptions);
        }

        /// <summary>
        /// Extension method for TMOperation to convert it to NGTM TMEOperation.
        /// </summary>
        public static TMEOperation ToTMEOperation(this TMOperation operation)
        {
            // Every failure is caught below and turned into a null return, whether it is an
            // unknown scope kind, replace side or tag kind, or a null PosIXs rejected by the list
            // constructor. Callers must check for null rather than expect exceptions.
            try
            {
                // The position list is copied, so the scope does not share it with the operation.
                OperationScope opScope = new OperationScope(new List<int>(operation.PosIXs), toOperationScopeTypes(operation.ScopeType));

                switch (operation.opType)
                {
                    // New and Modify differ only in the isNew flag passed to the entry conversion,
                    // and Delete needs only the scope.
                    case TMOperation.OpTypes.New:
                        return new TMEOperation(opScope, operation.Entry.ToNGTMEntry(isNew: true));

                    case TMOperation.OpTypes.Modify:
                        return new TMEOperation(opScope, operation.Entry.ToNGTMEntry(isNew: false));

                    case TMOperation.OpTypes.Delete:
                        return new TMEOperation(opScope);

                    case TMOperation.OpTypes.Replace:
                        // Without SearchSettings, both case sensitivity and whole-word matching
                        // default to false.
                        var caseSensitive = false;
                        if (operation.SearchSettings.HasValue)
                        {
                            caseSensitive = operation.SearchSettings.Value.CaseSensitive;
                        }

                        var onlyWholeWords = false;
                        if (operation.SearchSettings.HasValue)
                        {
                            onlyWholeWords = operation.SearchSettings.Value.OnlyWholeWords;
                        }

                        return new TMEOperation(opScope,
                            toReplaceAllTypes(operation.WhereToReplace),
                            operation.WhatToReplace,
                            operation.Replacement,
                            caseSensitive: caseSensitive,
                            onlyWholeWords: onlyWholeWords);

                    case TMOperation.OpTypes.TagRemove:
                        return new TMEOperation(opScope, toTagRemoveTypes(operation.TagType), operation.TagToRemove);

                    case TMOperation.OpTypes.MetaChange:
                        // Four reserved property names are stored under the engine's built-in
                        // field keys with false as the MetaItem's third argument; every other
                        // property keeps its own name with true. Dictionary.Add throws on a
                        // repeated key, so a list holding both mq-subject and a custom property
                        // literally named __subject makes the whole conversion return null.
                        var metaData = new Dictionary<string, MetaItem>();
                        foreach (TMCustomProperty property in operation.MetaData.GetPropertyList())
                        {
                            var mqProt = toMetatype(property.PropertyType);
                            if (property.Name == "mq-subject")
                                metaData.Add("__subject", new MetaItem(mqProt, property.Value, false));
                            else if (property.Name == "mq-client")
                                metaData.Add("__clientID", new MetaItem(mqProt, property.Value, false));
                            else if (property.Name == "mq-domain")
                                metaData.Add("__domain", new MetaItem(mqProt, property.Value, false));
                            else if (property.Name == "mq-project")
                                metaData.Add("__projectID", new MetaItem(mqProt, property.Value, false));
                            else
                                metaData.Add(property.Name, new MetaItem(mqProt, property.Value, true));
                        }
                        return new TMEOperation(opScope, metaData);
                    // Operation types not handled above give null, just as a failure does.
                    default:
                        return null;
                }
            }
            catch
            {
                return null;
            }
        }
    }

}
