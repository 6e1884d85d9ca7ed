/*
 * An immutable record holds one language's definition, terms and custom metas for a concept, and
 * Create builds a blank one for a given language.
 */
using System;
using System.Collections.Immutable;

namespace RentaZo.NGTB.Model
{
    /// <summary>
    /// Language-level definition item. One Language description of a corresponding concept.
    /// </summary>
    public sealed record LangItem(LangItemId Id, string Lang,
                                  string Definition,
                                  ImmutableArray<Term> Terms,
                                  ImmutableArray<MetaValue> CustomMetas,
                                  uint UniqueId=LangItem.Unassigned)
    {
        /// <summary>
        /// UInt32.MaxValue marks a UniqueId not yet assigned and is also the constructor's default.
        /// </summary>
        public const uint Unassigned = UInt32.MaxValue;

        public static LangItem Create(string lang)
        {
            // Empty arrays are passed rather than default ones, so Terms and CustomMetas can be
            // enumerated at once.
            return new LangItem(LangItemId.None, lang, String.Empty,
                ImmutableArray<Term>.Empty,
                ImmutableArray<MetaValue>.Empty, Unassigned);
        }

    }
}
