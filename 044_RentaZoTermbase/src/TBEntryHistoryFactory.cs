/*
 * Turns one atomic termbase entry modification into a history record, with the record type chosen
 * by the pair of action and target. Meta changes on the language, language-custom and term-custom
 * levels become meta history records, and their level comes from getMetaLevel. Entry, language and
 * term targets become created, added, modified or deleted records. Image values are blanked before
 * they are stored, pairs not listed throw ArgumentOutOfRangeException, and callers must accept a
 * null result.
 */
using System;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server;

namespace RentaZo.Termbase
{
    public class TBEntryHistoryFactory
    {
        /// <summary>
        /// Any action on one of the three meta-level targets returns null instead of a record when
        /// the meta is PrefixBoundaries. For example, a MetaAdd on Item with Meta
        /// "PrefixBoundaries" yields null.
        /// </summary>
        public static TBEntryHistoryBase Create(TBEntryAtomicModificationEx modification)
        {
            // Filter out prefix boundary modifications - they should not create history entries
            if ((modification.Target == TBModifTarget.Item 
                || modification.Target == TBModifTarget.ItemCust 
                || modification.Target == TBModifTarget.TermCust)
                && modification.Meta == "PrefixBoundaries")
                return null;

            switch (modification.Action)
            {
                case TBModifAction.MetaAdd:
                    // With MetaAdd the target decides what was added: a meta value, a whole entry,
                    // a language or a term. Only the new value is recorded.
                    switch (modification.Target)
                    {
                        case TBModifTarget.Item:
                        case TBModifTarget.ItemCust:
                        case TBModifTarget.TermCust:
                            return new MetaAddedTBEntryHistory(
                                modification.ModifTime,
                                modification.Modifier,
                                modification.Language,
                                modification.Term,
                                modification.Meta,
                                handleMetaValue(modification.NewValue),
                                getMetaLevel(modification.Target));

                        case TBModifTarget.Entry:
                            return new EntryCreatedTBEntryHistory(
                                modification.ModifTime,
                                modification.Modifier);

                        // Here AddLang and AddTerm mean that the language or term itself was
                        // added, so the record carries the language, and for terms the term, but
                        // no meta.
                        case TBModifTarget.AddLang:
                            return new LanguageAddedTBEntryHistory(
                                modification.ModifTime,
                                modification.Modifier,
                                modification.Language);

                        case TBModifTarget.AddTerm:
                            return new TermAddedTBEntryHistory(
                                modification.ModifTime,
                                modification.Modifier,
                                modification.Language,
                                modification.Term);

                        default:
                            throw new ArgumentOutOfRangeException("modification.Target");
                    }

                case TBModifAction.MetaModify:
                    // MetaModify accepts only AddTerm and the three meta-level targets, so an
                    // Entry or AddLang target throws here.
                    switch (modification.Target)
                    {
                        case TBModifTarget.AddTerm:
                            // This is a term text change: the old and new texts come from OldValue
                            // and NewValue through ToString, so both must be non-null.
                            return new TermModifiedTBEntryHistory(
                                modification.ModifTime,
                                modification.Modifier,
                                modification.Language,
                                modification.OldValue.ToString(),
                                modification.NewValue.ToString());

                        case TBModifTarget.Item:
                        case TBModifTarget.ItemCust:
                        case TBModifTarget.TermCust:
                            // Both values pass through handleMetaValue, so an image change is
                            // still logged as a modification, but with null values.
                            return new MetaModifiedTBEntryHistory(
                                modification.ModifTime,
                                modification.Modifier,
                                modification.Language,
                                modification.Term,
                                modification.Meta,
                                handleMetaValue(modification.OldValue),
                                handleMetaValue(modification.NewValue),
                                getMetaLevel(modification.Target));

                        default:
                            throw new ArgumentOutOfRangeException("modification.Target");
                    }

                case TBModifAction.MetaDelete:
                    // MetaDelete records no value, only what was removed and where.
                    switch (modification.Target)
                    {
                        case TBModifTarget.Item:
                        case TBModifTarget.ItemCust:
                        case TBModifTarget.TermCust:
                            return new MetaDeletedTBEntryHistory(
                                modification.ModifTime,
                                modification.Modifier,
                                modification.Language,
                                modification.Term,
                                modification.Meta,
                                getMetaLevel(modification.Target));

                        case TBModifTarget.Entry:
                            return new EntryDeletedTBEntryHistory(
                                modification.ModifTime,
                                modification.Modifier);

                        case TBModifTarget.AddLang:
                            return new LanguageDeletedTBEntryHistory(
                                modification.ModifTime,
                                modification.Modifier,
                                modification.Language);

                        case TBModifTarget.AddTerm:
                            return new TermDeletedTBEntryHistory(
                                modification.ModifTime,
                                modification.Modifier,
                                modification.Language,
                                modification.Term);

                        default:
                            throw new ArgumentOutOfRangeException("modification.Target");
                    }

                default:
                    throw new ArgumentOutOfRangeException("modification.Action");
            }
        }

        /// <summary>
        /// An image satellite proxy is replaced by null, so history never holds image data. Any
        /// other value, null included, is passed through unchanged.
        /// </summary>
        private static object handleMetaValue(object metaValue)
        {
            var proxy = (metaValue as TBSatelliteProxy<TBImage>);
            if (proxy != null)
            {
                return null;
            }
            else
            {
                return metaValue;
            }
        }

        /// <summary>
        /// Maps Item to Language, ItemCust to LanguageCustom and TermCust to Term. Every other
        /// target throws, and the callers avoid this by calling it only from those three cases.
        /// </summary>
        private static MetaLevel getMetaLevel(TBModifTarget modifTarget)
        {
            switch (modifTarget)
            {
                case TBModifTarget.Item:
                    return MetaLevel.Language;

                case TBModifTarget.ItemCust:
                    return MetaLevel.LanguageCustom;

                case TBModifTarget.TermCust:
                    return MetaLevel.Term;

                default:
                    throw new ArgumentOutOfRangeException(nameof(modifTarget));
            }
        }
    }
}
