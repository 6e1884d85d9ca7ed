using System.Collections.Immutable;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.Sessions;

// Assigns unique ids to an entry's languages and terms that do not have one yet
// (UniqueId == uint.MaxValue), drawing from a counter that starts above every id in use.
internal static class UniqueIdAssigner
{
    // priorNextUniqueId: the session's current next-id counter. The returned entry's
    // NextUniqueId is at least the max assigned id + 1. An already-set UniqueId is not
    // changed, so callers need not filter first.
    public static Entry Assign(Entry entry, uint priorNextUniqueId)
    {
        // The first pass finds the highest id already in use so that new ids never collide with
        // it; uint.MaxValue marks an unassigned id.
        uint next = priorNextUniqueId;
        if (entry.NextUniqueId > next) next = entry.NextUniqueId;
        if (!entry.Languages.IsDefaultOrEmpty)
        {
            foreach (var lang in entry.Languages)
            {
                // An id of uint.MaxValue - 1 makes next equal uint.MaxValue, which is the
                // unassigned marker itself, so the next id handed out would collide with it.
                if (lang.UniqueId != uint.MaxValue && lang.UniqueId + 1 > next) next = lang.UniqueId + 1;
                if (!lang.Terms.IsDefaultOrEmpty)
                {
                    foreach (var term in lang.Terms)
                        if (term.UniqueId != uint.MaxValue && term.UniqueId + 1 > next) next = term.UniqueId + 1;
                }
            }
        }
        bool changed = false;
        var languages = entry.Languages;
        if (!entry.Languages.IsDefaultOrEmpty)
        {
            // The language array is rebuilt whenever there are languages, even if nothing changes;
            // the changed flag decides at the end whether the rebuilt copy is used.
            var b = ImmutableArray.CreateBuilder<LangItem>(entry.Languages.Length);
            foreach (var lang in entry.Languages)
            {
                var li = lang;
                if (lang.UniqueId == uint.MaxValue)
                {
                    li = li with { UniqueId = next++ };
                    changed = true;
                }
                if (!lang.Terms.IsDefaultOrEmpty)
                {
                    ImmutableArray<Term>.Builder? tb = null;
                    for (int t = 0; t < lang.Terms.Length; t++)
                    {
                        var term = lang.Terms[t];
                        if (term.UniqueId == uint.MaxValue)
                        {
                            // The terms builder is created only when the first unassigned term is
                            // found, so a language whose terms all have ids keeps its original
                            // array.
                            tb ??= lang.Terms.ToBuilder();
                            tb[t] = term with { UniqueId = next++ };
                            changed = true;
                        }
                    }
                    if (tb is not null) li = li with { Terms = tb.ToImmutable() };
                }
                b.Add(li);
            }
            languages = b.ToImmutable();
        }
        // The input instance is returned only when no id was assigned and the counter did not
        // move, so callers can compare by reference to detect a change.
        if (!changed && entry.NextUniqueId == next) return entry;
        return entry with { Languages = languages, NextUniqueId = next };
    }
}
