/*
 * Turns two versions of an entry into a flat, lazily produced sequence of change records, using
 * ordinal, null-as-empty comparisons. Diff walks the entry's scalar fields, its image and its
 * custom metas, then its languages, their definitions and metas, and their terms, their built-in
 * fields and metas. Every branch hands its old and new meta arrays to DiffMetaValues, which pairs
 * values by name, and ResolveAction turns each pair into Add, Delete or Update. One MetaUniqueness
 * instance, built from the optional meta definitions, is passed down every branch so all levels
 * decide single- or multi-valued metas the same way.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using RentaZo.NGTB.Model;
namespace RentaZo.NGTB.Sessions
{
internal static class EntryDiff
{
/// <summary>
/// Because this is an iterator, nothing is compared until the caller enumerates it, and each
/// enumeration runs the whole diff again. Every record is keyed by oldEntry.Id, so newEntry's Id is
/// never read; a null modifier is recorded as an empty string.
/// </summary>
public static
IEnumerable<ChangeRecord> Diff(Entry oldEntry, Entry newEntry, string modifier, DateTime time, IReadOnlyList<MetaDefinition> metaDefs = null)
{
string mod = modifier ?? string.Empty;
// Built once here and shared by the meta, language and term branches, so each scope and name looks
// up the same uniqueness setting.
MetaUniqueness uniqueness = new MetaUniqueness(metaDefs);

foreach (var c in DiffStringField(oldEntry.Id, "Domain", oldEntry.Domain, newEntry.Domain, mod, time)) yield return c;
foreach (var c in DiffStringField(oldEntry.Id, "Subject", oldEntry.Subject, newEntry.Subject, mod, time)) yield return c;
foreach (var c in DiffStringField(oldEntry.Id, "Client", oldEntry.ClientId, newEntry.ClientId, mod, time)) yield return c;
foreach (var c in DiffStringField(oldEntry.Id, "Project", oldEntry.ProjectId, newEntry.ProjectId, mod, time)) yield return c;
foreach (var c in DiffStringField(oldEntry.Id, "Note", oldEntry.Note, newEntry.Note, mod, time)) yield return c;
foreach (var c in DiffStringField(oldEntry.Id, "ImageCaption", oldEntry.ImageCaption, newEntry.ImageCaption, mod, time)) yield return c;
foreach (var c in DiffImageField(oldEntry.Id, "Image", oldEntry.Image, newEntry.Image, mod, time)) yield return c;

foreach (var c in DiffEntryMetas(oldEntry.Id, oldEntry.CustomMetas, newEntry.CustomMetas, mod, time, uniqueness))
yield return c;
foreach (var c in DiffLanguages(oldEntry.Id, oldEntry.Languages, newEntry.Languages, mod, time, uniqueness))
yield return c;
}
/// <summary>
/// Yields the removal records for everything the entry holds, then a single Delete for the entry
/// itself as the last record.
/// </summary>
public static
IEnumerable<ChangeRecord> DiffDelete(Entry entry, string modifier, DateTime time, IReadOnlyList<MetaDefinition> metaDefs = null)
{
string mod = modifier ?? string.Empty;

// The empty entry takes the original Id, so the nested Diff keys its records to the same entry;
// any populated field diffed against its empty counterpart comes out as a removal.
Entry empty = Entry.Empty(mod) with { Id = entry.Id };
foreach (var c in Diff(entry, empty, mod, time, metaDefs)) yield return c;
yield return new ChangeRecord(0, entry.Id, time, mod, ChangeAction.Delete,
new ChangeTarget.Entry());
}
private static
IEnumerable<ChangeRecord> DiffStringField(EntryId entryId, string name, string oldValue, string newValue, string modifier, DateTime time)
{
// Null and empty are treated as the same value, so null to "" yields nothing, while a case-only
// change still counts because the comparison is ordinal.
oldValue = oldValue ?? string.Empty;
newValue = newValue ?? string.Empty;
if (string.Equals(oldValue, newValue, StringComparison.Ordinal)) yield break;
// The action is always Update, even when a field goes from empty to set, and both Text values are
// non-null.
yield return new ChangeRecord(0, entryId, time, modifier, ChangeAction.Update,
new ChangeTarget.EntryMeta(name,
new MetaValue.Text(name, oldValue),
new MetaValue.Text(name, newValue)));
}
private static
IEnumerable<ChangeRecord> DiffImageField(EntryId entryId, string name, SatelliteRef? oldValue, SatelliteRef? newValue, string modifier, DateTime time)
{
// “No image” is represented two ways: null and SatelliteRef.None. Normalise so
// a set<->clear (or None->None) transition is not misread as an update.
if (NullableSatRefEquals(oldValue, newValue)) yield break;
// The cleared side is passed as null rather than an Image value, so a set-to-clear change carries
// a null new value.
yield return new ChangeRecord(0, entryId, time, modifier, ChangeAction.Update,
new ChangeTarget.EntryMeta(name,
oldValue is { IsNone: false } sa ? new MetaValue.Image(name, sa) : null,
newValue is { IsNone: false } sb ? new MetaValue.Image(name, sb) : null));
}
private static
bool NullableSatRefEquals(SatelliteRef? a, SatelliteRef? b)
{
bool aEmpty = a is null || a.Value.IsNone;
bool bEmpty = b is null || b.Value.IsNone;
if (aEmpty && bEmpty) return true;
if (aEmpty != bEmpty) return false;
// Both sides hold an image here, so they are equal only when their Ids match; for example, two
// refs with different Ids give false and an Update is emitted.
return a!.Value.Id == b!.Value.Id;
}
private static
IEnumerable<ChangeRecord> DiffEntryMetas(EntryId entryId, ImmutableArray<MetaValue> oldMetas, ImmutableArray<MetaValue> newMetas, string modifier, DateTime time, MetaUniqueness uniqueness)
{
foreach (var pair in DiffMetaValues(MetaScope.Entry, oldMetas, newMetas, uniqueness))
yield return new ChangeRecord(0, entryId, time, modifier, ResolveAction(pair.OldValue, pair.NewValue),
new ChangeTarget.EntryMeta(pair.Name, pair.OldValue, pair.NewValue));
}
private static
IEnumerable<ChangeRecord> DiffLanguageMetas(EntryId entryId, string lang, ImmutableArray<MetaValue> oldMetas, ImmutableArray<MetaValue> newMetas, string modifier, DateTime time, MetaUniqueness uniqueness)
{
foreach (var pair in DiffMetaValues(MetaScope.Language, oldMetas, newMetas, uniqueness))
yield return new ChangeRecord(0, entryId, time, modifier, ResolveAction(pair.OldValue, pair.NewValue),
new ChangeTarget.LanguageMeta(lang, pair.Name, pair.OldValue, pair.NewValue));
}
private static
IEnumerable<ChangeRecord> DiffTermMetas(EntryId entryId, string lang, TermId termId, ImmutableArray<MetaValue> oldMetas, ImmutableArray<MetaValue> newMetas, string modifier, DateTime time, MetaUniqueness uniqueness)
{
foreach (var pair in DiffMetaValues(MetaScope.Term, oldMetas, newMetas, uniqueness))
yield return new ChangeRecord(0, entryId, time, modifier, ResolveAction(pair.OldValue, pair.NewValue),
new ChangeTarget.TermMeta(lang, termId, pair.Name, pair.OldValue, pair.NewValue));
}
/// <summary>
/// Removed languages are handled first and added or kept ones second. For each removed language its
/// detail records come before the language Delete, and for each added language its Add comes before
/// the details, so children never outlive or precede their language.
/// </summary>
private static
IEnumerable<ChangeRecord> DiffLanguages(EntryId entryId, ImmutableArray<LangItem> oldLangs, ImmutableArray<LangItem> newLangs, string modifier, DateTime time, MetaUniqueness uniqueness)
{
var oldByLang = IndexByLang(oldLangs);
var newByLang = IndexByLang(newLangs);

foreach (var pair in oldByLang)
{
// The lookup ignores case, so "EN" and "en" count as the same language and are diffed rather than
// deleted and added.
if (newByLang.ContainsKey(pair.Key)) continue;
foreach (var r in EmitLangDeleteDetail(entryId, pair.Value, modifier, time, uniqueness)) yield return r;
yield return new ChangeRecord(0, entryId, time, modifier, ChangeAction.Delete,
new ChangeTarget.Language(pair.Key));
}
foreach (var pair in newByLang)
{
if (!oldByLang.ContainsKey(pair.Key))
{
yield return new ChangeRecord(0, entryId, time, modifier, ChangeAction.Add,
new ChangeTarget.Language(pair.Key));
foreach (var r in EmitLangAddDetail(entryId, pair.Value, modifier, time, uniqueness)) yield return r;
continue;
}
foreach (var r in DiffLanguageInternals(entryId, oldByLang[pair.Key], pair.Value, modifier, time, uniqueness)) yield return r;
}
}
/// <summary>
/// Diffing against empty old arrays makes every custom meta and term meta come out as an Add; for a
/// unique meta name only the last value is reported.
/// </summary>
private static
IEnumerable<ChangeRecord> EmitLangAddDetail(EntryId entryId, LangItem lang, string modifier, DateTime time, MetaUniqueness uniqueness)
{
// A definition is only recorded when it is non-empty, so an added language with no definition
// yields no Definition record.
if (!string.IsNullOrEmpty(lang.Definition))
yield return new ChangeRecord(0, entryId, time, modifier, ChangeAction.Add,
new ChangeTarget.LanguageMeta(lang.Lang, "Definition", null,
new MetaValue.Text("Definition", lang.Definition)));
foreach (var r in DiffLanguageMetas(entryId, lang.Lang, ImmutableArray<MetaValue>.Empty, lang.CustomMetas, modifier, time, uniqueness)) yield return r;
if (!lang.Terms.IsDefaultOrEmpty)
foreach (var term in lang.Terms)
{
yield return new ChangeRecord(0, entryId, time, modifier, ChangeAction.Add,
new ChangeTarget.Term(lang.Lang, term.Id, null, term.Text));
foreach (var r in DiffTermMetas(entryId, lang.Lang, term.Id, ImmutableArray<MetaValue>.Empty, term.CustomMetas, modifier, time, uniqueness)) yield return r;
}
}
/// <summary>
/// Records come out in the reverse of EmitLangAddDetail's order: term metas, then term deletes,
/// then language metas, then the definition.
/// </summary>
private static
IEnumerable<ChangeRecord> EmitLangDeleteDetail(EntryId entryId, LangItem lang, string modifier, DateTime time, MetaUniqueness uniqueness)
{
if (!lang.Terms.IsDefaultOrEmpty)
foreach (var term in lang.Terms)
{
foreach (var r in DiffTermMetas(entryId, lang.Lang, term.Id, term.CustomMetas, ImmutableArray<MetaValue>.Empty, modifier, time, uniqueness)) yield return r;
yield return new ChangeRecord(0, entryId, time, modifier, ChangeAction.Delete,
new ChangeTarget.Term(lang.Lang, term.Id, term.Text, null));
}
foreach (var r in DiffLanguageMetas(entryId, lang.Lang, lang.CustomMetas, ImmutableArray<MetaValue>.Empty, modifier, time, uniqueness)) yield return r;
if (!string.IsNullOrEmpty(lang.Definition))
yield return new ChangeRecord(0, entryId, time, modifier, ChangeAction.Delete,
new ChangeTarget.LanguageMeta(lang.Lang, "Definition",
new MetaValue.Text("Definition", lang.Definition), null));
}
/// <summary>
/// Records use the old language's Lang spelling, which can differ in case from the new one because
/// languages are matched case-insensitively.
/// </summary>
private static
IEnumerable<ChangeRecord> DiffLanguageInternals(EntryId entryId, LangItem oldLang, LangItem newLang, string modifier, DateTime time, MetaUniqueness uniqueness)
{
string oldDef = oldLang.Definition ?? string.Empty;
string newDef = newLang.Definition ?? string.Empty;
// A definition moving from empty to set is reported as an Update here, unlike EmitLangAddDetail,
// which reports it as an Add.
if (!string.Equals(oldDef, newDef, StringComparison.Ordinal))
yield return new ChangeRecord(0, entryId, time, modifier, ChangeAction.Update,
new ChangeTarget.LanguageMeta(oldLang.Lang, "Definition",
new MetaValue.Text("Definition", oldDef), new MetaValue.Text("Definition", newDef)));
foreach (var r in DiffLanguageMetas(entryId, oldLang.Lang, oldLang.CustomMetas, newLang.CustomMetas, modifier, time, uniqueness)) yield return r;
foreach (var r in DiffTerms(entryId, oldLang.Lang, oldLang.Terms, newLang.Terms, modifier, time, uniqueness)) yield return r;
}
private static
IEnumerable<ChangeRecord> DiffTerms(EntryId entryId, string lang, ImmutableArray<Term> oldTerms, ImmutableArray<Term> newTerms, string modifier, DateTime time, MetaUniqueness uniqueness)
{
var oldById = IndexByTermId(oldTerms);
var newById = IndexByTermId(newTerms);

// A removed term yields only its Term Delete record; its metas and built-in fields are not listed
// one by one in this loop.
foreach (var pair in oldById)
{
if (newById.ContainsKey(pair.Key)) continue;
yield return new ChangeRecord(0, entryId, time, modifier, ChangeAction.Delete,
new ChangeTarget.Term(lang, pair.Key, pair.Value.Text, null));
}
foreach (var pair in newById)
{
if (!oldById.ContainsKey(pair.Key))
{
// A new term yields its Add record and then its custom metas as Adds; its built-in fields such as
// CaseSense are not emitted.
yield return new ChangeRecord(0, entryId, time, modifier, ChangeAction.Add,
new ChangeTarget.Term(lang, pair.Key, null, pair.Value.Text));
foreach (var r in DiffTermMetas(entryId, lang, pair.Key, ImmutableArray<MetaValue>.Empty, pair.Value.CustomMetas, modifier, time, uniqueness)) yield return r;
continue;
}
foreach (var r in DiffTermInternals(entryId, lang, oldById[pair.Key], pair.Value, modifier, time, uniqueness)) yield return r;
}
}
private static
IEnumerable<ChangeRecord> DiffTermInternals(EntryId entryId, string lang, Term oldTerm, Term newTerm, string modifier, DateTime time, MetaUniqueness uniqueness)
{
// Null and empty text compare equal, but the record carries the raw Text values, so a side may
// still be null.
if (!string.Equals(oldTerm.Text ?? string.Empty, newTerm.Text ?? string.Empty, StringComparison.Ordinal))
yield return new ChangeRecord(0, entryId, time, modifier, ChangeAction.Update,
new ChangeTarget.Term(lang, oldTerm.Id, oldTerm.Text, newTerm.Text));
foreach (var r in TermBuiltInScalarDiffs(entryId, lang, oldTerm, newTerm, modifier, time)) yield return r;
foreach (var r in DiffTermMetas(entryId, lang, oldTerm.Id, oldTerm.CustomMetas, newTerm.CustomMetas, modifier, time, uniqueness)) yield return r;
}
/// <summary>
/// Each built-in field is compared on its own and reported under a fixed meta name; CaseSense and
/// PartialMatch are stored as their ToString text, and Forbidden as a Bool.
/// </summary>
private static
IEnumerable<ChangeRecord> TermBuiltInScalarDiffs(EntryId entryId, string lang, Term oldT, Term newT, string modifier, DateTime time)
{
if (oldT.CaseSense != newT.CaseSense)
yield return new ChangeRecord(0, entryId, time, modifier, ChangeAction.Update,
new ChangeTarget.TermMeta(lang, oldT.Id, "CaseSense",
new MetaValue.Text("CaseSense", oldT.CaseSense.ToString()),
new MetaValue.Text("CaseSense", newT.CaseSense.ToString())));
if (oldT.PartialMatch != newT.PartialMatch)
yield return new ChangeRecord(0, entryId, time, modifier, ChangeAction.Update,
new ChangeTarget.TermMeta(lang, oldT.Id, "PartialTreshold",
new MetaValue.Text("PartialTreshold", oldT.PartialMatch.ToString()),
new MetaValue.Text("PartialTreshold", newT.PartialMatch.ToString())));
if (oldT.Forbidden != newT.Forbidden)
yield return new ChangeRecord(0, entryId, time, modifier, ChangeAction.Update,
new ChangeTarget.TermMeta(lang, oldT.Id, "Forbidden",
new MetaValue.Bool("Forbidden", oldT.Forbidden),
new MetaValue.Bool("Forbidden", newT.Forbidden)));
string oldEx = oldT.Example ?? string.Empty;
string newEx = newT.Example ?? string.Empty;
if (!string.Equals(oldEx, newEx, StringComparison.Ordinal))
yield return new ChangeRecord(0, entryId, time, modifier, ChangeAction.Update,
new ChangeTarget.TermMeta(lang, oldT.Id, "Example",
new MetaValue.Text("Example", oldEx), new MetaValue.Text("Example", newEx)));
foreach (var r in GrammarFieldDiff(entryId, lang, oldT.Id, "GrammarGender", oldT.Grammar.Gender, newT.Grammar.Gender, modifier, time)) yield return r;
foreach (var r in GrammarFieldDiff(entryId, lang, oldT.Id, "GrammarNumber", oldT.Grammar.Number, newT.Grammar.Number, modifier, time)) yield return r;
foreach (var r in GrammarFieldDiff(entryId, lang, oldT.Id, "GrammarPartOfSpeech", oldT.Grammar.PartOfSpeech, newT.Grammar.PartOfSpeech, modifier, time)) yield return r;
// A default array is turned into an empty one before it is recorded, so the IntVector values never
// wrap a default array.
if (!PrefixBoundariesEqual(oldT.PrefixBoundaries, newT.PrefixBoundaries))
yield return new ChangeRecord(0, entryId, time, modifier, ChangeAction.Update,
new ChangeTarget.TermMeta(lang, oldT.Id, "PrefixBoundaries",
new MetaValue.IntVector("PrefixBoundaries", oldT.PrefixBoundaries.IsDefault ? ImmutableArray<int>.Empty : oldT.PrefixBoundaries),
new MetaValue.IntVector("PrefixBoundaries", newT.PrefixBoundaries.IsDefault ? ImmutableArray<int>.Empty : newT.PrefixBoundaries)));
}
private static
IEnumerable<ChangeRecord> GrammarFieldDiff(EntryId entryId, string lang, TermId termId, string name, string oldValue, string newValue, string modifier, DateTime time)
{
oldValue = oldValue ?? string.Empty;
newValue = newValue ?? string.Empty;
if (string.Equals(oldValue, newValue, StringComparison.Ordinal)) yield break;
yield return new ChangeRecord(0, entryId, time, modifier, ChangeAction.Update,
new ChangeTarget.TermMeta(lang, termId, name,
new MetaValue.Text(name, oldValue), new MetaValue.Text(name, newValue)));
}
/// <summary>
/// Default and empty arrays count as equal, and the check respects order: for example, [2,5] and
/// [5,2] differ at index 0 and return false.
/// </summary>
private static
bool PrefixBoundariesEqual(ImmutableArray<int> a, ImmutableArray<int> b)
{
if (a.IsDefaultOrEmpty && b.IsDefaultOrEmpty) return true;
if (a.IsDefaultOrEmpty || b.IsDefaultOrEmpty) return false;
if (a.Length != b.Length) return false;
for (int i = 0; i < a.Length; i++) if (a[i] != b[i]) return false;
return true;
}
/// <summary>
/// Names are gathered in the order they are first seen, old list first and then new, and each name
/// is compared on its own. A unique name is reduced to its last value on each side; for example,
/// old [A:1, A:2] and new [A:2] resolve to A:2 on both sides and yield nothing. A multi-valued name
/// is matched as a multiset and never yields an update pair.
/// </summary>
private static
IEnumerable<MetaDiffPair> DiffMetaValues(MetaScope scope, ImmutableArray<MetaValue> oldMetas, ImmutableArray<MetaValue> newMetas, MetaUniqueness uniqueness)
{
var oldList = oldMetas.IsDefaultOrEmpty ? new List<MetaValue>() : new List<MetaValue>(oldMetas);
var newList = newMetas.IsDefaultOrEmpty ? new List<MetaValue>() : new List<MetaValue>(newMetas);

var distinctNames = new List<string>();
var seen = new HashSet<string>(StringComparer.Ordinal);
foreach (var m in oldList) if (seen.Add(m.Name)) distinctNames.Add(m.Name);
foreach (var m in newList) if (seen.Add(m.Name)) distinctNames.Add(m.Name);

foreach (var name in distinctNames)
{
var oldValues = oldList.Where(m => m.Name == name).ToList();
var newValues = newList.Where(m => m.Name == name).ToList();

if (uniqueness.IsUnique(scope, name))
{
MetaValue? resolvedOld = oldValues.Count > 0 ? oldValues[oldValues.Count - 1] : null;
MetaValue? resolvedNew = newValues.Count > 0 ? newValues[newValues.Count - 1] : null;
// No pair is produced when both sides lack the name, so a MetaDiffPair never has both values null.
if ((resolvedOld is not null || resolvedNew is not null)
&& (resolvedOld is null || resolvedNew is null || !MetaValueEquals(resolvedOld, resolvedNew)))
yield return new MetaDiffPair(name, resolvedOld, resolvedNew);
continue;
}

// Each old value consumes at most one equal new value. For example, old [x, x, y] and new [x, z]
// match one x, yield deletes for the second x and for y, and then an add for z.
var remainingNew = new List<MetaValue>(newValues);
foreach (var old in oldValues)
{
int idx = remainingNew.FindIndex(x => MetaValueEquals(x, old));
if (idx >= 0) { remainingNew.RemoveAt(idx); continue; }
yield return new MetaDiffPair(name, old, null);
}
foreach (var extra in remainingNew)
yield return new MetaDiffPair(name, null, extra);
}
}
/// <summary>
/// Both-null falls through to Update, but none of the callers can pass that case because
/// DiffMetaValues never pairs two nulls.
/// </summary>
private static
ChangeAction ResolveAction(MetaValue oldValue, MetaValue newValue)
{
if (oldValue is null && newValue is not null) return ChangeAction.Add;
if (oldValue is not null && newValue is null) return ChangeAction.Delete;
return ChangeAction.Update;
}
/// <summary>
/// The dictionary ignores case, and when a language appears twice the later item overwrites the
/// earlier one.
/// </summary>
private static
Dictionary<string, LangItem> IndexByLang(ImmutableArray<LangItem> langs)
{
var result = new Dictionary<string, LangItem>(StringComparer.OrdinalIgnoreCase);
if (langs.IsDefaultOrEmpty) return result;
foreach (var l in langs) result[l.Lang] = l;
return result;
}
/// <summary>
/// The dictionary uses TermId's default equality, and when an id appears twice the later term wins.
/// </summary>
private static
Dictionary<TermId, Term> IndexByTermId(ImmutableArray<Term> terms)
{
var result = new Dictionary<TermId, Term>();
if (terms.IsDefaultOrEmpty) return result;
foreach (var t in terms) result[t.Id] = t;
return result;
}
private static
bool MetaValueEquals(MetaValue a, MetaValue b)
{
// Two nulls count as equal and null against a value does not; otherwise MetaValue's own Equals
// decides.
if (a is null || b is null) return ReferenceEquals(a, b);
return a.Equals(b);
}
/// <summary>
/// Holds one name and at most one old and one new value; the value missing from a side is null.
/// </summary>
private
readonly 
struct MetaDiffPair
{
public MetaDiffPair(string name, MetaValue oldValue, MetaValue newValue)
{
Name = name;
OldValue = oldValue;
NewValue = newValue;
}
public string Name { get; }
public MetaValue OldValue { get; }
public MetaValue NewValue { get; }
}
/// <summary>
/// Names with no definition, and every name when the list is null, are treated as unique, so their
/// last value wins. The key tuple compares names with the default string equality, so "Note" and
/// "note" are separate entries.
/// </summary>
private 
sealed 
class MetaUniqueness
{
private readonly Dictionary<(MetaScope, string), bool> _unique;
public MetaUniqueness(IReadOnlyList<MetaDefinition> defs)
{
_unique = new Dictionary<(MetaScope, string), bool>();
if (defs is null) return;
// When a scope and name are defined twice, the later definition's Unique flag is the one kept.
foreach (var d in defs)
_unique[(d.Scope, d.Name)] = d.Unique;
}
public bool IsUnique(MetaScope scope, string name) =>
!_unique.TryGetValue((scope, name), out var u) || u;
}
}
}
